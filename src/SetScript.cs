/*
 * Settings panel that binds a volume slider, a mute icon and three toggles to fields on the shared
 * ProjectDef. OnEnable slides the panel in and loads the stored values into the controls, and once
 * the slide-in ends, OnClose is registered under exit id 2 with AppExitManager. OnClose removes
 * that id, saves the settings and slides the panel out before hiding it. Logging out closes the
 * panel first, then asks for confirmation before going to the login scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;


public class SetScript : MonoBehaviour
{
    public RectTransform MainObj;
    public Sprite VoiceCloseSprit;
    public Sprite VoiceOnSprit;
    public Slider VoiceSlider;
    public Image VoiceICo;
    public Toggle ChooseWIFI;
    public Toggle ChooseLock;
    public Toggle ChooseSceenToScreen;
    public GameObject ExitLoginButton;

    // True while the sound is on, so the first tap mutes.
    bool VoiceToggle = true;
    /// <summary>
    /// Volume saved by the last mute and restored on unmute; it is 0 until the first mute.
    /// </summary>
    float Tem_VoiceValue;

    void Show()
    {
        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.5f, 0, new Vector3(1300, 0, 0), Vector3.zero, Ease.OutElastic, null, null, () =>
        {
            // The back-exit handler is registered only once the panel has fully slid in.
            Singleton<AppExitManager>.Instance.Add(2, OnClose);
            Singleton<AppExitManager>.Instance.CanExit = true;
        });
    }


	public void SliderValueChange()
	{
        Singleton<ProjectDef>.Instance.VoiceValue = VoiceSlider.value;
        // Zero or less shows the muted icon; any positive value, e.g. 0.3, shows the sound-on
        // icon.
        if (VoiceSlider.value <= 0)
        {
            VoiceICo.sprite = VoiceCloseSprit;
        }
        else
        {
            VoiceICo.sprite = VoiceOnSprit;
        }
        HomapegeAudioManager.instance.SetAllVoiceValue();
	}
    //Voice Icon
    public void OnClickVoiceIco()
    {
        // VoiceToggle starts true, so the first tap mutes and keeps the volume; unmuting restores
        // the value saved by the last mute.
        VoiceToggle = !VoiceToggle;
        if (VoiceToggle)
        {
            //打开
            VoiceICo.sprite = VoiceOnSprit;
            VoiceSlider.value = Tem_VoiceValue;

        }
        else
        {
            //关闭
            Tem_VoiceValue = VoiceSlider.value;
            VoiceICo.sprite = VoiceCloseSprit;
            VoiceSlider.value = 0;
        }
    }
    #region WIFI
    public void OnChooseWifiButton()
    {
        Singleton<ProjectDef>.Instance.WIFIDown = ChooseWIFI.isOn;
    }
    #endregion

    #region ClickLock
    public void OnClickChildLock()
    {
        Singleton<ProjectDef>.Instance.ChildLock = ChooseLock.isOn;
    }
    public void OnClickMoreScreen()
    {
        Singleton<ProjectDef>.Instance.MoreScreen = ChooseSceenToScreen.isOn;
    }
    #endregion

    public void ExitLogin()
    {
        OnClose();
        GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(536).Con, null, null, true, Exit, true);
    }
    void Exit()
    {
        AppMainStart.Instance.GotoLoginScence();
    }
    void OnEnable()
    {
        Show();

        //初始赋值
        VoiceSlider.value = Singleton<ProjectDef>.Instance.VoiceValue;
        ChooseWIFI.isOn = Singleton<ProjectDef>.Instance.WIFIDown;
        ChooseLock.isOn = Singleton<ProjectDef>.Instance.ChildLock;
        ChooseSceenToScreen.isOn = Singleton<ProjectDef>.Instance.MoreScreen;

        // Visitors cannot log out, so the logout button is hidden for them.
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState == (int)LoginState.Visitor)
        {
            ExitLoginButton.SetActive(false);
        }
    }
    public void OnClose()
    {
        // Removes exit id 2, the same id that Show registers.
        Singleton<AppExitManager>.Instance.Remove(2);
        //SaveData
        Singleton<SetDataManager>.Instance.SaveData();


        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.25f,0,Vector3.zero,new Vector3(1300,0,0),Ease.Unset, null, null, () =>
        {
            Hide();
        });
    }
    void Hide()
    {
        gameObject.SetActive(false);
    }
}
