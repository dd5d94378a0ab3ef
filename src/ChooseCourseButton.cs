/*
 * Runs one course tile on the course-selection screen. It shows the course icons, checks which of
 * the course's files are missing or out of date on the device, and turns that into a
 * CourseICOstate. That state decides the animator stage and what a click does. Init loads the
 * current course record and the player's saved copy (Olddata), then asks for the icon bundle. The
 * SetICO callback draws the icons and, unless the course is already queued, runs SetState to build
 * downlist and save the refreshed record. A click hands a copy of downlist to CourseDownManager,
 * which reports progress back through UpdateDownICO until the list is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
public class ChooseCourseButton : MonoBehaviour
{
    /// <summary>
    /// Stays 0 until Init gets a positive index. OnClickPlay copies it into Homepage and JM_Player.
    /// </summary>
    public int CourseID=0;
    public Image CourseImg = null;
    public Image CourseMaskImg = null;
    public Image stateImg=null;
    public Button Course_Button=null;
    public Image CourseName=null;
    public string SCourseName = "";

    /// <summary>
    /// data is the current course record. Olddata is the player's saved record for the same ID.
    /// SetICO and SetState overwrite Olddata field by field with data's values and write it back,
    /// so after SetState both hold the same versions and names.
    /// </summary>
    private CourseBaseData data;
    private CourseBaseData Olddata;
    /// <summary>
    /// Tells SetICO whether the bundle it received came from the server and must be saved locally.
    /// </summary>
    private bool NewICOAsset = false;
    public CourseICOstate Course_State;

    public Animator MyAnim = null;
    public Text StepCountText = null;

    /// <summary>
    /// DownCount counts every file the course needs: each model icon, each model, one main asset
    /// and each video, whether present or not. NeedDownCount counts only the files queued in
    /// downlist. For example, 2 icons, 3 models and 1 video give DownCount 7; if 2 are missing,
    /// NeedDownCount is 2.
    /// </summary>
    private int DownCount = 0;
    private int NeedDownCount = 0;
    /// <summary>
    /// Fraction of the course already on the device, from 0 to 1. The icon fill is tweened to 1
    /// minus this value, so the fill shrinks as files arrive.
    /// </summary>
    private float TarghtDownProgress = 0;
    private bool ISWriteUpdate = false;

    private Tweener DownTwenner = null;
    /// <summary>
    /// Files still to fetch. SetState rebuilds this list, and it is replaced by the remaining list
    /// when a running or queued download is stopped.
    /// </summary>
    List<CourseDownAsset> downlist = new List<CourseDownAsset>();
    /// <summary>
    /// Set when a previously recorded main asset version (nonzero) or any video has changed. It is
    /// copied into Olddata.ISUpdate, which shows Update instead of NeedDown. Only Init resets it.
    /// </summary>
    private bool ISupdate = false;
    private Sprite Pay_CourseICO;
    private Sprite Pay_CourseName;
    /// <summary>
    /// Becomes true on the first play click, so later clicks cannot start a second scene load.
    /// </summary>
    private bool LoadCourseing = false;

    /// <summary>
    /// Seconds for the mask fade before the scene load starts.
    /// </summary>
    private float ChooseCourseOutTime = 0.1f;
    /// <summary>
    /// Shows the wait placeholder with an empty fill and hides the step count, state and name
    /// images. A click in this state only shows a prompt.
    /// </summary>
    public void InitWait()
    {
        CourseImg.sprite = Homepage.Instance.def_courseWait;
        CourseMaskImg.sprite = Homepage.Instance.def_courseWait;
        SpriteState pressedState = new SpriteState();
        pressedState.pressedSprite = Homepage.Instance.def_courseWait;
        Course_Button.spriteState = pressedState;
        StepCountText.transform.parent.gameObject.SetActive(false);
        stateImg.gameObject.SetActive(false);
        CourseName.gameObject.SetActive(false);
        CourseImg.fillAmount = 0;
        Course_State = CourseICOstate.Enum_PleaseWait;
    }

	/// <summary>
	/// Prepares the tile for course Index. The state stays Enum_None until SetICO has drawn the
	/// icons and run SetState.
	/// </summary>
	public void Init (int Index) {
        // Indices of 0 or below leave the tile, including its state, untouched.
        if (Index <= 0)
            return;

        // Clears the counters and flags left from a previous course, because tiles can be reused.
        downlist.Clear();
        DownCount = 0;
        NeedDownCount = 0;
        ISWriteUpdate = false;
        ISupdate = false;
        stateImg.gameObject.SetActive(false);
        Course_State = CourseICOstate.Enum_None;

        CourseID = Index;
        data = CourseDataManager.Instance.GetCourseBaseDara(CourseID);
        Olddata = JM_Player.Instance.courseDataManager.GetCourseBaseDara(data.ID);

        SCourseName = data.Name;
        // With no saved record, comparisons run against a default CourseBaseData, so any version
        // that differs from its defaults counts as new.
        if (Olddata == null)
        {
            Olddata = new CourseBaseData();
        }
        string Path = "";

        // A different icon version is fetched from the server path. Otherwise the saved local
        // bundle is loaded. Both requests end in SetICO.
        if (data.V_ICOAsset != Olddata.V_ICOAsset)
        {
            NewICOAsset = true;
            Path = DownloadDef.Instance.GetServerCourseICOPath(data.ICOAssetName);
            downloadManager.instance.Down(Path, new downloadManager.downloadCallback(SetICO));

        }
        else
        {
            NewICOAsset = false;
            Path = DownloadDef.Instance.GetLocaCourseICopath(data.ICOAssetName);
            downloadManager.instance.Down(Path, new downloadManager.downloadCallback(SetICO));
        }

        // Default sprites stay visible until SetICO replaces them.
        CourseImg.sprite = Homepage.Instance.def_course;
        CourseMaskImg.sprite = Homepage.Instance.def_course;
        StepCountText.transform.parent.gameObject.SetActive(true);
        StepCountText.text = data.StepCount + "";
        CourseName.gameObject.SetActive(false);
	}
    void SetICO(DownCallBackData DB)
    {
        // If loading fails, the tile keeps the default sprites and stays in Enum_None.
        if (null == DB||null==DB.assetBount)
        {
            Debug.Log(data.ICOAssetName+"   null");
            return;
        }
        // A bundle fetched from the server replaces the local file: the old file is deleted first
        // when it has the same name. The record's icon fields are updated in memory, and SetState
        // saves them later.
        if (NewICOAsset)
        {
            if (Olddata.ICOAssetName==data.ICOAssetName)
            {
                downloadManager.instance.DeleteFile(DownloadDef.Instance.GetLocaCourseICopath(data.ICOAssetName));
            }
            downloadManager.instance.SaveByteData(DownloadDef.Instance.GetLocaCourseICORoot(), data.ICOAssetName + DownloadDef.Instance.AssetBundleSuffixName, DB.DownData, FileMode.Create);
            Olddata.ID = data.ID;
            Olddata.V_ICOAsset = data.V_ICOAsset;
            Olddata.ICOAssetName = data.ICOAssetName;
        }
        // Three textures come from the bundle: normal, pressed and name. Each becomes a full-size
        // sprite with a centred pivot.
        Texture2D  IcoTagre = (Texture2D)DB.assetBount.LoadAsset(data.Ico);
        CourseImg.fillAmount = 1;
        CourseImg.sprite = Sprite.Create(IcoTagre, new Rect(0, 0, IcoTagre.width, IcoTagre.height), new Vector2(0.5f, 0.5f));
        CourseMaskImg.sprite = Sprite.Create(IcoTagre, new Rect(0, 0, IcoTagre.width, IcoTagre.height), new Vector2(0.5f, 0.5f));
        IcoTagre = (Texture2D)DB.assetBount.LoadAsset(data.IcoPress);
        SpriteState pressedState = new SpriteState();
        pressedState.pressedSprite = Sprite.Create(IcoTagre, new Rect(0, 0, IcoTagre.width, IcoTagre.height), new Vector2(0.5f, 0.5f));
        Course_Button.spriteState = pressedState;
        IcoTagre = (Texture2D)DB.assetBount.LoadAsset(data.NameICo);
        CourseName.gameObject.SetActive(true);
        CourseName.sprite = Sprite.Create(IcoTagre, new Rect(0, 0, IcoTagre.width, IcoTagre.height), new Vector2(0.5f, 0.5f));
        // Passing false unloads the bundle but keeps the textures already loaded, which the new
        // sprites still use.
        DB.assetBount.Unload(false);
        // A course already in the download list gets its state from UpdateDownICO, so no new scan
        // is run for it here.
        if (!CourseDownManager.Instance.AllCourseDownList.ContainsKey(data.ID))
        {
            SetState();
            RefeshCourseICoState();
        }
    }
    /// <summary>
    /// Re-runs the file scan unless the course is already playable. This way a finished course is
    /// not checked again each time.
    /// </summary>
    public void UpdateState()
    {
        if (Course_State == CourseICOstate.Eunm_Play)
            return;
        SetState();
        RefeshCourseICoState();
    }

    private static TweenCallback dt;
    /// <summary>
    /// 点击课程按钮的事件
    /// </summary>
    public void Onclick()
    {
        
            switch (Course_State)
            {
                case CourseICOstate.Eunm_Lock:
                    OnClickLock();
                    break;
                case CourseICOstate.Enum_NeedDown:
                    OnClickDown();
                    break;
                case CourseICOstate.Enum_DownIng:
                    // StopCourseDown returns the remaining job, or null. Keeping its Data means
                    // the next click queues only the files that were not fetched.
                    CourseDownAssetCB  CDAStop = CourseDownManager.Instance.StopCourseDown(data.ID);
                    if (CDAStop != null)
                    {
                        downlist = CDAStop.Data;
                        Course_State = CourseICOstate.Enum_NeedDown;
                        SetStageAnimByStage(Course_State);
                    }
                    SetStageAnimByStage(Course_State);
                    break;
                case CourseICOstate.Enum_WaitDown:
                    CourseDownAssetCB cDA = CourseDownManager.Instance.StopCourseDown(data.ID);
                    if (cDA != null)
                    {
                        downlist = cDA.Data;
                        Course_State = CourseICOstate.Enum_NeedDown;
                        SetStageAnimByStage(Course_State);
                    }
                    break;
                case CourseICOstate.Eunm_Play:
                    OnClickPlay();
                    break;
                case CourseICOstate.Enum_Update:
                    OnClickDown();
                    break;
                case CourseICOstate.Enum_PleaseWait:
                    OnClickPleaseWait();
                    break;
                case CourseICOstate.Enum_None:
                    Debug.Log("None State");
                    return;
            }
        
    }
    /// <summary>
    /// 课程正在计算扔下载状态
    /// </summary>
    private void OnClickPleaseWait()
    {
        // Shows the prompt for error code 504 only when that entry exists.
        ErrcordBasedata Examin = ErrCodeManager.Instance.GetErrCodeData(504);
        if (Examin != null)
        {
            GMPrompts.Instance.Show(Examin.Con, Examin.TexColor, null, false, null, true);
        }
    }

    /// <summary>
    /// 点击锁定状态的课程
    /// </summary>
    private void OnClickLock()
    {
        // AppMainStart.Instance.ExitLogin is passed as the prompt's callback.
        GMPrompts.Instance.Show(ErrCodeManager.Instance.GetErrCodeData(507).Con, null, null, true, AppMainStart.Instance.ExitLogin,true);
        //关闭选关界面  回到登陆界面
    }

    /// <summary>
    /// 点击需要下载的状态，或者需要更新的状态
    /// </summary>
    private void OnClickDown()
    {
        // When the project allows downloads only on Wi-Fi and the device is on another network,
        // the prompt for code 509 is shown instead of queuing.
        if (ProjectDef.Instance.WIFIDown && !NetPost.Instance.GetNetTypeWifi())
        {
            GMPrompts.Instance.Show(ErrCodeManager.Instance.GetErrCodeData(509).Con, null, null, false,null, true);
        }
		else
		{
			UMScript.instance.SetEvent(1, ProjectDef.Instance.LevelName[JM_Player.Instance.NowLevelID], data.Name, true);
            // Copies downlist into a separate list, so the manager's changes to the job list do
            // not change downlist. The entries are shared.
            int DownNum = downlist.Count;//先统计要下载的总数
            List<CourseDownAsset> list = new List<CourseDownAsset>();
            for (int i = 0; i < DownNum; i++)
            {
                list.Add(downlist[i]);
            }
            Course_State = CourseICOstate.Enum_WaitDown;
            SetStageAnimByStage(Course_State);
            CourseDownAssetCB downAssetData = new CourseDownAssetCB();
            downAssetData.Data = list;
            downAssetData.ID = data.ID;
            downAssetData.CourseName = data.Name;
            downAssetData.LevelName = ProjectDef.Instance.LevelName[JM_Player.Instance.NowLevelID];
            // Progress counts files already present. With DownCount 7 and 2 queued files, AllCount
            // is 7 and Progress is 5.
            downAssetData.AllCount = DownCount;
            downAssetData.Progress = DownCount - DownNum;
            downAssetData.State = CourseICOstate.Enum_WaitDown;
            downAssetData.CanDown = true;
            CourseDownManager.Instance.AddDown(downAssetData);
		}
    }
    private void SetState() 
    {
        downlist.Clear();
        // For a visitor, every course whose index is above 0 is locked.
        if (JM_Player.Instance.playerInfoData.P_LoginState == (int)LoginState.Visitor && CourseDataManager.Instance.GetIndexByCourseID(data.ID) > 0)
         {
             Course_State = CourseICOstate.Eunm_Lock; 
             SetStageAnimByStage(Course_State);
         }
        // Locking does not stop the scan below. The download list and saved record are still
        // built; only the final state assignment is skipped.
        string FloderPath = "";
        DownCount = 0;
        NeedDownCount = 0;
        int fileCount = data.NeedModelICO.Length;
        // The continue for an existing file still runs the loop's DownCount++, so present files
        // are counted too.
        for (int i = 0; i < fileCount; i++,DownCount++)
        {
            string Path = DownloadDef.Instance.GetLocalModelICOPath(data.NeedModelICO[i]);
            if (downloadManager.instance.GetFileExist(Path))
            {
                continue;
            }
            else
            {
                FloderPath = DownloadDef.Instance.GetServerModelICOPath (data.NeedModelICO[i]);
                CourseDownAsset  downdata = new CourseDownAsset();
                downdata.ID = data.ID;
                downdata.DownPath = FloderPath;
                downdata.PointDown = false;
                // Model icons are plain downloads to the icon root with the icon suffix, and are
                // not resumable.
                downdata.SavePath = DownloadDef.Instance.GetLocalModelICoRootPath() + "/" + data.NeedModelICO[i] + DownloadDef.Instance.ModelICOSuffixName;
                downdata.downtype = CourseDownType.ModelICO;
                downdata.downname = data.NeedModelICO[i];
                downlist.Add(downdata);
                NeedDownCount++;
            }
        }
        fileCount = data.NeedModel.Length;
        for (int i = 0; i < fileCount; i++, DownCount++)
        {
            string Path = DownloadDef.Instance.GetDownLocalModelPath(data.NeedModel[i]);
            if (downloadManager.instance.GetFileExist(Path))
            {
                continue;
            }
            else
            {
                FloderPath = DownloadDef.Instance.GetDownSeverModelPath(data.NeedModel[i]);
                CourseDownAsset downdata = new CourseDownAsset();
                downdata.ID = data.ID;
                downdata.DownPath = FloderPath;
                downdata.PointDown = false;
                downdata.SavePath = DownloadDef.Instance.GetDownLocalModelRootPath() + "/" + data.NeedModel[i] + DownloadDef.Instance.AssetBundleSuffixName;
                downdata.downname = data.NeedModel[i];
                downdata.downtype = CourseDownType.Model;   
                downlist.Add(downdata);
                NeedDownCount++;
            }
        }

        // When the main asset's version or name has changed, both the old .jm file and the old
        // compressed file are deleted before the check below.
        if(Olddata.V_MainAsset != data.V_MainAsset || Olddata.MainAssetName != data.MainAssetName)
        {
            string AssetPath = DownloadDef.Instance.GetLocalCourseRootPath(data.ID) + "/" + Olddata.MainAssetName + ".jm";
            downloadManager.instance.DeleteFile(AssetPath);
            AssetPath = DownloadDef.Instance.GetLocalCourseCompressAssetPath(data.ID, Olddata.MainAssetName);
            downloadManager.instance.DeleteFile(AssetPath);
        }

        FloderPath = DownloadDef.Instance.GetServerCoursePath(data.ID, data.MainAssetName);
        int StartPos = 0;
        int AllLength = 0;
        // Exist reports whether the .jm file is there, and StartPos and AllLength are read from
        // it. These values feed the resumable main-asset download.
        bool Exist = downloadManager.instance.GetTextOldFileContentLength(DownloadDef.Instance.GetLocalCourseRootPath(data.ID) + "/" + data.MainAssetName + ".jm",out StartPos,out AllLength);
        bool LocalFileExist = downloadManager.instance.GetFileExist(DownloadDef.Instance.GetLocalCourseCompressAssetPath(data.ID, data.MainAssetName));
        // The main asset is skipped only if its version is unchanged, no .jm file is left, and the
        // compressed file exists. Any other mix queues it again.
        if (data.V_MainAsset == Olddata.V_MainAsset && !Exist && LocalFileExist)
        {
 
        }
        else
        {
            if (data.V_MainAsset != Olddata.V_MainAsset&& Olddata.V_MainAsset!=0)
            {
                ISupdate = true;
            }
            CourseDownAsset downdata = new CourseDownAsset();
            downdata.ID = data.ID;
            downdata.DownPath = FloderPath;
            // The main asset is resumable from StartPos and is unpacked into the course root
            // folder after download.
            downdata.PointDown = true;
            downdata.StartPos = StartPos;
            downdata.AllLength = AllLength;
            downdata.SavePath = DownloadDef.Instance.GetLocalCourseCompressAssetPath(data.ID, data.MainAssetName);
            downdata.DeCompress = true;
            downdata.DeCompressPath = DownloadDef.Instance.GetLocalCourseRootPath(data.ID) + "/";
            downdata.downtype = CourseDownType.ModelManData;
            downdata.downname = data.MainAssetName;
            downlist.Add(downdata);
            NeedDownCount++;
        }
        // The main asset counts once in DownCount, whether it is queued or not.
        DownCount++;
        fileCount = data.V_Video.Length;
        for (int i = 0; i < fileCount; i++, DownCount++)
        {
            // Only indices the old record also has are compared. On a version or path change, the
            // old video and its .jm file are deleted and the course is marked as updated.
            if (Olddata.V_Video.Length > i)
            {
                if (Olddata.V_Video[i] != data.V_Video[i] || Olddata.VideoPath[i] != data.VideoPath[i])
                {
                    FloderPath = DownloadDef.Instance.GetLocalVideoPath(Olddata.VideoPath[i]);
                    downloadManager.instance.DeleteFile(FloderPath);
                    // Split keeps the text before the first dot, so "intro.mp4" gives "intro.jm".
                    FloderPath = DownloadDef.Instance.GetLocalVideoPath(Olddata.VideoPath[i].Split('.')[0] + ".jm");
                    downloadManager.instance.DeleteFile(FloderPath);
                    ISupdate = true;
                }
            }
            FloderPath = DownloadDef.Instance.GetLocalVideoPath(data.VideoPath[i]);
            bool LocalPathExist = downloadManager.instance.GetFileExist(FloderPath);
            FloderPath = DownloadDef.Instance.GetLocalVideoPath(data.VideoPath[i].Split('.')[0] + ".jm");
            bool JmPathExist = downloadManager.instance.GetFileExist(FloderPath);
             StartPos = 0;
             AllLength = 0;
            if(JmPathExist)
            {
                downloadManager.instance.GetTextOldFileContentLength(FloderPath, out StartPos, out AllLength);
            }

             // A video is skipped only when it exists and has no .jm file. A .jm file means a
             // partial download, which is resumed from StartPos.
             if (LocalPathExist && !JmPathExist)
            {
                continue;
            }
            else
            {
                FloderPath = DownloadDef.Instance.GetServerVideoPath(data.VideoPath[i]);
                CourseDownAsset downdata = new CourseDownAsset();
                downdata.ID = data.ID;
                downdata.DownPath = FloderPath;
                downdata.PointDown = true;
                downdata.StartPos = StartPos;
                downdata.AllLength = AllLength;
                downdata.SavePath = DownloadDef.Instance.GetLocalVideoPath(data.VideoPath[i]);
                downdata.downtype = CourseDownType.ModelVideo;
                downdata.downname = data.VideoPath[i];
                downlist.Add(downdata);
                NeedDownCount++;
            }
        }

        // Olddata now takes every version and name from data, so a later scan sees no change and
        // deletes nothing.
        Olddata.ID = data.ID;
        Olddata.V_MainAsset = data.V_MainAsset;
        Olddata.MainAssetName = data.MainAssetName;
        Olddata.V_Video = data.V_Video;
        Olddata.VideoPath = data.VideoPath;
        Olddata.ISUpdate = ISupdate;
        Olddata.V_ICOAsset = data.V_ICOAsset;
        Olddata.ICOAssetName = data.ICOAssetName;

        // AddOrReplace returns the record's text line, which is stored in the theme's version
        // table under the course ID, tab-separated.
        string PathContext = JM_Player.Instance.courseDataManager.AddOrReplace(Olddata);
        string PathBase = DownloadDef.Instance.GetLocalThemeVersionPath(JM_Player.Instance.NowThemeID);
        TableFile.Addlist(PathBase, data.ID + "", PathContext, "\t");
        // The state is recomputed for every tile that is not locked. A Lock state set above stays.
        if (Course_State != CourseICOstate.Eunm_Lock)
        {
            // Missing files give NeedDown, none give Play. A saved update flag with missing files
            // gives Update instead.
            if (NeedDownCount > 0)
                Course_State = CourseICOstate.Enum_NeedDown;
            else
                Course_State = CourseICOstate.Eunm_Play;
            if (Olddata.ISUpdate && NeedDownCount>0)
            {
                Course_State = CourseICOstate.Enum_Update;
            }
            SetStageAnimByStage(Course_State);
        }
    }
    private void OnClickPlay()
    {
        if (LoadCourseing)
            return;
        UMScript.instance.StartLevel(CourseID);
        UMScript.instance.SetEvent(3,ProjectDef.Instance.LevelName[JM_Player.Instance.NowLevelID], data.Name, false);
        LoadCourseing = true;
        // Exiting the app is blocked while the scene loads.
        AppExitManager.Instance.CanExit = false;

        RecordedData();
        Homepage.Instance.MaskImg.gameObject.SetActive(true);


        // Fades the mask from clear to opaque black over ChooseCourseOutTime, then starts the
        // async load of the "3Dlegao" scene.
        JM_Tween.SetTweenColor(null, Homepage.Instance.MaskImg, ChooseCourseOutTime, 0, new Color(0.0f, 0.0f, 0, 0f), new Color(0.0f, 0, 0, 1f), Ease.Unset, null, null, delegate() { Application.LoadLevelAsync("3Dlegao"); });
    }
    public void OnDisable()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the chosen course and the current horizontal scroll position on JM_Player, where they
    /// stay after this scene is left.
    /// </summary>
    private void RecordedData()
    {
        Homepage.Instance.NowChooseCourseID = this.CourseID;
        JM_Player.Instance.homePage = Homepage.Instance;
        JM_Player.Instance.CourseSliderPos = TrainCarrige.instance.Scroll.horizontalNormalizedPosition;
        JM_Player.Instance.NowCourseID = this.CourseID;
    }
	public void RefeshCourseICoState()
    {
        switch (Course_State)
        {
            case CourseICOstate.Enum_DownIng:
                // The fraction done is 1 minus the missing share. With 2 of 7 missing, it is about
                // 0.714 and the fill goes to about 0.286.
                float needCount = float.Parse(NeedDownCount+"");
                TarghtDownProgress = 1 - needCount / DownCount;
                break;
            case CourseICOstate.Eunm_Play:
                TarghtDownProgress = 0;

                break;
        }
        SetStageAnimByStage(Course_State);
    }

    /// <summary>
    /// The parameter data hides the field of the same name. Inside this method, data means the
    /// manager's job, except within UpdateState, which uses the field.
    /// </summary>
    public void UpdateDownICO(CourseDownAssetCB data)
    {
        // An empty list means this course finished. The course is removed from the download list
        // and DowningID, and the next queued course starts.
        if (data.Data.Count <= 0)
        {
            // An empty job means every file arrived. UpdateState runs the scan again, which should
            // now find nothing missing and give Play.
            UpdateState();
            CourseDownManager.Instance.AllCourseDownList.Remove(data.ID);
            CourseDownManager.Instance.DowningID.Remove(data.ID);
            CourseDownManager.Instance.StartNextCourseDown();
            return;
        }
        // A job that is not allowed to download is shown as NeedDown, whatever its state.
        if (!data.CanDown)
        {
            data.State = CourseICOstate.Enum_NeedDown;
        }
        switch (data.State)
        {
            case CourseICOstate.Enum_DownIng:
                // Here Progress/AllCount is the fraction done. For example, 5 of 7 gives about
                // 0.714.
                float doneCount = float.Parse(data.Progress + "");
                TarghtDownProgress = doneCount / data.AllCount;
                break;
        }
        if (data.State!=CourseICOstate.Enum_Err)
        {
            Course_State = data.State;
            if (MyAnim == null)
                return;
            MyAnim.gameObject.SetActive(true);
            SetStageAnimByStage(data.State);
            
        }
        else
        {
            // After an error, the state is worked out again from the files on disk instead of
            // using the job's state.
            UpdateState();
            MyAnim.gameObject.SetActive(true);
            SetStageAnimByStage(Course_State);
        }
    }
    /// <summary>
    /// Maps each state to the animator's "stage" value and the icon fill. Stage values go up in
    /// steps of 1.0 from 0.5 for Lock to 5.5 for CalculationIng.
    /// </summary>
    private void SetStageAnimByStage(CourseICOstate stage)
    {
        if (MyAnim == null)
            return;
        MyAnim.gameObject.SetActive(true);
        switch (stage)
        {
            case CourseICOstate.Enum_NeedDown:
                MyAnim.SetFloat("stage", 1.5f);
                CourseImg.fillAmount = 1;
                break;
            case CourseICOstate.Enum_DownIng:
                // Tweens the fill from its current value to the remaining fraction over one second
                // and keeps the tween so Play can stop it.
                DownTwenner = JM_Tween.DoImageFillAmount(CourseImg, CourseImg.fillAmount, 1 - TarghtDownProgress, 1, 0, Ease.Unset, null, null, null);
                MyAnim.SetFloat("stage", 3.5f);
                break;
                
            case CourseICOstate.Enum_WaitDown:
                MyAnim.SetFloat("stage", 2.5f);
                break;
            case CourseICOstate.Eunm_Lock:
                MyAnim.SetFloat("stage", 0.5f);
                break;
            case CourseICOstate.Enum_Update:
                CourseImg.fillAmount = 1;
                MyAnim.SetFloat("stage", 4.5f);
                break;
            case CourseICOstate.Eunm_Play:
                 // Play stops any running download tween, empties the fill over 0.1 seconds and
                 // then hides the animator object.
                 TarghtDownProgress = 1;
                GameObject _MyAnim = MyAnim.gameObject;
                DownTwenner.Kill();
                if (CourseImg != null && MyAnim != null)
                JM_Tween.DoImageFillAmount(CourseImg, CourseImg.fillAmount, 1 - TarghtDownProgress, 0.1f, 0, Ease.Unset, null, null, delegate { ObjSetActive(_MyAnim, false); });
                if (ISWriteUpdate&&NeedDownCount>0)
                {
                    Olddata.ID = data.ID;
                    Olddata.ISUpdate = false;
                    string PathContext = JM_Player.Instance.courseDataManager.AddOrReplace(Olddata);
                    string PathBase = DownloadDef.Instance.GetLocalThemeVersionPath(JM_Player.Instance.NowThemeID);
                    TableFile.Addlist(PathBase, data.ID + "", PathContext, "\t");
                    ISWriteUpdate = false;
                }
                break;
            case CourseICOstate.Enum_None:
                MyAnim.gameObject.SetActive(false);
                CourseImg.fillAmount = 1;
                break;
            case CourseICOstate.Enum_CalculationIng:
                MyAnim.SetFloat("stage", 5.5f);
                break;
            default:
                MyAnim.gameObject.SetActive(false);
                CourseImg.fillAmount = 1;
                break;

        }
        
    }
    /// <summary>
    /// The tween callback may run after the object has been destroyed. For a UnityEngine.Object,
    /// the null check also catches destroyed objects.
    /// </summary>
    private void ObjSetActive(GameObject obj,bool active)
    {
        if(obj != null)
        {
            obj.SetActive(active);
        }
    }
}
