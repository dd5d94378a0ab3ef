using UnityEngine;

public class NetBaseDataManager : Singleton<NetBaseDataManager> {
   
    /// <summary>
    /// Host only, with no scheme or port; the getters add both.
    /// </summary>
    public string SeverIP = "203.0.113.10";
    /// <summary>
    /// Kept as a string because it is only ever concatenated.
    /// </summary>
    public string SeverPort = "8080";
    /// <summary>
    /// Starts with "/" and has no trailing slash, because every endpoint path also starts with "/".
    /// </summary>
    public string RootCatalog = "/lego";
    public string GetThemeVionByID = "/thmVerGetByThmID";											//主题课程版本
	public string GetThemeListByID = "/corListStrGetByThmID";         //主题下课程ID列表
	public string GetLevelVionByID = "/levVerGetByLevID";											//关卡版本
    public string GetLevelListByID = "/thmListStrGetByLevID";          //关卡下主题ID列表
    private string Down_Config = "/config";
    private string SecurityCode = "/authCodeGet";
    private string SecurityCodePwd ="/authCodeGetForPDForget";
    private string Register = "/register";
    private string Login = "/login";           
    public string AutoLoginMark = "/loginAuto";
    public string GiftCodeUse = "/giftCodeUse";
    public string AuthCodeGetNoCheck = "/authCodeGetNoCheck";
    public string UserMobileUpdate = "/userMobileUpdate";
    public string UserPDUpdate = "/userPDUpdate";
    public string UserNameUpdate = "/userNameUpdate";
    private string UserForgetPwd = "/userPDForget";
	public string GetPayInterface = "/pay";
	public string GetPaycourseIDInterface = "/userCorPay";
	public string GetGoodsList = "/goodsListGteByType";		//商品列表
	public string UserSign = "/userSign";			// 签到
    public string Signconfig = "/signStarConfigGet";

    public string OrderState = "/transactionStateGet";

	//兑换信息录入

	private string GetgoodsSellGet = "/goodsSellGet";			// 兑换商品记录表
	public string GetGoodsaddOrder = "/addOrder";	      //add order
	public string UserExpressGetByUserID = "/userExpressGetByUserID"; //查询用户最后一次录入的收货地址
	public string UserExpressUpdate = "/userExpressUpdate";            //录入用户收货地址
	public string OrderInfoKey = "/getOrderInfoListByUserID";            //查询订单生成表
	private string GoodsGetByThemeID = "/goodsGetByThemeID";
	public string GetExpressListByOrderAndUser = "/getExpressListByOrderAndUser";

	//续单
	public string RenewOrder = "/renewOrder";  	

	public string RenewOrder_RMB = "/renew";   //RMB 续单

	//修改订单信息  续单时候修改
	public string OrderExpInfoUpdate = "/orderExpInfoUpdate";


