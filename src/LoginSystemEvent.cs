/*
 * Switches the login-area panels on and off and clears their input fields when they close.
 * Personal details opens LoginSucceedPanel for Vip users and MainPanel for everyone else, hiding
 * Train in both cases, and the exit handlers show Train again. The register exit handlers blank
 * every field, help text and countdown text, so a reopened panel starts empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginSystemEvent : MonoBehaviour
{
    //登录面板
    public GameObject LoginPanel;
    //注册面板
    public GameObject RegisterPanel;
    //个人详情
    public GameObject MainPanel;
    //按钮
    public GameObject PersonaInformationButton;
    //礼包兑换功能
    public GameObject GiftPanel;
    //登录成功的面板
    public GameObject LoginSucceedPanel;
    //拉车界面
    public GameObject Train;

    //登录界面手机号码的中描述
    public InputField LoginPanelMobilePhone;
    //登录界面密码的中描述
    public InputField LoginPanelPassword;
    //登录界面手机号码的帮助描述
    public Text LoginPanelMobilePhoneHelp;
    //登录界面密码的帮助描述
    public Text LoginPanelPasswordHelp;

    //注册界面手机号码的中描述
    public InputField RegisterPanelMobilePhone;
    //注册界面验证码的中描述
    public InputField RegisterPanelSecurityCode;
    //注册界面密码的中描述
    public InputField RegisterPanelPassword;
    //注册界面再次输入密码的中描述
    public InputField RegisterPanelLastPassword;
    //注册界面帮助描述
    public Text RegisterPanelHelp;
    //注册界面帮助描述
    public Text Time;

    #region 登录界面
    //登录
    public void OnClickLoginButton() 
    {
        LoginPanel.SetActive(true);
    }
    //注册
    public void OnClickRegisterButton() 
    {
        RegisterPanel.SetActive(true);
    }
    //个人详情
    public void OnClickPersonaInformationButton() 
    {
        // The login state chooses which panel replaces Train: Vip gets the logged-in panel, and
        // any other state gets the plain details panel.
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState == (int)LoginState.Vip)
        {
            Train.SetActive(false);
            LoginSucceedPanel.SetActive(true);
        }
        else 
        {
            Train.SetActive(false);
            MainPanel.SetActive(true);
        }
    }
    #endregion

    #region 注册界面

    //退出登录界面
    public void OnClickLoginExitButton() 
    {
        LoginPanel.SetActive(false);
        // Fields and help texts are cleared on close, so the next opening shows no stale phone
        // number, password or error.
        LoginPanelMobilePhone.text = string.Empty;
        LoginPanelPassword.text = string.Empty;
        LoginPanelMobilePhoneHelp.text = string.Empty;
        LoginPanelPasswordHelp.text = string.Empty;
    }

    

    //退出注册界面
    public void OnClickRegisterExitButton() 
    {
        RegisterPanel.SetActive(false);
        RegisterPanelMobilePhone.text = string.Empty;
        RegisterPanelSecurityCode.text = string.Empty;
        RegisterPanelPassword.text = string.Empty;
        RegisterPanelLastPassword.text = string.Empty;
        RegisterPanelHelp.text = string.Empty;
        Time.text = string.Empty;
    }
    #endregion

    #region 个人详情界面
    //退出个人详情界面
    public void OnClickMainPanelExitButton() 
    {
        MainPanel.SetActive(false);
        Train.SetActive(true);
    }

    //礼包兑换
    public void OnClickUserGiftButton() 
    {
        GiftPanel.SetActive(true);
    }

    /// <summary>
    /// Does the same as OnClickRegisterExitButton: closes the register panel and clears its fields.
    /// </summary>
    public void OnClickRegisterTwoExitButton() 
    {
        RegisterPanel.SetActive(false);
        RegisterPanelMobilePhone.text = string.Empty;
        RegisterPanelSecurityCode.text = string.Empty;
        RegisterPanelPassword.text = string.Empty;
        RegisterPanelLastPassword.text = string.Empty;
        RegisterPanelHelp.text = string.Empty;
        Time.text = string.Empty;
    }
    #endregion

    #region

    //前往注册界面
    public void OnClickRegisterNewAccountButton() 
    {
        // The login panel is hidden before the register panel is shown, so only one form is
        // visible.
        LoginPanel.SetActive(false);
        RegisterPanel.SetActive(true);
    }

    //退出登录成功界面
    public void OnClickLoginSucceedExitButton() 
    {
        // Closes all three panels, whichever one was open, and brings Train back.
        LoginSucceedPanel.SetActive(false);
        LoginPanel.SetActive(false);
        MainPanel.SetActive(false);
        Train.SetActive(true);
    }
    #endregion
}
