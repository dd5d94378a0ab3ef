/*
 * Drives the main screen's control UI. It has an all-view mode that slides the control panels off
 * screen with DOTween and brings them back, a settings tab that can be clicked or dragged between
 * two x positions, a sound toggle, a camera reset and helpers that show or hide panels in bulk.
 * The slide-out and the return share two things: AllViewStartPos, captured in Awake, and the
 * ISAllView flag. The return measures how far Tran_AllView has travelled and moves every panel
 * back by that amount. A static Instance lets CourseEnd and SelectModelpanle call HideAllButton,
 * hideControllview and ShowControllview.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ControllerClickEvent : MonoBehaviour { 
    public Transform Tran_ShowMoreModle;
    public Transform Tran_ShowAllModule;
    public Transform Tran_AllView;
    public Transform Tran_PlayButton;
    public Transform Tran_Scroll;
    public Transform LastStep;
    public Transform NextStep;
    public Transform AllViewGoBack;
    /// <summary>
    /// movepos is the slide distance. Going back undoes the distance slid so far, so one MoveTime
    /// serves both directions.
    /// </summary>
    public float MoveTime;

    /// <summary>
    /// Added to or subtracted from one axis of each panel, depending on which way that panel
    /// slides. For example, 300 moves Tran_AllView from x 0 to x 300 and moves Tran_PlayButton 300
    /// down.
    /// </summary>
    public float movepos;

    public GameObject MainUI_Top;
    public GameObject MainUI_Top_Left;
    public GameObject MainUI_Top_Right;
    public GameObject MainUI_Center;
    public GameObject MainUI_Button;
    public GameObject MainUI_BG;

    public RectTransform SetButton;
    public RectTransform SetButtonICO;
    /// <summary>
    /// End x values of the settings tab's anchored position. The drag code treats SetButtonLeftPosX
    /// as the lower bound and SetButtonRighttPosX as the upper bound, so left must be less than
    /// right.
    /// </summary>
    public float SetButtonRighttPosX;
    public float SetButtonLeftPosX;

    public Image SetSoundButtonImg;
    public Sprite SoundOn;
    public Sprite SoundOff;
    /// <summary>
    /// Starts true, so the first OnClickSound switches sound off.
    /// </summary>
    private bool SoundState = true;

    public Image MaskImg;

    /// <summary>
    /// Tran_AllView's local position before any slide. OnClickAllViewGoBack subtracts its x from
    /// the current x to learn how far the panels have moved.
    /// </summary>
    private Vector3 AllViewStartPos;
    private Tweener AllviewTwenner;

    /// <summary>
    /// Holds the last instance to run Awake and is null until then.
    /// </summary>
    public static ControllerClickEvent Instance = null;
    private void Awake()
    {
        Instance = this;
        AllViewStartPos = Tran_AllView.transform.localPosition;
    }

    /// <summary>
    /// True means the tab was last sent toward SetButtonLeftPosX. Both clicks and drags update it,
    /// and each click flips it before choosing a target.
    /// </summary>
    private bool SetButtonState;
    /// <summary>
    /// Set when the panels slide out and cleared when they return.
    /// </summary>
    private bool ISAllView;

    void Start()
    {
        // The full-screen mask fades from 80% black to transparent over 0.2 s, and the final
        // callback then deactivates the mask object.
        if (MaskImg != null)
        {
            JM_Tween.SetTweenColor(MaskImg, null, 0.2f, 0f, new Color(0, 0, 0, 0.8f), new Color(0, 0, 0, 0), DG.Tweening.Ease.Linear, null, null, delegate { CallbackSetGameActive(MaskImg.gameObject, false); });
        }
    }

    Tweener SetButtonTwenner;

    #region AllView 相关，全局
    public void OnClickLookAllView()
    {
        // A second call would start new tweens from the panels' current spots and push them a
        // further movepos away, so it is ignored while all-view is on.
        if (ISAllView)
            return;

        ISAllView = true;
        Controller.Instance.OnClickBGModelMask();

        // Each panel slides off in its own direction and deactivates when done. Going back undoes
        // the distance slid so far, from wherever the panel now is.
        Vector3 StartPos = Tran_ShowMoreModle.localPosition;
        JM_Tween.SetTweenPos(Tran_ShowMoreModle.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x, StartPos.y + movepos, StartPos.z), DG.Tweening.Ease.Linear, true, null, delegate
        {
            CallbackSetGameActive( Tran_ShowMoreModle.gameObject, false);
        }, null);

        StartPos = Tran_ShowAllModule.transform.localPosition;
        JM_Tween.SetTweenPos(Tran_ShowAllModule.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x, StartPos.y + movepos, StartPos.z), DG.Tweening.Ease.Linear, true, null, delegate
        {
            CallbackSetGameActive( Tran_ShowAllModule.gameObject, false);
        }, null);

        StartPos = Tran_AllView.transform.localPosition;
        // Tran_AllView moves by +movepos on x, which is the same distance OnClickAllViewGoBack
        // later reads back as the slid distance.
        JM_Tween.SetTweenPos(Tran_AllView.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x+ movepos, StartPos.y, StartPos.z), DG.Tweening.Ease.Linear, true, null, delegate
        {
            CallbackSetGameActive( Tran_AllView.gameObject, false);
        }, null);

        StartPos = Tran_PlayButton.transform.localPosition;
        JM_Tween.SetTweenPos(Tran_PlayButton.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x, StartPos.y - movepos, StartPos.z), DG.Tweening.Ease.Linear, true, null, delegate
        {
            CallbackSetGameActive( Tran_PlayButton.gameObject, false);
        }, null);

        StartPos = Tran_Scroll.transform.localPosition;
        JM_Tween.SetTweenPos(Tran_Scroll.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x , StartPos.y - movepos, StartPos.z ), DG.Tweening.Ease.Linear, true, null, delegate
        {
            CallbackSetGameActive( Tran_Scroll.gameObject, false);
        }, null);

        StartPos = LastStep.transform.localPosition;
        JM_Tween.SetTweenPos(LastStep.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x - movepos, StartPos.y, StartPos.z), DG.Tweening.Ease.Linear, true, null, delegate
        {
            CallbackSetGameActive( LastStep.gameObject, false);
        }, null);

        StartPos = NextStep.transform.localPosition;
        JM_Tween.SetTweenPos(NextStep.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x + movepos, StartPos.y, StartPos.z), DG.Tweening.Ease.Linear, true, null, delegate
        {
            CallbackSetGameActive( NextStep.gameObject, false);
        }, null);

        StartPos = AllViewGoBack.transform.localPosition;
        // Activated before its tween so it is visible while it moves by -movepos. Unlike the other
        // panels, its completion callback leaves it active.
        AllViewGoBack.gameObject.SetActive(true);
        JM_Tween.SetTweenPos(AllViewGoBack.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x - movepos, StartPos.y, StartPos.z), DG.Tweening.Ease.Linear, true, null, delegate
        {
            CallbackSetGameActive(AllViewGoBack.gameObject, true);
        }, null);

        Controller.Instance.ShowFullView();
    }

    /// <summary>
    /// Every tween in the game is killed first, so panels stop mid-slide and their current
    /// positions become the new starting points. The panels all slide together, so each goes back
    /// by the distance Tran_AllView has moved from AllViewStartPos, also when tapped again during
    /// the slide back.
    /// </summary>
    public void OnClickAllViewGoBack()
    {
        ISAllView = false;
        DOTween.Kill();
        // Read after the Kill, so no tween can still move the panel. For example, with movepos 300
        // and a tap when Tran_AllView had gone 120, slid is 120 and each panel moves 120 back
        // along its own axis. That also holds for the y-moving panels, because all of them were
        // moved the same distance with the same duration and linear ease.
        float slid = Tran_AllView.localPosition.x - AllViewStartPos.x;
        // The slide-out callbacks may already have deactivated these, so they are re-enabled
        // before moving back.
        Tran_ShowMoreModle.gameObject.SetActive(true);
        Tran_ShowAllModule.gameObject.SetActive(true);
        Tran_AllView.gameObject.SetActive(true);
        Tran_PlayButton.gameObject.SetActive(true);
        Tran_Scroll.gameObject.SetActive(true);
        LastStep.gameObject.SetActive(true);
        NextStep.gameObject.SetActive(true);

        Vector3 StartPos = Tran_ShowMoreModle.localPosition;
        JM_Tween.SetTweenPos(Tran_ShowMoreModle.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x, StartPos.y - slid, StartPos.z), DG.Tweening.Ease.Linear, true);

        StartPos = Tran_ShowAllModule.transform.localPosition;
        JM_Tween.SetTweenPos(Tran_ShowAllModule.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x, StartPos.y - slid, StartPos.z), DG.Tweening.Ease.Linear, true);

        StartPos = Tran_AllView.transform.localPosition;
        JM_Tween.SetTweenPos(Tran_AllView.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x - slid, StartPos.y, StartPos.z), DG.Tweening.Ease.Linear, true);

        StartPos = Tran_PlayButton.transform.localPosition;
        JM_Tween.SetTweenPos(Tran_PlayButton.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x, StartPos.y + slid, StartPos.z), DG.Tweening.Ease.Linear, true);

        StartPos = Tran_Scroll.transform.localPosition;
        JM_Tween.SetTweenPos(Tran_Scroll.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x , StartPos.y + slid, StartPos.z ), DG.Tweening.Ease.Linear, true);

        StartPos = LastStep.transform.localPosition;
        JM_Tween.SetTweenPos(LastStep.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x + slid, StartPos.y, StartPos.z), DG.Tweening.Ease.Linear, true);

        StartPos = NextStep.transform.localPosition;
        JM_Tween.SetTweenPos(NextStep.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x - slid, StartPos.y, StartPos.z), DG.Tweening.Ease.Linear, true);

        StartPos = AllViewGoBack.transform.localPosition;
        // The go-back button reverses its -movepos slide and is deactivated when the return
        // finishes.
        JM_Tween.SetTweenPos(AllViewGoBack.gameObject, MoveTime, 0f, StartPos, new Vector3(StartPos.x + slid, StartPos.y, StartPos.z), DG.Tweening.Ease.Linear, true, null, delegate
           {
               CallbackSetGameActive(AllViewGoBack.gameObject, false);
           }, null);

        Controller.Instance.ShowNowStepModel();
    }

    private void CallbackSetGameActive(GameObject obj, bool isShow)
    {
        obj.SetActive(isShow);
    }
    #endregion

    #region 设置按钮
    public void OnClickSetButton()
    {
        // Killing the previous tab tween lets a click during the 0.4 s OutBack motion restart from
        // wherever the tab is now.
        SetButtonTwenner.Kill();
        SetButtonState = !SetButtonState;
        // True sends the tab to the left end and mirrors the icon with a negative x scale. False
        // sends it to the right end and restores the icon.
        if (SetButtonState)
        {
            SetButtonTwenner = JM_Tween.SetRectTranfromTweenPos(SetButton, 0.4f, 0f, SetButton.anchoredPosition3D, new Vector3(SetButtonLeftPosX, 0, 0), Ease.OutBack, null, null, null);
            SetButtonICO.transform.localScale = new Vector3(-1.2f, 1.2f, 1.2f);
        }
        else
        {
            SetButtonTwenner = JM_Tween.SetRectTranfromTweenPos(SetButton, 0.4f, 0f, SetButton.anchoredPosition3D, new Vector3(SetButtonRighttPosX, 0, 0), Ease.OutBack, null, null, null);
            SetButtonICO.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
    }

    public void OnSetButtonDrag()
    {
        // Drags are ignored while the tab sits outside the two ends, which can happen during the
        // overshoot of a click's OutBack tween.
        if (SetButton.anchoredPosition3D.x < SetButtonLeftPosX || SetButton.anchoredPosition3D.x > SetButtonRighttPosX)
            return;
        // Mouse X is the pointer's horizontal movement axis, scaled by 15. For example, an axis
        // value of 0.4 gives 6, so a tab at x 100 moves to 106 unless that passes
        // SetButtonRighttPosX, in which case it stops at that end. Y and z are forced to 0 to
        // match the click targets.
        float x = Input.GetAxis("Mouse X") * 15f;
        Vector3 pos = SetButton.anchoredPosition3D;
        if (x < 0) // 向左拖
        {
            if (pos.x + x < SetButtonLeftPosX)
            {
                SetButton.anchoredPosition3D = new Vector3(SetButtonLeftPosX, 0, 0);
            }
            else
            {
                SetButton.anchoredPosition3D = new Vector3(pos.x + x, 0, 0);
            }
            SetButtonState = false; // 保证OnDragEnd时不会瞬移到OnClick位置
        }
        else // 向右拖
        {
            if (pos.x + x > SetButtonRighttPosX)
            {
                SetButton.anchoredPosition3D = new Vector3(SetButtonRighttPosX, 0, 0);
            }
            else
            {
                SetButton.anchoredPosition3D = new Vector3(pos.x + x, 0, 0);
            }
            // After a rightward drag the next OnClickSetButton flips this to false and tweens to
            // the right end. After a leftward drag it flips to true and tweens left. Either way, a
            // click continues in the direction of the last drag.
            SetButtonState = true;
        }
    }
    #endregion

    /// <summary>
    /// Puts the main camera back at the pose stored in CameraDiffuseData, reading CameraRot as
    /// Euler angles. Nothing happens when that data is null, and auto-rotation is stopped before
    /// the pose is written.
    /// </summary>
    public void OnClickNavigation()
    {
        var cameraData = Singleton<LoadStepBaseDataManager>.Instance.CameraDiffuseData;
        if (cameraData == null)
            return;
        JM_Camera.instance.SetAutoRotationStop();
        Camera.main.transform.position = cameraData.CameraPos;
        Camera.main.transform.rotation = Quaternion.Euler(cameraData.CameraRot);
    }
    public void OnClickBGModel()
    {
        JM_Camera.instance.SetCameraCanMove(true);
    }

    /// <summary>
    /// Hides five panels but leaves Tran_ShowAllModule, Tran_Scroll and the settings tab as they
    /// are. SelectModelpanle calls this when its list opens and calls ShowControllview when it
    /// closes.
    /// </summary>
    public void hideControllview()
    {
        Tran_ShowMoreModle.gameObject.SetActive(false);
        Tran_AllView.gameObject.SetActive(false);
        Tran_PlayButton.gameObject.SetActive(false);
        LastStep.gameObject.SetActive(false);
        NextStep.gameObject.SetActive(false);
    }
    public void ShowControllview()
    {
        Tran_ShowMoreModle.gameObject.SetActive(true);
        Tran_AllView.gameObject.SetActive(true);
        Tran_PlayButton.gameObject.SetActive(true);
        LastStep.gameObject.SetActive(true);
        NextStep.gameObject.SetActive(true);
    }

    public void ShowMainUIObj(bool flag)
    {
        MainUI_Top_Left.SetActive(flag);
        MainUI_Top_Right.SetActive(flag);
        MainUI_Top.SetActive(flag);
        MainUI_Center.SetActive(flag);
        MainUI_Button.SetActive(flag);
        MainUI_BG.SetActive(flag);
    }

    public void OnClickSound()
    {
        // Flips first, so the sprite and the AudioManager call always match the new state.
        SoundState = !SoundState;
        if (SoundState)
        {
            AudioManager.Instance.EnableVoice();
            SetSoundButtonImg.sprite = SoundOn;
        }
        else
        {
            AudioManager.Instance.ClearAllVoice();
            SetSoundButtonImg.sprite = SoundOff;
        }
    }

    public void OnClickAllData()
    {
    }

    /// <summary>
    /// Sets the buttons' visibility: false hides them, true shows them.
    /// </summary>
    public void HideAllButton(bool visible)
    {
        // Covers the seven panels plus the settings tab, but not AllViewGoBack. CourseEnd hides
        // these while its end panel is up and restores them in ClosePanle.
        Tran_ShowMoreModle.gameObject.SetActive(visible);
        Tran_ShowAllModule.gameObject.SetActive(visible);
        Tran_AllView.gameObject.SetActive(visible);
        Tran_PlayButton.gameObject.SetActive(visible);
        Tran_Scroll.gameObject.SetActive(visible);
        LastStep.gameObject.SetActive(visible);
        NextStep.gameObject.SetActive(visible);
        SetButton.gameObject.SetActive(visible);
    }
}
