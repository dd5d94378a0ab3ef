/*
 * Boots a course by chaining asynchronous loads. Start reads the level's public-asset list from a
 * Resources text file and has downloadManager load those assets. Their callback,
 * LoadPublickAsseOK, downloads the course's public-asset bundle. loadpublickasstcallback parses
 * its text, loads the listed course assets and unloads the bundle. init then loads UI paths,
 * colour and model-name tables and calls CourseManager.ShowCourseKnowledge. When the bundle is
 * missing, init runs at once. Escape or Q leaves the course, and OnDestroy clears two object
 * managers.
 */
using UnityEngine;

public class Appstart : MonoBehaviour
{
    public static bool AddAllTem = false;
    void Start()
    {
        // The path is built as config/publickAsset/<NowLevelID>/publickAsset.
        string path = "config/publickAsset/" + Singleton<JM_Player>.Instance.NowLevelID + "/" + "publickAsset";
        Singleton<Course_PublickModelManager>.Instance.LoadData(path, TextType.RescouseText);//下载公共资源文件
        //下载课程里的公共资源
        PublickAsset publicAssets = new PublickAsset();
        publicAssets.data = Singleton<Course_PublickModelManager>.Instance.GetAllPublickAssetName(true);
        publicAssets.LoadAllCallBack = LoadPublickAsseOK;
        publicAssets.StreamingAssetAdress = true;
        downloadManager.instance.LoadPublickAsset(0, publicAssets);
    }
    void LoadPublickAsseOK()
    {
        string url = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, Singleton<ProjectDef>.Instance.CoursePublickAssetName);
        downloadManager.instance.Down(url, loadpublickasstcallback);//下载关卡公用文件
    }
    void loadpublickasstcallback(DownCallBackData db)
    {
        // Exiting becomes allowed as soon as the bundle request returns, whether or not it loaded.
        Singleton<AppExitManager>.Instance.CanExit = true;
        if (db == null || db.assetBount == null)
        {
            init();
            return;
        }
        Singleton<Course_PublickModelManager>.Instance.LoadData(string.Empty, TextType.AssetBoundText, db.assetBount.mainAsset as TextAsset);
        PublickAsset publicAssets = new PublickAsset();
        publicAssets.data = Singleton<Course_PublickModelManager>.Instance.GetAllPublickAssetName(false);
        publicAssets.LoadAllCallBack = init;
        downloadManager.instance.LoadPublickAsset(Singleton<JM_Player>.Instance.NowCourseID, publicAssets);
        // Unload(true) also destroys objects loaded from the bundle. The main text asset is
        // therefore parsed before this call.
        db.assetBount.Unload(true);
    }
    void init()
    {
        Singleton<JM_UIObjectLoadPath>.Instance.LoadAllpath();
        Singleton<ColorDataManager>.Instance.Load(string.Empty, TextType.RescouseText, 0, null);
        Singleton<ModelNameManager>.Instance.Load(string.Empty, TextType.RescouseText);
        CourseManager.instance.ShowCourseKnowledge();
    }
    void OnDestroy()
    {
        Singleton<JM_ABGameobjmanager>.Instance.clear();
        Singleton<JM_GameobjectManager>.Instance.Clear();
    }
    void Update()
    {
        // Either key ends the course through CourseEnd.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
        {
            CourseEnd.instance.OnClickOutCourse();
        }
    }
}
