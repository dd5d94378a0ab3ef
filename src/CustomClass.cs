using UnityEngine;
#region  枚举
/// <summary>
/// Values are explicit and not sequential, so casts from server integers depend on these exact
/// numbers.
/// </summary>
public enum UserType { Our_Self = 2, Organization = 1 } // 2自研用户 1 机构 
public enum OrderType { Enum_CanRenew = 1, Enum_CanNotRenew = 2 }//可续费订单 1 不可续费订单 2
public enum GoodsType { Credit = 1, NormalGoods_InShop = 2, ThemeGoods = 3, Renew = 4, GoodSize = 5 }//金币 1 课程商品 2 课程包 3 续费 4 其他商品 5
public enum PayType { WeChat = 2, Alipay = 1, BankCard = 3, Null = 4 }
public enum LoginState { Successful = 1, LocalInfo = 2, Visitor = 3, Vip = 1, Login = 1 }
/// <summary>
/// FC_CourseDiscount jumps to 10; the gap is intentional numbering, not a missing member.
/// </summary>
public enum FunctionType { FC_GetCourse = 1, FC_GetVIP = 2, FC_GetCredit = 3 ,FC_CourseDiscount = 10}


public enum ShopChooseType { NormalGoods = 1, renew = 2, Cridet = 3 }
public enum NetCode { Success = 1 }//服务器返回成功
public enum ModuleID { GiftPanle = 2, ModifyInformationPanel = 2, UseShopPath = 2, Share = 4 }//返回键层级
public enum CombineTypeEunm { Combine_Step = 1, Combine_Module = 2 , Combine_ShowModel = 3}

/// <summary>
/// Groups by hundreds: below 100 general content, 100 and up puzzle content, 200 step control.
/// </summary>
public enum knowledgeType { 
    Movie=1,
Prefab=2, //模型
PrefabChoose=3, //卡牌模型
voice=4, //标准音频
ModelGranule=5, //模型动画
ShowAllView=6, //显示全屏版
ShowMascotAnim=7, //屏边小人动画
ShowBG=8, //动态背景图
ShowDialogue=9, //小对话
    PMascotAnim = 100, //拼图小人动画
PMustDilogueQuestion = 101, //带提问的对话
PDilogueQuestion = 102, //常见的对话
Pmusic = 103, //拼图背景音乐
PStoryMovie = 104, //故事视频 
pStepMovie = 105, //讲解视频


AutoNextStep = 200, //快速推动下一步
};
#endregion
/// <summary>
/// oss文件类型
/// </summary>
public enum TextType { RescouseText = 0,SteamText=1,AssetBoundText=2,StringText=3}
/// <summary>
/// Primary is 2 and Middle is 1, so sorting by value does not follow level order.
/// </summary>
public enum Theme_SortLecel { Primary=2,Middle=1,Advance=3 }
