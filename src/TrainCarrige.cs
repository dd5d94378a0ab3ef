/*
 * Fills a horizontally scrolling train carriage with one button per course, two per column, and
 * keeps those buttons in step with course downloads. Init rebuilds the layout from the course
 * data. It is reached from Start when the player's CourseOut flag is set, or through SetLoadData
 * and LoadInit once both have reported ready. ShowTrain sets the background sprites, the pay
 * button and the back handler. Update polls the download manager about once a second while
 * updating is on or the carriage is shown. Buying the current theme goes through a login check, a
 * goods request and the ShopIntroduce panel. A short coroutine starts the next course download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class TrainCarrige : MonoBehaviour
{
    #region 的正经上要显示的东西
    //节点展示节点
    public GameObject ShowObj;
    //滚动面板
    public ScrollRect Scroll;
    /// <summary>
    /// 滚动总内容的Rect 在这个Rect中设置总长度
    /// </summary>
    public RectTransform ScrollContent;
    //场地内容生成面板
    public Transform ObjContent;
    //站点界面开始的长度
    public int ContentWidthStart;
    //添加的背景长度
    public int AddBGLangth;
    /// <summary>
    /// 例如开头为 1100 那么第一个框的anchoredPosition3D.x 就是1100 这个x坐标就是这样定位啊哟
    /// </summary>
    public float CourseStartPosX;
    /// <summary>
    /// 例如开头为 1323 那么第一个框的anchoredPosition3D.y 就是1323 这个y坐标就是这样定位啊哟
    /// </summary>
    public float CourseUpPosY;
    /// <summary>
    /// 单列框与框之间的距离 这个表示x的距离 例如classbutton的X宽度就是1100 那么这个值就是1420
    /// </summary>
    public float CourseDownY;
    /// <summary>
    /// 这个根据classbutton的宽度定的
    /// </summary>
    public float CourseIcoWidth;
    /// <summary>
    /// 单列框与框之间的距离 这个表示x的距离 例如classbutton的X宽度就是1100 那么这个值就是1420
    /// </summary>
    public float CourseIcoSpance;
    //内容Sprite
    //未解锁锁头
    public Sprite CourseState_lock;
    //解锁开始
    public Sprite CourseState_play;
    //下载按钮
    public Sprite CourseState_Down;
    //下载ing
    public Sprite CourseState_DownIng;
    //黑板
    public Image BlackBoardImg;
    //火车车厢背景
    public Image TraincarrigeBG;
    //下面那框
    public Image Trainframe;

    /// <summary>
    /// Receives the blackboard sprite of the current level's background in ShowTrain.
    /// </summary>
    public Image  BlackboardBG;
    //付费按钮ICO
    public Sprite Course_PayICO;
    #endregion

    /// <summary>
    /// 登录情况下在该界面 就会为true
    /// </summary>
    public bool InCarrage;
    //付费按钮控件
    public GameObject PayButton;
    //列表更新状态
    bool UpDateState;
    /// <summary>
    /// Theme whose icon bundle Init requests; LoadBlackboardCallback reads its ShowTitleIco name
    /// from this field when the bundle arrives.
    /// </summary>
    ThemeBaseData ThemeData;
    /// <summary>
    /// Together with HaveInit this gates Init: whichever of SetLoadData and LoadInit reports last
    /// triggers the build.
    /// </summary>
    bool HaveData;
    bool HaveInit;
    //所有现实圈圈
    Dictionary<GameObject, ChooseCourseButton> CourseList = new Dictionary<GameObject, ChooseCourseButton>();

    /// <summary>
    /// Set in Awake to the carriage that most recently awoke.
    /// </summary>
    public static TrainCarrige instance = null;
    private void Awake()
    {
        instance = this;
    }


    private void Start()
    {
        // Initialises DOTween with safe mode on and logs only errors.
        DG.Tweening.DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // The carriage builds itself here only when the player's CourseOut flag is set; otherwise
        // it waits for SetLoadData and LoadInit.
        if (Singleton<JM_Player>.Instance.CourseOut)
        {
            InCarrage = true;
            HomapegeAudioManager.instance.PlayNormalMusic(1);
            UI_GameobjectRoot.instance.UI_Main.transform.localScale = Singleton<ProjectDef>.Instance.Cam_NormalSize * Vector3.one; //如果不等于原生态就变大！
            Homepage.Instance.MaskImg.gameObject.SetActive(true);

            // The fully black mask fades to transparent and is switched off once the fade ends.
            JM_Tween.SetTweenColor(null, Homepage.Instance.MaskImg, Singleton<ProjectDef>.Instance.Cam_MaskChangeTime, 0, new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), DG.Tweening.Ease.Unset, null, () =>
            {
                SetObjActive(Homepage.Instance.MaskImg.gameObject, false);
            });
            // Restores the saved horizontal scroll position instead of starting at the left edge.
            Init(Singleton<JM_Player>.Instance.CourseSliderPos);
            ShowTrain();
            if (Singleton<JM_Player>.Instance.ClickPayTheme)
            {
                OnClickPayTheme();
                // The flag is cleared so the purchase flow opens only once.
                Singleton<JM_Player>.Instance.ClickPayTheme = false;
            }
        }
    }

    /// <summary>
    /// Init runs here only if LoadInit was already called; with loaded false nothing is rebuilt,
    /// and only HaveData is recorded.
    /// </summary>
    public void SetLoadData(bool loaded)
    {
        HaveData = loaded;
        if (HaveInit)
        {
            if (loaded)
            {
                HaveInit = true;
                Init();
            }
        }

    }

    /// <summary>
    /// Marks the view ready; if data arrived earlier the build happens now, otherwise the next
    /// SetLoadData(true) does it.
    /// </summary>
    public void LoadInit()
    {
        HaveInit = true;
        if (HaveData)
        {
            Init();
        }
    }

    /// <summary>
    /// Clears both flags so the next build waits for fresh data and a new LoadInit call.
    /// </summary>
    public void ResetInit()
    {
        InCarrage = true;
        HaveData = false;
        HaveInit = false;
    }

    /// <summary>
    /// 开启  今日战场 此地有金礼品
    /// </summary>
    public void ShowTrain()
    {
        // VIP type 1 hides the pay button and shows the blackboard at one position; any other type
        // shows the pay button and puts the blackboard at another.
        if (Singleton<JM_Player>.Instance.playerInfoData.SetVipType == 1)
        {
            PayButton.SetActive(false);
            BlackBoardImg.gameObject.SetActive(true);
            BlackBoardImg.rectTransform.anchoredPosition3D = new Vector3(-1304, -46, 0);
        }
        else
        {
            PayButton.SetActive(true);
            BlackBoardImg.rectTransform.anchoredPosition3D = new Vector3(-1299, 13, 0);
        }
        InCarrage = true;
        System.GC.Collect();
        ShowObj.SetActive(true);
        // Registers OnClickBack in the carriage's exit slot; OnClickBack removes it again.
        Singleton<AppExitManager>.Instance.Add((int)AppExitManager.PanleEnum.TrainCarrage, OnClickBack);
        GameObject BGobj;
         // The background is looked up by the level ID appended to its name, e.g. level 3 gives
         // "TrainCarrigeBG3". It is detached and hidden and serves only as the source of three
         // sprites.
         BGobj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("TrainCarrigeBG" + Singleton<JM_Player>.Instance.NowLevelID);
        BGobj.transform.SetParent(null);
        BGobj.SetActive(false);
        TrainCarriageBG bginfo = BGobj.GetComponent<TrainCarriageBG>();
        TraincarrigeBG.sprite = bginfo.BG_trainCarrage.sprite;
        Trainframe.sprite = bginfo.BG_Frame.sprite;
        BlackboardBG.sprite = bginfo.BG_blackboard.sprite;

    }
    /// <summary>
    /// 生成课程
    /// </summary>
    void Init(float horizontalNormalizedPosition = 0)
    {
        // Memory is collected and unused assets are unloaded before the course buttons are
        // rebuilt.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        //关闭菜单列表
        CourseUIRotation.Instance.MenuList.gameObject.SetActive(false);
        //关闭黑板
        BlackBoardImg.gameObject.SetActive(false);
        //清除缓存列表（上一个主题的课程按钮放回池里）
        foreach (GameObject old in CourseList.Keys) old.SetActive(false);
        // The previous build's buttons are already deactivated above; clearing leaves the
        // dictionary holding only this build's buttons, keyed by their objects.
        CourseList.Clear();
        //滚动背景音乐
        HomapegeAudioManager.instance.TweenAudioVolime(0, 0, 0.4f);
        //车厢关闭
        UI_GameobjectRoot.instance.UI_Main.transform.localScale = Singleton<ProjectDef>.Instance.Cam_NormalSize * Vector3.one;

        // Six courses or fewer fit in the starting width; beyond that, extra background tiles are
        // added.
        int ShowObjCoundAll = Singleton<CourseDataManager>.Instance.GetAllData().Count;
        
        if (ShowObjCoundAll <= 6)
        {
            ScrollContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ContentWidthStart);
        }
        else
        {
            // Lessons are laid out two per column, so columnCount is rounded up; 7 lessons give
            // columnCount = 4.
            int columnCount = ShowObjCoundAll / 2;
            if (ShowObjCoundAll % 2 > 0)
            {
                columnCount++;
            }
            //总计贴背景的长度
            float bgLength = (columnCount - 3) * (CourseIcoWidth + CourseIcoSpance);
            // The first three columns fit in the start width, and each further column adds one
            // icon width plus spacing. For example, 12 courses give 6 columns and, with width plus
            // spacing of 400, bgLength is 1200.
            float bgRemainder = bgLength % AddBGLangth;
            // This takes the whole number of tiles by cutting the text of the quotient at the
            // decimal point; with bgLength 2500 and AddBGLangth 1000 the text is "2.5" and the
            // count is 2.
            string[] quotientParts = (bgLength / AddBGLangth).ToString(CultureInfo.InvariantCulture).Split('.');
            int bgTileCount = int.Parse(quotientParts[0]);
          
            // A partial tile rounds the count up: with AddBGLangth 500, a bgLength of 1200 gives
            // quotient "2.4", so 2 tiles, and the remainder of 200 makes it 3.
            if (bgRemainder > 0)
            {
                bgTileCount++;
            }
            // The content width becomes the start width plus whole tiles; for example, 3 tiles of
            // 500 add 1500.
            ScrollContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ContentWidthStart + bgTileCount * AddBGLangth);
        }

        int index = 0;
        foreach (CourseBaseData cb in Singleton<CourseDataManager>.Instance.GetAllData().Values)
        {
            GameObject obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("Course_Choosebutton");
            if (obj == null)
            {
                // If the store has no button, the build stops here, and the scroll position,
                // update flag, exit permission and blackboard below are not set.
                return;
            }

            obj.transform.SetParent(ObjContent);
            RectTransform rt = obj.GetComponent<RectTransform>();
            // Buttons fill each column top then bottom: indexes 0 and 1 share column 0, and index
            // 5 lands in row 1 of column 2.
            int row = index % 2;
            int column = index / 2;
            obj.transform.position = new Vector3(1, 1, 0);
            // Row 0 sits at CourseUpPosY and row 1 at CourseDownY, since the step is their
            // difference; each column moves right by the icon width plus spacing.
            rt.anchoredPosition3D = new Vector3(CourseStartPosX + column * (CourseIcoWidth + CourseIcoSpance), CourseUpPosY - row * (CourseUpPosY - CourseDownY), 0);
            rt.transform.localScale = new Vector3(1, 1, 1);
            ChooseCourseButton ccb = obj.GetComponent<ChooseCourseButton>();
            index++;

            if (ccb == null)
            {
                // An object without ChooseCourseButton also ends the build early; it stays under
                // ObjContent but is not added to CourseList.
                return;
            }
            ccb.Init(cb.ID);
            obj.SetActive(true);
            // Dictionary.Add throws on a duplicate key, so every course needs a distinct button
            // object.
            CourseList.Add(obj, ccb);
        }
        // Set after the content has its final width, so the normalized position maps onto the full
        // length.
        Scroll.horizontalNormalizedPosition = horizontalNormalizedPosition;
        UI_GameobjectRoot.instance.UI_Main.transform.localScale =Singleton<ProjectDef>.Instance.Cam_NormalSize * Vector3.one; //如果不等于原生态就变大！
        UpDateState = true;
        Singleton<AppExitManager>.Instance.CanExit = true;//执行系统退出

        //判断是否是VIP=2 支持VIP显示
        if (Singleton<JM_Player>.Instance.playerInfoData.SetVipType == 2)
        {
            //自己存放的黑板设置成SP
            BlackBoardImg.gameObject.SetActive(true);           
            // VIP type 2 shows the blackboard with whatever sprite it already has and skips
            // loading a theme image.
            return;
        }


        // A blackboard sprite stored on Homepage is used directly and the image is sized to it;
        // otherwise the current theme's bundle is downloaded.
        if (Homepage.Instance.SpblackBoard != null)
        {
            //自己存放的黑板设置成SP
            BlackBoardImg.gameObject.SetActive(true);
            BlackBoardImg.sprite = Homepage.Instance.SpblackBoard;
            BlackBoardImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, BlackBoardImg.sprite.rect.width);
            BlackBoardImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, BlackBoardImg.sprite.rect.height);
        }
        else
        {
            //在远端切换下载
            
            //加载CoursrBlackboard
            ThemeData = Singleton<JM_Player>.Instance.NowThemeData[Singleton<JM_Player>.Instance.NowSelectThemeIndex];
            // The local bundle path comes from the selected theme's icon asset name.
            string loadpath = Singleton<DownloadDef>.Instance.GetLocalThemeDataPath(ThemeData.ICOAssetName);
            downloadManager.instance.Down(loadpath, LoadBlackboardCallback);
        }
    }

    private void LoadBlackboardCallback(DownCallBackData db)
    {
        // A failed download or a missing bundle leaves the blackboard unchanged.
        if (db != null && db.assetBount != null)
        {

            Texture2D tex = db.assetBount.LoadAsset(ThemeData.ShowTitleIco) as Texture2D;
            if (tex != null)
            {
                BlackBoardImg.gameObject.SetActive(true);
                // The sprite covers the whole texture with a centred pivot, and the image is
                // resized to the sprite's pixel size.
                BlackBoardImg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                BlackBoardImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, BlackBoardImg.sprite.rect.width);
                BlackBoardImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, BlackBoardImg.sprite.rect.height);
            }
            // Unload(false) releases the bundle but keeps the loaded texture, which the new sprite
            // still uses.
            db.assetBount.Unload(false);
        }
    }

    /// <summary>
    /// Seconds gathered since the last poll of download states.
    /// </summary>
    float tim;
    private void Update()
    {
        // Polling continues while either the update flag is set or ShowObj is active; both must be
        // off to stop it.
        if (!UpDateState && !ShowObj.activeSelf)
        {
            return;
        }

        tim += Time.deltaTime;
        // Polls about once per second; tim is reset to zero, so any overshoot past one second is
        // dropped.
        if (tim > 1)
        {
            UpdateCourseState();
            tim = 0;
        }
    }
    /// <summary>
    /// 这个方法会实时更改课程按钮状态
    /// </summary>
    public void UpdateCourseState()
    {
        // A download error switches every button back to needing a download, shows the error
        // prompt once and clears the flag, so the next poll does not repeat it.
        if(Singleton<CourseDownManager>.Instance.DownErr)
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(537).Con);
            foreach (ChooseCourseButton item in CourseList.Values)
            {
                item.Course_State = CourseICOstate.Enum_NeedDown;
                item.UpdateState();
            }
            Singleton<CourseDownManager>.Instance.DownErr = false;
            return;
        }


        foreach (ChooseCourseButton item in CourseList.Values)
        {
            // On each poll, courses still downloading get a progress update, finished ones refresh
            // their state, and all others are left alone.
            if (Singleton<CourseDownManager>.Instance.AllCourseDownList.ContainsKey(item.CourseID))
            {
                item.UpdateDownICO(Singleton<CourseDownManager>.Instance.AllCourseDownList[item.CourseID]);//更新下载课程进度
            }
            else if( Singleton<CourseDownManager>.Instance.DownedCourse.IndexOf( item.CourseID)>=0)
            {
                item.UpdateState();//如果查询到存在了下载列表成功   那么刷新状态
            }
        }
    }
    /// <summary>
    /// Re-initialises every button for the given course ID; an ID with no button changes nothing.
    /// </summary>
    public void UpdateCourseOneState(int id)
    {
        foreach (ChooseCourseButton item in CourseList.Values)
        {
            if(item.CourseID== id)
             item.Init(id);//如果查询到存在了下载列表成功   那么刷新状态
        }
    }
    /// <summary>
    /// 责退生成
    /// </summary>
    public void OnClickBack()
    {
        // Turning off the update flag and hiding ShowObj together stop the polling in Update.
        InCarrage = false;
        UpDateState = false;
        ShowObj.SetActive(false);
        Homepage.Instance.Show();
        Singleton<AppExitManager>.Instance.Remove((int)AppExitManager.PanleEnum.TrainCarrage);
    }
    void SetObjActive(GameObject obj, bool active)
    {
        obj.SetActive(active);
    }

    private void OnEnable()
    {
        // After an enable, polling waits for the next Init unless ShowObj is already active.
        UpDateState = false;
    }


    public void PayCourse(int id, Sprite CourseIco, Sprite CourseName)
    {
        //弹出付费系统 这个方法不用调用的
    }

    /// <summary>
    /// 需要调用下单 和 获取货物方法
    /// </summary>
    public void OnClickPayTheme( )
    {
        //测试货物:登录 且 获取货物
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Login)
        {
            // Without login, the prompt is given AppMainStart.Instance.ExitLogin and no goods
            // request is sent.
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con, null,null,true, AppMainStart.Instance.ExitLogin);
            return;
        }

        NetForm form = new NetForm();
        form.AddData("themeID", Singleton<JM_Player>.Instance.NowThemeID + string.Empty);
        // Posts the current theme ID; LoadThemeGoodsCallback handles the reply.
        NetPost.Instance.Post(form.data, Singleton<NetBaseDataManager>.Instance.GetGoodsGetByThemeID(), LoadThemeGoodsCallback);
    }


    private void LoadThemeGoodsCallback(string backMessage)
    {
        Dictionary<string, string> dic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(backMessage);
        // A reply without goodsInfo, or goods with no entry for the current theme, shows the same
        // error prompt and opens nothing.
        if (dic.ContainsKey("goodsInfo"))
        {
            //加载
            Singleton<GoodsDataManager>.Instance.LoadInit(dic["goodsInfo"], GoodsType.ThemeGoods, Singleton<DownloadDef>.Instance.MessageColumnSprit, Singleton<DownloadDef>.Instance.MessageRowSprit);
            //查询当前主题Id对应的货物并打开购买界面
            if (Singleton<GoodsDataManager>.Instance.GetThemeGoodsByThemeID(Singleton<JM_Player>.Instance.NowThemeID)==null)
            {
                GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(549).Con);
                return;
            }
            GameObject introduceOBJ = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ShopIntroduce");
            // The introduce panel receives the theme goods ID and is placed under
            // LoginSystemForward at the origin with unit scale.
            introduceOBJ.GetComponent<PayIntroduceScript>().Init(Singleton<GoodsDataManager>.Instance.GetThemeGoodsByThemeID(Singleton<JM_Player>.Instance.NowThemeID).G_ID,  GoodsType.ThemeGoods);
            introduceOBJ.transform.SetParent(UI_GameobjectRoot.instance.LoginSystemForward.transform);
            introduceOBJ.transform.localPosition = Vector3.zero;
            introduceOBJ.transform.localScale = Vector3.one;
            introduceOBJ.SetActive(true);
        }
        else
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(549).Con);
        }
    }

    public void WaitNextScendDownCourse()
    {
        // The coroutine is started by name, so renaming wd breaks this call without a compile
        // error.
        StartCoroutine("wd");
    }

    IEnumerator wd()
    {
        // StartNextCourseDown runs a tenth of a second after the request instead of immediately.
        yield return new WaitForSeconds(0.1f);
        Singleton<CourseDownManager>.Instance.StartNextCourseDown();
    }

}
