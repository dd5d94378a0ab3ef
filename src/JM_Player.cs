/*
 * Singleton session state shared across screens: the current level, course and theme, list
 * positions, the logged-in player's info, purchased course and theme ids, and the data managers
 * that parse theme and course text.
 */
using System.Collections.Generic;
using UnityEngine;

public class JM_Player : Singleton<JM_Player>
{
    public int NowLevelID=1;   //当前课程所属等级
    public int NowCourseID = 1;  //当前课程ID
    public int NowThemeID;//当前主题ID
	public int NowSelectThemeIndex;//当前选择的主题INDEX  用于翻页
	public int NowMounthThemeIndex;//当前本月推荐主题INDEX

	public float CourseSliderPos;//课程滚动列表位置
	public Homepage homePage=null;//当前首页
	public bool CourseOut=false;//是否从课程出来
	public bool ClickPayTheme;//是否点击了收费课程
	public bool Antikids=false;//是否通过防沉迷


	public LoginState NowLoginstate=LoginState.LocalInfo;//当前游客类型
	public PlayerInfo playerInfoData=null;//玩家信息
	public int[] StarArray;//星星数组

	public bool GoToLoginOrRegister=true;//是否来自游客模式
	public Dictionary<int, int> ThemeVersion = new Dictionary<int, int> ();    //所有主题及相应的版本
	public List<ThemeBaseData>	NowThemeData=new List<ThemeBaseData> ();	//当前主题下所有信息,上层已经解析
	public ThemeDataManager ThemeDataManagerData=new ThemeDataManager ();

	public CourseDataManager courseDataManager=new CourseDataManager ();
	public bool RunAutoLogin=true;

    public List<int> ShopCourse= new List<int>();
    public List<int> ShopTheme = new List<int>();

	public List<int> UserCourseRecord=new List<int>();//大本营课程
	
	//初始化玩家资料
	public void InitPlayerInfo()
	{
		// Runs only once: the purchase lists are reset when PlayerInfo is first created, not on
		// later calls.
		if(playerInfoData==null)
		{
			playerInfoData=new PlayerInfo();
            Singleton<JM_Player>.Instance.ShopCourse = new List<int>();
            Singleton<JM_Player>.Instance.ShopTheme= new List<int>();
		}
	}
	public void init(string path){
		ThemeDataManagerData.loadData(path,TextType.SteamText,null,null);
	}
	public void LoadNowChooseCourseLocalData()
    {
		// Uses NowThemeID, so the theme must be chosen before this loads its course data.
		string path = Singleton<DownloadDef>.Instance.GetLocalThemeVersionPath (NowThemeID);
		courseDataManager.loadData (path, TextType.SteamText, null, null);
	}
}
