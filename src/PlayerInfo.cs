/*
 * Holds one player's account data: ids, credit, VIP state, sign-in counts, delivery contact and
 * chosen levels. Setters parse server-style strings, and several write purchase and course lists
 * into the JM_Player singleton rather than into this object. SaveDataToLocal encrypts each field
 * with the device identifier as key and writes them as lines of the user info file, skipping
 * visitors.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfo
{
	//用户基本信息
	public int P_ID=-1;
	public int P_LoginState=4; //0是离线登录   1是本地登录
	public int P_Level;
	public int P_Credit;
	public int P_Experience;
	public string P_CequipmentMark= string.Empty;
	public string P_Name = string.Empty;
	public string P_Token=string.Empty;
	public int UserAllStarCount;//累计获得的星星数
	public int UserStarNowIndex;//本月获得的星星数
	public int UserSignHistoryDayCount;//当前月份签到了多少天

	public List<int> UserLevelList=new List<int>();//之前选择的等级是什么
	public int NowUserChooseLevel;
	//VIP信息
	public int P_VipLevel;
	public string P_VipName="普通用户";
	private UserType P_VipType;
	public string P_VipExpirationTime=string.Empty;

	//收费课程折扣
	public float CourseDiscountCoefficient=1.0f;

	//签到信息
	public bool UserSignFlag=true;//是否可以签到true 是可以
	/// <summary>
	/// Non-positive ids are ignored, so P_ID keeps -1 until a positive id arrives; SetBaseData
	/// writes P_ID directly and skips this check.
	/// </summary>
	public int PID
	{
		get{return P_ID;}
		set
		{
			if(value>0)
				P_ID=value;
		}
	}
    /// <summary>
    /// Negative credit is ignored and the old value kept.
    /// </summary>
    public int PCredit
    {
        get { return P_Credit; }
        set
        {
            if (value >= 0)
                P_Credit = value;
        }
    }

	/// <summary>
	/// Values of zero or below are ignored; the getter exposes the enum as its int value.
	/// </summary>
	public int SetVipType
	{
		get{return (int)P_VipType;}
		set{
			if(value>0)
				P_VipType=(UserType)value;
		}
		
	}

        //用户体验记录
	public void SetUserCourseRecord( string str)
		{
			// Rebuilds JM_Player's list from '*'-separated ids; unparsable and non-positive
			// entries are dropped, duplicates kept. Example: "3*0*x*5*3" gives [3, 5, 3].
			Singleton<JM_Player>.Instance.UserCourseRecord.Clear();
			string[] mgData=str.Split('*');
		for(int i=0,len=mgData.Length;i<len;i++)
			{
			int itemid=0;
			int.TryParse(mgData[i],out itemid);
			if(itemid>0)
				{
				Singleton<JM_Player>.Instance.UserCourseRecord.Add(itemid);
				}
			}
		}

	//设置邮寄信息
	public bool SetExpressAdress =false;
	public string ConsigneeName=string.Empty;//姓名
	public string ConsigneeTel=string.Empty;//电话
	public string ConsigneePath=string.Empty;//地址

	public void SetConsigneeData(string _name,string _tel,string _path)
		{
		SetExpressAdress=true;
		// Lowercasing first lets Replace strip every "null" in any case, even inside a longer
		// word, and leaves the whole value lowercase: "Knull1" becomes "k1".
		_name=_name.ToLower().Replace("null",string.Empty);
		_tel=_tel.ToLower().Replace("null",string.Empty);
		_path=_path.ToLower().Replace("null",string.Empty);

		ConsigneeName=_name;
		ConsigneeTel=_tel;
		ConsigneePath=_path;

		}
	//本月获得星星数
	
	public void SetSignInfo(int _UserAllStartCount,int _UserStarNowMonthCount,int _UserSignHistoryDayCount,bool _UserSignFlag)
	{
		UserAllStarCount=_UserAllStartCount;
		UserStarNowIndex=_UserStarNowMonthCount;
		UserSignHistoryDayCount=_UserSignHistoryDayCount;
		// Stored negated: passing true leaves UserSignFlag false, which by its field comment means
		// signing is not allowed.
		UserSignFlag=!_UserSignFlag;
	}

	//设置基本信息
	public void SetBaseData(int _loginstate,int _ID,string _name=null,int _credit=-1)
	{
		// Login state and id are stored as given; a null name or a credit of -1 keeps the current
		// value, while other negative credits are stored.
		P_LoginState=_loginstate;
		P_ID=_ID;
		
		if(_name!=null)
			P_Name=_name;
		
		if(_credit!=-1)
			P_Credit=_credit;
	}

    //设置VIP基本信息
    public void SetVipData(int _viplevel, int _viptype,string _VipExpirationTime)
    {
        P_VipLevel = _viplevel;
        // Unlike the SetVipType property, any int is cast and stored here, zero included.
        P_VipType = (UserType)_viptype;
        P_VipExpirationTime=_VipExpirationTime;
    }


	//设置登录信息
	public void SetLoginData(string _CequipmentMark,string _Token)
	{
		P_CequipmentMark=_CequipmentMark;
		P_Token=_Token;
	}


	//设置Vip名字
	public void SetVipName(string _vipname)
	{
		P_VipName=_vipname;
	}


    #region  商城已购买课程
    public void SetShopCourse(string con)
    {
       // Spaces are removed first, so a blank string returns early. Ids are '|'-separated and
       // appended to JM_Player's list, which is not cleared; non-positive, unparsable and already
       // present ids are skipped. Example: "3| 5|3|" adds 3 and 5.
       con= con.Replace(" ", string.Empty);

       if (con == null || con == string.Empty)
       {
           return;
       }
       string[] mgData = con.Split('|');

        int len = mgData.Length;
        if(Singleton<JM_Player>.Instance.ShopCourse==null)
            Singleton<JM_Player>.Instance.ShopCourse=new List<int>();

        for (int i = 0; i < len; i++)
        {
            int itemid = 0;
            int.TryParse(mgData[i],out itemid);
            if (itemid > 0 && Singleton<JM_Player>.Instance.ShopCourse.IndexOf(itemid)<0)
            {
                Singleton<JM_Player>.Instance.ShopCourse.Add(itemid);
            }
        }
        
    }
    #endregion
    #region  商城已购买主题
    /// <summary>
    /// Same parsing as SetShopCourse, appending to JM_Player's ShopTheme.
    /// </summary>
    public void SetShoptheme(string con)
    {
       con= con.Replace(" ", string.Empty);

       if (con == null || con == string.Empty)
       {
           return;
       }
       string[] mgData = con.Split('|');

        int len = mgData.Length;

        for (int i = 0; i < len; i++)
        {
            int itemid = 0;
            int.TryParse(mgData[i], out itemid);
            if (itemid > 0 && Singleton<JM_Player>.Instance.ShopTheme.IndexOf(itemid) < 0)
            {
                Singleton<JM_Player>.Instance.ShopTheme.Add(itemid);
            }
        }
    }
    #endregion

	//设置层级关系
	public void SetLevelList(string con)
		{

		// Zero, unparsable and repeated levels are skipped; negatives are kept.
		UserLevelList.Clear();
		
		
		string[] levelArr=con.Split('|');
		
		int arrLen=levelArr.Length;
		for(int i=0 ; i<arrLen;i++)
			{
			int levelID=0;
			if(int.TryParse(levelArr[i],out levelID) && levelID!=0 && !UserLevelList.Contains(levelID))
				{
				UserLevelList.Add(levelID);
				}

			}
		// A single level becomes the current choice, otherwise the choice stays as it was;
		// visitors are then forced to -1. Example: "2|2|0" gives [2] and choice 2.
		if(UserLevelList.Count==1)
			NowUserChooseLevel=UserLevelList[0];
		
		if(Singleton<JM_Player>.Instance.NowLoginstate==LoginState.Visitor)
			NowUserChooseLevel=-1;
		}
	//保存信息
	public void SaveDataToLocal()
	{
		//游客模式本地信息不用保存
		if (P_LoginState == (int)LoginState.Visitor)
			return;
		
		string Account = Singleton<ProjectDef>.Instance.GetDeviceUniqueIdentifier();
		
		string _PID = Security.AESEncrypt(P_ID+string.Empty, Account);
		string _Name = Security.AESEncrypt(P_Name, Account);
		string _Credit = Security.AESEncrypt(P_Credit+string.Empty, Account);
		string _Token = Security.AESEncrypt(P_Token, Account);
		string _UserEndTime =Security.AESEncrypt(P_VipExpirationTime,Account);
		string _viplevel = Security.AESEncrypt(P_VipLevel+string.Empty, Account);
		string _viptype = Security.AESEncrypt((int)P_VipType+string.Empty, Account);
		string _Cequipment = Security.AESEncrypt(P_CequipmentMark, Account);
		string userVipName = Security.AESEncrypt(P_VipName, Account);

        string userLevel = Security.AESEncrypt(NowUserChooseLevel+string.Empty, Account);

        // Ids are joined with a trailing '|', which the '|' parsers above accept since the last
        // empty entry reads as 0.
        string shopCourse = string.Empty;//已购买课程ID
        if (Singleton<JM_Player>.Instance.ShopCourse != null)
        {
            foreach (int id in Singleton<JM_Player>.Instance.ShopCourse)
            {
                shopCourse = shopCourse + id + "|";
            }
        }
        shopCourse = Security.AESEncrypt(shopCourse, Account);
        string shopTheme = string.Empty;//已购买主题ID
        if (Singleton<JM_Player>.Instance.ShopTheme != null)
        {
            foreach (int id in Singleton<JM_Player>.Instance.ShopTheme)
            {
                shopTheme = shopTheme + id + "|";
            }
        }
        shopTheme = Security.AESEncrypt(shopTheme, Account);
		// Twelve encrypted values, one per CRLF line; the order is the file layout, so each
		// field's position must stay fixed.
		string Content =_PID+"\r\n"+
		_Name+"\r\n"+
		_Credit+"\r\n"+
		_Token+"\r\n"+
		_UserEndTime+"\r\n"+
		_viplevel+"\r\n"+
		_viptype+"\r\n"+
		_Cequipment+"\r\n"+
		shopCourse+"\r\n"+
		shopTheme + "\r\n" + userVipName + "\r\n" + userLevel;
		downloadManager.instance.SaveStringData(Singleton<DownloadDef>.Instance.GetUserInfoPath(),Content);
		
	}
	
}
