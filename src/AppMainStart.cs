/*
 * Drives the main screen's start-up. When the player is not returning from a course, Awake checks
 * the chosen level's data version with the server. CheckLevel calls CheckVn, whose reply goes to
 * CompareVn. If the server reports a version, a second request fetches the level list into
 * GetNewLevelList, which caches it and records the version before InitSence. Otherwise the cached
 * list is used, or an error prompt retries CheckVn. InitSence builds the theme list and ends in
 * InitTrainScence, which places the level's scene under the UI root. The fields level,
 * local_theme, NewestVersion and NewestTheme carry state between these callbacks in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class AppMainStart : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake so the login panels can call ExitLogin and GotoLoginScence; holds the most
    /// recently awakened instance.
    /// </summary>
    public static  AppMainStart Instance = null;
    private NetPost NP;
    private downloadManager DM;
    /// <summary>
    /// Parsed key/value reply of the version check, read by CompareVn for "levelVer" and "themeID".
    /// </summary>
    Dictionary<string, string> NetData = new Dictionary<string, string>();
    public AutoLogin AL;
    /// <summary>
    /// Level being loaded, copied from the player's NowLevelID in CheckVn and used for every path
    /// and request later in the same chain.
    /// </summary>
    int level = 1;
    int NewestVersion = 0;
    int NewestTheme = 0;
    /// <summary>
    /// Filled from the stored version record in CompareVn, then replaced by the server values once
    /// they arrive; local_theme later picks the starting theme in InitSence.
    /// </summary>
    int local_ver = 0;
    int local_theme = 0;
    public Text LogText;
    public void ShowLog(Toggle tog)
    {
        LogText.gameObject.SetActive(tog.isOn);
    }
	public void Awake()
	{
        Instance = this;
        // Cleared before either path fetches scene objects from the manager.
        Singleton<JM_UIObjectManager>.Instance.Clear();
        // When coming back from a course the level data is already loaded, so the network check is
        // skipped and the scene is rebuilt directly.
        if(!Singleton<JM_Player>.Instance.CourseOut)
        {
            CheckLevel();
        }
        else
        {
            InitTrainScence();
        }  
	}
    public void CheckVn()
    {
        level = Singleton<JM_Player>.Instance.NowLevelID;
        // A level of zero or less sends no request and builds no scene here; CheckLevel routes
        // that case to the level picker first.
        if (level <= 0)
            return;

        NetForm form = new NetForm();
        form.AddData("levelID", level + string.Empty);
        form.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.GetLevelVionByID, form.data, Singleton<NetBaseDataManager>.Instance.GetLevelVersionPath(), CompareVn);
    }
    void CompareVn(string backMessage)
    {
        NetData = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(backMessage);

        Singleton<LevelversionManager>.Instance.GetVersion(level, out local_ver, out local_theme);

        // A "levelVer" key means the server answered; "themeID" is then read with the indexer and
        // int.Parse, so a missing key or non-numeric text throws.
        if (NetData.ContainsKey("levelVer"))
        {
            NewestVersion = int.Parse(NetData["levelVer"]);
            NewestTheme = int.Parse(NetData["themeID"]);
            // Loads the cached level list; its result is not checked on this path because a fresh
            // list is requested below.
            Singleton<ThemeDataManager>.Instance.loadData(Singleton<DownloadDef>.Instance.GetLocalNewestLevelVersionPath(level), TextType.SteamText, null, null);
        }
        else
        {
            // No version in the reply: build from the cached list if it loads, else show error
            // 524, whose close action is CheckVn, so closing the prompt retries.
            if (Singleton<ThemeDataManager>.Instance.loadData(Singleton<DownloadDef>.Instance.GetLocalNewestLevelVersionPath(level), TextType.SteamText, null, null))
            {
                InitSence();
                return;
            }
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(524).Con, null, null, false, CheckVn, false);
            return;
        }

        local_ver = NewestVersion;
        local_theme = NewestTheme;

        NetForm form = new NetForm();
        form.AddData("levelID", level + string.Empty);
        form.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
        // GetNewLevelList receives the reply to this second request for the level list.
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.GetLevelListByID, form.data, Singleton<NetBaseDataManager>.Instance.GetLevelListPath(), GetNewLevelList);
    }
    void GetNewLevelList(string backMessage)
    {
        Dictionary<string, string> data = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(backMessage);
        if (data.ContainsKey("levelSetStr"))
        {
            // Server separators are turned into tabs and CRLF for the saved file, while the
            // in-memory load below parses the raw string with the server separators.
            string levelSetStr = data["levelSetStr"].Replace(Singleton<DownloadDef>.Instance.MessageColumnSprit, "\t").Replace(Singleton<DownloadDef>.Instance.MessageRowSprit, "\r\n");
            downloadManager.instance.SaveStringData(Singleton<DownloadDef>.Instance.GetLocalNewestLevelVersionPath(level), levelSetStr);
            Singleton<ThemeDataManager>.Instance.LoadStringtext(data["levelSetStr"], 0, Singleton<DownloadDef>.Instance.MessageColumnSprit, Singleton<DownloadDef>.Instance.MessageRowSprit);
            // The new version is recorded only after the list is saved and loaded, so a reply
            // without a list leaves the old record.
            Singleton<LevelversionManager>.Instance.AddOrReplaceVersion(level, NewestVersion, NewestTheme);
            InitSence();
        }
        else
        {
            // Builds from whatever CompareVn already loaded from the cache.
            InitSence();
            Debug.Log("本地数据登录");
        }
    }
    void InitSence()
    {
        Singleton<JM_Player>.Instance.init(Singleton<DownloadDef>.Instance.GetLocalLevelVersionPath(level));

        List<ThemeBaseData> themeList = new List<ThemeBaseData>();
        foreach (ThemeBaseData val in Singleton<ThemeDataManager>.Instance.GetAllData().Values)
        {
            themeList.Add(val);
        }     
        // Themes are ordered as the manager's dictionary yields them; the stored theme's position
        // is made 1-based, e.g. the third theme gives 3, and a theme not found gives IndexOf -1,
        // so 0.
        Singleton<JM_Player>.Instance.NowMounthThemeIndex = themeList.IndexOf(Singleton<ThemeDataManager>.Instance.GetThemeBaseDara(local_theme)) + 1;
        Singleton<JM_Player>.Instance.NowThemeData = themeList;
        InitTrainScence();
    }
    public void InitTrainScence()
    {
        // Scene objects are named by level, e.g. level 3 gives "PrimaryScence3"; it is reparented
        // with unit scale and zero position before being shown.
        GameObject Sence = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("PrimaryScence" + Singleton<JM_Player>.Instance.NowLevelID);
        Sence.transform.SetParent(UI_GameobjectRoot.instance.SenceContent.transform);
        Sence.transform.localScale = Vector3.one;
        Sence.transform.localPosition = Vector3.zero;
        Sence.SetActive(true);
        UI_GameobjectRoot.instance.MainHomePage.SetActive(true);
        UI_GameobjectRoot.instance.PrimaryScence = Sence;
        Sence.GetComponent<AnimController>().InitAnim();
        CourseUIRotation.Instance.InitTrain();
        // Menu buttons are set up only when a carriage exists and the player is not inside it.
        if (TrainCarrige.instance != null && !TrainCarrige.instance.InCarrage)
        {
            MenuEvent.instance.InitMenueButton(3.3f);
        }
    }
    public void CheckLevel()
    {
        // No saved level choice opens the level picker instead of loading anything.
        if (Singleton<JM_Player>.Instance.playerInfoData.NowUserChooseLevel <= 0)
        {
            MenuEvent.instance.OnclickLevelChenge();
            return;
        }
        Singleton<JM_Player>.Instance.NowLevelID = Singleton<JM_Player>.Instance.playerInfoData.NowUserChooseLevel;
        CheckVn();
    }
    public void ChengeLevel(int id)
    {
        System.GC.Collect();
        Singleton<JM_Player>.Instance.CourseOut = false;
        Singleton<CourseDownManager>.Instance.ClearAllDown();
        CourseUIRotation.Instance.SliderMomentFlag = false;
        StartCoroutine(WaitLoadNewScence(id));
    }
    IEnumerator WaitLoadNewScence(int id)
    {
        // After a 1.4 s wait the new level is saved locally, so the reloaded scene's Awake finds
        // it through CheckLevel.
        yield return new WaitForSeconds(1.4f);
        Singleton<AppExitManager>.Instance.ShowEndpanle = false;
        Singleton<JM_Player>.Instance.NowLevelID = id;
        Singleton<JM_Player>.Instance.playerInfoData.NowUserChooseLevel = id;
        Singleton<JM_Player>.Instance.playerInfoData.SaveDataToLocal();
        Application.LoadLevelAsync("EnptyScence");
    }
    public void ExitLogin()
    {
        GotoLoginScence();
    }
    public void GotoLoginScence()
    {
        // Version data, player info, shop lists and login flags are reset before the login scene
        // loads, so auto-login does not run there.
        Singleton<DownloadDef>.Instance.CleraAllVersionData();
        Singleton<JM_Player>.Instance.playerInfoData = new PlayerInfo();
        Singleton<JM_Player>.Instance.ShopCourse = new List<int>();
        Singleton<JM_Player>.Instance.ShopTheme = new List<int>();
        Singleton<JM_Player>.Instance.RunAutoLogin = false;
        Singleton<JM_Player>.Instance.CourseOut = false;
        Singleton<JM_Player>.Instance.playerInfoData = new PlayerInfo();
        Singleton<JM_Player>.Instance.ShopCourse = new List<int>();
        Singleton<JM_Player>.Instance.ShopTheme = new List<int>();
        Application.LoadLevelAsync("Login");
    }
}