    private string ShopCredit = "/commodityListGet";
    public string UserCredit = "/userPointGet";
    public string UserCourseRecordAdd = "/userCourseRecordAdd";
    public string UserStarExchange = "/userStarExchange";
    private string UserStarExchangeRate = "/userStarExchangeRate";
    public string suggestAdd = "/suggestAdd";
    private string ThemeListGetByThemeID = "/themeListGetByThemeID";		//主题关卡列表
    /// <summary>
    /// Builds the URL for RenewOrder_RMB ("/renew"); GetReneworderPath builds the separate
    /// "/renewOrder" one.
    /// </summary>
    public string GetRenewOrderRMB()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + RenewOrder_RMB;
    }
	/// <summary>
	/// 获取主题关卡列表
	/// </summary>
	public string GetThemeListByThemeID()
	{
		// Uses ThemeListGetByThemeID ("/themeListGetByThemeID"), not the GetThemeListByID field
		// that GetThemeListPath uses.
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + ThemeListGetByThemeID;
	}

    public string SuggestAddPath()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + suggestAdd;
    }

    public string GetUserStarExchangeRate()
    {
        // UserStarExchangeRate is private, so this getter is the only way other code can get its
        // URL.
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserStarExchangeRate;
    }

    public string GetUserStarExchange()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserStarExchange;
    }

    public string GetUserCourseRecordAdd()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserCourseRecordAdd;
    }

    public string GetUserCredit()
    {
        // UserCredit is public, so callers can also read the bare path "/userPointGet" without the
        // host.
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserCredit;
    }

    public string GetOrderStatepath()
    {
        // The OrderState field holds "/transactionStateGet".
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + OrderState;
    }

    public string GetShopCreditData()
    {
        // ShopCredit is private; its path is "/commodityListGet".
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + ShopCredit;
    }

	//修改订单物流信息
	public string GetUpdateOrderExpInfo()
	{
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + OrderExpInfoUpdate;
	}

	//续单
	public string GetReneworderPath()
	{
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + RenewOrder;
	}

	//获取物流信息
	public string GetExpressInfoByOrederID()
	{
		// GetExpressListByOrderAndUser is a path field, not a method, despite its Get prefix.
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetExpressListByOrderAndUser;
	}



	/// <summary>
	/// Gets the goods get by theme I. 获取订单生成表单号,由主题ID和用户ID结合而成
	/// </summary>
	/// <returns>The goods get by theme I.</returns>
	public string GetGoodsGetByThemeID()
	{
		// GoodsGetByThemeID is private, so callers can get its URL only here.
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GoodsGetByThemeID;
	}

	/// <summary>
	/// Gets the order info path. 获取订单生成表信息
	/// </summary>
	/// <returns>The order info path.</returns>
	public string GetOrderInfoPath()
	{
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + OrderInfoKey;
	}
	public string GetUserExpressUpdatepath()
	{
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserExpressUpdate;
	}

	//查询 用户收货信息
	public string GetuserExprerssPath()
	{
		// Reads from UserExpressGetByUserID; GetUserExpressUpdatepath builds the matching update
		// URL.
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserExpressGetByUserID;
	}

	//获取 录入收货地址
	public string GetGoodsaddOrderPath()
	{
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetGoodsaddOrder;
	}
    
	/// <summary>
	/// Gets the goods sell get. 查询兑换商品记录表
	/// </summary>
	/// <returns>The goods sell get.</returns>
	public string GetGoodsSellGet()
	{
		// Uses the private GetgoodsSellGet field, whose name differs from this method's only in
		// letter case.
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetgoodsSellGet;
	}

    /// <summary>
    /// 获取关卡版本
    /// </summary>
    /// <returns></returns>
    public string GetLevelVersionPath()
    {
        // Paired with GetLevelListPath: the version URL uses "/levVerGetByLevID" and the list URL
        // uses "/thmListStrGetByLevID".
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetLevelVionByID;
    }
    /// <summary>
    /// 获取关卡列表
    /// </summary>
    /// <returns></returns>
    public string GetLevelListPath()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetLevelListByID;
    }
	
    /// <summary>
    /// 获取主题版本
    /// </summary>
    /// <returns></returns>
    public string GetThemeVertionPath()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetThemeVionByID;
    }
	/// <summary>
	/// 获取主题课程列表
	/// </summary>
	/// <returns></returns>
	public string GetThemeListPath()
	{
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetThemeListByID;
	}
	
    /// <summary>
    /// 获取配置
    /// </summary>
    /// <returns></returns>
    public string GetDownConfigPath()
    {
        // The extra spaces in the expression do not reach the URL, so the result has the same form
        // as the other getters.
        return "http://" +   SeverIP + ":" + SeverPort + RootCatalog + Down_Config;
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    /// <returns></returns>
    public string GetSecurityCodePath()
    {
        // Uses "/authCodeGet"; GetAuthCodeNoCheckPath and GetUserForgetPwdSecurityCodePwd build
        // the other two auth-code URLs.
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + SecurityCode;
    }

    /// <summary>
    /// 不验证用户库，获取验证码，注册时候用
    /// </summary>
    /// <returns></returns>
    public string GetAuthCodeNoCheckPath()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + AuthCodeGetNoCheck;
    }

    /// <summary>
    /// 注册
    /// </summary>
    /// <returns></returns>
    public string GetRegisterPath()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + Register;
    }

    /// <summary>
    /// 登录
    /// </summary>
    /// <returns></returns>
    public string GetLoginPath()
    {
        // Login and AutoLoginMark are separate paths, "/login" and "/loginAuto"; GetAutoLoginPath
        // builds the second one.
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + Login;
    }

    /// <summary>
    /// 自动登录
    /// </summary>
    /// <returns></returns>
    public string GetAutoLoginPath()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + AutoLoginMark;
    }

    /// <summary>
    /// 礼包码使用
    /// </summary>
    /// <returns></returns>
    public string GetGiftPath()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GiftCodeUse;
    }


    /// <summary>
    /// 用户手机更改
    /// </summary>
    /// <returns></returns>
    public string GetUserMobileUpdatePath()
    {
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserMobileUpdate;
    }

	/// <summary>
	/// 用户密码更改
	/// </summary>
	public string GetUserPDUpdatePath()
    {
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserPDUpdate;
	}

    public string GetUserNameUpdatePath()
    {
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserNameUpdate;
	}

	//获取购买的课程ID
	public string GetPaycourseIDPath()
	{
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetPaycourseIDInterface;
	}

	/// <summary>
	/// 购买
	/// </summary>
	/// <returns></returns>
	public string GetPayPath()
	{
		// GetPayInterface and GetPaycourseIDInterface are path fields despite their names; this
		// getter uses "/pay".
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetPayInterface;
	}
	
	/// <summary>
	/// 获取商品列表
	/// </summary>
	/// <returns>The goods list path.</returns>
	public string GetGoodsListPath()
	{
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + GetGoodsList;
	}

    public string GetUserForgetPwd()
    {
        // UserForgetPwd is private; its path is "/userPDForget", which is separate from the
        // auth-code path used below.
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserForgetPwd;
    }

    public string GetUserForgetPwdSecurityCodePwd()
    {
        // Uses SecurityCodePwd ("/authCodeGetForPDForget"), not the general SecurityCode path.
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + SecurityCodePwd;
    }
	
	

	/// <summary>
	/// 获取签到地址
	/// </summary>
	/// <returns>The sign path.</returns>
	public string GetSignPath()
	{
		return "http://" + SeverIP + ":" + SeverPort + RootCatalog + UserSign;
	}
	
    /// <summary>
    /// 获取签到配置 
    /// </summary>
    /// <returns>The sign config path.</returns>
    public string GetServerSignConfig()
    {
        // Signconfig holds "/signStarConfigGet"; GetSignPath uses the separate UserSign path.
        return "http://" + SeverIP + ":" + SeverPort + RootCatalog + Signconfig;
    }
}
