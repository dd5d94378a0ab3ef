/*
 * Lets a logged-in user change the password with an SMS code. The code button posts the user ID;
 * on result 1 SecurityCodeCallback starts a 60-second countdown whose remaining count lives in
 * ProjectTool.ShortMessageTimeCountDown, the same count the register panel reads, and OnEnable
 * picks it up again through CheckShortMessageCountDown. Submit checks the login state, validates
 * the code and both passwords, then posts the AES-encrypted new password. ModifiPasswordCallback
 * slides the panel off on success and shows a prompt whose close action is the event given to
 * Init. Result 9 in either reply closes the panel and shows a prompt that leads to the login
 * scene.
 */
using UnityEngine; 
using System.Collections.Generic; 
using UnityEngine.UI;
using DG.Tweening;
public class ModifiPasswordPanelEvent : MonoBehaviour {
	public InputField SecurityCode;		//验证码
    public Text Help;		//帮助
    public Text Time;			//倒计时
    public Button SecurityButton;		//点击发送验证码
    public Button Submit;//提交按钮
    public Button ModificationInformation;
    public InputField Password;   //密码
    public InputField RepetitionPassword;		//重复密码
    /// <summary>
    /// Close action from Init, used only as the success prompt's close action.
    /// </summary>
    GMPrompts.CloseEvent EVE;
    bool ShowTime;
    /// <summary>
    /// Seconds the countdown starts from when a code has been sent.
    /// </summary>
    int SurplusTime = 60;

    void OnEnable()
    {
        // Each opening clears the fields, then resumes or resets the countdown from the shared
        // count.
        SecurityCode.text = string.Empty;
        Help.text = string.Empty;
        Time.text = string.Empty;
        Password.text = string.Empty;
        RepetitionPassword.text = string.Empty;
        CheckShortMessageCountDown();
        // Registers the back action under key 2; OnClickExitButton removes it, and the switch to
        // the information panel hands the key to that panel.
        Singleton<AppExitManager>.Instance.Add(2, OnClickExitButton);
    }
    //设置参数
    public void Init(GMPrompts.CloseEvent eve)
    {
        EVE = eve;
    }

