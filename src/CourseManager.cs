/*
 * Drives the knowledge lessons of a course. ShowCourseKnowledge chains three bundle downloads:
 * step data, baby model names, then knowledge data. The last one queues model assets and stores
 * their count in loadAllCount; each LoadTemAssetOK call counts one finished load until
 * StartShowKnowLedge runs the first lesson list. ExecuteknowL shows one lesson: level 2 runs its
 * P-type entries in one pass, and other levels run Step1, Step2 and Step3 in turn. ShowKnowLeage
 * and AutoShowNextKonwData move ShowKnowLedgeIndex within knowLedge. Leaving the range through
 * ExecuteknowL calls OnKnowLedgeEnd, which hides the lesson UI and hands control back to
 * Controller.
 */
using UnityEngine;

public class CourseManager : MonoBehaviour
{
    string CoursePath = "config/Theme1/Theme_0001/Courses_01";

    /// <summary>
    /// Knowledge entry IDs for the current step. ShowKnowLedgeIndex indexes into this array, and
    /// the lesson methods below read knowLedge[ShowKnowLedgeIndex] without checking it.
    /// </summary>
    public int[] knowLedge;

    public static CourseManager instance = null;

    public bool ShowKnowLeageIng = false;
    int ForwardOrBackwards;
    public bool ShowKnow;
    /// <summary>
    /// The number of asset loads that must report through LoadTemAssetOK before lessons start.
    /// </summary>
    int loadAllCount = 0;
    /// <summary>
    /// The step ID whose list is held in knowLedge. When it differs from Controller's current step,
    /// ShowKnowLeage reloads the list.
    /// </summary>
    public int ShowKnowLedgeID = 0;
    public int ShowKnowLedgeIndex = 0;
    /// <summary>
    /// Set when an all-round view was shown, so Step3 or OnKnowLedgeEnd can remove the Rotation
    /// component it leaves on the model container.
    /// </summary>
    bool ShowedAllView;
    /// <summary>
    /// Tracks whether the level-2 lesson being built showed a mascot animation. When it did not,
    /// the role animation object is hidden.
    /// </summary>
    bool NowStepShowMascotAnim = false;
    void Awake()
    {
        instance = this;
    }

