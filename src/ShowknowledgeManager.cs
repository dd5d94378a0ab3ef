/*
 * Presents the content of course knowledge steps on one screen. Each Show method displays one kind
 * of step: a prefab, voice, a model icon grid, a panorama, a background image, a dialog, a choice
 * question, or the second mascot's animation, music and movie. Assets are found through
 * DownloadDef paths keyed by NowCourseID. They load through JM_ABGameobjmanager, downloadManager
 * and AudioManager channel 4. HideAll clears the current step and reports whether any
 * out-animation started. GetTouch and WaitGotoLast use that result to wait RoleMoveOutTime before
 * asking CourseManager for the next or previous step. Loaded prefabs are kept in PrefbaLoad so
 * HideAll can hide them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using DG.Tweening;
using UnityEngine.UI;

public class ShowknowledgeManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it is still null for code that runs before this
    /// component's first Start.
    /// </summary>
    public static ShowknowledgeManager instance = null;

    public Text LogText;
    /// <summary>
    /// 背景遮罩
    /// </summary>
    public GameObject MaskBG;

    /// <summary>
    /// 背景电影播放器
    /// </summary>
    public MediaPlayerCtrl MediaCtrl1;

    /// <summary>
    /// Activated by PlayBGMovie before the background movie loads into MediaCtrl1.
    /// </summary>
    public GameObject PmoviePanle;

    /// <summary>
    /// The movie player used by Play. HideAll and OnMovieEnd both unload it.
    /// </summary>
    public MediaPlayerCtrl scrMedia;
    /// <summary>
    /// 显示3DUI
    /// </summary>
    public GameObject Show3DUI;

    /// <summary>
    /// 公共面板
    /// </summary>
    public GameObject PublickPanle;

    /// <summary>
    /// 播放视频
    /// </summary>
    public GameObject PlayMoviePanle;

    /// <summary>
    /// 显示模型颗粒动画lib
    /// </summary>
    public GameObject ShowModelGranulePanle;

    /// <summary>
    /// 模块颗粒父物件
    /// </summary>
    public RectTransform ModelGranuleContent;

    /// <summary>
    /// 模块颗粒的父物件
    /// </summary>
    public RectTransform ModelGranuleObjContent;

    /// <summary>
    /// 滚动条
    /// </summary>
    public ScrollRect Scroll;

    /// <summary>
    /// 课程描述
    /// </summary>
    public Text CourseDescription;
    
    /// <summary>
    /// 公共上一步按钮
    /// </summary>
    public GameObject PublickLastStepButton;
    /// <summary>
    /// 公共下一步按钮
    /// </summary>
    public GameObject PublickNextStepButton;

    /// <summary>
    /// 视频的上一步按钮
    /// </summary>
    public GameObject MovieLastStepButton;

    /// <summary>
    /// 视频的下一步按钮
    /// </summary>
    public GameObject MovieNextStepButton;


    /// <summary>
    /// 物件固定每行几个
    /// </summary>
    public int ModelGranuleLine;

    /// <summary>
    /// icowidth
    /// </summary>
    public int Ico_Width;

    /// <summary>
    /// ico高度
    /// </summary>
    public int Ico_Height;

    /// <summary>
    /// ico横向间距
    /// </summary>
    public int Ico_XSpance;

    /// <summary>
    /// ico纵向间距
    /// </summary>
    public int Ico_YSpance;

    /// <summary>
    /// 吉米物件
    /// </summary>
    public GameObject MascotObj;


    /// <summary>
    /// 吉君动画
    /// </summary>
    public Animator MascotAnim;

    /// <summary>
    /// 知识物件的父物件
    /// </summary>
    public Transform PrefbaKnowLedgeContent;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public GameObject Close_Button;


    //预置知识
    #region prefab
    private List<GameObject> PrefbaLoad = new List<GameObject>();
    #endregion

    /// <summary>
    /// Copied onto the Rotation component that ShowAllView adds.
    /// </summary>
    public float m_FinallySpeed;


    public AnimationCurve m_TimeSpeedCurve;

    /// <summary>
    /// 背景图
    /// </summary>
    public Image ScreenBG;

    /// <summary>
    /// 对白
    /// </summary>
    public GameObject DialogTextObj;
    public Text DialogText;


    /// <summary>
    /// 触发屏幕按钮
    /// </summary>
    public GameObject GetScreenTouchObj;

    /// <summary>
    /// 吉君第二种动画
    /// </summary>
    public Animator PRoleAnim;
    public PreschoolCourseQuestion PreschoolScript;
    /// <summary>
    /// Looked up on first use in LoadPAnmin or ShowPMascotAnim, then reused.
    /// </summary>
    private RectTransform PRoleAnimRectTransfrom;
    private bool Loaded;
    
    /// <summary>
    /// pass按钮
    /// </summary>
   public GameObject PPassButton;
   void Start()
    {
        instance = this;
        MediaCtrl1_Rect = MediaCtrl1.GetComponent<RectTransform>();
    }


    #region 点击屏幕
   /// <summary>
   /// Hides the touch catcher, then advances at once if nothing was animating out. Otherwise it
   /// waits in WaitGoNext first so the out-tweens can finish.
   /// </summary>
   public void GetTouch()
    {
        GetScreenTouchObj.SetActive(false);
        if (HideAll())
        {
            StartCoroutine(WaitGoNext());
        }
        else
        {
            CourseManager.instance.AutoShowNextKonwData(true);
        }
    }

    IEnumerator WaitGoNext()
    {
        // RoleMoveOutTime is also the duration of the out-tweens HideAll starts, so the next step
        // begins after they end.
        yield return new WaitForSeconds(Singleton<ProjectDef>.Instance.RoleMoveOutTime);
        CourseManager.instance.AutoShowNextKonwData(true);
    }

    /// <summary>
    /// 返回上一步
    /// </summary>
    public void WaitGotoLast()
    {

        // Does the same as GetTouch, but steps backward through OnClickAgo.
        if (HideAll())
        {
            StartCoroutine(WaitGoLast());
        }
        else
        {
            OnClickAgo();
        }
    }

    IEnumerator WaitGoLast()
    {
        yield return new WaitForSeconds(Singleton<ProjectDef>.Instance.RoleMoveOutTime);
        OnClickAgo();
    }
    #endregion

    #region 显示视频
    /// <summary>
    /// 播放视频
    /// </summary>
    public void Play(string MovieNane)
    {
        PlayMoviePanle.SetActive(true);
        scrMedia.m_bAutoPlay = true;
        scrMedia.Load("file://" + MovieNane);
        IsPlayIng = true;
    }
    
    private bool IsPlayIng;
    private bool ISready;
    private bool WaitGoNextIng = false;

    private void PlayMovie()
    {
        scrMedia.Play();
        ISready = false;
        IsPlayIng = true;
    }

    /// <summary>
    /// 跳过视频
    /// </summary>
    public void OnClickSkip()
    {
        OnMovieEnd();
    }

    /// <summary>
    /// Unloads the player, hides the movie panel, shows the main background again and advances to
    /// the next step.
    /// </summary>
    void OnMovieEnd()
    {
        IsPlayIng = false;
        scrMedia.UnLoad();
        PlayMoviePanle.SetActive(false);
        ControllerClickEvent.Instance.MainUI_BG.SetActive(true);
        CourseManager.instance.AutoShowNextKonwData(true);
    }
    #endregion

    #region 吉米的背景
    public void PlayBGMovie(string playpath,int id)
    {

        // The panel is shown first; playback itself starts from MediaCtrl1's OnReady callback, set
        // in ReadAndPlayNowPMovie.
        PmoviePanle.SetActive(true);
        ReadAndPlayNowPMovie(playpath, id);
    }
    private string NowPlayMovieName;

    /// <summary>
    /// Advances only if the current step has a movie or the knowledge index is 0; in every other
    /// case it does nothing.
    /// </summary>
    void AutoToNextMovie()
    {

        if (CourseManager.instance.GetNowStepHaveMovie())
        {
            OnClickNext();
        }
        else if (CourseManager.instance.ShowKnowLedgeIndex == 0)
        {
            OnClickNext();
        }
    }
    #endregion


    #region 预制物件
    /// <summary>
    /// 显示预制物件
    /// </summary>
    /// <param name="path"></param>
    public void ShowPrefba(string path)
    {
        // HideAll runs before the load request, so the last step's content is gone before the new
        // prefab is placed.
        HideAll();
        string desPath = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, path);
        Singleton<JM_ABGameobjmanager>.Instance.GetABGameobj(desPath, LoadprefbaCallback);

    }
    /// <summary>
    /// Parents the prefab under PrefbaKnowLedgeContent and resets its position and scale. If it has
    /// a KnowledgePrefab, its close handler is registered with AppExitManager at the ShowModel
    /// level. The prefab is kept in PrefbaLoad for HideAll, and the shared panel is shown unless
    /// CourseManager is still in FirstInit.
    /// </summary>
    void LoadprefbaCallback(GameObject obj)
    {
        obj.transform.SetParent(PrefbaKnowLedgeContent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.SetActive(true);
        KnowledgePrefab kscript = obj.GetComponent<KnowledgePrefab>();
        if (kscript != null)
        {
            Singleton<AppExitManager>.Instance.Add(AppExitManager.ExitLevel.ShowModel, kscript.OnClickClose);
        }
        PrefbaLoad.Add(obj);
        if (!CourseManager.instance.FirstInit)
        {
            SetObjActive(PublickPanle, true);
        }
    }
    #endregion

    #region 语音
    public void PlayVoice(string path)
    {
        string desPath = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, path);
        // Plays on channel 4, the channel ClearCourseVoice clears, so HideAll stops this voice.
        AudioManager.Instance.PlayABAudio(desPath,4, null);
    }

    #endregion


    #region 模型源件

    /// <summary>
    /// 显示模型颗粒动画
    /// </summary>
    public void ShowModelGranule()
    {
        HideAll();
        // The mask shows for every level except 1. Level 2 takes its list from BabyModelBaseData
        // and names icons without the color suffix.
        if (Singleton<JM_Player>.Instance.NowLevelID != 1)
        {
            MaskBG.SetActive(true);
        }
        SetObjActive(PublickPanle, true);
        SetObjActive(ShowModelGranulePanle, true);
        List<ModelClassify> list = Singleton<LoadStepBaseDataManager>.Instance.GetAllModelClassify();
        if (Singleton<JM_Player>.Instance.NowLevelID == 2)
        {
            list = Singleton<BabyModelBaseData>.Instance.GetModelClassify();
        }
        int listCount = list.Count;
        // Rounds the row count up. For example, 10 items at 4 per line gives 2 rows with remainder
        // 2, so 3 rows.
        int RowCount = listCount / ModelGranuleLine;
        int leftCount = listCount % ModelGranuleLine;
        if (leftCount > 0)
        {
            RowCount += 1;
        }

        // Content height uses integer math. For example, 3 rows with Ico_Height 100 and
        // Ico_YSpance 30 gives 3 * (100 + 15) = 345.
        ModelGranuleContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, RowCount * (Ico_Height + Ico_YSpance / 2));//	y大小
        // Centers the grid on x = 0. For example, width 100, spacing 20 and 4 per line give -(120
        // * 3) / 2 = -180, so the columns sit at -180, -60, 60 and 180.
        float Xstart = -((Ico_Width + Ico_XSpance) * (ModelGranuleLine - 1)) / 2;
        for (int i = 0; i < listCount; i++)
        {
            GameObject obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ModuleIcoPrefba");
            string icoName = list[i].ModelName + "_" + list[i].ModuleColorID;
            if (Singleton<JM_Player>.Instance.NowLevelID == 2)
            {
                icoName = list[i].ModelName;
            }

            Texture2D tx = Singleton<JM_ABObjectManager>.Instance.GetTexture(icoName);
            if (tx == null)
            {
                // Skipping keeps i moving, so the missing icon's slot is left empty and later
                // icons keep their grid positions.
                continue;
            }
            int column = i % ModelGranuleLine;
            int row = i / ModelGranuleLine;
            // y steps down one row at a time and is offset by half an icon height. For example,
            // Ico_Height 100 and Ico_YSpance 30 put row 0 at -50 and row 1 at -165.
            Vector3 icoPos = new Vector3(Xstart + column * (Ico_Width + Ico_XSpance), -row * (Ico_Height + Ico_YSpance / 2) - Ico_Height / 2, 0);
            obj.transform.SetParent(ModelGranuleObjContent);
            RectTransform rs = obj.GetComponent<RectTransform>();
            rs.anchoredPosition3D = icoPos;
            Sprite sp = Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0.5f, 0.5f));
            obj.GetComponent<ModuleIcoScript>().SetICo(sp, list[i].ModelCount);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.SetActive(true);

        }
        // A value of 1 scrolls the ScrollRect to the top.
        Scroll.verticalNormalizedPosition = 1;
    }
    #endregion
    #region 全景画面
    /// <summary>
    /// 查看全景画面
    /// </summary>
    public void ShowAllView()
    {
        ControllerClickEvent.Instance.OnClickNavigation();
        HideAll();
        SetObjActive(PublickPanle, true);
        // The model view and camera movement are turned on after HideAll has cleared the previous
        // step.
        Controller.Instance.ShowMoDe();
        JM_Camera.instance.SetCameraCanMove(true);
        // The speed settings go to the Rotation added here; CourseManager removes it before the next
        // lesson.
        Rotation rot = ShowModel.instance.ModeContainer.AddComponent<Rotation>();
        rot.m_FinallySpeed = m_FinallySpeed;
        rot.m_TimeSpeedCurve = m_TimeSpeedCurve;
    }
    #endregion


    #region 吉米
    /// <summary>
    /// 播放吉米
    /// </summary>
    public void ShowMascot(string Path, bool ismove)
    {
        // Restarts the "in" state at normal speed and clears the back and print flags. HideAll
        // sets back to true again while the mascot is visible.
        MascotObj.SetActive(true);
       
        MascotAnim.speed = 1;
        MascotAnim.Play("in");
        MascotAnim.SetBool("back", false);
        MascotAnim.SetBool("print", false);
    }
    #endregion


    #region //背景图片
    /// <summary>
    /// 背景图片
    /// </summary>
    /// <param name="path"></param>
    public void ShowScreenBG(string path)
    {
        string desPath = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, path);
        downloadManager.instance.Down(desPath, downBGObjOK);
    }

    /// <summary>
    /// 背景图片处理
    /// </summary>
    public void downBGObjOK(DownCallBackData db)
    {
        // With no result or no bundle, the method returns at once; the background stays as it was
        // and Step2 is not triggered from here.
        if (db == null || db.assetBount == null)
        {
            return;
        }
        ScreenBG.gameObject.SetActive(true);
        // If mainAsset is not a Texture2D, no sprite is made, but the bundle is still unloaded.
        // Unload(false) keeps assets that were already loaded from it.
        Texture2D tx = db.assetBount.mainAsset as Texture2D;
        if (tx != null)
        {
            Sprite sp = Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0.5f, 0.5f));
            BGChange(sp);
        }
        db.assetBount.Unload(false);
    }

    void BGChange(Sprite sp)
    {
        ScreenBG.sprite = sp;
        // Fades alpha from 0 to 1 over KnowlegeBGChangeTime, then calls CourseManager.Step2.
        JM_Tween.SetTweenColor(ScreenBG, null, Singleton<ProjectDef>.Instance.KnowlegeBGChangeTime,
            0, new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), Ease.Unset, null, null
            , () => { CourseManager.instance.Step2(); });
    }
    #endregion
    #region W

    /// <summary>
    /// 展示对话
    /// </summary>
    /// <param name="delate">是不是直接打开</param>
    public void ShowDialog(bool delate)
    {
        // Both branches slide the dialog up from 300 units below DialogPos; only the false branch
        // then calls CourseManager.Step3.
        if (!delate)
        {
            JM_Tween.SetRectTranfromTweenPos(DialogTextObj.GetComponent<RectTransform>(), Singleton<ProjectDef>.Instance.RoleMoveInTime, 0,
           Singleton<ProjectDef>.Instance.DialogPos + Vector3.down * 300, Singleton<ProjectDef>.Instance.DialogPos, Ease.Unset,
           null, null, () => { CourseManager.instance.Step3(); });
        }
        else
        {
            JM_Tween.SetRectTranfromTweenPos(DialogTextObj.GetComponent<RectTransform>(), Singleton<ProjectDef>.Instance.RoleMoveInTime, 0,
          Singleton<ProjectDef>.Instance.DialogPos + Vector3.down * 300, Singleton<ProjectDef>.Instance.DialogPos, Ease.Unset,
          null, null, null);
        }
        DialogTextObj.SetActive(true);
    }
    /// <summary>
    /// Sets the text and shows the dialog with no tween.
    /// </summary>
    public void ShowDialog(string path)
    {
        DialogText.text = path;
        DialogTextObj.SetActive(true);
    }
    #endregion



    #region 创建提问物件
    private string[] ChooseParts;
    public void ShowPfefbaChoose(string path)
    {
        GetScreenTouchObj.SetActive(false);
        // The path is split on '|': part 0 is the prefab, and part 1 is the text ChooseTrue shows.
        // For example, "q1|Well done" loads q1 and later shows "Well done".
        ChooseParts = path.Split('|');
        if (ChooseParts[0] != null)//预置物件
        {
            string desPath = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, ChooseParts[0]);
            Singleton<JM_ABGameobjmanager>.Instance.GetABGameobj(desPath, LoadprefbaChoose);
        }
    }

    /// <summary>
    /// Unlike LoadprefbaCallback, this registers no exit handler and does not show the shared
    /// panel.
    /// </summary>
    void LoadprefbaChoose(GameObject obj)
    {
        obj.transform.SetParent(PrefbaKnowLedgeContent);

        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.SetActive(true);
        PrefbaLoad.Add(obj);
    }

    public void ChooseTrue()
    {

        ShowDialog(ChooseParts[1]);

        // Turns the touch catcher back on, so the next tap advances through GetTouch.
        GetScreenTouchObj.SetActive(true);
    }

    public void ChooseFalse()
    {
        // Random.Range with int arguments excludes the upper bound, so the index falls within
        // ChooseErrDiaLogIDs.
        int dialogIndex = UnityEngine.Random.Range(0, Singleton<ProjectDef>.Instance.ChooseErrDiaLogIDs.Length);
        ShowDialog(Singleton<ErrCodeManager>.Instance.GetErrCodeData(Singleton<ProjectDef>.Instance.ChooseErrDiaLogIDs[dialogIndex]).Con);
    }
    #endregion

    #region 点击通用Button


    /// <summary>
    /// 点击下一步
    /// </summary>
    public void OnClickNext()
    {
        // The next button behaves exactly like a screen tap.
        GetTouch();
    }

    /// <summary>
    /// 点击前一步
    /// </summary>
    public void OnClickAgo()
    {
        // The false argument is the only difference from the forward call made in GetTouch and
        // OnMovieEnd.
        CourseManager.instance.AutoShowNextKonwData(false);
    }
    #endregion

    #region 隐藏页面
    /// <summary>
    /// 清理所有课程页面
    /// </summary>
    public void ClearAllCoursePalne()
    {
        PlayMoviePanle.SetActive(false);
    }

    public void ClearCourseVoice()
    {
        AudioManager.Instance.ClearVoice(4);
    }

    void SetObjActive(GameObject obj, bool active)
    {
        obj.SetActive(active);
    }

    /// <summary>
    /// Hides everything except the background image, the dialog and the preschool question at once;
    /// those three animate out first. It returns true if any out-animation started. Loaded prefabs
    /// are only deactivated and stay in PrefbaLoad.
    /// </summary>
    public bool HideAll()
    {
        bool returnFlag = false;
        scrMedia.UnLoad();
        MaskBG.SetActive(false);
        GetScreenTouchObj.SetActive(false);
        SetObjActive(Show3DUI, false);
        SetObjActive(PublickPanle, false);
        SetObjActive(PlayMoviePanle, false);
        SetObjActive(ShowModelGranulePanle, false);
        ClearCourseVoice();
        IsPlayIng = false;
        Controller.Instance.HideTem_obj();

        // The mascot is not deactivated here; only its back flag is set.
        if (MascotObj.activeSelf)
        {
            MascotAnim.SetBool("back", true);
        }
        if (Close_Button != null)
        {
            Close_Button.SetActive(false);
        }

        int count = PrefbaLoad.Count;
        for (int i = 0; i < count; i++)
        {
            if (PrefbaLoad[i] != null)
            {
                PrefbaLoad[i].SetActive(false);
            }
        }

        if (ScreenBG.gameObject.activeSelf)
        {
            // Fades the background out over RoleMoveOutTime, then deactivates it through
            // WaitHidenObj.
            JM_Tween.SetTweenColor(ScreenBG, null, Singleton<ProjectDef>.Instance.RoleMoveOutTime,
                0, new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), Ease.Unset, null, null
                , () => { WaitHidenObj(ScreenBG.gameObject); });
            returnFlag = true;
        }
        if (DialogTextObj.activeSelf)
        {
            JM_Tween.SetRectTranfromTweenPos(DialogTextObj.GetComponent<RectTransform>(), Singleton<ProjectDef>.Instance.RoleMoveOutTime, 0,
        Singleton<ProjectDef>.Instance.DialogPos, Singleton<ProjectDef>.Instance.DialogPos + Vector3.down * 300, Ease.Unset,
        null, null, () => { WaitHidenObj(DialogTextObj); });
            returnFlag = true;
        }

        if (PreschoolScript.gameObject.activeSelf)
        {
            // Uses two thirds of RoleMoveOutTime, for example 0.6 s of 0.9 s, so it ends before
            // the callers' wait does.
            PreschoolScript.OutAnim(2 * Singleton<ProjectDef>.Instance.RoleMoveOutTime / 3);
            returnFlag = true;
        }
        return returnFlag;
    }
    #endregion

    #region 第二种吉米

    /// <summary>
    /// 准备第二种动画资源
    /// </summary>
    /// <returns>是不是已经准备就绪</returns>
    public bool LoadPAnmin(downloadManager.LoadAllOK eve, string path)
    {
        // Returns true when the mascot already has a controller and is active, so the caller can
        // go on at once. Otherwise it places the mascot and loads the "jimmy" controller if none
        // is set. It then starts PlayPStartAnim and returns false, and the caller continues only
        // when eve fires.
        if (PRoleAnim.runtimeAnimatorController!=null && PRoleAnim.gameObject.activeSelf)
        {
            return true;
        }
        if (PRoleAnimRectTransfrom == null)
        {
            PRoleAnimRectTransfrom = PRoleAnim.GetComponent<RectTransform>();
        }
        if (CourseManager.instance.GetNowStepHaveMiodelICO())
        {
            PRoleAnimRectTransfrom.anchoredPosition3D = new Vector3(-420, -40, 0);
        }
        else
        {
            PRoleAnimRectTransfrom.anchoredPosition3D = new Vector3(-280, -40, 0);
        }
        RuntimeAnimatorController controller = PRoleAnim.runtimeAnimatorController;
        if (controller == null)//动画控制器没有准备过
        {
            controller = downloadManager.RescouseLoad(Singleton<JM_UIObjectLoadPath>.Instance.PathData["jimmy"]) as RuntimeAnimatorController;
            PRoleAnim.runtimeAnimatorController = controller;
        }
        PRoleAnim.gameObject.SetActive(true);
        // The wait length comes from the clip named "StartAnim"; if no clip has that name, no
        // coroutine starts and eve is not called.
        int count = controller.animationClips.Length;
        for (int i = 0; i < count; i++)
        {
            if (controller.animationClips[i].name == "StartAnim")
            {
                StartCoroutine(PlayPStartAnim(controller.animationClips[i].length, eve));
                break;
            }
        }
        return false;
    }

   

    IEnumerator PlayPStartAnim(float clipLength, downloadManager.LoadAllOK eve)
    {
        // Plays RoleAnimName[1] but waits for the length of the StartAnim clip before calling eve.
        PRoleAnim.Play(Singleton<ProjectDef>.Instance.RoleAnimName[1]);
        yield return new WaitForSeconds(clipLength);
        eve();
    }

    /// <summary>
    /// 显示第二种对话物件
    /// </summary>
    /// <param name="path"></param>
    public void ShowPDilogueQuestion(string path)
    {
    }

    /// <summary>
    /// 展示第二种吉米的动画
    /// </summary>
    /// <param name="path">预制物件路径</param>
    public void ShowPMascotAnim(string path)
    {
        if (PRoleAnimRectTransfrom == null)
        {
            PRoleAnimRectTransfrom = PRoleAnim.GetComponent<RectTransform>();
        }
        if (CourseManager.instance.GetNowStepHaveMiodelICO())
        {
            // Moves the mascot over 0.15 s to the same two positions LoadPAnmin uses.
            JM_Tween.SetRectTranfromTweenPos(PRoleAnimRectTransfrom, 0.15f, 0, PRoleAnimRectTransfrom.anchoredPosition3D, new Vector3(-420, -40, 0), Ease.Unset, null, null);
        }
        else
        {
            JM_Tween.SetRectTranfromTweenPos(PRoleAnimRectTransfrom, 0.15f, 0, PRoleAnimRectTransfrom.anchoredPosition3D, new Vector3(-280, -40, 0), Ease.Unset, null, null);
        }
        int animIndex = 0;
        // A path that fails to parse leaves animIndex at 0. For example, "3" triggers
        // RoleAnimName[3] and "x" triggers RoleAnimName[0].
        int.TryParse(path, out animIndex);
        if (PRoleAnim.gameObject.activeSelf == false)
        {
            PRoleAnim.gameObject.SetActive(true);
        }
        MaskBG.SetActive(true);
        instance.PublickPanle.SetActive(true);
        instance.PublickNextStepButton.SetActive(true);
        instance.PublickLastStepButton.SetActive(false);
        PRoleAnim.SetTrigger(Singleton<ProjectDef>.Instance.RoleAnimName[animIndex]);
        

    }

    /// <summary>
    /// 撒放第二种吉米视频
    /// </summary>
    /// <param name="path"></param>
    public void ShowPMovie(string path,int nowindex,int NowLearnID)
    {
        // When nowindex is 2 or more, the panels and top UI are shown and the pass button is
        // hidden. Below 2, only the pass button is shown.
        if (nowindex >= 2)
        {
            PPassButton.SetActive(false);
            PublickPanle.SetActive(true);
            Show3DUI.SetActive(true);
            ControllerClickEvent.Instance.MainUI_Top.SetActive(true);
        }
        else
        {
            ControllerClickEvent.Instance.MainUI_Top.SetActive(false);
            Show3DUI.SetActive(false);
            PPassButton.SetActive(true);
            PublickPanle.SetActive(false);
        }
        // Resolves the local video path and plays it as the background movie through PlayBGMovie.
        path = Singleton<DownloadDef>.Instance.GetLocalVideoPath(path);
        instance.PlayBGMovie(path, NowLearnID);
    }

    /// <summary>
    /// 播放第二种吉米的声音
    /// </summary>
    /// <param name="path"></param>
    public void ShowPMusic(string path)
    {
        string desPath = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, path);
        // When AutoToNextStep returns true, the panel is hidden and OnClickNext runs as the
        // audio's end callback. Otherwise the next button is shown for manual advance.
        if (!CourseManager.instance.AutoToNextStep())
        {
            AudioManager.Instance.PlayABAudio(desPath, 4, null);
            PublickPanle.SetActive(true);
            PublickNextStepButton.SetActive(true);
            PublickLastStepButton.SetActive(false);
        }
        else
        {
            PublickPanle.SetActive(false);
            AudioManager.Instance.PlayABAudio(desPath, 4, OnClickNext);
        }
    }

    public void ShowPMustDilogueQuestion(string path)
    {
        // The next button is hidden while PreschoolScript runs the question.
        PublickNextStepButton.SetActive(false);
        MaskBG.SetActive(true);
        PreschoolScript.Init(path);
    }
    #endregion
    /// <summary>
    /// Used as a tween completion callback in HideAll; active defaults to false.
    /// </summary>
    void WaitHidenObj(GameObject obj, bool active = false)
    {
        obj.SetActive(active);
    }

    IEnumerator HideMasCotAnim()
    {
        yield return new WaitForSeconds(1f);
        MascotObj.gameObject.SetActive(false);
    }

    public void ClosePanel()
    {
        // Hands the end of the knowledge sequence to CourseManager.
        CourseManager.instance.OnKnowLedgeEnd();
    }

    #region 播放背景图电影
    //播放器
    void ReadAndPlayNowPMovie(string NowMovie, int lid)
    {
        // OnReady is assigned before Load, so Play runs once the movie reports ready.
        MediaCtrl1.OnReady = PlayReadyOK;
        MediaCtrl1.Load("file://" + NowMovie);
    }

    private RectTransform MediaCtrl1_Rect;

    void PlayReadyOK()
    {
        MediaCtrl1.Play();
    }

    public void OnClickPMovieNext()
    {
        // playEnd clears the player callbacks and advances before the movie is paused.
        playEnd();
        MediaCtrl1.Pause();
    }

    void playEnd()
    {
        // With OnEnd and OnReady cleared, later player events do nothing until
        // ReadAndPlayNowPMovie assigns OnReady again.
        MediaCtrl1.OnEnd = null;
        MediaCtrl1.OnReady = null;
        PPassButton.SetActive(false);
        AutoToNextMovie();
    }
    #endregion
}
