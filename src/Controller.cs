/*
 * Runs an assembly viewer that moves a model built from coloured parts through numbered steps,
 * driven by a slider, a play button and Back/Next buttons. InitData builds one container per
 * module and fills AllModelObjData and AllModelData, which every later step lookup indexes by
 * module ID, so it has to run before any stepping. Single steps go through GoNextStepData or
 * GoLastStepData into ShowNowStepMod, which tweens parts in or out. Slider jumps go through
 * AutoPlay and ShowNowModelState to LoadTagStep, which places every part at once. NowStepID is the
 * shared position, and some forward steps lower it again after a first press; the flags
 * ModelJoinIng, ModelScaleIng and ISScaleObjToCamera record which half of such a two-press step
 * has run, and NowScaleModelIndex picks the slot in ProjectDef.Instance.ModelCameraPos where a
 * finished group of modules waits in front of the camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class Controller : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, and other scripts reach this controller through it; a later Controller's
    /// Awake would replace the reference.
    /// </summary>
    public static Controller Instance = null;

    public Text Progresstext;
    public Slider Sliderprogress;
    public Material NowStepMaterial;
    public Material LegoMaterial;
    public Material LegoOutlineMaterial;
    public Image StopImage;
    /// <summary>
    /// Added to PlayValue once per frame in Update, so steps per second are this value times the
    /// frame rate: 0.02 at 60 frames per second gives 1.2 steps per second.
    /// </summary>
    public float ShowPlaySpeed;
    public GameObject BGMask;
    public Text ModelName;
    public Image PlayStyle_image;
    public Button PlayStyle_Button;
    public Sprite PlaybuttonNornal;
    public Sprite Playbuttonpress;
    public Sprite Stopbuttonnormal;
    public Sprite stopbuttonpress;
    public Transform SliderModuleMarkCountent;
    /// <summary>
    /// Width of the slider track used to place step marks: a mark for step 30 of 120 with a width
    /// of 800 sits at x = 30 / 120 × 800 = 200.
    /// </summary>
    public float SliderWidth;
    public Animator ProgressAnimator;
    /// <summary>
    /// Progress images ordered from start to finish; UpdateProgressimg picks one in proportion to
    /// NowStepID / TotalStep.
    /// </summary>
    public Sprite[] ProgressSprit;
    public Image AllViewProgress;

    public float IncreaseLengthRandomRange; //零件位移随机范围
    /// <summary>
    /// Also used in ShowNowStepMod as the delay between the parts of one step (part i waits i times
    /// this), and as the slider tween duration in GoNextStepData and GoLastStepData.
    /// </summary>
    public float ModelMoveTime = 0.4f;          //零件移动时间
    /// <summary>
    /// Used only in ShowMoDe, as the fly-in duration of each part.
    /// </summary>
    public float ArriveTime; //零件完全散开所用时间
    public Ease EasyType;//零件缓动类型
    public float IntervalTime = 0.1f; //两个零件入场的时间差
    public float ModelDistance = 350f;  //零件距离中心点位移
    /// <summary>
    /// Copied from AllStepCount in InitData; it is the slider maximum and the denominator of the
    /// progress text, the marks and the progress image.
    /// </summary>
    private int TotalStep;
    /// <summary>
    /// The current step. 0 means nothing is assembled, and valid steps run up to AllStepCount.
    /// Two-press steps lower it by one after their first press, so the next forward press lands on
    /// the same step again.
    /// </summary>
    private int NowStepID;
    private bool ISPlaying;
    /// <summary>
    /// The unrounded slider position during play. AutoPlay turns it into a step with
    /// Convert.ToInt32.
    /// </summary>
    private float PlayValue;
    private Image PlaybuttonNormal;
    private Image PlaybuttonPress;
    /// <summary>
    /// The slider tween started by GoNextStepData or GoLastStepData. It is killed before a new one
    /// starts, so two tweens never drive the slider at once.
    /// </summary>
    private Tweener ProgressAnimTwenner;
    private GameObject Tem_ModelContent;
    /// <summary>
    /// True after a forward first press has moved a module to or from its camera slot and lowered
    /// NowStepID; the next forward press on that step sees it, finishes the step and clears it.
    /// </summary>
    private bool ISScaleObjToCamera;
    private Tweener ModelToCameraScaleTweenIng;
    private Tweener ModelToCameraPosTweenIng;

    private GameObject NowStepObj;  //现在当前步骤生成的零件
    /// <summary>
    /// Holds the tweens of the last step shown. Stepping to the step before or after it kills them,
    /// so parts still flying in do not keep moving while the step is undone.
    /// </summary>
    private StepGameObjData ForwardTweenerdata = new StepGameObjData();
    /// <summary>
    /// Module ID to that module's container object, filled by GetModudelObj.
    /// </summary>
    private Dictionary<int, GameObject> AllModelObjData = new Dictionary<int, GameObject>();//所有实体并且已经标记正确的零件数据
    /// <summary>
    /// After LoadTagStep assigns it, this is the same dictionary object as one entry of
    /// AllModelData, not a copy, so a change through either is seen by both.
    /// </summary>
    private Dictionary<int, GameObject> NowScreenobjData = new Dictionary<int, GameObject>();//当前界面所显示零件数据
    /// <summary>
    /// Module ID to (DetailStepID to part object), filled by GetModudelObj. A row whose model could
    /// not be loaded has no entry.
    /// </summary>
    private Dictionary<int, Dictionary<int, GameObject>> AllModelData = new Dictionary<int, Dictionary<int, GameObject>>();//包含未标记正确零件的所有实体零件数据
    /// <summary>
    /// Parts collected by GetModudelObj for HideTem_obj and ShowMoDe. ShowFullView reuses it for
    /// the outline parts that ShowNowStepModel later hides.
    /// </summary>
    private List<GameObject> Tem_objData = new List<GameObject>(); //零件集合
    /// <summary>
    /// Tweens that the next ShowNowStepMod kills before it starts, so the recorded movements of the
    /// last step stop before the new step begins.
    /// </summary>
    private List<Tweener> Tem_objTweener = new List<Tweener>();//零件tweener集合
    private int AllModelCount;
    private int CompleteTweenerNum;
    /// <summary>
    /// Starts at -1 and becomes 0 when InitData calls AddNewModelContent. One-step moves raise or
    /// lower it as groups enter or leave camera slots, and LoadTagStep resets it to the group count
    /// minus one.
    /// </summary>
    private int NowScaleModelIndex = -1; //组合使用
    private GameObject EndEffectobj;
    private bool ISShowEndEffect;
    private bool ModelJoinIng;
    private bool ModelScaleIng;
    /// <summary>
    /// Set the first time ShowEndEffect shows the effect, and nothing in this class resets it, so
    /// the end effect appears at most once per controller.
    /// </summary>
    private bool firstShowEndEffect;
    private bool IsHiden;
    /// <summary>
    /// While true, Back and Next first pass the press to CourseManager.ShowKnowLeage, and they
    /// change step only if it returns false.
    /// </summary>
    private bool CanShowKnowledge = true;
    /// <summary>
    /// True while a slider drag is being applied; GoNextStepData and GoLastStepData then set the
    /// slider value directly instead of tweening it.
    /// </summary>
    private bool ClickProgress;

    /// <summary>
    /// Realtime of the last LoadTagStep call made by ShowNowModelState, used to drop calls that
    /// come too fast.
    /// </summary>
    private float LastCallTime;


    void Awake()
    {
        // Awake runs before any Start on objects loaded with the scene, so Start methods that read
        // Instance find it set.
        Instance = this;
    }

    public void InitData()
    {
        // Creates an empty container named Module1 under ModeContainer and raises
        // NowScaleModelIndex from -1 to 0, the first camera slot.
        AddNewModelContent("1");
        Sliderprogress.value = 0;
        TotalStep = LoadStepBaseDataManager.Instance.AllStepCount;
        // With a range of 0 to TotalStep, the slider value is the step ID itself.
        Sliderprogress.maxValue = TotalStep;
        ControllerClickEvent.Instance.OnClickNavigation();

        List<int> Points = LoadStepBaseDataManager.Instance.GetLearnStepList();
        int pcount = Points.Count;
        TotalStep = LoadStepBaseDataManager.Instance.AllStepCount;
        for (int i = 0; i < pcount; i++)
        {
            GameObject Temobj = JM_UIObjectManager.Instance.GetUIObjectByName("ModPosition_Button");
            // float.Parse of the string makes the division a float division. Step 30 of 120 with
            // SliderWidth 800 gives x = 200, and y is fixed at 50.
            Vector3 markPos = new Vector3((float.Parse(Points[i] + "") / TotalStep) * SliderWidth, 50, 0);
            Temobj.transform.SetParent(SliderModuleMarkCountent);
            Temobj.transform.GetComponent<RectTransform>().anchoredPosition3D = markPos;
            Temobj.transform.localScale = new Vector3(1, 1, 1);
            Temobj.transform.GetComponent<ModuleMarkButton>().init(Points[i]);
            Temobj.SetActive(true);
        }
        ShowProgress(0);
        // Modules are built before the first step, as ShowMoDe does; HideTem_obj hides the parts.
        IsHiden = false;
        foreach (ModuleData moduleItem in LoadStepBaseDataManager.Instance.GetAllModuleData().Values)
        {
            // Skips modules that are already built, so running InitData again does not make a
            // second container for the same ID.
            if (!AllModelObjData.ContainsKey(moduleItem.ModuleID))
                GetModudelObj(moduleItem.ModuleID, ShowModel.instance.ModeContainer.transform);
        }
        // GetModudelObj added every new part to Tem_objData. This call hides them all and empties
        // the list, which leaves step 0 with no part visible.
        HideTem_obj();
        ShowModel.instance.ModeContainer.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        Tem_objTweener.Clear();
        // DOTween.Kill() with no target kills every running tween, and ClearCachedTweens drops the
        // pooled ones. Tem_objTweener is cleared first, so it keeps no references to them.
        DOTween.Kill();
        DOTween.ClearCachedTweens();
    }

    void Update()
    {
        if (ISPlaying)  //播放过程中
        {
            CanShowKnowledge = false;
            PlayValue += ShowPlaySpeed;
            // The slider clamps to maxValue, so once PlayValue passes TotalStep the slider value
            // equals the maximum and the check below stops play. PlayValue keeps its larger value
            // until it is next copied from the slider.
            Sliderprogress.value = PlayValue;
            // AutoPlay changes step only when the rounded value differs from NowStepID, so most
            // frames of play show nothing new.
            AutoPlay(Sliderprogress.value);
            SetProgressAnimRun();
            if (Sliderprogress.value == Sliderprogress.maxValue && ISPlaying)
            {
                SetProgressAnimIdle();
                ISPlaying = false;
                CanShowKnowledge = true;
                SpriteState st = PlayStyle_Button.spriteState;
                st.highlightedSprite = stopbuttonpress;
                PlayStyle_image.sprite = Stopbuttonnormal;
            }
        }
        else
        {
            return;
        }

    }
    
    /// <summary>
    /// Builds every module again under ModeContainer. Then each part in Tem_objData, which includes
    /// those just built, flies from a random point around ModeContainer back to its assembled spot.
    /// </summary>
    public void ShowMoDe()
    {
        float ModelYpos;
        // GetModelCenterPos is given null here and its Y output is not used; only the returned
        // centre becomes the camera pivot.
        Vector3 tempos = LoadStepBaseDataManager.Instance.GetModelCenterPos(null, out ModelYpos);
        JM_Camera.instance.SetRotationpoint(tempos, false);
        // Cleared so that a later HideTem_obj hides the parts built here.
        IsHiden = false;
        foreach (ModuleData moduleItem in LoadStepBaseDataManager.Instance.GetAllModuleData().Values)
        {
            GetModudelObj(moduleItem.ModuleID, ShowModel.instance.ModeContainer.transform);
        }
        Vector3 CenterPos = ShowModel.instance.ModeContainer.transform.position;
        foreach (GameObject item in Tem_objData)
        {
            // Example: with ModelDistance 350 and IncreaseLengthRandomRange 50, the part starts
            // 350 units out plus Random.Range(0, 51) more along the same direction, so between 350
            // and 401 units from the container.
            Vector3 RanPos = (UnityEngine.Random.onUnitSphere * ModelDistance);
            //缓冲距离
            Vector3 MoveOffset = (RanPos).normalized * UnityEngine.Random.Range(0, IncreaseLengthRandomRange + 1);
            Vector3 beforePos = CenterPos + (RanPos + MoveOffset);
            // The part's assembled spot in its module is captured before it is moved away to its
            // start point, and it becomes the tween's local target.
            Vector3 Imgpos = item.transform.localPosition;
            // The start point is set in world space, but the tween works on localPosition, reading
            // its start from wherever this line leaves the part.
            item.transform.position = beforePos;
            Tweener flyInTween = item.transform.DOLocalMove(Imgpos, ArriveTime).SetEase(EasyType);
            Tem_objTweener.Add(flyInTween);
        }
    }
    /// <summary>
    /// Hides every part in Tem_objData and empties the list. IsHiden makes further calls do nothing
    /// until ShowMoDe or InitData clears it.
    /// </summary>
    public void HideTem_obj()
    {
        if (!IsHiden)
        {
            IsHiden = true;
            int count = Tem_objData.Count;
            for (int i = 0; i < count; i++)
            {
                Tem_objData[i].SetActive(false);
            }
            Tem_objData.Clear();
        }
    }

    /// <summary>
    /// Hides every part of every module whatever IsHiden holds. Module containers are left alone,
    /// since they are kept only in AllModelObjData.
    /// </summary>
    public void MandatoryHidenObj()
    {
        foreach (var item in AllModelData.Values)
        {
            foreach (var item2 in item.Values)
            {
                item2.SetActive(false);
            }
        }
    }


    /// <summary>
    /// While not playing, each slider move becomes a jump that goes through the debounce in
    /// ShowNowModelState. ClickProgress stays true if AutoPlay returns early for an unchanged step,
    /// until OnSliderPressUp clears it.
    /// </summary>
    public void SliderValueChange()
    {
        if (ISPlaying) return;
        ClickProgress = true;
        AutoPlay(Sliderprogress.value, false);
    }

    /// <summary>
    /// On release NowStepID is passed back in, so AutoPlay takes its repeat branch and forces
    /// LoadTagStep past the debounce; a position whose call was dropped during the drag is laid out
    /// now.
    /// </summary>
    public void OnSliderPressUp()
    {
        AutoPlay(NowStepID, true);
        ClickProgress = false;
    }



    /// <summary>
    /// Turns a slider value into a step and shows it. While playing, the step is animated through
    /// OnClickRepetition; otherwise it is laid out at once. Camera movement is locked first.
    /// </summary>
    void AutoPlay(float Value, bool MandatoryCall = false)
    {
        JM_Camera.instance.SetCameraCanMove(false);
        // Convert.ToInt32 rounds to nearest, with halves going to the even number: 4.4 gives 4,
        // 4.5 gives 4, 5.5 gives 6.
        int ChangeStepIndex = Convert.ToInt32(Value);

        //检测是否重复
        if (ChangeStepIndex == NowStepID && MandatoryCall)
        {
           OnClickRepetition(MandatoryCall);
        }
        
        // Negative values are ignored, and so are values that round to the current step, so a drag
        // inside one step does nothing.
        if (ChangeStepIndex == NowStepID || ChangeStepIndex < 0)
        {
            return;
        }
        

        // Set before OnClickRepetition, which reads it. While playing, that method lowers it by
        // one and GoNextStepData raises it again, so the new step is animated.
        NowStepID = ChangeStepIndex;
        OnClickRepetition(MandatoryCall);

        if (!ISPlaying)
        {
            SpriteState st = PlayStyle_Button.spriteState;
            st.highlightedSprite = Playbuttonpress;
            PlayStyle_image.sprite = PlaybuttonNornal;
            // Keeps PlayValue equal to the slider, so a later Play resumes from here and not from
            // the old play position.
            PlayValue = Sliderprogress.value;
            CanShowKnowledge = true;
        }
        ClickProgress = false;
        ShowProgress(NowStepID);
        //更新进度条图片
        UpdateProgressimg();
    }

    /// <summary>
    /// Toggles play. The mask is shown first, which also locks camera movement. In both directions
    /// PlayValue is copied from the slider, so Update continues from the visible position.
    /// </summary>
    public void OnclickPlay()
    {
        ShowBGModelMask();
        ISPlaying = !ISPlaying;
        if (ISPlaying)
        {
            SpriteState st = PlayStyle_Button.spriteState;
            st.highlightedSprite = stopbuttonpress;
            PlayStyle_image.sprite = Stopbuttonnormal;
            PlayValue = Sliderprogress.value;
            CanShowKnowledge = false;
            SetProgressAnimRun();
        }
        else
        {
            SpriteState st = PlayStyle_Button.spriteState;
            st.highlightedSprite = Playbuttonpress;
            PlayStyle_image.sprite = PlaybuttonNornal;
            PlayValue = Sliderprogress.value;
            CanShowKnowledge = true;
            SetProgressAnimIdle();
        }
    }


    /// <summary>
    /// While playing, replays NowStepID as an animated forward step by lowering it and calling
    /// GoNextStepData. Otherwise it lays the step out at once through ShowNowModelState, forced
    /// when MandatoryCall is true.
    /// </summary>
    public void OnClickRepetition(bool MandatoryCall = false)
    {
        if (ISPlaying)
        {
            NowStepID--;
            GoNextStepData();
        }
        else
        {
            ShowNowModelState(NowStepID, MandatoryCall);
        }
        TopModelImgMove.instance.UpdateImgData(true);
        TopModelImgMove.instance.MoveObj[1].SetActive(true);
    }


    /// <summary>
    /// Order matters here. A press during play is ignored; then a pending knowledge item may take
    /// the press; only after that does the step go back. The end effect is hidden after the step.
    /// </summary>
    public void OnClickGoBack()
    {
        ShowBGModelMask();
        if (ISPlaying)
        {
            return;
        }
        if (CanShowKnowledge)
        {
            if (CourseManager.instance.ShowKnowLeage(false))
            {
                return;
            }
        }
        GoLastStepData();
        TopModelImgMove.instance.UpdateImgData(false);
        //更新进度条图片
        UpdateProgressimg();
        HideEndEffect();
    }

    /// <summary>
    /// Uses the same guards as OnClickGoBack, except that the end effect is also hidden when a
    /// knowledge item takes the press.
    /// </summary>
    public void OnClickGoNext()
    {
        ShowBGModelMask();
        if (ISPlaying)
        {
            return;
        }

        if (CanShowKnowledge)
        {
            if (CourseManager.instance.ShowKnowLeage(true))
            {
                HideEndEffect();
                return;
            }
        }

        // Checked before advancing, so it looks at the step being left. At the last step, with all
        // knowledge shown, it opens the end panel and returns true, and the end effect below is
        // skipped.
        bool courseisend = CourseISEnd();

        GoNextStepData();
        TopModelImgMove.instance.UpdateImgData(true);
        CanShowKnowledge = true;
        //更新进度条图片
        UpdateProgressimg();
        // ShowEndEffect then shows the effect only if no step data follows the new NowStepID.
        if (!courseisend)
        {
            ShowEndEffect();
        }
    }



    /// <summary>
    /// Turns obj by X, then Y, then Z, each about its own local axes as left by the turn before.
    /// Quaternion.Euler combines angles in another order, so the two are not interchangeable.
    /// </summary>
    private void SetRotate(Vector3 v, GameObject obj)
    {
        obj.transform.Rotate(new Vector3(v.x, 0, 0));
        obj.transform.Rotate(new Vector3(0, v.y, 0));
        obj.transform.Rotate(new Vector3(0, 0, v.z));
    }

    #region ""
    /// <summary>
    /// Advances one step with animation. GoFreeStep may lower NowStepID again on a two-press step,
    /// so the progress text and the slider below read the value it leaves.
    /// </summary>
    private void GoNextStepData()
    {
        NowStepID += 1;
        // Past the last step the increment is undone, so the step stays at AllStepCount and
        // nothing is animated.
        if (NowStepID <= LoadStepBaseDataManager.Instance.AllStepCount)
        {
            GoFreeStep(NowStepID);
        }    
        else
        {
            NowStepID -= 1;
        }
        ShowProgress(NowStepID);
        // The running slider tween is killed first, so the new one moves from the slider's current
        // value toward the new step.
        ProgressAnimTwenner.Kill();
        if (!ISPlaying)
        {
            if (ClickProgress)
            {
                Sliderprogress.value = NowStepID;
            }
            else
            {
                // Tweens the slider from its present value to NowStepID over ModelMoveTime; the
                // two callbacks switch the progress animator to run and to idle.
                ProgressAnimTwenner = JM_Tween.SetDoSliderValue(Sliderprogress, Sliderprogress.value, NowStepID, ModelMoveTime, 0, Ease.Unset, delegate ()
                {
                    SetProgressAnimRun();
                }, null, delegate ()
                {
                    SetProgressAnimIdle();
                }
                );
            } 
        }
        
        if (ClickProgress && !ISPlaying)
        {
            Sliderprogress.value = NowStepID;
        }
        AudioManager.Instance.PlayRecouseAudio(string.Empty, 3, null);
    }

    /// <summary>
    /// Steps back one with animation, and returns false with no change at step 0. Unlike going
    /// forward, the text and slider update before GoFreeStep, and one of its back branches
    /// refreshes the text itself.
    /// </summary>
    private bool GoLastStepData()
    {
        ShowBGModelMask();
        if (NowStepID <= 0) return false;
        NowStepID -= 1;
        ShowProgress(NowStepID);
        ProgressAnimTwenner.Kill();
        if (!ISPlaying)
        {
            if (ClickProgress)
            {
                Sliderprogress.value = NowStepID;
            }
            else
            {
                ProgressAnimTwenner = JM_Tween.SetDoSliderValue(Sliderprogress, Sliderprogress.value, NowStepID, ModelMoveTime, 0, Ease.Unset, delegate ()
                {
                    SetProgressAnimRun();
                }, null, delegate ()
                {
                    SetProgressAnimIdle();
                }
                );
            }
        }

        CourseManager.instance.ClearKnowLeageID();
        // down = false selects the undo branches in ShowNowStepMod.
        GoFreeStep(NowStepID, false);
        return true;
    }


    #endregion

    #region
    /// <summary>
    /// Ignores steps outside 0 to AllStepCount. Step 0 is allowed, so going back to the start still
    /// runs ShowNowStepMod.
    /// </summary>
    private void GoFreeStep(int _ToStepID, bool down = true)
    {
        if (_ToStepID > LoadStepBaseDataManager.Instance.AllStepCount || _ToStepID < 0) return;
        ShowNowStepMod(_ToStepID, down);
        JM_Camera.instance.SetAutoRotationStop();
    }

    /// <summary>
    /// Animates the change into StepID, forward when down is true and back otherwise. A forward
    /// move into a join step, or into a new module, takes two presses: the first parks or releases
    /// modules at camera slots, lowers NowStepID and returns, and the second finishes the step. A
    /// back move first checks ModelJoinIng and ModelScaleIng, so that it undoes just the first half
    /// of such a step.
    /// </summary>
    private void ShowNowStepMod(int StepID, bool down = true)
    {
        // Killing a tween fires its onKill, and the handlers set in this class snap parts to their
        // targets, so the last step's movement ends in place instead of stopping midway.
        for (int i = 0, C = Tem_objTweener.Count; i < C; i++)
        {
            Tem_objTweener[i].Kill();
        }
        Tem_objTweener.Clear();
        List<Tweener> stepTweens = new List<Tweener>();//道具集合
        StepData CurrentData = LoadStepBaseDataManager.Instance.GetStepDataByID(StepID);
        // With no data for StepID, such as step 0, only the part of the following step is moved
        // out.
        if (CurrentData == null)
        {
            HideLastStepModel(StepID, stepTweens);
            return;
        }
        //处理插入步骤效果
        if (!down)
        {
            // Example: a forward press on join step 10 left NowStepID at 9. Back lowers it to 8
            // and calls this with 8, so StepID + 2 is step 10 again, its Data[1] modules return to
            // their camera slot, and the += 1 below puts NowStepID back at 9, as it was before
            // that press.
            if (ModelJoinIng)  //如果处于插入阶段
            {
                // The join's Data[1] modules, which its first half brought from their camera slot.
                List<int> dateID = LoadStepBaseDataManager.Instance.GetModelDepend(LoadStepBaseDataManager.Instance.GetStepDataByID(StepID + 2).Data[1], StepID + 2);
                StepData NextStepdata = LoadStepBaseDataManager.Instance.GetStepDataByID(StepID + 2);
                float scale = 0;
                float modPosY = NextStepdata.ModPosY;
                if (NowScaleModelIndex < 0)
                {
                    NowScaleModelIndex = 0;
                }
                Vector3 ModelCameraposition = ProjectDef.Instance.ModelCameraPos[NowScaleModelIndex];
                float ModelYpos;  //当前零件的高度
                Vector3 CenterPos = LoadStepBaseDataManager.Instance.GetModelCenterpos(dateID, out ModelYpos);
                //计算该用的比例
                if (NextStepdata.ModScale == 0)
                {
                    // This is the placement rule used by every camera-slot move. With ModScale 0,
                    // scale is ModelScaleAbsoluteValue / (CenterPos.y - ModelYpos): a value of 2
                    // with a centre y of 5 and ModelYpos 1 gives 2 / 4 = 0.5, and y becomes
                    // ModPosY - 2.5 - 2. A non-zero ModScale is used as it is.
                    scale = ProjectDef.Instance.ModelScaleAbsoluteValue / (CenterPos.y - ModelYpos);
                    modPosY = modPosY - CenterPos.y * scale - ProjectDef.Instance.ModelScaleAbsoluteValue;
                }
                else
                {
                    scale = NextStepdata.ModScale;
                    modPosY = modPosY - CenterPos.y * scale - (CenterPos.y - ModelYpos) * scale;
                }
                Vector3 NewModelCameraPos = new Vector3(ModelCameraposition.x, modPosY, ModelCameraposition.z);
                // The computed height is used only when ModPosY equals ModelScaleAbsoluteYPos; any
                // other ModPosY is taken directly as the slot's y.
                if (NextStepdata.ModPosY != ProjectDef.Instance.ModelScaleAbsoluteYPos)
                {
                    NewModelCameraPos = new Vector3(ModelCameraposition.x, NextStepdata.ModPosY, ModelCameraposition.z);
                }
                int cout = dateID.Count;
                for (int i = 0; i < cout; i++)
                {
                    GameObject Mobj = AllModelObjData[dateID[i]];
                    // SetParent keeps world position by default, so the tweens below start from
                    // where the module is on screen and end in camera-local coordinates.
                    Mobj.transform.SetParent(Camera.main.transform);

                    JM_Tween.SetTweenScale(Mobj, 0.5f, 0, Mobj.transform.localScale, new Vector3(scale, scale, scale), Ease.Unset, true, null, null, null);
                    JM_Tween.SetTweenPos(Mobj, 0.5f, 0, Mobj.transform.localPosition, NewModelCameraPos, Ease.Unset, true, null, null, null);
                    JM_Tween.SetTranfromTweenRot(Mobj, 0.5f, 0, Mobj.transform.localRotation.eulerAngles, NextStepdata.ModRot, true, Ease.Unset, null, null, null);
                }
                // Undoing the first half leaves NowStepID one above the value GoLastStepData set.
                // The flags are cleared, so the next press starts the step afresh.
                this.NowStepID += 1;
                ModelJoinIng = false;
                ISScaleObjToCamera = false;
                return;
            }
            // Undoes the first press into a new module. Example: that press on step 12 left
            // NowStepID at 11; Back calls this with 10, the modules found from step 10's module
            // and step 12 leave their camera slot for the container at identity, and NowStepID
            // returns to 11.
            if (ModelScaleIng)//如果处于缩放阶段
            {
                List<int> dataID = LoadStepBaseDataManager.Instance.GetModelDepend(CurrentData.ModuleID, StepID + 2);
                int cout = dataID.Count;
                for (int i = 0; i < cout; i++)
                {
                    GameObject Mobj = AllModelObjData[dataID[i]];
                    Mobj.transform.SetParent(ShowModel.instance.ModeContainer.transform);
                    JM_Tween.SetTweenScale(Mobj, 0.5f, 0, Mobj.transform.localScale, new Vector3(1, 1, 1), Ease.Unset, true, null, null, null);
                    JM_Tween.SetTweenPos(Mobj, 0.5f, 0, Mobj.transform.localPosition, Vector3.zero, Ease.Unset, true, null, null, null);
                    JM_Tween.SetTranfromTweenRot(Mobj, 0.5f, 0, Mobj.transform.localRotation.eulerAngles, Vector3.zero, true, Ease.Unset, null, null, null);
                }

                // The camera slot index goes back to the first slot.
                NowScaleModelIndex = 0;
                this.NowStepID += 1;
                this.ModelScaleIng = false;
                // Refreshed here because GoLastStepData printed the lower value.
                ShowProgress(NowStepID);
                ISScaleObjToCamera = false;
                return;
            }
        }
        // Every other path clears both flags, so a half step is not undone after some other move.
        this.ModelJoinIng = false;
        this.ModelScaleIng = false;
        switch (CurrentData.CombineType)
        {
            case CombineTypeEunm.Combine_Module:
                UpdateNowStepObjShader(null);
                if (down)
                {

                    // Second press of a join. The Data[0] modules move from ModMovePos back to the
                    // container origin and straighten, which completes the join, and NowStepID
                    // stays at this step.
                    if (ISScaleObjToCamera)  //从合体的那一步后退
                    {
                        ModelJoinIng = false;
                        Vector3 MovePo = CurrentData.ModMovePos;
                        List<int> dataID = LoadStepBaseDataManager.Instance.GetModelDepend(CurrentData.Data[0], StepID);
                        for (int i = 0, count = dataID.Count; i < count; i++)
                        {
                            GameObject Mobj = AllModelObjData[dataID[i]];
                            float TweenSpeed = 0.3f;
                            if (ISPlaying) TweenSpeed = 0.1f;
                            Tweener PosTween = JM_Tween.SetTweenPos(Mobj, TweenSpeed, 0, MovePo, Vector3.zero, Ease.Unset, true, null, null, delegate ()
                            {
                                DoTweenOnKill_pos(Mobj, Vector3.zero);
                            });
                            Tweener RotTween = JM_Tween.SetTranfromTweenRot(Mobj, TweenSpeed, 0, Mobj.transform.localRotation.eulerAngles, Vector3.zero, true, Ease.Unset, null, null, null);
                            // On the last step these tweens are not recorded, so no later
                            // ShowNowStepMod kills them.
                            if (StepID <= TotalStep - 1)
                            {
                                Tem_objTweener.Add(PosTween);
                                Tem_objTweener.Add(RotTween);
                            }
                        }
                        ISScaleObjToCamera = false;
                        UpdateNowStepObjShader(null);
                        return;
                    }

                    // First press of a join. The Data[0] modules move out to ModMovePos, and the
                    // Data[1] modules leave their camera slot to rejoin the container.
                    ModelJoinIng = true;

                    Vector3 Pos = CurrentData.ModMovePos;
                    List<int> modeldata = LoadStepBaseDataManager.Instance.GetModelDepend(CurrentData.Data[0], StepID);
                    for (int i = 0, count = modeldata.Count; i < count; i++)
                    {
                        GameObject Mobj = AllModelObjData[modeldata[i]];
                        // Ease.InBack first pulls slightly backward before heading to ModMovePos.
                        Tweener PosTween = JM_Tween.SetTweenPos(Mobj, 0.5f, 0, Vector3.zero, Pos, Ease.InBack, true,
                              null, null, null);

                        Tem_objTweener.Add(PosTween);
                    }
                    // One camera slot is freed as the Data[1] group leaves it.
                    NowScaleModelIndex -= 1;
                    List<int> modelData = LoadStepBaseDataManager.Instance.GetModelDepend(CurrentData.Data[1], StepID);
                    for (int i = 0, count = modelData.Count; i < count; i++)
                    {
                        GameObject Mobj = AllModelObjData[modelData[i]];
                        // SetParent keeps world position, so the modules tween from their place in
                        // front of the camera to the container origin.
                        Mobj.transform.SetParent(ShowModel.instance.ModeContainer.transform);
                        float TweenSpeed = 0.5f;
                        if (ISPlaying) TweenSpeed = 0.1f;
                        Tweener ScaleTween = JM_Tween.SetTweenScale(Mobj, TweenSpeed, 0, Mobj.transform.localScale, new Vector3(1, 1, 1), Ease.Unset,
                              true,
                              null, null, null);
                        Tweener PosTween = JM_Tween.SetTweenPos(Mobj, TweenSpeed, 0, Mobj.transform.localPosition, Vector3.zero, Ease.Unset,
                              true,
                              null, null, null);

                        JM_Tween.SetTranfromTweenRot(Mobj, TweenSpeed, 0, Mobj.transform.localRotation.eulerAngles, Vector3.zero, true,
                              Ease.Unset,
                              null, null, null);

                        if (StepID <= TotalStep - 1)
                        {
                            Tem_objTweener.Add(ScaleTween);
                            Tem_objTweener.Add(PosTween);
                        }
                    }
                    // With the flag set and NowStepID lowered, the next forward press reaches this
                    // step again and takes the branch above.
                    ISScaleObjToCamera = true;
                    NowStepID -= 1;
                    break;
                }
                else
                {
                    // Back onto a join step. If the next step is also a join, its Data[1] modules
                    // return to the camera slot using this step's placement values. Otherwise the
                    // next step's part moves out, and this step's Data[0] modules return to the
                    // container at identity.
                    StepData LaterStepdata = LoadStepBaseDataManager.Instance.GetStepDataByID(StepID + 1);

                    if (LaterStepdata.CombineType == CombineTypeEunm.Combine_Module) //如果后退发现下一步还是合体步骤
                    {
                        List<int> dateID = LoadStepBaseDataManager.Instance.GetModelDepend(LaterStepdata.Data[1], StepID + 1);
                        int cout = dateID.Count;
                        float scale = 0;
                        float modPosY = CurrentData.ModPosY;
                        // NowScaleModelIndex is read here, before the clamp inside the loop, so it
                        // must be at least 0 on entry.
                        Vector3 ModelCameraposition = ProjectDef.Instance.ModelCameraPos[NowScaleModelIndex];
                        float ModelYpos;  //当前零件的高度
                        Vector3 CenterPos = LoadStepBaseDataManager.Instance.GetModelCenterpos(dateID, out ModelYpos);

                        //计算该用的比例
                        if (CurrentData.ModScale == 0)
                        {
                            scale = ProjectDef.Instance.ModelScaleAbsoluteValue / (CenterPos.y - ModelYpos);
                            modPosY = modPosY - CenterPos.y * scale - ProjectDef.Instance.ModelScaleAbsoluteValue;
                        }
                        else
                        {
                            scale = CurrentData.ModScale;
                            modPosY = modPosY - CenterPos.y * scale - (CenterPos.y - ModelYpos) * scale;
                        }
                        Vector3 NewModelCameraPos = new Vector3(ModelCameraposition.x, modPosY, ModelCameraposition.z);
                        if (CurrentData.ModPosY != ProjectDef.Instance.ModelScaleAbsoluteYPos)
                        {
                            NewModelCameraPos = new Vector3(ModelCameraposition.x, CurrentData.ModPosY, ModelCameraposition.z);
                        }

                        for (int i = 0; i < cout; i++)
                        {
                            GameObject Mobj = AllModelObjData[dateID[i]];
                            Mobj.transform.SetParent(Camera.main.transform);
                            JM_Tween.SetTranfromTweenRot(Mobj, 0.5f, 0, Mobj.transform.localRotation.eulerAngles, CurrentData.ModRot, true, Ease.Unset, null, null, null);
                            if (NowScaleModelIndex < 0)
                            {
                                NowScaleModelIndex = 0;
                            }
                            JM_Tween.SetTweenScale(Mobj, 0.5f, 0, Mobj.transform.localScale, new Vector3(scale, scale, scale), Ease.Unset, true, null, null, null);
                            JM_Tween.SetTweenPos(Mobj, 0.5f, 0, Mobj.transform.localPosition, NewModelCameraPos, Ease.Unset, true, null, null, null);
                        }
                        NowScaleModelIndex += 1;
                    }
                    else
                    {
                        NowScaleModelIndex -= 1;
                        HideLastStepModel(StepID, stepTweens);
                        List<int> dateID = LoadStepBaseDataManager.Instance.GetModelDepend(CurrentData.Data[0], StepID + 1);
                        int cout = dateID.Count;
                        for (int i = 0; i < cout; i++)
                        {
                            GameObject Mobj = AllModelObjData[dateID[i]];
                            Mobj.transform.SetParent(ShowModel.instance.ModeContainer.transform);
                            JM_Tween.SetTweenScale(Mobj, 0.5f, 0, Mobj.transform.localScale, new Vector3(1, 1, 1), Ease.Unset,
                                  true,
                                  null, null, null);
                            JM_Tween.SetTweenPos(Mobj, 0.5f, 0, Mobj.transform.localPosition, Vector3.zero, Ease.Unset,
                                  true,
                                  null, null, null);

                            JM_Tween.SetTranfromTweenRot(Mobj, 0.5f, 0, Mobj.transform.localRotation.eulerAngles, Vector3.zero, true,
                                  Ease.Unset,
                                  null, null, null);
                        }

                    }
                    // Recentres the camera pivot on the group that is now in the container.
                    NowScreenDataCameraToCenter();
                    break;
                }
            case CombineTypeEunm.Combine_Step:

                // Tweens stored for a neighbouring step are killed when this is that step's direct
                // successor going forward or its direct predecessor going back.
                if (StepID == ForwardTweenerdata.StepID + (down ? 1 : -1))//如果前冲步骤是按钮向返回时的步骤
                {
                    for (int i = 0, count = ForwardTweenerdata.tweenerdata.Count; i < count; i++)
                    {
                        Tweener CurrentTweener = ForwardTweenerdata.tweenerdata[i];
                        CurrentTweener.Kill();
                    }

                }

                // A fresh record for this step, so the next step compares against it.
                ForwardTweenerdata = new StepGameObjData();
                if (down)
                {
                    StepData LastModeldata = LoadStepBaseDataManager.Instance.GetStepDataByID(StepID - 1);
                    // Forward into a module other than the previous step's, from step 2 on. The
                    // first press parks the previous module at the next camera slot, lowers
                    // NowStepID and returns before any part is shown. The second press finds
                    // ISScaleObjToCamera set, clears it and goes on.
                    if (StepID > 1 && LastModeldata.ModuleID != CurrentData.ModuleID)
                    {
                        if (ISScaleObjToCamera)
                        {
                            ISScaleObjToCamera = false;
                        }
                        else
                        {
                            ModelScaleIng = true;
                            if (NowScaleModelIndex < 0)
                            {
                                NowScaleModelIndex = 0;
                            }
                            // The module parked is by default the one whose ID is one below this
                            // step's. When the previous step was a join, its Data[0] module is
                            // used instead.
                            int tempmoduleid = CurrentData.ModuleID - 1;
                            if (StepID - 1 > 0)
                            {
                                StepData temdata = LoadStepBaseDataManager.Instance.GetStepDataByID(StepID - 1);
                                if (temdata.CombineType == CombineTypeEunm.Combine_Module)
                                {
                                    tempmoduleid = temdata.Data[0];
                                }
                            }
                            List<int> dateID = LoadStepBaseDataManager.Instance.GetModelDepend(tempmoduleid, StepID);
                            int cout = dateID.Count;
                            float scale = 0;
                            float modPosY = LastModeldata.ModPosY;
                            Vector3 ModelCameraposition = ProjectDef.Instance.ModelCameraPos[NowScaleModelIndex];
                            float ModelYpos;  //当前零件的高度
                            Vector3 CenterPos = LoadStepBaseDataManager.Instance.GetModelCenterpos(dateID, out ModelYpos);

                            //计算该用的比例
                            if (LastModeldata.ModScale == 0)
                            {
                                scale = ProjectDef.Instance.ModelScaleAbsoluteValue / (CenterPos.y - ModelYpos);
                                modPosY = modPosY - CenterPos.y * scale - ProjectDef.Instance.ModelScaleAbsoluteValue;
                            }
                            else
                            {
                                scale = LastModeldata.ModScale;
                                modPosY = modPosY - CenterPos.y * scale - (CenterPos.y - ModelYpos) * scale;
                            }
                            Vector3 NewModelCameraPos = new Vector3(ModelCameraposition.x, modPosY, ModelCameraposition.z);
                            if (LastModeldata.ModPosY != ProjectDef.Instance.ModelScaleAbsoluteYPos)
                            {
                                NewModelCameraPos = new Vector3(ModelCameraposition.x, LastModeldata.ModPosY, ModelCameraposition.z);
                            }


                            for (int i = 0; i < cout; i++)
                            {
                                GameObject Mobj = AllModelObjData[dateID[i]];

                                Mobj.transform.parent = Camera.main.transform;
                                JM_Tween.SetTweenScale(Mobj, 0.3f, 0, Mobj.transform.localScale, new Vector3(scale, scale, scale), Ease.Unset, true, null, null, null);
                                JM_Tween.SetTweenPos(Mobj, 0.3f, 0, Mobj.transform.localPosition, NewModelCameraPos, Ease.Unset, true, null, null, null);
                                JM_Tween.SetTranfromTweenRot(Mobj, 0.4f, 0, Mobj.transform.localRotation.eulerAngles, LastModeldata.ModRot, true, Ease.Unset, null, null, null);

                            }
                            // The slot index moves to the next free slot.
                            NowScaleModelIndex += 1;
                            this.ISScaleObjToCamera = true;
                            this.NowStepID -= 1;
                            return;
                        }

                        NowScreenDataCameraToCenter();


                    }
                    else
                    {
                        // On step 1 the camera pivot is centred as well.
                        if (NowStepID == 1)
                            NowScreenDataCameraToCenter();
                    }

                }
                else
                {


                    // Back into a plain step. A following join sends its Data[1] modules back to
                    // their camera slot. A following step in another module sends this step's
                    // module back to the container.
                    StepData LaterModeldata = LoadStepBaseDataManager.Instance.GetStepDataByID(StepID + 1);


                    if (LaterModeldata != null && LaterModeldata.CombineType == CombineTypeEunm.Combine_Module)
                    {
                        List<int> dateID = LoadStepBaseDataManager.Instance.GetModelDepend(LaterModeldata.Data[1], StepID + 1);

                        int cout = dateID.Count;
                        float scalevalue = 0;
                        float modPosY = LaterModeldata.ModPosY;
                        Vector3 ModelCameraposition = ProjectDef.Instance.ModelCameraPos[NowScaleModelIndex];
                        float ModelYpos;  //当前零件的高度
                        Vector3 CenterPos = LoadStepBaseDataManager.Instance.GetModelCenterpos(dateID, out ModelYpos);
                        if (LaterModeldata.ModScale == 0)
                        {
                            scalevalue = ProjectDef.Instance.ModelScaleAbsoluteValue / (CenterPos.y - ModelYpos);
                            modPosY = modPosY - CenterPos.y * scalevalue - ProjectDef.Instance.ModelScaleAbsoluteValue;
                        }
                        else
                        {
                            scalevalue = LaterModeldata.ModScale;
                            modPosY = modPosY - CenterPos.y * scalevalue - (CenterPos.y - ModelYpos) * scalevalue;

                        }
                        Vector3 NewModelCameraPos = new Vector3(ModelCameraposition.x, modPosY, ModelCameraposition.z);
                        if (LaterModeldata.ModPosY != ProjectDef.Instance.ModelScaleAbsoluteYPos)
                        {
                            NewModelCameraPos = new Vector3(ModelCameraposition.x, LaterModeldata.ModPosY, ModelCameraposition.z);
                        }

                        for (int i = 0; i < cout; i++)
                        {
                            GameObject Mobj = AllModelObjData[dateID[i]];
                            Mobj.transform.SetParent(Camera.main.transform);
                            JM_Tween.SetTranfromTweenRot(Mobj, 0.5f, 0, Mobj.transform.localRotation.eulerAngles, LaterModeldata.ModRot, true, Ease.Unset, null, null, null);
                            if (NowScaleModelIndex < 0)
                            {
                                NowScaleModelIndex = 0;
                            }
                            // The onKill callbacks set the final scale and position, so killing
                            // these tweens early still leaves the group placed.
                            Tweener ScaleTween = JM_Tween.SetTweenScale(Mobj, 0.5f, 0, Mobj.transform.localScale, new Vector3(scalevalue, scalevalue, scalevalue), Ease.Unset, true, null, null,
                                delegate()
                                {
                                    DoTweenOnKill_Scale(Mobj, new Vector3(scalevalue, scalevalue, scalevalue));
                                });
                            Vector3 Endpos = new Vector3(NewModelCameraPos.x, NewModelCameraPos.y, NewModelCameraPos.z);
                            Tweener PosTween = JM_Tween.SetTweenPos(Mobj, 0.5f, 0, Mobj.transform.localPosition, NewModelCameraPos, Ease.Unset, true, null, null,
                                delegate ()
                                {
                                    DoTweenOnKill_pos(Mobj, Endpos);
                                });
                            Tem_objTweener.Add(ScaleTween);
                            Tem_objTweener.Add(PosTween);
                        }
                        NowScaleModelIndex += 1;
                    }

                    if (LaterModeldata.ModuleID != CurrentData.ModuleID)
                    {
                        // One camera slot is freed.
                        NowScaleModelIndex -= 1;
                        GameObject Mobj = AllModelObjData[CurrentData.ModuleID];
                        Mobj.transform.SetParent(ShowModel.instance.ModeContainer.transform);
                        JM_Tween.SetTweenScale(Mobj, 0.5f, 0, Mobj.transform.localScale, new Vector3(1, 1, 1), Ease.Unset,
                               true,
                               null, null, null);
                        JM_Tween.SetTweenPos(Mobj, 0.5f, 0, Mobj.transform.localPosition, Vector3.zero, Ease.Unset,
                              true,
                              null, null, null);

                        JM_Tween.SetTranfromTweenRot(Mobj, 0.5f, 0, Mobj.transform.localRotation.eulerAngles, Vector3.zero, true,
                              Ease.Unset,
                              null, null, null);
                    }
                }

                // Going forward, each row of this step resets the module container to identity.
                // Its part then starts 100 units along its Direction from EndPos and slides in,
                // and the parts move one after another.
                int objcount = CurrentData.Data.Count;
                SetModelName(CurrentData, null);
                ForwardTweenerdata.StepID = StepID;
                for (int i = 0; i < objcount; i++)
                {
                    if (down)
                    {
                        StepBaseData _data = LoadStepBaseDataManager.Instance.GetStepData(CurrentData.Data[i]);
                        GameObject ModelContainerobj = AllModelObjData[CurrentData.ModuleID];
                        ModelContainerobj.SetActive(true);
                        ModelContainerobj.transform.SetParent(ShowModel.instance.ModeContainer.transform);
                        ModelContainerobj.transform.localPosition = Vector3.zero;
                        ModelContainerobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                        ModelContainerobj.transform.localScale = Vector3.one;
                        // A part with no model was skipped when the module was built; a negative
                        // colour ID row has no part at all.
                        if (_data == null || !AllModelData[CurrentData.ModuleID].ContainsKey(_data.DetailStepID)) continue;
                        GameObject obj = AllModelData[CurrentData.ModuleID][_data.DetailStepID];
                        UpdateNowStepObjShader(obj);
                        obj.transform.localPosition = _data.EndPos + (100 * _data.Direction);
                        obj.SetActive(true);

                        // The third argument makes DOTween snap positions to whole numbers while
                        // moving.
                        Tweener Tw = obj.transform.DOLocalMove(_data.EndPos, ModelMoveTime, true).SetUpdate(false).SetEase(Ease.Unset);
                        // Staggered start: with ModelMoveTime 0.4, parts 0, 1 and 2 start at 0,
                        // 0.4 and 0.8 seconds.
                        Tw.SetDelay(i * ModelMoveTime);
                        // onStart reactivates the part, in case it was hidden during its delay.
                        Tw.onStart = delegate ()
                        {
                            DoTweenOnStart(obj, Tw);
                        };
                        // If the next step kills this tween, the part jumps to EndPos.
                        Tw.onKill = delegate ()
                        {
                            DoTweenOnKill_pos(obj, _data.EndPos);
                        };
                        stepTweens.Add(Tw);
                    }
                    else
                    {
                        //当向模块后退时
                        HideLastStepModel(StepID, stepTweens);
                    }
                }
                // The next adjacent step kills these tweens before it runs.
                ForwardTweenerdata.tweenerdata = stepTweens;

                break;
        }
    }

    /// <summary>
    /// Reverses the following step. It takes the first part of step StepID + 1, if that step is a
    /// plain step, puts it at EndPos and slides it 100 units out along its Direction. The tween is
    /// added to NowTweener for the caller to record.
    /// </summary>
    private void HideLastStepModel(int StepID, List<Tweener> NowTweener)
    {
        UpdateNowStepObjShader(null);
        StepData LastModeldata = LoadStepBaseDataManager.Instance.GetStepDataByID(StepID + 1);
        if (LastModeldata == null || LastModeldata.CombineType != CombineTypeEunm.Combine_Step) return;
        StepBaseData _data = LoadStepBaseDataManager.Instance.GetStepData(LastModeldata.Data[0]);
        if (_data == null || !AllModelData[LastModeldata.ModuleID].ContainsKey(_data.DetailStepID)) return;
        GameObject obj = AllModelData[LastModeldata.ModuleID][_data.DetailStepID];
        obj.transform.localPosition = _data.EndPos;
        obj.SetActive(true);
        Tweener Tw = obj.transform.DOLocalMove(_data.EndPos + (100 * _data.Direction), ModelMoveTime, true).SetUpdate(false).SetEase(Ease.Unset);
        Tw.onStart = delegate ()
        {
            DoTweenOnStart(obj, Tw);
        };
        Tw.onKill = delegate ()
        {
            DoTweenOnKill_pos(obj, _data.EndPos + (100 * _data.Direction));
        };

        // Auto-kill on completion fires onKill, so the part is deactivated once it has moved out,
        // or at once if the tween is killed early.
        Tw.onKill = delegate ()
        {
            ObjHide(obj, active: false);
        };
        NowTweener.Add(Tw);
    }

    /// <summary>
    /// obj is checked because Unity objects compare equal to null once destroyed. Auto-kill makes
    /// the tween release itself when it completes.
    /// </summary>
    private void DoTweenOnStart(GameObject obj, Tweener Tw)
    {
        if (obj != null)
        {
            obj.SetActive(true);
            Tw.SetAutoKill(true);
        }
    }

    /// <summary>
    /// An onKill helper that snaps a part to its target, so an interrupted move still ends in
    /// place.
    /// </summary>
    private void DoTweenOnKill_pos(GameObject obj, Vector3 endpos)
    {
        if (obj != null)
        {
            obj.transform.localPosition = endpos;
        }
    }

    /// <summary>
    /// The scale counterpart of DoTweenOnKill_pos, used by the camera-slot scale tweens.
    /// </summary>
    private void DoTweenOnKill_Scale(GameObject obj, Vector3 endscale)
    {
        if(obj != null)
        {
            obj.transform.localScale = endscale;
        }
    }



    /// <summary>
    /// Only refreshes the progress text for stepID.
    /// </summary>
    private void HideGameObjByStep(int stepID)
    {
        ShowProgress(stepID);
    }


    /// <summary>
    /// 展示目前应该出现的模型
    /// </summary>
    public void ShowNowModelState(int SID, bool MandatoryCall=false)
    {
        // Debounce: an unforced call less than 0.05 s after the last load is dropped, so drag
        // events at 1.00, 1.02 and 1.07 s load at 1.00 and 1.07. A forced call always loads and
        // restarts the window.
        float time = Time.realtimeSinceStartup;

        if (MandatoryCall)
        {
            LastCallTime = time;
            LoadTagStep(SID);
            return;
        }
        if (Mathf.Abs(time - LastCallTime) < 0.05f)
        {            
            return;
        }
        LastCallTime = time;
        LoadTagStep(SID);
    }

    #endregion

    /// <summary>
    /// Lays out step SID with no animation. The current module is shown up to SID, finished groups
    /// are placed at their camera slots, and every other module's parts are hidden. Modules are
    /// struck off allModulebuffer as they are placed, so whatever is left in it at the end gets
    /// hidden.
    /// </summary>
    private void LoadTagStep(int SID)
    {
        // Resets the knowledge ID and hides the end effect before the new layout.
        CourseManager.instance.SetShowKnowLedgeID(0);
        HideEndEffect();
        List<int> allModulebuffer = new List<int>();
        StepData EndStepdata;
        ModuleData moduledata = null;
        foreach (var item in AllModelObjData.Keys)
        {
            allModulebuffer.Add(item);
        }
        EndStepdata = LoadStepBaseDataManager.Instance.GetStepDataByID(SID);
        if (EndStepdata != null)
        {
            moduledata = LoadStepBaseDataManager.Instance.GetModuleData(EndStepdata.ModuleID);
        }
        Dictionary<int, StepData> CurrentModuletags;
        // GetScaleModelconfig returns groups of module IDs. All groups but the last are parked at
        // camera slots below, and CurrentModuletags gives the step whose placement values a group
        // uses.
        List<List<int>> tagStepData = LoadStepBaseDataManager.Instance.GetScaleModelconfig(SID, out CurrentModuletags);

        if (EndStepdata == null)
        {
            // At step 0 or below every part is hidden. For any other SID without data, no part
            // changes.
            if (SID <= 0)
            {
                MandatoryHidenObj();

            }
            return;
        }

        switch (EndStepdata.CombineType)
        {
            case CombineTypeEunm.Combine_Step:
                allModulebuffer.Remove(EndStepdata.ModuleID);
                // The steps covered by the current module run from its first row's step to its
                // last row's step.
                StepData startstep = LoadStepBaseDataManager.Instance.GetStepDataByID(moduledata.Data[0].StepID);
                StepData endstep = LoadStepBaseDataManager.Instance.GetStepDataByID(moduledata.Data[moduledata.Data.Count - 1].StepID);
                int starsteped = startstep.StepID;
                int endsteped = endstep.StepID;
                NowScreenobjData = AllModelData[EndStepdata.ModuleID];
                GameObject contain = AllModelObjData[EndStepdata.ModuleID];
                contain.SetActive(true);
                contain.transform.SetParent(ShowModel.instance.ModeContainer.transform);
                contain.transform.localPosition = Vector3.zero;
                contain.transform.localScale = new Vector3(1, 1, 1);
                contain.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));


                // Parts of the current module are keyed by step ID. Those after SID are hidden,
                // and those up to SID are shown assembled. A part with no model has no entry.
                for (int i = endsteped; i >= starsteped; i--)
                {
                    if (i > SID)
                    {
                        if (NowScreenobjData.ContainsKey(i))
                        {
                            NowScreenobjData[i].SetActive(false);
                        }
                    }
                    else if (NowScreenobjData.ContainsKey(i))
                    {
                        StepBaseData _data = LoadStepBaseDataManager.Instance.GetStepData(i);
                        GameObject obj = NowScreenobjData[i];
                        obj.transform.localPosition = _data.EndPos;
                        obj.SetActive(true);
                    }
                }

                break;
            case CombineTypeEunm.Combine_Module:
                // For a join, every module in every group is shown fully assembled in the
                // container, and modules not built yet are built here.
                int objcount = tagStepData.Count;
                for (int i = 0; i < objcount; i++)
                {
                    int modelcount = tagStepData[i].Count;
                    for (int j = 0; j < modelcount; j++)
                    {
                        allModulebuffer.Remove(tagStepData[i][j]);
                        GameObject ModelContainerobj;
                        if (AllModelObjData.ContainsKey(tagStepData[i][j]))
                        {
                            ModelContainerobj = AllModelObjData[tagStepData[i][j]];
                        }
                        else
                        {
                            // Built without a parent and placed under ModeContainer on the next
                            // line.
                            ModelContainerobj = GetModudelObj(tagStepData[i][j]);
                        }
                        ModelContainerobj.transform.SetParent(ShowModel.instance.ModeContainer.transform);
                        ModelContainerobj.transform.localPosition = Vector3.zero;
                        ModelContainerobj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        ModelContainerobj.transform.localScale = new Vector3(1, 1, 1);
                        ModelContainerobj.SetActive(true);
                        Dictionary<int, GameObject> objdata = AllModelData[tagStepData[i][j]];

                        foreach (int item in objdata.Keys)
                        {
                            StepBaseData _data = LoadStepBaseDataManager.Instance.GetStepData(item);
                            GameObject obj = objdata[item];
                            obj.transform.localPosition = _data.EndPos;
                            obj.SetActive(true);

                        }
                    }



                }
                break;


        }

        #region 隐藏不需要的零件组,并放大至指定大小
        int temcount = tagStepData.Count;
        // The last group stays in the container, and each earlier group i goes to camera slot i.
        // With 3 groups, groups 0 and 1 take slots 0 and 1, and NowScaleModelIndex ends at 2.
        for (int i = 0; i < temcount - 1; i++)
        {
            int itemcount = tagStepData[i].Count;
            List<int> dataid = tagStepData[i];
            // Sorting in place puts the highest module ID last. That module selects the step whose
            // ModScale, ModPosY and ModRot place the group.
            dataid.Sort();
            StepData modulestep;

            if (CurrentModuletags.ContainsKey(dataid[dataid.Count - 1]))
            {
                modulestep = CurrentModuletags[dataid[dataid.Count - 1]];
            }
            else
            {
                modulestep = LoadStepBaseDataManager.Instance.GetStepDataByID(LoadStepBaseDataManager.Instance.GetModuleData(dataid[dataid.Count - 1]).stepid);
            }

            float scalevalue = 0;
            float modPosY = modulestep.ModPosY;
            Vector3 ModelCameraposition = ProjectDef.Instance.ModelCameraPos[i];
            float ModelYpos;
            Vector3 CenterPos = LoadStepBaseDataManager.Instance.GetModelCenterpos(tagStepData[i], out ModelYpos);
            if (modulestep.ModScale == 0)
            {
                scalevalue = ProjectDef.Instance.ModelScaleAbsoluteValue / (CenterPos.y - ModelYpos);
                modPosY = modPosY - CenterPos.y * scalevalue - ProjectDef.Instance.ModelScaleAbsoluteValue;
            }
            else
            {
                scalevalue = modulestep.ModScale;
                modPosY = modPosY - CenterPos.y * scalevalue - (CenterPos.y - ModelYpos) * scalevalue;
            }
            Vector3 NewModelCameraPos = new Vector3(ModelCameraposition.x, modPosY, ModelCameraposition.z);
            if (modulestep.ModPosY != ProjectDef.Instance.ModelScaleAbsoluteYPos)
            {
                NewModelCameraPos = new Vector3(ModelCameraposition.x, modulestep.ModPosY, ModelCameraposition.z);
            }
            //修改显示的当前组合零件位置及大小
            for (int j = 0; j < itemcount; j++)
            {
                allModulebuffer.Remove(tagStepData[i][j]);
                GameObject Mobj = AllModelObjData[tagStepData[i][j]];
                Mobj.transform.SetParent(Camera.main.transform);
                // Placed directly, with the same scale and height rule that the tweened moves use.
                Mobj.transform.localScale = new Vector3(scalevalue, scalevalue, scalevalue);
                Mobj.transform.localPosition = NewModelCameraPos;
                Mobj.transform.localRotation = Quaternion.Euler(modulestep.ModRot);
                Mobj.SetActive(true);

                //设置当前步骤需要显示的零件
                Dictionary<int, GameObject> objdata = AllModelData[tagStepData[i][j]];
                foreach (int item in objdata.Keys)
                {
                    StepBaseData _data = LoadStepBaseDataManager.Instance.GetStepData(item);
                    GameObject obj = objdata[item];
                    obj.transform.localPosition = _data.EndPos;
                    obj.SetActive(true);
                }
            }
        }



        // Modules not placed above lose all their parts, but their containers are left active.
        for (int i = 0, count = allModulebuffer.Count; i < count; i++)
        {
            foreach (GameObject obj in AllModelData[allModulebuffer[i]].Values)
            {
                obj.SetActive(false);
            }
        }

        #endregion

        NowScaleModelIndex = temcount - 1;
    }

    /// <summary>
    /// Builds a container for ModuleID, named "Module" plus the ID, under parent. It fills it with
    /// one part for each row that has step data and a model. Each part gets LegoMaterial, a vertex
    /// colour from its colour ID, its end rotation and position and a scale of 1, and is recorded
    /// in AllModelData by DetailStepID and in Tem_objData. Calling it again for the same ID
    /// replaces both dictionary entries.
    /// </summary>
    private GameObject GetModudelObj(int ModuleID, Transform parent = null)
    {
        Dictionary<int, GameObject> ModuleObjData = new Dictionary<int, GameObject>();
        GameObject obj = JM_GameobjectManager.Instance.GetGameObjectByModelName(ShowModel.instance.ModeContainer.name, true);
        obj.transform.parent = parent;
        obj.name = "Module" + ModuleID;
        obj.transform.localPosition = Vector3.zero;
        ModuleData moduledata = LoadStepBaseDataManager.Instance.GetModuleData(ModuleID);

        if (moduledata == null) return null;
        int count = moduledata.Data.Count;
        for (int i = 0; i < count; i++)
        {
            int modulecount = moduledata.Data[i].Data.Count;

            for (int j = 0; j < modulecount; j++)
            {
                StepBaseData _data = LoadStepBaseDataManager.Instance.GetStepData(moduledata.Data[i].Data[j]);
                // A part row with a negative colour ID is a step with no part data.
                if (_data == null) continue;
                GameObject pobj = JM_GameobjectManager.Instance.GetGameObjectByModelName(_data.ModelName, false);
                if (pobj == null) continue;
                pobj.GetComponent<Renderer>().material = LegoMaterial;
                // MeshFilter.mesh gives this renderer its own copy of the mesh, so recolouring one
                // part leaves other parts with the same model unchanged.
                Mesh mesh = pobj.GetComponent<MeshFilter>().mesh;
                Color color = ColorDataManager.Instance.GetDataByColorID(_data.ColorID).ModelColor;
                int vertexCount = mesh.vertexCount;
                Color[] currentColor = new Color[vertexCount];
                // Every vertex gets the same colour.
                for (int x = 0; x < vertexCount; x++)
                    currentColor[x] = color;
                mesh.colors = currentColor;
                pobj.transform.parent = obj.transform;
                pobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                SetRotate(_data.EndRotate, pobj);

                pobj.transform.localPosition = _data.EndPos;
                pobj.transform.localScale = new Vector3(1, 1, 1);
                pobj.SetActive(true);
                // A second row with the same DetailStepID replaces the earlier part in the
                // dictionary, though both parts stay in the container.
                ModuleObjData[_data.DetailStepID] = pobj;
                Tem_objData.Add(pobj);
            }
        }
        AllModelData[ModuleID] = ModuleObjData;
        AllModelObjData[ModuleID] = obj;

        return obj;
    }

    /// <summary>
    /// Makes an empty container under ModeContainer, named "Module" plus _Name, keeps it in
    /// Tem_ModelContent and moves NowScaleModelIndex up one slot.
    /// </summary>
    private void AddNewModelContent(string _Name)
    {
        NowScaleModelIndex += 1;
        Tem_ModelContent = JM_GameobjectManager.Instance.GetGameObjectByModelName(ShowModel.instance.ModeContainer.name, true);
        Tem_ModelContent.transform.parent = ShowModel.instance.ModeContainer.transform;

        Tem_ModelContent.name = "Module" + _Name;
        Tem_ModelContent.transform.localPosition = Vector3.zero;
        Tem_ModelContent.gameObject.SetActive(true);

    }

    private void SetObjParent(Transform Parent, Transform child)
    {
        child.SetParent(Parent);
    }

    /// <summary>
    /// Shows the whole model for the current step. Parked groups go back to the container at
    /// identity, and every part after NowStepID is added as a separate outline object at its end
    /// spot. Step 0 is treated as step 1, and NowStepID is changed to 1 in that case.
    /// </summary>
    public void ShowFullView()
    {
        if (NowStepID <= 0) NowStepID = 1;
        Dictionary<int, StepData> alltagSteps;
        List<List<int>> buffer = LoadStepBaseDataManager.Instance.GetScaleModelconfig(NowStepID, out alltagSteps);
        for (int i = 0, count = buffer.Count; i < count - 1; i++)
        {

            for (int j = 0, IntemCount = buffer[i].Count; j < IntemCount; j++)
            {
                GameObject Temobj = AllModelObjData[buffer[i][j]];
                Temobj.transform.SetParent(ShowModel.instance.ModeContainer.transform);
                Temobj.transform.localScale = new Vector3(1, 1, 1);
                Temobj.transform.localPosition = Vector3.zero;
                Temobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                Temobj.SetActive(true);

            }
        }

        // Tem_objData now holds only the outline parts, so ShowNowStepModel can hide them again.
        Tem_objData.Clear();
        foreach (StepBaseData _data in LoadStepBaseDataManager.Instance.GetAllStepBaseData().Values)
        {
            // Parts up to the current step are already shown by their modules.
            if (_data.DetailStepID <= NowStepID) continue;

            GameObject obj = JM_GameobjectManager.Instance.GetGameObjectByModelName(_data.ModelName, false);
            if(obj == null)
            {
                continue;
            }
            obj.GetComponent<Renderer>().material = LegoOutlineMaterial;
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            SetRotate(_data.EndRotate, obj);

            obj.transform.localPosition = _data.EndPos;
            obj.SetActive(true);
            Tem_objData.Add(obj);
        }


        // Every container returns to the origin of its parent.
        foreach (GameObject item in AllModelObjData.Values)
        {
            item.transform.localPosition = Vector3.zero;
        }
        
    }

    /// <summary>
    /// Leaves the full view. Outline parts get LegoMaterial back and are hidden, and then the
    /// current step is laid out again with a forced call.
    /// </summary>
    public void ShowNowStepModel()
    {
        int count = Tem_objData.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject currentObj = Tem_objData[i];
            currentObj.GetComponent<Renderer>().material = LegoMaterial;
            currentObj.SetActive(false);
        }
        OnClickRepetition(true);
    }

    public int GetNowStepID()
    {
        return NowStepID;
    }

    public void SetNowStepID(int id)
    {
        NowStepID = id;
    }

    void ShowProgress(int Progress)
    {
        // For example, "12/120".
        Progresstext.text = Progress + "/" + TotalStep;
    }

    /// <summary>
    /// Hides the mask and unlocks the camera; ShowBGModelMask does the reverse.
    /// </summary>
    public void OnClickBGModelMask()
    {
        JM_Camera.instance.SetCameraCanMove(true);
        BGMask.SetActive(false);
    }

    public void ShowBGModelMask()
    {
        JM_Camera.instance.SetCameraCanMove(false);
        BGMask.SetActive(true);
    }

    private void ObjHide(GameObject obj, bool active)
    {
        obj.SetActive(active);
    }

    public void SetBGMaskActive(bool active)
    {
        BGMask.SetActive(active);
    }

    public void SetModelName(StepData _spdata, ModuleData _moduledata)
    {
        // When _moduledata is null the step's module name is shown, and when _spdata is null the
        // given module's name is shown. If both are given, the text is left unchanged.
        if(_moduledata == null)
        {
            ModelName.text = LoadStepBaseDataManager.Instance.GetModuleData(_spdata.ModuleID).ModuleName;
        }
        if(_spdata == null)
        {
            ModelName.text = _moduledata.ModuleName;
        }
    }

    public void OnClickGobackTohomePage()
    {
        // Loads the scene named Homepage asynchronously.
        Application.LoadLevelAsync("Homepage");
    }

    /// <summary>
    /// 判断课程是否结束
    /// </summary>
    public bool CourseISEnd()
    {
        // Returns true at the last step when there is no knowledge, or at the last step once every
        // knowledge entry has been shown. In both cases the end panel is opened as a side effect.
        if (CourseManager.instance.knowLedge == null)
        {
            if (NowStepID == TotalStep)
            {
                CourseEnd.instance.ShowPanle();
                return true;
            }
        }
        else
        {
            if (NowStepID == TotalStep && CourseManager.instance.ShowKnowLedgeIndex >= CourseManager.instance.knowLedge.Length)
            {
                CourseEnd.instance.ShowPanle();
                return true;
            }
        }
        return false;
    }

    private void OnDestroy()
    {
        // Clears both shared object managers when this controller is destroyed, such as on leaving
        // the scene.
        Singleton<JM_GameobjectManager>.Instance.Clear();
        Singleton<JM_UIObjectManager>.Instance.Clear();
    }

    public void SetModelISPlaying(bool playing)
    {
        ISPlaying = playing;
    }

    public void SetProgressAnimRun()
    {
        // The animator parameters run and idle are kept opposite to each other.
        ProgressAnimator.SetBool("run", true);
        ProgressAnimator.SetBool("idle", false);
    }

    public void SetProgressAnimIdle()
    {
        ProgressAnimator.SetBool("run", false);
        ProgressAnimator.SetBool("idle", true);
    }

    private void UpdateProgressimg()
    {
        // v is the share of steps done, scaled by the number of sprites less one. With 11 sprites,
        // step 30 of 120 gives 10 × 0.25 = 2.5, printed as "2.5": the integer part is 2 and the
        // fraction digits are 5, which is not above 5, so sprite 2 is used.
        float v = float.Parse(NowStepID + "") / TotalStep;
        // The float is printed with the invariant '.' decimal separator, whatever the device's
        // locale; the split relies on it printing with no exponent.
        string[] parts = ((ProgressSprit.Length - 1) * v).ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
        int imgindex = int.Parse(parts[0]);
        if (parts.Length > 1)
        {
            int fractionDigits = int.Parse(parts[1]);
            if (fractionDigits > 5)
            {
                imgindex += 1;
            }
        }

        AllViewProgress.sprite = ProgressSprit[imgindex];
        if (v > 0 && imgindex < 1)
        {
            AllViewProgress.sprite = ProgressSprit[0];
        }
        // At step 0 the image is made fully transparent; at any later step it is fully opaque.
        if (v <= 0 && imgindex <= 0)
        {
            Color tempColorOn = AllViewProgress.color;
            AllViewProgress.color = new Color(tempColorOn.r, tempColorOn.g, tempColorOn.b, 0);
        }
        else
        {
            Color tempColorOn = AllViewProgress.color;
            AllViewProgress.color = new Color(tempColorOn.r, tempColorOn.g, tempColorOn.b, 1);
        }




    }

    private void UpdateNowStepObjShader(GameObject obj)
    {
        // One part is highlighted at a time. The previous one returns to LegoMaterial, and obj, if
        // given, gets NowStepMaterial; null just clears the highlight.
        if (NowStepObj != null)
        {
            NowStepObj.GetComponent<Renderer>().material = LegoMaterial;
        }
        if (obj != null)
        {
            obj.GetComponent<Renderer>().material = NowStepMaterial;
            NowStepObj = obj;
        }

    }


    /// <summary>
    /// 根据当前模型池的数量进行相机追踪
    /// </summary>
    private void NowScreenDataCameraToCenter()
    {
        // Centres the camera pivot on the last group from GetScaleModelconfig, the one being
        // assembled, using the step data of each part row in its modules.
        Dictionary<int, StepData> tagStep;
        List<List<int>> tempmodel = LoadStepBaseDataManager.Instance.GetScaleModelconfig(NowStepID, out tagStep);
        List<int> currentModuleIDs = new List<int>();
        List<StepBaseData> currentStepDatas = new List<StepBaseData>();
        if (tempmodel.Count > 0)
        {
            currentModuleIDs = tempmodel[tempmodel.Count - 1];
        }

        int tempCount = currentModuleIDs.Count;
        for (int i = 0; i < tempCount; i++)
        {
            int modulecount = LoadStepBaseDataManager.Instance.GetModuleData(currentModuleIDs[i]).Data.Count;
            ModuleData moduledata = LoadStepBaseDataManager.Instance.GetModuleData(currentModuleIDs[i]);

            for (int j = 0; j < modulecount; j++)
            {
                // A part row with a negative colour ID has no part data to centre on.
                if (LoadStepBaseDataManager.Instance.GetStepData(moduledata.Data[j].StepID) != null)
                    currentStepDatas.Add(LoadStepBaseDataManager.Instance.GetStepData(moduledata.Data[j].StepID));

            }
        }
        float ModelYpos;
        Vector3 tempos = LoadStepBaseDataManager.Instance.GetModelCenterPos(currentStepDatas, out ModelYpos);
        JM_Camera.instance.SetRotationpoint(tempos,true);
    }

    private void ShowEndEffect()
    {
        // Shows the end effect the first time Next leaves no step after NowStepID. The effect is
        // parented to this controller, and the highlight is cleared first.
        StepData currentstep = LoadStepBaseDataManager.Instance.GetStepDataByID(NowStepID + 1);
        if (currentstep == null && NowStepID >= 0 && !firstShowEndEffect)
        {
            UpdateNowStepObjShader(null);
            GameObject Temobj = JM_UIObjectManager.Instance.GetUIObjectByName("EndEffect");
            if (Temobj == null) return;
            ISShowEndEffect = true;
            Temobj.transform.SetParent(gameObject.transform);
            Temobj.transform.localScale = Vector3.one;
            Temobj.transform.localPosition = Vector3.zero;
            Temobj.SetActive(true);
            EndEffectobj = Temobj;
            firstShowEndEffect = true;
        }
    }

    public void SetCanShowKnowledge(bool canShow)
    {
        CanShowKnowledge = canShow;
    }

    private void HideEndEffect()
    {
        if (EndEffectobj != null)
        {
            EndEffectobj.SetActive(false);
        }
    }

    public void KillTemObjTweeners()
    {
        // Kills the recorded tweens, which fires their onKill snaps, but leaves them in the list
        // until the next ShowNowStepMod clears it.
        foreach (Tweener item in Tem_objTweener)
        {
            item.Kill();
        }
    }

}