    //过关知识资源加载
    public void ShowCourseKnowledge()
    {
        string url = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, Singleton<ProjectDef>.Instance.CourseShowStepName);
        downloadManager.instance.Down(url, LoadStepassetBack);
    }
    void LoadStepassetBack(DownCallBackData db)
    {
        // Without the step bundle the chain stops here and no lesson starts.
        if (db == null || db.assetBount == null) return;
        Singleton<LoadStepBaseDataManager>.Instance.Load(string.Empty, TextType.AssetBoundText, 16, db.assetBount.mainAsset as TextAsset);

        string url = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, Singleton<ProjectDef>.Instance.BabyCourse_ModelName);
        downloadManager.instance.Down(url, LoadBabyModelName);
        db.assetBount.Unload(true);
    }
    void LoadBabyModelName(DownCallBackData db)
    {
        // The baby model names are optional: the chain moves on to the knowledge bundle even when
        // this bundle is missing.
        if (db != null && db.assetBount != null)
        {
            Singleton<BabyModelBaseData>.Instance.Load(db.assetBount.mainAsset as TextAsset);
            db.assetBount.Unload(true);
        }
        string url = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, Singleton<ProjectDef>.Instance.CourseknowledgeName);
        downloadManager.instance.Down(url, LoadKnowledgecallback);
    }
    void LoadKnowledgecallback(DownCallBackData db)
    {
        if (db == null || db.assetBount == null) return;
        Singleton<knowledgeManager>.Instance.LoadData(string.Empty, TextType.AssetBoundText, db.assetBount.mainAsset as TextAsset);
        db.assetBount.Unload(true);
        // Sums what the managers return for each queued model. On level 2 the coloured per-step
        // objects, named ModelName_ColorID, are not queued.
        int count = 0;
        foreach (StepBaseData item in Singleton<LoadStepBaseDataManager>.Instance.GetAllStepBaseData().Values)
        {
            count += Singleton<JM_ABGameobjmanager>.Instance.AddTempObj(item.ModelName);
            if(Singleton<JM_Player>.Instance.NowLevelID!=2)
                count += Singleton<JM_ABObjectManager>.Instance.AddObj(item.ModelName + "_" + item.ColorID);
        }
        foreach (string item in Singleton<BabyModelBaseData>.Instance.GetAllData().Keys)
        {
            count += Singleton<JM_ABObjectManager>.Instance.AddObj(item);
        }
        loadAllCount = count;
        // When nothing was queued, lessons start at once. The scene setup below still runs
        // afterwards.
        if (count <= 0)
        {
            StartShowKnowLedge();
        }
        // A named scene loads its prefab from Prefab/UI/3DScence/. With no name, levels other than
        // 2 get the garden scene and level 2 gets none.
        string scencename = Singleton<LoadStepBaseDataManager>.Instance.ScenceName;
        if (scencename != string.Empty)
        {
            GameObject scenceObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByAppointName("Prefab/UI/3DScence/" + scencename);
            if (scenceObj != null)
            {
                scenceObj.transform.SetParent(UIRoot_3d.instance.ScenceContent);
                scenceObj.SetActive(true);
            }
        }
        else if(Singleton<JM_Player>.Instance.NowLevelID!=2)
        {
            GameObject scenceObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ScenceGarden");
            if (scenceObj != null)
            {
                scenceObj.transform.SetParent(UIRoot_3d.instance.ScenceContent);
                scenceObj.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Counts finished asset loads for comparison with loadAllCount.
    /// </summary>
    int Tem_loadCallbackCouint = 0;
    public void LoadTemAssetOK()
    {
        Tem_loadCallbackCouint++;
        // Each queued load reports once, loaded or failed, and only while ShowKnow is false, so the
        // start runs once, after the last load.
        if (Tem_loadCallbackCouint >= loadAllCount)
        {
            StartShowKnowLedge();
        }
    }
    void StartShowKnowLedge()
    {
        // Hides the loading indicator once all assets are in.
        UIRoot_3d.instance.LoadIngObj.SetActive(false);
        ShowKnow = true;
        knowLedge = Singleton<LoadStepBaseDataManager>.Instance.GetFirstKnowLedgeList();
        ShowKnowLedgeIndex = 0;
        JM_Camera.instance.SetCameraMaxDis(Singleton<LoadStepBaseDataManager>.Instance.CameraDiffuseData.CameraMaxDis);//设置最大视角
        // An empty first list skips straight to the end handling.
        if (knowLedge.Length > 0)
        {
            ExecuteknowL(0);
        }
        else
        {
            OnKnowLedgeEnd();
        }
    }
    /// <summary>
    /// Nulling knowLedge makes the next ShowKnowLeage call on the same step reload the list through
    /// its knowLedge == null branch.
    /// </summary>
    public void ClearKnowLeageID()
    {
        ShowKnowLedgeIndex = 0;
        ShowKnowLeageIng = false;
        knowLedge = null;
    }
    /// <summary>
    /// 过关知识点切换
    /// </summary>
    /// <param name="IsNext">是否执行 下一个</param>
    /// <returns></returns>
    public bool ShowKnowLeage(bool IsNext)
    {
        int tmpid = Controller.Instance.GetNowStepID();
        if (tmpid != ShowKnowLedgeID)
        {
            ShowKnowLedgeID = tmpid;
            StepData tmpstepdata = Singleton<LoadStepBaseDataManager>.Instance.GetStepDataByID(tmpid);
            // ShowKnowLedgeID is already updated when this returns false, so the next call takes
            // the same-step branch.
            if (tmpstepdata == null) return false;
            if (tmpstepdata.KnowLedge.Length > 0)
            {
                knowLedge = tmpstepdata.KnowLedge;
                if (IsNext)
                {
                    ShowKnowLedgeIndex = 0;
                }
                else
                    ShowKnowLedgeIndex = knowLedge.Length - 1;
                ExecuteknowL(ShowKnowLedgeIndex);
            }
            else return false;
        }
        else
        {
            StepData tmpstepdata = Singleton<LoadStepBaseDataManager>.Instance.GetStepDataByID(tmpid);
            if (tmpstepdata == null || tmpstepdata.KnowLedge.Length <= 0) return false;
            // A null list means ClearKnowLeageID ran. The index is primed to -1 or Length, so the
            // step below lands on the first or last entry. For example, Length 3 going back gives
            // 3, then 2.
            if (knowLedge == null)
            {
                if (tmpstepdata == null) return false;
                if (tmpstepdata.KnowLedge.Length > 0)
                {
                    knowLedge = tmpstepdata.KnowLedge;
                }
                else
                { return false; }
                ShowKnowLedgeID = tmpid;
                if (!IsNext)
                { ShowKnowLedgeIndex = knowLedge.Length; }
                else
                    ShowKnowLedgeIndex = -1;
            }
            if (knowLedge.Length > 0)
            {
                if (IsNext)
                {
                    ShowKnowLedgeIndex++;
                }
                else
                    ShowKnowLedgeIndex--;
                // Out of range returns false and leaves the index where it moved to. ExecuteknowL
                // is not called, so OnKnowLedgeEnd does not run from here.
                if (ShowKnowLedgeIndex >= knowLedge.Length || ShowKnowLedgeIndex < 0)
                {
                    return false;
                }
                else
                {
                    ExecuteknowL(ShowKnowLedgeIndex);
                }
            }
        }
        return true;
    }
    /// <summary>
    /// There is no bounds check here. ExecuteknowL calls OnKnowLedgeEnd when the new index leaves
    /// the list.
    /// </summary>
    public void AutoShowNextKonwData(bool ISNext = true)
    {
        if (ISNext)
        {
            ShowKnowLedgeIndex++;
        }
        else
        {
            ShowKnowLedgeIndex--;
        }
        ExecuteknowL(ShowKnowLedgeIndex);
    }
    /// <summary>
    /// 执行知识点
    /// </summary>
    /// <param name="LID"></param>
    public void ExecuteknowL(int LID)
    {
        if (LID >= knowLedge.Length || LID < 0)
        {
            OnKnowLedgeEnd();
            return;
        }
        // The shared previous button is hidden on the first lesson and shown on every later one.
        if (LID <= 0)
        {
            ShowknowledgeManager.instance.PublickLastStepButton.SetActive(false);
        }
        else
        {
            ShowknowledgeManager.instance.PublickLastStepButton.SetActive(true);
        }
        // The camera stays locked while a lesson shows. OnKnowLedgeEnd unlocks it.
        JM_Camera.instance.SetCameraCanMove(false);
        // Level 2 uses the P lesson types; other levels go Step1 (background), Step2 (mascot,
        // dialogue), then Step3.
        if (Singleton<JM_Player>.Instance.NowLevelID == 2)
        {
            LoadPKnowLedge();
        }
        else
        {
            Step1();
        }
    }
    void LoadPKnowLedge()
    {
        // The lesson is looked up through ShowKnowLedgeIndex, not through the index passed to
        // ExecuteknowL.
        knowledgeBaseData lesson = Singleton<knowledgeManager>.Instance.GetknowledgeBaseData(knowLedge[ShowKnowLedgeIndex]);
        int count = lesson.knowledgeCount;
        for (int i = 0; i < count; i++)
        {
            // When LoadPAnmin returns false for a mascot animation, building stops here.
            // LoadPKnowLedge is handed to it, so the whole build can be started again from the
            // top.
            if ((lesson.KType[i] == knowledgeType.PMascotAnim) && !ShowknowledgeManager.instance.LoadPAnmin(LoadPKnowLedge, lesson.AssetPath[i])) return;
        }
        ShowknowledgeManager.instance.HideAll();
        // Reset before the entries run. The PMascotAnim case sets it again.
        NowStepShowMascotAnim = false;
        for (int i = 0; i < count; i++)
        {
            LoadPKnowLedge(lesson.KType[i], lesson.AssetPath[i]);
        }
        if (!NowStepShowMascotAnim)
        {
            ShowknowledgeManager.instance.PRoleAnim.gameObject.SetActive(false);
        }
    }
    void LoadPKnowLedge(knowledgeType type, string path)
    {
        switch (type)
        {
            case knowledgeType.ModelGranule:
                ShowModelGranule();
                break;
            case knowledgeType.PMascotAnim:
                NowStepShowMascotAnim = true;
                ShowknowledgeManager.instance.ShowPMascotAnim(path);
                break;
            case knowledgeType.PStoryMovie:
                ShowknowledgeManager.instance.ShowPMovie(path, ShowKnowLedgeIndex, knowLedge[ShowKnowLedgeIndex]);
                break;
            case knowledgeType.Pmusic:
                ShowknowledgeManager.instance.ShowPMusic(path);
                break;
            case knowledgeType.PDilogueQuestion:
                break;
            case knowledgeType.PMustDilogueQuestion:
                ShowknowledgeManager.instance.ShowPMustDilogueQuestion(path);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 经过第一次顺序化执行后剩下的初始化
    /// </summary>
    void Step1()
    {
        ShowknowledgeManager.instance.GetScreenTouchObj.SetActive(false);
        // Step1Ing becomes true only when a background is shown. The chain then stops, and Step2
        // is left to a later call of the public method.
        Step1Ing = false;
        knowledgeBaseData lesson = Singleton<knowledgeManager>.Instance.GetknowledgeBaseData(knowLedge[ShowKnowLedgeIndex]);
        int count = lesson.knowledgeCount;
        for (int i = 0; i < count; i++)
        {
            // Only the first ShowBG entry is used, because of the break.
            if (lesson.KType[i] == knowledgeType.ShowBG)
            {
                ShowBG(lesson.AssetPath[i]);
                Step1Ing = true;
                break;
            }
        }
        if (!Step1Ing)
        {
            Step2();
        }
    }
    bool Step1Ing;
    public void Step2()
    {
        // Every mascot entry is shown with movement enabled. The first dialogue entry calls
        // ShowDialog(false) and each later one ShowDialog(true), because Step2ing is set after the
        // first.
        Step2ing = false;
        knowledgeBaseData lesson = Singleton<knowledgeManager>.Instance.GetknowledgeBaseData(knowLedge[ShowKnowLedgeIndex]);
        int count = lesson.knowledgeCount;
        for (int i = 0; i < count; i++)
        {
            if (lesson.KType[i] == knowledgeType.ShowMascotAnim)
            {
                ShowMascotAnim(lesson.AssetPath[i], true);
            }
            if (lesson.KType[i] == knowledgeType.ShowDialogue)
            {
                ShowDialog(Step2ing);
                Step2ing = true;
            }
        }
        // Without a dialogue entry the chain goes straight on to Step3. With one, Step3 waits for
        // a later call.
        if (!Step2ing)
        {
            Step3();
        }
    }
    bool Step2ing;
    bool Step3ing;
    public void Step3()
    {
        Step3ing = false;
        knowledgeBaseData lesson = Singleton<knowledgeManager>.Instance.GetknowledgeBaseData(knowLedge[ShowKnowLedgeIndex]);
        int count = lesson.knowledgeCount;
        // Touch input, turned off in Step1, is turned back on here.
        ShowknowledgeManager.instance.GetScreenTouchObj.SetActive(true);
        // The rotation added for an all-round view is removed before the next lesson's entries run,
        // so the model does not keep spinning.
        if (ShowedAllView)
        {
            Rotation tmprot = ShowModel.instance.ModeContainer.GetComponent<Rotation>();
            if (tmprot != null)
                Destroy(tmprot);
            ShowedAllView = false;
        }
        // Every entry runs here. Mascot and dialogue entries already handled in Step2 run again,
        // this time with movement off and the dialogue path.
        for (int i = 0; i < count; i++)
        {
            SetKnowLedge(lesson.KType[i], lesson.AssetPath[i]);
        }
    }
    void SetKnowLedge(knowledgeType type, string path)
    {
        switch (type)
        {
            case knowledgeType.Movie:
                PlayMovie(path);
                break;
            case knowledgeType.Prefab:
                ShowPrefba(path);
                break;
            case knowledgeType.PrefabChoose:
                ShowPrefbaChoose(path);
                break;
            case knowledgeType.voice:
                ShowAudio(path);
                break;
            case knowledgeType.ModelGranule:
                ShowModelGranule();
                break;
            case knowledgeType.ShowAllView:
                ShowAllView();
                break;
            case knowledgeType.ShowMascotAnim:
                ShowMascotAnim(path,false);
                break;
            case knowledgeType.ShowDialogue:
                ShowDialog(path);
                break;
            default:
                break;
        }
    }
    void PlayMovie(string path)
    {
        // The path is mapped to a local video file. The main UI background and the touch object
        // are hidden while the video plays.
        path = Singleton<DownloadDef>.Instance.GetLocalVideoPath(path);
        ControllerClickEvent.Instance.MainUI_BG.SetActive(false);
        ShowknowledgeManager.instance.GetScreenTouchObj.SetActive(false);
        ShowknowledgeManager.instance.Play(path);
    }
    void ShowPrefba(string path)
    {
        ShowknowledgeManager.instance.ShowPrefba(path);

    }
    void ShowAudio(string path)
    {
        ShowknowledgeManager.instance.PlayVoice(path);
    }
    void ShowModelGranule()
    {
        ShowknowledgeManager.instance.ShowModelGranule();
    }
    void ShowAllView()
    {
        ShowedAllView = true;
        ShowknowledgeManager.instance.ShowAllView();
    }
    void ShowMascotAnim(string path,bool ismove)
    {
        ShowknowledgeManager.instance.ShowMascot(path,ismove);
    }
    void ShowPrefbaChoose(string path)
    {
        ShowknowledgeManager.instance.ShowPfefbaChoose(path);
    }
    void ShowBG(string path)
    {
        ShowknowledgeManager.instance.ShowScreenBG(path);
    }
    void ShowDialog(bool delate)
    {
        ShowknowledgeManager.instance.ShowDialog(delate);
    }
    void ShowDialog(string path)
    {
        ShowknowledgeManager.instance.ShowDialog(path);
    }
    /// <summary>
    /// 自动进入下一关
    /// </summary>
    /// <returns></returns>
    public bool AutoToNextStep()
    {
        knowledgeBaseData lesson = Singleton<knowledgeManager>.Instance.GetknowledgeBaseData(knowLedge[ShowKnowLedgeIndex]);
        int count = lesson.knowledgeCount;
        for (int i = 0; i < count; i++)
        {
            if (lesson.KType[i] == knowledgeType.AutoNextStep)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 得到当前知识数据是否有对话
    /// </summary>
    /// <returns></returns>
    public bool GetNowStepHaveDialog()
    {
        knowledgeBaseData lesson = Singleton<knowledgeManager>.Instance.GetknowledgeBaseData(knowLedge[ShowKnowLedgeIndex]);
        int count = lesson.knowledgeCount;
        for (int i = 0; i < count; i++)
        {
            if (lesson.KType[i] == knowledgeType.PMustDilogueQuestion)
            {
                return true;
            }
        }
        return false;
    }
    public bool GetNowStepHaveMiodelICO()
    {
        knowledgeBaseData lesson = Singleton<knowledgeManager>.Instance.GetknowledgeBaseData(knowLedge[ShowKnowLedgeIndex]);
        int count = lesson.knowledgeCount;
        for (int i = 0; i < count; i++)
        {
            if (lesson.KType[i] == knowledgeType.ModelGranule)
            {
                return true;
            }
        }
        return false;
    }
    public bool GetNowStepHaveMovie()
    {
        knowledgeBaseData lesson = Singleton<knowledgeManager>.Instance.GetknowledgeBaseData(knowLedge[ShowKnowLedgeIndex]);
        int count = lesson.knowledgeCount;
        for (int i = 0; i < count; i++)
        {
            if (lesson.KType[i] == knowledgeType.PStoryMovie)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 过关知识显示结束
    /// </summary>
    public void OnKnowLedgeEnd()
    {
        // A course with no steps ends at once and shows the public panel instead of the 3D UI.
        int stepCount = Singleton<LoadStepBaseDataManager>.Instance.GetAllStepData().Count;
        if (stepCount <= 0)
        {
            Controller.Instance.CourseISEnd();
            ShowknowledgeManager.instance.PublickPanle.SetActive(true);
            return;
        }
        ShowknowledgeManager.instance.HideAll();
        ShowknowledgeManager.instance.ClearAllCoursePalne();
        ShowknowledgeManager.instance.Show3DUI.SetActive(true);
        ControllerClickEvent.Instance.ShowMainUIObj(true);
        JM_Camera.instance.SetCameraCanMove(true);
        // Controller.InitData runs only on the first end of the lessons. FirstInit blocks it on
        // every later end.
        if (!FirstInit)
        {
            Controller.Instance.InitData();
        }
        FirstInit = true;
        Controller.Instance.CourseISEnd();
        // Removes the leftover rotation as Step3 does, so the model does not keep spinning after
        // the lessons end.
        if (ShowedAllView)
        {
            Rotation tmprot = ShowModel.instance.ModeContainer.GetComponent<Rotation>();
            if (tmprot != null)
                Destroy(tmprot);
            ShowedAllView = false;
        }
    }
    /// <summary>
    /// 关闭过关界面
    /// </summary>
    void CloseKnowLedge()
    {
        OnKnowLedgeEnd();
    }
    /// <summary>
    /// Setting this to Controller's current step makes ShowKnowLeage step within the held list
    /// instead of reloading it.
    /// </summary>
    public void SetShowKnowLedgeID(int id)
    {
        ShowKnowLedgeID = id;
    }
    public bool FirstInit = false;
}