    //用户点击短信验证码
    public void OnClickSecurityCodeButton()
    {
		// Disabled until the reply; each failure branch turns it back on, while on success it
		// stays off because the countdown controls it.
		SecurityButton.interactable = false;
		Time.text = string.Empty;
		int userID = Singleton<JM_Player>.Instance.playerInfoData.P_ID;
		Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("userID", userID.ToString());
		NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.AuthCodeGetNoCheck, postData, Singleton<NetBaseDataManager>.Instance.GetAuthCodeNoCheckPath(), SecurityCodeCallback);
	}
	//客户端回调
	private void SecurityCodeCallback(string message)
	{    
	Dictionary<string, string> Content = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
		// An empty parse result is treated as no usable reply from the server.
		if(Content.Count == 0)
		{
			Help.text = "抱歉，连接服务器失败～！";
			SecurityButton.interactable = true;
		}
		else
		{
			if(Content.ContainsKey("resultCode"))
			{
                if (Content["resultCode"] == "9")
                {
                    SecurityButton.interactable = true;
                    OnClickExitButton();
                    // Result 9 shows its error text with ShowLogin as the close action, after
                    // OnClickExitButton has started sliding this panel away.
                    GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(int.Parse(Content["resultCode"])).Con, null, null, true, ShowLogin, true);
                }

                if (Content["resultCode"] == "7")
				{
					Help.text = "抱歉，出现了未知错误～！";
					SecurityButton.interactable = true;
				}
				else if(Content["resultCode"] == "10")
				{
					Help.text = "抱歉，出现了未知错误～！";
					SecurityButton.interactable = true;
				}
				else if(Content["resultCode"] == "1")
				{
					Help.text = "验证码已经发出，请注意查收～！";
					// Result 1 shows the starting value at once, then the ticker keeps Time in
					// step with the shared count.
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
	}

    //用户点击提交按钮
    public void OnClickSubmitButton()
    {
        // Only the VIP login state may change the password; any other state gets error 507, whose
        // close action logs out.
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con, null, null, true, AppMainStart.Instance.ExitLogin, true);
            return;
        }

        // Submit stays disabled while checking; the else-if chain reports only the first failure,
        // in this order: empty code, password, repeated password, mismatch, and each failure
        // re-enables it.
        Submit.interactable = false;
		string PasswordRegex = LoginSystemCheck.CheckPassword(Password.text);//验证合格性
		string RepetitionPasswordRegex = LoginSystemCheck.CheckPassword(RepetitionPassword.text);
        if (SecurityCode.text.Length == 0)
		{
			Help.text = "同学，请输入短信验证码～！";
			Submit.interactable = true;
		}
		else if(PasswordRegex != "OK")
		{
			// CheckPassword returns "OK", "LengthError" or some other result; any other result
			// gets the character-type message.
			if(PasswordRegex == "LengthError")
			{
				Help.text = "同学，密码长度必需是大于6小于20位～！";
			}
			else
			{
				Help.text = "同学，密码必需是由数字、字母和字符构成～！";
			}
			Submit.interactable = true;
		}
		else if(RepetitionPasswordRegex != "OK")
		{
			if(RepetitionPasswordRegex == "LengthError")
			{
				Help.text = "同学，重复密码长度必需是大于6小于20位～！";
			}
			else
			{
				Help.text = "同学，重复密码必需是由数字、字母和字符构成～！";
			}
			Submit.interactable = true;
		}
		else if(Password.text != RepetitionPassword.text)
		{
			Help.text = "同学，两次密码必须一样～！";
			Submit.interactable = true;
		}
		else
		{
			int userID = Singleton<JM_Player>.Instance.playerInfoData.P_ID;
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add("userID", userID.ToString());
			// The key is P_CequipmentMark followed by the project key suffix, and the same mark is
			// sent as userMobile.
			postData.Add("userNewPassWord", Security.AESEncrypt(Password.text,Singleton<JM_Player>.Instance.playerInfoData.P_CequipmentMark + Singleton<ProjectDef>.Instance.AesMobilePhoneKeyEndPassword));
			postData.Add("userAuthCode" , SecurityCode.text);
			postData.Add("userMobile" , Singleton<JM_Player>.Instance.playerInfoData.P_CequipmentMark);
			NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserPDUpdate, postData, Singleton<NetBaseDataManager>.Instance.GetUserPDUpdatePath(),ModifiPasswordCallback);
		}	
	}
    //客户端回调
    private void ModifiPasswordCallback(string message)
	{    
		Dictionary<string, string> Content = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
		if(Content.Count == 0)
		{
			Help.text = "同学，连接服务器失败～！";
			Submit.interactable = true;
		}
		else
		{
			if(Content.ContainsKey("resultCode"))
			{
				Debug.Log(Content["resultCode"]);
				if(Content["resultCode"] == "1")//修改成功
				{
                    // On success the panel slides to x 1300 over 0.5 s; at the end it shows prompt
                    // 525 closing with EVE and calls OnClickExitButton, which removes key 2 and
                    // runs the same slide.
                    Tweener t = transform.DOLocalMoveX(1300, 0.5f);
                    t.SetEase(Ease.OutQuint);
                    t.onComplete = (() =>
                    {
                        Submit.interactable = true;
                        GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(525).Con, null,null, false ,EVE, true);
                        OnClickExitButton();
                        return;
                    });
                }
				else if (Content["resultCode"] == "12")
                {
                    // Results 12 and 13 report a bad or expired code and let the user submit
                    // again.
                    Help.text = "同学，你输入的验证码无效～！";
                    Submit.interactable = true;
                }
                else if (Content["resultCode"] == "13")
                {
                    Help.text = "同学，你输入的验证码超时～！";
                    Submit.interactable = true;
                }
                else
                {
                    // Result 9 closes the panel and leads to login; every other code gets the
                    // generic message.
                    if (Content["resultCode"] == "9")
                    {
                        OnClickExitButton();
                        GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(int.Parse(Content["resultCode"])).Con, null, null, true, ShowLogin, true);
                    }          
                    else
                    {
                        Help.text = "抱歉，出现了未知错误～！";
                    }           
                    Submit.interactable = true;
                }
            }
			else
			{
				Help.text = "抱歉，出现了未知错误～！";
				Submit.interactable = true;
			}
		}
	}

    //跳转到登录界面
    void ShowLogin()
    {
        AppMainStart.Instance.GotoLoginScence();
    }

    //点击修改信息
    public void OnModifiInforButton()
    {
        // The information panel is parented under the login root and shown, then this panel is
        // hidden.
        GameObject go = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ModificationInformationPanel");
        go.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        go.SetActive(true);
        // Back now closes the information panel, not this hidden one.
        Singleton<AppExitManager>.Instance.Add((int)ModuleID.ModifyInformationPanel, go.GetComponent<ModifiInforPanelEvent>().OnClickExitButton);
        gameObject.SetActive(false);
    }

    //退出修改密码界面
    public void OnClickExitButton()
    {
        // Key 2 is removed before the slide, so the back key no longer reaches this panel; the
        // object is deactivated only when the tween ends.
        Singleton<AppExitManager>.Instance.Remove(2);
        Tweener t = transform.DOLocalMoveX(1300, 0.5f);
        t.SetEase(Ease.OutQuint);
        t.onComplete = (() =>
        {
            gameObject.SetActive(false);
            return;
        });
    }

    /// <summary>
    /// Bound to input changes so an old help message disappears as the user types.
    /// </summary>
    public void HelptextValueChange()
    {
        Help.text = string.Empty;
    }

    //验证验证码倒计时
    void CheckShortMessageCountDown()
    {
        // With time left, a one-second ShowWaitTime ticker restarts and the code button stays
        // disabled; at zero the ticker stops, texts clear and the button is enabled. CancelInvoke
        // first keeps only one ticker running.
        if (ProjectTool.Instance.ShortMessageTimeCountDown > 0)
        {
            CancelInvoke("ShowWaitTime");
            InvokeRepeating("ShowWaitTime", 0f, 1f);
            ShowTime = true;
            SecurityButton.interactable = false;
        }
        else
        {
            HelptextValueChange();
            CancelInvoke("ShowWaitTime");
            Time.text = string.Empty;
            ShowTime = false;
            SecurityButton.interactable = true;
        }
    }
    //获取短信验证码计数
    public void GetShortMessageTimeCountDown()
    {
        // Stores 60 in the shared count, then ticks at once with no delay and every second after.
        ProjectTool.Instance.SetShortMessageTimeCounDown(SurplusTime);
        CancelInvoke("ShowWaitTime");
        InvokeRepeating("ShowWaitTime", 0f, 1f);
        ShowTime = true;
    }
    //显示倒计时
    void ShowWaitTime()
    {
        // A tick does nothing while the Time text is missing.
        if (Time == null)
        {
            return;
        }
        Time.text = ProjectTool.Instance.ShortMessageTimeCountDown + string.Empty;
        if (ProjectTool.Instance.ShortMessageTimeCountDown <= 0)
        {
            // Once the shared count reaches 0 this stops the ticker and re-enables the code
            // button.
            CheckShortMessageCountDown();
        }
    }

}
