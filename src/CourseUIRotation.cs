/*
 * Builds one train per theme of the current level and, when a train is clicked, hides the home UI,
 * opens the carriage and fetches that theme's course list. A click runs OnClickTheme, then
 * CheckThemeVn, which asks the server for the theme version. Its reply goes to CompareThemeVn,
 * which loads the saved list first and then either keeps it or asks for a new list, handled by
 * GetNewThemeList. Every path except the 524 prompt ends in
 * TrainCarrige.instance.SetLoadData(true). The fields theme, ThemeData and NewestVersion carry the
 * clicked theme across these network callbacks, so they always hold the most recent click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 首页主题火车轮播：每个主题一节火车，点击后检查主题版本、下载主题课程列表并打开车厢
/// </summary>
public class CourseUIRotation : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Homepage.Show reaches MenuList through it.
    /// </summary>
    public static CourseUIRotation Instance = null;
    //轮播惯性
    public bool SliderMomentFlag = true;
    //当前显示的主题火车 key 主题ID
    public Dictionary<int, GameObject> ShowTrainObj = new Dictionary<int, GameObject>();
    //主题菜单列表
    public GameObject MenuList;

    /// <summary>
    /// Set by OnClickTheme and read later by the network callbacks, which take no theme argument of
    /// their own.
    /// </summary>
    int theme = 0;
    ThemeBaseData ThemeData;
    int NewestVersion = 0;
    /// <summary>
    /// Filled by ThemeVersionManager.GetVersion in CompareThemeVn and compared there with the
    /// server's version.
    /// </summary>
    int local_ver = 0;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 按当前等级的主题生成火车（NowThemeData 已由 AppMainStart.InitSence 填好）
    /// </summary>
    public void InitTrain()
    {
        // Only the map is emptied; train objects made by an earlier call are not removed or hidden
        // here.
        ShowTrainObj.Clear();
        foreach (ThemeBaseData val in Singleton<JM_Player>.Instance.NowThemeData)
        {
            // The train object is chosen by the level, e.g. level 3 gives
            // "TrainCarriageAnimation3", so every theme of a level gets the same kind of train.
            GameObject train = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("TrainCarriageAnimation" + Singleton<JM_Player>.Instance.NowLevelID);
            train.transform.SetParent(MenuList.transform);
            train.transform.localScale = Vector3.one;
            train.SetActive(true);
            // Since C# 5 each foreach pass has its own val, so each listener passes its own
            // theme's ID.
            train.GetComponent<Button>().onClick.AddListener(delegate { OnClickTheme(val.ID); });
            // The indexer replaces any earlier train with the same theme ID instead of throwing.
            ShowTrainObj[val.ID] = train;
        }
    }

    /// <summary>
    /// 点击主题火车：记下主题，打开车厢，等主题课程列表到了再生成课程
    /// </summary>
    /// <param name="themeID">火车的主题ID（ShowTrainObj 的 key）</param>
    public void OnClickTheme(int themeID)
    {
        theme = themeID;
        ThemeData = Singleton<ThemeDataManager>.Instance.GetThemeBaseDara(themeID);
        Singleton<JM_Player>.Instance.NowThemeID = themeID;
        Singleton<JM_Player>.Instance.NowSelectThemeIndex = Singleton<JM_Player>.Instance.NowThemeData.IndexOf(ThemeData);
        // 本地已下载课程的记录（课程按钮用来比较版本）
        Singleton<JM_Player>.Instance.LoadNowChooseCourseLocalData();
        // 车厢的黑板图从本地主题资源里取，没有就先下载
        if (!downloadManager.instance.GetFileExist(Singleton<DownloadDef>.Instance.GetLocalThemeDataPath(ThemeData.ICOAssetName)))
        {
            // The icon download runs alongside the version check; SaveThemeICO writes the file
            // when it arrives.
            downloadManager.instance.Down(Singleton<DownloadDef>.Instance.GetServerThemePath(ThemeData.ICOAssetName), SaveThemeICO);
        }

        // Homepage.Show switches these objects back on when the carriage is closed.
        UI_GameobjectRoot.instance.PrimaryScence.SetActive(false);
        UI_GameobjectRoot.instance.MainHomePage.SetActive(false);
        UI_GameobjectRoot.instance.Menus.SetActive(false);
        // The carriage is reset and shown before the course list is known; SetLoadData(true) tells
        // it later that the list is ready.
        TrainCarrige.instance.ResetInit();
        TrainCarrige.instance.ShowTrain();
        TrainCarrige.instance.LoadInit();
        CheckThemeVn();
    }

    void SaveThemeICO(DownCallBackData DB)
    {
        // On a failed download nothing is saved, so the file is still missing and the next click
        // downloads it again.
        if (DB == null || DB.assetBount == null)
        {
            Debug.Log("ThemeICO Not Find      " + ThemeData.ICOAssetName);
            return;
        }
        // FileMode.Create overwrites any older file; Unload(false) frees the bundle but keeps
        // assets already loaded from it.
        downloadManager.instance.SaveByteData(Singleton<DownloadDef>.Instance.GetLocalThemeRootPath(), ThemeData.ICOAssetName + Singleton<DownloadDef>.Instance.AssetBundleSuffixName, DB.DownData, FileMode.Create);
        DB.assetBount.Unload(false);
    }

    void CheckThemeVn()
    {
        NetForm form = new NetForm();
        // Adding string.Empty turns the int into text, e.g. 12 becomes "12".
        form.AddData("themeID", theme + string.Empty);
        form.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.GetThemeVionByID, form.data, Singleton<NetBaseDataManager>.Instance.GetThemeVertionPath(), CompareThemeVn);
    }

    void CompareThemeVn(string backMessage)
    {
        Dictionary<string, string> NetData = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(backMessage);
        Singleton<ThemeVersionManager>.Instance.GetVersion(theme, out local_ver);
        // 先读本地保存的课程列表，版本相同或者连不上服务器时就用它
        Singleton<CourseDataManager>.Instance.loadData(Singleton<DownloadDef>.Instance.GetLocalNewestThemeVersionPath(theme), TextType.SteamText, null, null);
        bool haveLocal = Singleton<CourseDataManager>.Instance.GetAllData().Count > 0;

        if (NetData.ContainsKey("themeVer"))
        {
            // int.Parse throws if the server sends a non-numeric version.
            NewestVersion = int.Parse(NetData["themeVer"]);
            // E.g. server 5 and saved 5 with a saved list keeps that list; server 6, or no saved
            // list, falls through to fetch a new one.
            if (haveLocal && NewestVersion == local_ver)
            {
                TrainCarrige.instance.SetLoadData(true);
                return;
            }
        }
        else
        {
            // 没有版本：用本地的课程列表，没有本地的就提示 524，关闭后重试
            if (haveLocal)
            {
                TrainCarrige.instance.SetLoadData(true);
                return;
            }
            // Closing the prompt calls CheckThemeVn again, so the whole check repeats; SetLoadData
            // is not called on this path.
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(524).Con, null, null, false, CheckThemeVn, false);
            return;
        }

        // Reached when the versions differ or no saved list exists.
        NetForm form = new NetForm();
        form.AddData("themeID", theme + string.Empty);
        form.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.GetThemeListByID, form.data, Singleton<NetBaseDataManager>.Instance.GetThemeListPath(), GetNewThemeList);
    }

    void GetNewThemeList(string backMessage)
    {
        Dictionary<string, string> data = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(backMessage);
        if (data.ContainsKey("themeSetString"))
        {
            // 和等级列表一样：保存成 TAB / CRLF 文件，内存里按服务器的分隔符解析
            string themeSetString = data["themeSetString"].Replace(Singleton<DownloadDef>.Instance.MessageColumnSprit, "\t").Replace(Singleton<DownloadDef>.Instance.MessageRowSprit, "\r\n");
            downloadManager.instance.SaveStringData(Singleton<DownloadDef>.Instance.GetLocalNewestThemeVersionPath(theme), themeSetString);
            Singleton<CourseDataManager>.Instance.LoadStringdata(0, data["themeSetString"], Singleton<DownloadDef>.Instance.MessageRowSprit, Singleton<DownloadDef>.Instance.MessageColumnSprit);
            // The new version is recorded only after the list is saved, so a reply without a list
            // leaves the old version and the next click fetches again.
            Singleton<ThemeVersionManager>.Instance.AddOrReplaceVersion(theme, NewestVersion);
        }
        else
        {
            // 没有课程列表：用前面读到的本地列表
            Debug.Log("本地数据主题");
        }
        // Without a new list, whatever CompareThemeVn loaded from disk stays in use, even if it is
        // empty.
        TrainCarrige.instance.SetLoadData(true);
    }
}
