/*
 * Runs the phone-and-password login panel. Inputs are checked locally, the password is MD5-hashed
 * and AES-encrypted with the phone plus a key suffix, and the reply goes to HelpUserLogin, whose
 * status string picks a help message or closes the panel and runs EVE. A guest button posts fixed
 * visitor credentials through the same path. The register and forgot-password buttons open the
 * shared RegisterPanel and pass this panel's callbacks on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 登陆面板事件
/// </summary>
public class LoginPanelEvent : MonoBehaviour
{
    //控件
    public InputField MobilePhone, Password;
    public Text HelpMobilePhone, HelpPassword;
    public Button LoginButton, RegisterButton;
    /// <summary>
    /// Its visibility is set by SetCloseEVE on each showing.
    /// </summary>
    public GameObject CloseButton;
    /// <summary>
    /// 登陆成功后执行委托
    /// </summary>
    private GMPrompts.CloseEvent EVE;
    /// <summary>
    /// 注册界面消失执行委托
    /// </summary>
    private GMPrompts.CloseEvent RegCloseEVE;
    /// <summary>
    /// 此面板消失显示原本回调
    /// </summary>
    private GMPrompts.CloseEvent ShowEVE;
    /// <summary>
    /// 链接本次登陆的手机号，与输出年同，登陆成功后传给服务器
    /// </summary>
    private string TempMobileNumber = string.Empty;
    #region 游戏切换到注册界面
    public void OnRegisterButton()
    {
        // This panel slides out and deactivates when its tween ends, while the register panel is
        // placed at x 1300 and slides in at the same time.
        Tweener hide = gameObject.transform.DOLocalMoveX(1300, 0.3f);
        hide.SetEase(Ease.OutQuint);
        hide.onComplete = () =>
        {
            gameObject.SetActive(false);
        };
        GameObject RegisterObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("RegisterPanel");
        RegisterObj.transform.SetParent(transform.parent);
        RegisterObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1300, 0, -6);
        RegisterObj.transform.localScale = Vector3.one;
        RegisterObj.SetActive(true);
        Tweener show = RegisterObj.transform.DOLocalMoveX(0, 0.5f);
        show.SetEase(Ease.OutElastic);
        // This panel's success and back callbacks are passed on, so a successful registration runs
        // the same EVE as a successful login.
        RegisterObj.GetComponent<RegisterPanelEvent>().SetEVENT(EVE, RegCloseEVE,true);
    }
    #endregion
    #region 游戏点击登陆
    /// <summary>
    /// 点击登陆
    /// </summary>
    public void OnClickLoginButton()
    {
        // The button stays disabled until a validation failure or the reply re-enables it; help
        // texts are cleared so only the current errors show.
        LoginButton.interactable = false;
        HelpMobilePhone.text = string.Empty;
        HelpPassword.text = string.Empty;
        string checkMobile = LoginSystemCheck.CheckMobilePhone(MobilePhone.text);
        string checkPassword = LoginSystemCheck.CheckPassword(Password.text);
        // The phone is checked before the password, so when both are wrong only the phone message
        // shows.
        if (checkMobile != "OK")
        {
            if (checkMobile == "LengthError")
            {
                HelpMobilePhone.text = "同学，手机号码必须是11位～！";
            }
            else
            {
                HelpMobilePhone.text = "同学，你输入的手机号码中有非数字～！";
            }
            LoginButton.interactable = true;
            return;
        }
        if (checkPassword != "OK")
        {
            if (checkPassword == "LengthError")
            {
                HelpPassword.text = "同学，密码长度必需是大于6小于20位～！";
            }
            else
            {
                HelpPassword.text = "同学，密码必需是由数字、字母和字符构成～！";
            }
            LoginButton.interactable = true;
            return;
        }
        // Kept for the callback, which needs the phone number to build the token decryption key.
        TempMobileNumber = MobilePhone.text;
        // Set before the request, as the guest login sets Visitor, so the reply is read as this
        // account's and a guest's state is not overwritten when its reply comes.
        Singleton<JM_Player>.Instance.NowLoginstate = LoginState.Successful;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userMobile", MobilePhone.text);
        // The password sent is the MD5 of the text, then AES-encrypted with the phone text plus
        // the project suffix as key.
        dic.Add("userPassWD", Security.AESEncrypt(Security.MD5Encrypt(Password.text), MobilePhone.text + Singleton<ProjectDef>.Instance.AesMobilePhoneKeyEndPassword));
        NetPost.Instance.Post(dic,Singleton<NetBaseDataManager>.Instance.GetLoginPath(), HelpUserLoginCallback);
    }
    /// <summary>
    /// 登陆回调
    /// </summary>
    /// <param name="message">后端返回信息</param>
    private void HelpUserLoginCallback(string message)
    {
        LoginButton.interactable = true;
        // Each status sets at most one help text; Loginsucceed instead closes the panel and then
        // runs EVE if one is set.
        string loginResult = HelpUserLogin.HelpUserLoginCallback(message, TempMobileNumber);
        if (loginResult == "ConnectServerError")
        {
            HelpMobilePhone.text = "抱歉，连接服务器失败～！";
            LoginButton.interactable = true;
            return;
        }
        if (loginResult == "MobilePhoneError")
        {
            HelpMobilePhone.text = "同学，你的手机号输入错误～！";
            LoginButton.interactable = true;
        }
        if (loginResult == "PasswordError")
        {
            HelpPassword.text = "同学，你的密码输入错误～！";
            LoginButton.interactable = true;
        }
        if (loginResult == "NotKnowError")
        {
            HelpMobilePhone.text = "抱歉，出现了未知错误～！";
            LoginButton.interactable = true;
        }
        if(loginResult=="Loginsucceed")
        {
            OnClose();
            if (EVE != null)
            {
                EVE();
            }
        }
    }
    #endregion

    public void OnClick_ForgetPwd()
    {
        GameObject RegisterObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("RegisterPanel");
        RegisterObj.transform.SetParent(transform.parent);
        RegisterObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1300, 0, -6);
        RegisterObj.transform.localScale = Vector3.one;
        RegisterObj.SetActive(true);
        Tweener show = RegisterObj.transform.DOLocalMoveX(0, 0.5f);
        show.SetEase(Ease.OutElastic);
        // Forgot-password passes ShowEVE instead of EVE and false as the third flag, then slides
        // this panel out.
        RegisterObj.GetComponent<RegisterPanelEvent>().SetEVENT(ShowEVE, RegCloseEVE, false);
        OnClickExitButton();
    }
    /// <summary>
    /// 传递事件方法
    /// </summary>
    /// <param name="eve">成功执行</param>
    /// <param name="CloseButtonHide">游客登录，关闭按钮隐藏</param>
    /// <param name="RegCloseeve">执行注册界面切换</param>
    /// <param name="ShowNowGameObjEve">显示此界面回调</param>
    public void SetCloseEVE(GMPrompts.CloseEvent eve, bool CloseButtonHide = true
        , GMPrompts.CloseEvent RegCloseeve = null, GMPrompts.CloseEvent ShowNowGameObjEve = null)
    {
        EVE = eve;
        // CloseButtonHide goes straight to SetActive, so true shows the button and false hides it.
        CloseButton.SetActive(CloseButtonHide);
        RegCloseEVE = RegCloseeve;
        ShowEVE = ShowNowGameObjEve;
    }
	
	#region 退出按钮点击
	/// <summary>
	/// 退出按钮点击
	/// </summary>
	public void OnClickExitButton()
	{
        Tweener hide = gameObject.transform.DOLocalMoveX(1300, 0.3f);
        hide.SetEase(Ease.OutQuint);
        hide.onComplete = () =>
        {
            gameObject.SetActive(false);
        };
	}
	#endregion
    #region 游客登陆
    /// <summary>
    /// 游客登陆
    /// </summary>
    public void OnClickVisitLogin()
    {
        // Visitor state makes HelpUserLogin delete the saved user file instead of saving, and
        // VisitorID serves as both the phone and the key prefix.
        Singleton<JM_Player>.Instance.NowLoginstate = LoginState.Visitor;
        TempMobileNumber = Singleton<ProjectDef>.Instance.VisitorID;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userMobile", Singleton<ProjectDef>.Instance.VisitorID);
        dic.Add("userPassWD", Security.AESEncrypt(Security.MD5Encrypt(Singleton<ProjectDef>.Instance.VisitorPwd), Singleton<ProjectDef>.Instance.VisitorID + Singleton<ProjectDef>.Instance.AesMobilePhoneKeyEndPassword));
        NetPost.Instance.Post(dic, Singleton<NetBaseDataManager>.Instance.GetLoginPath(), HelpUserLoginCallback);
    }
    #endregion
    private void OnEnable()
    {
        // Callbacks from a previous showing are dropped on each activation, so a caller must call
        // SetCloseEVE after SetActive(true) to set them again.
        EVE = null;
        ShowEVE = null;
    }
    /// <summary>
    /// 退出方法
    /// </summary>
    private void OnClose()
    {
        // Moves the panel toward x 1500 over 0.1 s and deactivates it when the tween completes.
        JM_Tween.SetRectTranfromTweenPos(transform.GetComponent<RectTransform>(), 0.1f, 0, Vector3.zero, Vector3.right * 1500, Ease.Unset
           , null, null, () =>
           {
               gameObject.SetActive(false);
           });
    }
}
