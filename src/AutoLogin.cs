using System.Collections.Generic;
using UnityEngine;
public class AutoLogin : MonoBehaviour
{
    public static AutoLogin instance = null;
    private void Start()
    {
        instance = this;
    }

    private List<string> DataList;
    //登陆成功后执行的委托
    private GMPrompts.CloseEvent EVE;


    public void Logining(GMPrompts.CloseEvent eve)
    {
        EVE = eve;
        //退出登陆后不重复登陆
        if (Singleton<JM_Player>.Instance.CourseOut)
        {
            return;
        }
        //玩家数据初始化
        Singleton<JM_Player>.Instance.InitPlayerInfo();
        DataList = CustomFile.ReadFile(Singleton<DownloadDef>.Instance.GetUserInfoPath());
        string Token = string.Empty;
        string ID = "-1";
        try
        {
            if (DataList.Count > 0)
            {
                int i = 0;
                foreach (string item in DataList.ToArray())
                {
                    DataList[i] = Security.AESDecrypt(item, Singleton<ProjectDef>.Instance.GetDeviceUniqueIdentifier());
                    i++;
                }
            }
        }
        catch
        {
            //上次异常退出，数据被覆盖
            DataList = new List<string>();
        }
        if (DataList.Count > 3)
        {
            Token = DataList[3];
        }
        if (DataList.Count > 1)
        {
            ID = DataList[0];
        }
        Singleton<JM_Player>.Instance.playerInfoData.P_Token = Token;
        string UniqueIdentifier = string.Empty;
#if UNITY_ANDROID
        UniqueIdentifier = Application.version;
#else
        UniqueIdentifier = Singleton<ProjectDef>.Instance.GetDeviceUniqueIdentifier();
#endif
        string OSstate = "0";
#if UNITY_ANDROID
        OSstate = "2";
#elif UNITY_IOS
        OSstate="1";
#endif
        NetForm netform = new NetForm();
        netform.AddData("userID", ID);
        netform.AddData("clientVersion", UniqueIdentifier);
        netform.AddData("devOS", OSstate);
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.AutoLoginMark
            , netform.data, Singleton<NetBaseDataManager>.Instance.GetAutoLoginPath(), Callback);
    }

    private void Callback(string message)
    {
        //登陆字段回调
        Dictionary<string, string> dic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        //无服务器返回时使用本地数据
        if (dic.Count == 0 && DataList != null && DataList.Count >= 11)
        {
            Singleton<JM_Player>.Instance.playerInfoData.SetBaseData(2, int.Parse(DataList[0]), DataList[1], int.Parse(DataList[2]));
            Singleton<JM_Player>.Instance.playerInfoData.SetVipData(int.Parse(DataList[5]), int.Parse(DataList[6]), DataList[4]);
            Singleton<JM_Player>.Instance.playerInfoData.SetVipName(DataList[10]);
            Singleton<JM_Player>.Instance.playerInfoData.SetLoginData(DataList[7], DataList[3]);
            Singleton<JM_Player>.Instance.playerInfoData.SetShopCourse(DataList[8]);
            Singleton<JM_Player>.Instance.playerInfoData.SetShoptheme(DataList[9]);
            if (DataList.Count >= 12)
            {
                Singleton<JM_Player>.Instance.playerInfoData.SetLevelList(DataList[11]);
            }
            EVE();
        }
        else
        {
            if (dic.ContainsKey("userTheme"))
            {
                Singleton<JM_Player>.Instance.playerInfoData.SetBaseData(1, int.Parse(DataList[0]), DataList[1], int.Parse(dic["userPoint"]));
                Singleton<JM_Player>.Instance.playerInfoData.SetVipData(int.Parse(DataList[5]), int.Parse(DataList[6]), DataList[4]);
                Singleton<JM_Player>.Instance.playerInfoData.SetLoginData(DataList[7], DataList[3]);
                Singleton<JM_Player>.Instance.playerInfoData.SetShopCourse(DataList[8]);
                Singleton<JM_Player>.Instance.playerInfoData.SetShoptheme(dic["userTheme"]);
                Singleton<JM_Player>.Instance.playerInfoData.SetVipName(DataList[10]);
                if (DataList.Count >= 12)
                {
                    Singleton<JM_Player>.Instance.playerInfoData.SetLevelList(DataList[11]);
                }
                if (dic.ContainsKey("userSignFlag"))
                {
                    Singleton<JM_Player>.Instance.playerInfoData.SetSignInfo(int.Parse(dic["userStar"]), int.Parse(dic["userSignCount"]),
                        int.Parse(dic["userSignHistory"]), bool.Parse(dic["userSignFlag"]));
                }
                if (dic.ContainsKey("userCourseRecord"))
                {
                    Singleton<JM_Player>.Instance.playerInfoData.SetUserCourseRecord(dic["userCourseRecord"]);
                }
                UMScript.instance.SendLoginUser(int.Parse(DataList[0]));
                EVE();
                return;
            }
            if (dic.ContainsKey("resultCode") && dic["resultCode"] == "21")
            {
                GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(530).Con, null, null, false, CheckWifi, true);
                return;
            }
            //重新登陆
            Login.Instance.ShowCutainLogin();
        }
    }

    private void CheckWifi()
    {
        string apkUrl = "https://appstore.example/app/id0000000000";
#if UNITY_ANDROID
        apkUrl = "http://market.example/simple.jsp?pkgname=com.example.app";
#endif
        if (NetPost.Instance.GetNetTypeWifi())
        {
            Application.OpenURL(apkUrl);
        }
        else
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(511).Con, null, null, false, () =>
            {
                Application.OpenURL(apkUrl);
            }, true);
        }
    }
}
