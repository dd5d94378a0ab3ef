/*
 * Runs the change-phone form: the user requests an SMS code, then submits the new number with that
 * code for their account. Both actions require the Vip login state and validate the number with
 * CheckMobilePhone before posting, and each reply is mapped from its resultCode to a help text or
 * a prompt. The resend countdown is stored in ProjectTool, so it persists while this panel is
 * closed. ShowWaitTime polls it once a second through InvokeRepeating and re-enables the code
 * button when it reaches zero. On success the new number is saved locally and the panel slides out
 * to x 1300.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModifiInforPanelEvent : MonoBehaviour
{
    //玩家所填写的手机号码
    public InputField MobilePhone;
    //玩家所填写的验证码
    public InputField SecurityCode;
    //帮助提示
    public Text Help;
    //帮助提示
    public Text Time;
    //验证码按钮
    public Button SecurityButton;
    //提交按钮
    public Button Submit;
    //修改密码按钮
    public Button ModificationPassword;

    #region Mono

    private void OnEnable()
    {
        // Every enable clears the form and checks for a countdown started earlier, so the code
        // button stays disabled until that countdown ends.
        MobilePhone.text = string.Empty;
        SecurityCode.text = string.Empty;
        Help.text = string.Empty;
        Time.text = string.Empty;
        CheckShortMessageCountDown();
    }
    #endregion

    #region 验证码按钮

    public void OnClickSecurityCodeButton()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
                Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
                null,
                null,
                true,
                () =>
                {
                    AppMainStart.Instance.ExitLogin();
                }, true);
            return;
        }
        // The button is disabled before validation. Each failure branch re-enables it, and on a
        // sent code it stays disabled for the countdown.
        SecurityButton.interactable = false;
        Time.text = string.Empty;
        string checkMobile = LoginSystemCheck.CheckMobilePhone(MobilePhone.text);
        if (checkMobile != "OK")
        {
            if (checkMobile == "LengthError")
            {
                Help.text = "同学，你输入的手机号码长度没有11位～！";
            }
            else
            {
                Help.text = "同学，你输入的手机号码中有非数字～！";
            }
            SecurityButton.interactable = true;
        }
        else
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("userMobile", MobilePhone.text);
            // Posts only userMobile; the reply goes to SecurityCodeCallback.
            NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.AuthCodeGetNoCheck, postData, Singleton<NetBaseDataManager>.Instance.GetSecurityCodePath(), SecurityCodeCallback);
        }
    }
    private void SecurityCodeCallback(string message)
    {
        Dictionary<string, string> texts = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        if (texts.Count == 0)
        {
            Help.text = "抱歉，连接服务器失败～！";
            SecurityButton.interactable = true;
            return;
        }
        if (texts.ContainsKey("resultCode"))  //字典table是否包含某Key值resultCode；  
        {
            // Code 9 closes this panel and shows the matching error prompt, whose confirm action
            // returns to the login scene. The code button is not re-enabled on this path.
            if (texts["resultCode"] == "9")
            {
                OnClickExitButton();
                GMPrompts.Instance.Show(
                    Singleton<ErrCodeManager>.Instance.GetErrCodeData(int.Parse(texts["resultCode"])).Con,
                    null,
                    null,
                    true,
                    () =>
                    {
                        ShowLogin();
                    }, true);
            }
            else if (texts["resultCode"] == "7")
            {
                Help.text = "同学，你输入的手机号码不正确～！";
                SecurityButton.interactable = true;

            }
            else if (texts["resultCode"] == "10")
            {
                Help.text = "同学，你输入的手机号码已经存在～！";
                SecurityButton.interactable = true;
                
            }
            else if (texts["resultCode"] == "1")
            {
                // Code 1: the code was sent. Time shows 60 straight away and polling of the shared
                // countdown begins.
                Help.text = "验证码已经发出，请注意查收～！";
                Time.text = SurplusTime.ToString();
                GetShortMessageTimeCountDown();
            }
            else
            {
                Help.text = "抱歉，出现了未知错误～！";
                SecurityButton.interactable = true;
 
            }
        }
        else
        {
            Help.text = "抱歉，出现了未知错误～！";
            SecurityButton.interactable = true;

        }
    }
    #endregion

    private void ShowLogin()
    {
        AppMainStart.Instance.GotoLoginScence();
    }

    #region 提交

    public void OnClickSubmitButton()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
                Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
                null,
                null,
                true,
                () =>
                {
                    AppMainStart.Instance.ExitLogin();
                }, true);
            return;
        }

        Submit.interactable = false;
        string checkMobile = LoginSystemCheck.CheckMobilePhone(MobilePhone.text);
        if (checkMobile != "OK")
        {
            if (checkMobile == "LengthError")
            {
                Help.text = "同学，手机号码必须是11位～！";
            }
            else
            {
                Help.text = "同学，你输入的手机号码中有非数字～！";
            }
            Submit.interactable = true;
        }
        else if (SecurityCode.text.Length == 0)
        {
            Help.text = "同学，请输入短信验证码～！";
            Submit.interactable = true;
        }
        else
        {//数据合法，可以验证

            int playerID = Singleton<JM_Player>.Instance.playerInfoData.P_ID;
            //查看数据库里用户是否匹配
            var postData = new Dictionary<string, string>();
            postData.Add("userID", playerID.ToString());
            postData.Add("userNewMobile", MobilePhone.text);
            postData.Add("userAuthCode", SecurityCode.text);

            NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserMobileUpdate, postData, Singleton<NetBaseDataManager>.Instance.GetUserMobileUpdatePath(), ModificationInforCallback);
        }
    }
    private void ModificationInforCallback(string message)
    {
        // The submit button is re-enabled as soon as any reply arrives, so the later assignments
        // in each branch leave it unchanged.
        Submit.interactable = true;
        Dictionary<string, string> texts = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        if (texts.Count == 0)
        {
            Help.text = "同学，连接服务器失败～！";
            Submit.interactable = true;
            return;
        }
        if (texts.ContainsKey("resultCode"))  //字典table是否包含某Key值resultCode；  
        {
            
            if (texts["resultCode"] == "9")
            {
                OnClickExitButton();
                GMPrompts.Instance.Show(
                    Singleton<ErrCodeManager>.Instance.GetErrCodeData(int.Parse(texts["resultCode"])).Con,
                    null,
                    null,
                    true,
                    () =>
                    {
                        ShowLogin();
                    },true);
            }
            else if (texts["resultCode"] == "1") //判断Key所对应的Value值是否等于  1 
            {
                //本地存储改变 
                Singleton<JM_Player>.Instance.playerInfoData.P_CequipmentMark = MobilePhone.text;
                Singleton<JM_Player>.Instance.playerInfoData.SaveDataToLocal();
                // The panel slides to x 1300 first. Prompt 525 and OnClickExitButton run only
                // after it has left the screen, and OnClickExitButton then removes the exit entry
                // and tweens to the same x before deactivating.
                gameObject.transform.DOLocalMoveX(1300, 0.5f).SetEase(Ease.OutQuint).onComplete = delegate ()
                {
                    GMPrompts.Instance.Show(
                    Singleton<ErrCodeManager>.Instance.GetErrCodeData(525).Con,
                    null,
                    null,
                    false,
                    null, true);
                    OnClickExitButton();

                };

            }
            else if (texts["resultCode"] == "7")
            {
                // Codes 7, 12 and 13 each get their own help text. Any other code, or a reply
                // without resultCode, gets the generic unknown-error text.
                Help.text = "同学，你的手机号码输入错误～！";
                Submit.interactable = true;
            }
            else if (texts["resultCode"] == "12")
            {
                Help.text = "同学，你输入的验证码无效～！";
                Submit.interactable = true;

            }
            else if (texts["resultCode"] == "13")
            {
                Help.text = "同学，你输入的验证码超时～！";
                Submit.interactable = true;

            }
            else
            {
                Help.text = "抱歉，出现了未知错误～！";
                Submit.interactable = true;

            }
        }
        else
        {
            Help.text = "抱歉，出现了未知错误～！";
            Submit.interactable = true;

        }
    }
    #endregion

    #region 修改密码

    public void OnModificationPasswordButton()
    {
        // The password panel opens centred with no tween, and this panel is hidden at once. Unlike
        // OnClickExitButton, this path makes no AppExitManager.Remove call.
        GameObject modificationPasswordPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ModificationPasswordPanel");
        modificationPasswordPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        modificationPasswordPanel.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        modificationPasswordPanel.GetComponent<RectTransform>().localScale = Vector3.one;
        modificationPasswordPanel.SetActive(true);
        gameObject.SetActive(false);
    }
    #endregion
    #region 退出

    public void OnClickExitButton()
    {
        // The exit handler is removed before the slide-out, so app exit no longer routes to this
        // panel while it moves away.
        Singleton<AppExitManager>.Instance.Remove((int)ModuleID.ModifyInformationPanel);
        gameObject.transform.DOLocalMoveX(1300, 0.5f).SetEase(Ease.OutQuint).onComplete = delegate ()
        {
            gameObject.SetActive(false);

        };
    }
    #endregion

    public void HelptextValueChange()
    {
        // Clears the help text; CheckShortMessageCountDown also calls this when no countdown is
        // running.
        Help.text = string.Empty;
    }

    #region 时间

    /// <summary>
    /// 检测是否需要倒数计时
    /// </summary>
    private void CheckShortMessageCountDown()
    {
        // If time remains, polling restarts immediately (delay 0, then every 1 s) with the code
        // button disabled; zero or less stops polling and re-enables the button. CancelInvoke
        // comes first so two repeating invokes never stack.
        if (ProjectTool.Instance.ShortMessageTimeCountDown > 0)
        {
            CancelInvoke("ShowWaitTime");
            InvokeRepeating("ShowWaitTime", 0, 1.0f);
            _showTime = false;
            SecurityButton.interactable = false;
        }
        else
        {
            HelptextValueChange();
            CancelInvoke("ShowWaitTime");
            Time.text = string.Empty;
            _showTime = false;
            SecurityButton.interactable = true;
        }
    }


    /// <summary>
    /// Seconds handed to ProjectTool when a code is sent, and also shown in Time straight away.
    /// </summary>
    private int SurplusTime = 60;
    private bool _showTime;
    public void GetShortMessageTimeCountDown()
    {
        // The countdown is stored in ProjectTool, so it keeps its value while this panel is
        // disabled. Polling starts immediately.
        ProjectTool.Instance.SetShortMessageTimeCounDown(SurplusTime);
        CancelInvoke("ShowWaitTime");
        InvokeRepeating("ShowWaitTime", 0, 1.0f);
        _showTime = true;
    }
    private void ShowWaitTime()
    {
        // Each tick shows the shared remaining count. For example, a count of 3 displays "3" and
        // polling continues; at 0 or below, CheckShortMessageCountDown cancels polling and
        // re-enables the button.
        Time.text = ProjectTool.Instance.ShortMessageTimeCountDown + "";
        if (ProjectTool.Instance.ShortMessageTimeCountDown <= 0)
        {
            CheckShortMessageCountDown();

        }

    }
    #endregion

}
