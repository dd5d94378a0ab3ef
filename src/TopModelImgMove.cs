/*
 * Shows a strip of part icons for the steps around the current step: slot 1 holds the current
 * step, slot 0 the one before it, and later slots the ones after. Controller supplies the current
 * step ID and LoadStepBaseDataManager the step data; SetData and SetOneImg turn step IDs into
 * sprites, and ShowModelName sizes the name background. OnClockSwitck opens or closes the strip
 * with tweens out from and back to slot 1's position. UpdateImgData takes a step-change direction
 * and, when open, rotates the icon list with slide tweens; when closed, it shrinks, swaps and
 * regrows the single icon. Start must run first, since it records the slot positions and scales
 * that every tween uses.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TopModelImgMove : MonoBehaviour
{
    public static TopModelImgMove instance = null;

    public GameObject SwitchButton;//图标列表开关按钮
    /// <summary>
    /// SetMove reorders this list in place, so an index is a slot, not a fixed GameObject. Start
    /// reads the entries' initial positions as the slot layout.
    /// </summary>
    public List<GameObject> MoveObj = new List<GameObject>();//要移动的图标
    public RectTransform RectContren;
    public RectTransform ShowNameRectTransform;

    public Vector3 NowModelMinScale = new Vector3(0.3f, 0.3f, 0.3f);//开启当前模块动画前的缩放
    /// <summary>
    /// Offset added to a slot position to place SwitchButton beside it; slot 1 at (0,0,0) puts the
    /// button at (235,-15,0).
    /// </summary>
    private Vector3 SwitckButtomPos = new Vector3(235, -15, 0);   //开启按钮的位置
    /// <summary>
    /// Has one entry per slot plus one past the end, so SetMove can read MovePos[Index + 1] for the
    /// last slot.
    /// </summary>
    private Vector3[] MovePos;//被移动的图标之前的位置
    private Vector3[] ObjScale;//被移动的图标的缩放系数
    public float movetime = 0.4f;//一个图标从A->B的时间间隔
    public float OpenTime;//图标开启的时间

    private float clicktime;//按键按下的时间
    /// <summary>
    /// Duration of the slide and regrow tweens, which UpdateImgData sets to the lesser of movetime
    /// and the time since the previous step change.
    /// </summary>
    private float ModelMoveTime = 0.4f;//控制快速点击时图标的共用事件

    /// <summary>
    /// Keyed by GameObject rather than by slot, so each cached child Image still matches after
    /// SetMove rotates MoveObj.
    /// </summary>
    private Dictionary<GameObject, Image> MoveObjImageList = new Dictionary<GameObject, Image>();//从gameobject到他子gameobject之间的映射
    public Text ShowNameDescText;
    /// <summary>
    /// Step whose icons are on show. While the current step equals it, UpdateImgData only makes
    /// sure slot 1 is visible.
    /// </summary>
    private int ShowNowStepid = 1;//根据当前步骤ID得到的记录

    void Awake()
    {
        JM_Tween.SetTweenPos(this.gameObject, 0, 0,
                                 this.transform.localPosition, this.transform.localPosition);
    }
    void Start()
    {
        instance = this;

        int MaxCount = MoveObj.Count;
        MovePos = new Vector3[MaxCount + 1];//当前图标有几个,不包括预加载的图标.最大的预加载显示在UI的背景图片的下面,不进行平移
        ObjScale = new Vector3[MaxCount + 1];

        movetweener = new Tweener[MaxCount];
        scaletweener = new Tweener[MaxCount];

        for (int Index = 0; Index < MaxCount; Index++)
        {
            Image img = MoveObj[Index].transform.GetChild(0).GetComponent<Image>();
            MovePos[Index] = MoveObj[Index].transform.localPosition;
            MoveObjImageList[MoveObj[Index]] = img;
            MoveObj[Index].SetActive(false);
            ObjScale[Index] = MoveObj[Index].transform.localScale;
        }

        // Places the extra slot past the last one by the distance between the last and the
        // third-from-last slots: x at 0, 100, 200, 300 gives 300 + (300 - 100) = 500. This needs
        // at least three icons.
        MovePos[MaxCount] = MovePos[MaxCount - 1] + (MovePos[MaxCount - 1] - MovePos[MaxCount - 3]);

        ObjScale[MaxCount] = ObjScale[MaxCount - 1];

        SetSwitch(false);
        LoadInit();
    }
    public void LoadInit()
    {

        GameObject obj = MoveObj[1].gameObject;
        obj.SetActive(true);
        int next = 0;
        SetOneImg(obj, 1, true, out next);
        SetNameDesc(1);
        ShowModelName();
    }
    public bool ISOpen = false;//控制开关是否打开
    public void OnClockSwitck()
    {
        if (ISOpen)
        {
            OnClose();
        }
        else
        {
            OnOpen();
        }
    }
    void OnOpen()
    {
        int stepid = Controller.Instance.GetNowStepID();
        // Step IDs of 0 or below are treated as step 1.
        if (stepid <= 0)
        {
            stepid = 1;
        }
        StepData stepdata = Singleton<LoadStepBaseDataManager>.Instance.GetStepDataByID(stepid);
        // Only Combine_Step steps open the strip.
        if (stepdata.CombineType != CombineTypeEunm.Combine_Step)
        { return; }
        // Killing the close tween runs its onKill, SetActiveOnClose, before the loop below
        // reactivates icons, so that callback cannot hide them afterwards.
        SwitchTweener.Kill();
        int MaxUseCount = SetData(1);
        // SetData returns the first slot with no usable step, or the icon count. With 2 or fewer,
        // only slot 1 would show, so the strip stays closed. At most 5 slots open.
        if (MaxUseCount <= 2)
        {
            return;
        }
        if (MaxUseCount >= 5)//固定数量
        {
            MaxUseCount = 5;
        }
        for (int index = 1; index < MaxUseCount; index++)
        {
            MoveObj[index].gameObject.SetActive(true);
            // Each icon from slot 1 onward flies out from slot 1's position; slot 0 is not shown.
            JM_Tween.SetTweenPos(MoveObj[index], OpenTime, 0,
                                    MovePos[1], MovePos[index], Ease.OutBack);
        }
        // Puts the button beside the last opened slot, MaxUseCount - 1, which is slot 4 when 5
        // slots are used.
        SetSwitch(true, MaxUseCount);
        if (stepid < 1)
        {
            ShowNowStepid = 1;
        }
        else
        {
            ShowNowStepid = stepid;
        }
        ISOpen = true;
        ShowModelName();
    }
    void OnClose()
    {
        if (!ISOpen)
        {
            return;
        }
        int MaxUseCount = SetData();
        // With 2 or fewer usable slots, the method returns before closing and leaves ISOpen true.
        if (MaxUseCount <= 2)
        {
            return;
        }

        SetSwitch(false);
        ISOpen = false;
        ShowModelName();
    }
    /// <summary>
    /// 更新图标数据
    /// </summary>
    /// <param name="ISNext"></param>
    public void UpdateImgData(bool ISNext)
    {
        int curid = Controller.Instance.GetNowStepID();//当前步骤
        if (ShowNowStepid == curid)
        {
            MoveObj[1].SetActive(true);
            return;
        }
        // Moving forward onto step 1 or below, or back onto step 0, returns without recording the
        // step.
        if (ISNext)
        {
            if (curid <= 1)
            {
                return;
            }
        }
        else if (curid == 0)
        {

            return;
        }
        StepData sdata = Singleton<LoadStepBaseDataManager>.Instance.GetStepDataByID(curid);
        // Steps that are not Combine_Step are recorded but not animated.
        if (sdata != null && sdata.CombineType != CombineTypeEunm.Combine_Step)
        {

            ShowNowStepid = curid;
            MoveObj[1].SetActive(true);
            return;
        }
        // Rapid changes shorten the tweens: with movetime 0.4 and changes 0.15 s apart,
        // ModelMoveTime becomes 0.15. Real time is used, so the time scale does not affect it.
        float curclicktime = Time.realtimeSinceStartup - clicktime;
        if (curclicktime > movetime)
        {
            ModelMoveTime = movetime;
        }
        else
        {
            ModelMoveTime = curclicktime;
        }
        if (ISOpen)//Panel打开了
        {
            int MaxIndex = SetMove(ISNext);//点击速度必须>MoveTime,渐变 
            // Going forward, the button goes beside slot MaxIndex - 1. Going back, the icons have
            // slid one slot outward, so it uses slot MaxIndex, capped at 4.
            if (ISNext)//到下一个图标
            {
                JM_Tween.SetTweenPos(SwitchButton, ModelMoveTime, 0,
                                           SwitchButton.transform.localPosition, MovePos[MaxIndex - 1] + SwitckButtomPos);
            }
            else
            {
                if (MaxIndex > 4)
                {
                    MaxIndex = 4;
                }

                JM_Tween.SetTweenPos(SwitchButton, ModelMoveTime, 0,
                                          SwitchButton.transform.localPosition, MovePos[MaxIndex] + SwitckButtomPos);
            }

        }
        else//当前模块
        {
            MoveObj[1].SetActive(true);
            // Slot 1 shrinks to NowModelMinScale in half of movetime, then UpdateModelIco swaps
            // its sprite and grows it back. SetUpdate(true) keeps the tween running when the time
            // scale is 0.
            Tweener tw = MoveObj[1].transform.DOScale(NowModelMinScale, movetime / 2);
            tw.SetUpdate(true);
            tw.SetEase(Ease.Unset);
            tw.onComplete = () =>
            {
                UpdateModelIco();
            };
        }
        ShowNowStepid = curid;//记录当前步骤ID
        clicktime = Time.realtimeSinceStartup;
    }
    #region 内部函数
    /// <summary>
    /// 根据点击方向进行移动。
    /// </summary>
    /// <param name="Isnext"></param>
    /// <returns>最大的可用的图标位置</returns>
    int SetMove(bool Isnext)
    {
       int MaxIndex = 0;
        int MaxCount = MoveObj.Count;

        for (int i = 0; i < MaxCount; i++)
        {
            // Stops running slides so the new tweens start from slot positions, not from
            // mid-flight.
            movetweener[i].Kill();
            scaletweener[i].Kill();
        }
        // Going back, the last icon moves to the front and SetData(0) fills slots from 0 with the
        // current step onward. Each icon then slides from its slot to the next one out, and the
        // icon in the last slot ends on the extra position.
        if (Isnext == false)//排序数据
        {
            GameObject End = MoveObj[MoveObj.Count - 1];
            MoveObj.RemoveAt(MoveObj.Count - 1);
            MoveObj.Insert(0, End);
            MaxIndex = SetData(0);
            for (int Index = 0; Index < MaxCount; Index++)
            {
                if (Index > MaxIndex - 1)
                {
                    MoveObj[Index].SetActive(false);
                }
                else
                {
                    MoveObj[Index].SetActive(true);
                }
                Tweener mw
                    = JM_Tween.SetTweenPos(MoveObj[Index], ModelMoveTime, 0, MovePos[Index], MovePos[Index + 1]);
                Tweener sw =
                     JM_Tween.SetTweenScale(MoveObj[Index], ModelMoveTime, 0, ObjScale[Index], ObjScale[Index + 1]);
                movetweener[Index] = mw;
                scaletweener[Index] = sw;
            }
        }
        else//正序数据
        {
            // Going forward, the first icon moves to the end. Each icon slides in from the next
            // slot to its own, and the icon now last enters from the extra position.
            GameObject F = MoveObj[0];
            MoveObj.RemoveAt(0);
            MoveObj.Add(F);
            MaxIndex = SetData();
            for (int Index = 0; Index < MaxCount; Index++)
            {
                if (MaxIndex > Index)
                {
                    MoveObj[Index].SetActive(true);
                }
                else
                {
                    MoveObj[Index].SetActive(false);
                }
                Tweener mw
                     = JM_Tween.SetTweenPos(MoveObj[Index], ModelMoveTime, 0, MovePos[Index + 1], MovePos[Index]);
                Tweener sw
                    = JM_Tween.SetTweenScale(MoveObj[Index], ModelMoveTime, 0, ObjScale[Index + 1], ObjScale[Index]);
                movetweener[Index] = mw;
                scaletweener[Index] = sw;
            }

        }
        // Tweens the text from its own position to the same position for ModelMoveTime, with
        // ShowModelName passed as its callbacks, so the name reappears after the slide;
        // SetNameDesc keeps it hidden in the meantime.
        nametw.Kill();
        nametw = JM_Tween.SetTweenPos(ShowNameDescText.gameObject, ModelMoveTime, 0,
                                      ShowNameDescText.transform.localPosition, ShowNameDescText.transform.localPosition, Ease.Unset, true, null, () => { ShowModelName(); }, () => { ShowModelName(); });
        return MaxIndex;
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="Maxindex">最大的用到的下标,越小越有用</param>
    /// <returns></returns>
    int SetData(int Maxindex = 1)
    {
        // Slot 0 is filled only when Maxindex is 1, searching backward from StepID - 1. Its next
        // ID is then discarded, and the forward slots restart at StepID.
        int StepID = Controller.Instance.GetNowStepID();

        int NewID = 0;
        int firstEmptySlot = 0;
        if (Maxindex == 1)
        {
            SetOneImg(MoveObj[0], StepID - 1, false, out NewID);
        }
        SetNameDesc(StepID);
        int MaxCount = MoveObj.Count;
        NewID = StepID;
        for (int i = Maxindex; i < MaxCount; i++)
        {
            // Each call's NewID feeds the next slot. Only the first failure is kept, and a failure
            // in slot 0 cannot count because 0 means none: 6 icons whose steps run out at slot 4
            // return 4.
            if (!SetOneImg(MoveObj[i], NewID, true, out NewID) && firstEmptySlot == 0)
            {
                firstEmptySlot = i;
            }
        }
        if (firstEmptySlot != 0)
        {
            return firstEmptySlot;
        }
        else
        {
            return MaxCount;
        }
    }
    /// <summary>
    /// 根据stepid设置单个图片
    /// </summary>
    /// <param name="obj">目标图片</param>
    /// <param name="stepid">单前步骤id</param>
    /// <param name="ISNext">是否是下一个</param>
    /// <param name="NewID">下一步骤id</param>
    /// <returns>是否找到可用步骤</returns>
    bool SetOneImg(GameObject obj, int stepid, bool ISNext, out int NewID)
    {
        // Tries at most 8 IDs, moving one step per try in the direction ISNext gives and skipping
        // IDs that have no step data.
        int tempStepId = stepid;                                            //如果当前是合包的,使用ID向下-尝试
        StepData stepdata = null;
        for (int i = 0; i < 8; i++)
        {

            stepdata = Singleton<LoadStepBaseDataManager>.Instance.GetStepDataByID(tempStepId);
            if (stepdata == null)
            {
                if (ISNext)
                {
                    tempStepId = tempStepId + 1;
                }
                else
                {
                    tempStepId = tempStepId - 1;
                }
            }
            else
            {
                if (stepdata.CombineType == CombineTypeEunm.Combine_Module || Singleton<LoadStepBaseDataManager>.Instance.GetStepData(stepdata.Data[0]) == null)
                {
                    // A merged-module step, or a part row with a negative colour ID, has no part
                    // picture: the search moves on past it.
                    tempStepId = ISNext ? tempStepId + 1 : tempStepId - 1;
                    continue;
                }
                else
                { break; }
            }
        }
        // The loop can end on a merged-module step after its 8th try, hence the second check
        // below.
        if (stepdata == null)
        {
            obj.SetActive(false);
            NewID = 0;
            return false;
        }
        if (stepdata.CombineType == CombineTypeEunm.Combine_Module)
        {
            obj.SetActive(false);
            NewID = 0;
            return false;
        }
        StepBaseData stepBaseData = Singleton<LoadStepBaseDataManager>.Instance.GetStepData(stepdata.Data[0]);
        string TexutreName = stepBaseData.ModelName + "_" + stepBaseData.ColorID;

        Texture2D Text2D = Singleton<JM_ABObjectManager>.Instance.GetTexture(TexutreName);
        // A missing texture still counts as a found step: the icon keeps its previous sprite, and
        // NewID moves past the step.
        if (Text2D == null)
        {
            if (ISNext == true)
            {
                NewID = tempStepId + 1;
            }
            else
            {
                NewID = tempStepId - 1;
            }
            Debug.Log("Err:" + TexutreName + "Miss");
            return true;
        }
        MoveObjImageList[obj].sprite = Sprite.Create(Text2D, new Rect(0, 0, Text2D.width, Text2D.height), new Vector2(0.5f, 0.5f));

        // NewID is the step after the one used: stepid 5, with no data for 5 and a usable step 6,
        // gives NewID 7 going forward.
        if (ISNext == true)
        {
            NewID = tempStepId + 1;
        }
        else
        {
            NewID = tempStepId - 1;
        }

        return true;
    }
    void UpdateModelIco()
    {
        int NextIndex;
        int CurIndex = Controller.Instance.GetNowStepID();
        SetNameDesc(CurIndex);
        SetOneImg(MoveObj[1], CurIndex, true, out NextIndex);
        // Grows back over half of ModelMoveTime. ShowModelName runs whether the tween completes or
        // a later change kills it.
        Tweener TW = MoveObj[1].transform.DOScale(new Vector3(1, 1, 1), ModelMoveTime / 2);
        TW.SetUpdate(true);
        TW.SetEase(Ease.Unset);
        TW.SetAutoKill(true);
        TW.onKill = () =>
        {
            ShowModelName();
        };
        TW.onComplete = () =>
        {
            ShowModelName();
        };


    }

    void SetSwitch(bool open, int index = 0)
    {
        if (open)
        {
            SwitchTweener = JM_Tween.SetTweenPos(SwitchButton, OpenTime, 0,
                                                 SwitchButton.transform.localPosition, MovePos[index - 1] + SwitckButtomPos, Ease.OutBack);
            SwitchButton.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            for (int count = MoveObj.Count, i = 0; i < count; i++)
            {
                JM_Tween.SetTweenPos(MoveObj[i], OpenTime, 0, MoveObj[i].transform.localPosition,
                                           MovePos[1], Ease.InOutElastic);
            }
            Tweener tw = JM_Tween.SetTweenPos(SwitchButton, OpenTime, 0,
                                                 SwitchButton.transform.localPosition, MovePos[1] + SwitckButtomPos, Ease.OutBack);
            SwitchTweener = tw;
            // Hides the icons when this close tween is killed, which lets OnOpen run it early by
            // killing SwitchTweener.
            tw.onKill = () =>
            {
                SetActiveOnClose();
            };
            SwitchButton.transform.localScale = new Vector3(1, 1, 1);

        }

    }
    void SetObjActive(GameObject obj, bool active)
    {
        obj.SetActive(active);

    }
    private void SetActiveOnClose()
    {
        // Leaves slot 1 visible and resets its scale to ProjectDef's TopModelIMGMaxScale.
        for (int MaxCount = MoveObj.Count, index = 2; index < MaxCount; index++)
        {
            MoveObj[index].gameObject.SetActive(false);
        }
        MoveObj[0].gameObject.SetActive(false);
        MoveObj[1].transform.localScale = Singleton<ProjectDef>.Instance.TopModelIMGMaxScale;
    }
    void SetNameDesc(int id)
    {
        StepBaseData sbd = Singleton<LoadStepBaseDataManager>.Instance.GetStepData(id);
        if (sbd == null) { return; }
        ModelNameBaseData mbd = Singleton<ModelNameManager>.Instance.GetData(sbd.ModelName);
        if (mbd != null)
        {
            ShowNameDescText.text = mbd.Desc;
        }
        else
        {
            ShowNameDescText.text = string.Empty;
        }


        // The text is set but kept hidden until ShowModelName resizes its background.
        ShowNameDescText.gameObject.SetActive(false);

    }
    void ShowModelName()
    {
        ShowNameDescText.gameObject.SetActive(true);

        // Width is the text's preferred width, at least 240, plus 20, and x is half that width
        // minus 60: a preferred width of 300 gives 320 and x = 100.
        float bgWidth = 0;
        if (ShowNameDescText.preferredWidth < 240)
        {
            bgWidth = 240;
        }
        else
        {
            bgWidth = ShowNameDescText.preferredWidth;
        }
        bgWidth += 20;
        ShowNameRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, bgWidth);
        ShowNameRectTransform.anchoredPosition3D = new Vector3(bgWidth / 2 - 60, ShowNameRectTransform.anchoredPosition3D.y, ShowNameRectTransform.anchoredPosition3D.z);
    }
    #endregion
    #region 私有变量
    /// <summary>
    /// Held per slot so SetMove can kill each slot's slide and scale tween before starting new
    /// ones.
    /// </summary>
    Tweener[] movetweener;//移动动画
    Tweener[] scaletweener;//缩放动画
    Tweener SwitchTweener;//开关的动画
    Tweener nametw;
    #endregion
}
