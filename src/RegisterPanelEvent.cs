/*
 * One panel serves registration and forgotten-password reset, switched by Register. OnEnable sets
 * it to true, and SetEVENT may change it, with a matching title and button label. The code button
 * checks the phone number and posts it to the register or reset code path. Result 1 starts the
 * same ProjectTool-backed 60-second countdown as the password panel. Submit checks phone, code and
 * both passwords in order, then posts the AES-encrypted password to RegisterCallback or UserPwd.
 * Both success paths end in OnClickExitButton, which runs CloseEVE and slides the panel off.
 */
using UnityEngine; 
using System.Collections.Generic; 
using UnityEngine.UI;
using DG.Tweening;
public class RegisterPanelEvent : MonoBehaviour {
    public Image Titleimg;
    public Text SubmitText;
	public InputField MobilePhone;		//手机号码
	public InputField SecurityCode;		//验证码
	public InputField Password;			//密码
	public InputField LastPassword;		//重复密码
	public Text MobilePhoneFormatHelp;	//窗口帮助
	public Text Time;			//倒计时
	public Button CheckButton;//发送短信验证码按钮
	public Button RegisterButton;
    public Sprite RegisterTitle;
    public Sprite ForgetPwdTitle;
    GMPrompts.CloseEvent EVE;
    /// <summary>
    /// Called at the start of OnClickExitButton when set.
    /// </summary>
    GMPrompts.CloseEvent CloseEVE;
    bool ShowTime;
	int SurplusTime = 60;
    /// <summary>
    /// True selects registration, false selects password reset, for both the code request and the
    /// submit.
    /// </summary>
    bool Register = true;

    void OnEnable()
    {
        // Activation resets both callbacks and the mode, so SetEVENT must run after the panel is
        // enabled or its settings are lost.
        EVE = null;
        CloseEVE = null;
        CheckShortMessageCountDown();
        Register = true;
        MobilePhone.text = string.Empty;
        SecurityCode.text = string.Empty;
        Password.text = string.Empty;
        LastPassword.text = string.Empty;
    }
    public void SetEVENT(GMPrompts.CloseEvent eve, GMPrompts.CloseEvent closeeve, bool ISRegister = true)
    {
        EVE = eve;
        CloseEVE = closeeve;
        Register = ISRegister;
        if (Register)
        {
            Titleimg.sprite = RegisterTitle;
            SubmitText.text = "注    册";
        }
        else
        {
            Titleimg.sprite = ForgetPwdTitle;
            SubmitText.text = "确    定";
        }
    }

    //触发注册按钮
    public void OnClickRegisterButton()
    {
       // All three checks run first; the chain then reports the first failure: phone, empty code,
       // password, repeated password, mismatch.
       string MPRegex = LoginSystemCheck.CheckMobilePhone(MobilePhone.text);//电话验证
       string PasswordRegex = LoginSystemCheck.CheckPassword(Password.text);//验证合格性
       string LastPasswordRegex = LoginSystemCheck.CheckPassword(LastPassword.text);//验证重复密码合格性

        if (MPRegex != "OK")
        {
            if (MPRegex == "LengthError")
            {
                MobilePhoneFormatHelp.text = "同学，手机号码必须是11位～！";
            }
            else
            {
                MobilePhoneFormatHelp.text = "同学，你输入的手机号码中有非数字～！";
            }
            RegisterButton.interactable = true;
        }else if (SecurityCode.text.Length == 0)
        {
            MobilePhoneFormatHelp.text = "同学，请输入短信验证码～！";
            RegisterButton.interactable = true;
        }
        else if (PasswordRegex != "OK")
        {
            if (PasswordRegex == "LengthError")
            {
                MobilePhoneFormatHelp.text = "同学，密码长度必需是大于6小于20位～！";
            }
            else
            {
                MobilePhoneFormatHelp.text = "同学，密码必需是由数字、字母和字符构成～！";
            }
            RegisterButton.interactable = true;
        }
        else if (LastPasswordRegex != "OK")
        {
            if (LastPasswordRegex == "LengthError")
            {
                MobilePhoneFormatHelp.text = "同学，重复密码长度必需是大于6小于20位～！";
            }
            else
            {
                MobilePhoneFormatHelp.text = "同学，重复密码必需是由数字、字母和字符构成～！";
            }
           RegisterButton.interactable = true;
        }
        else if (Password.text != LastPassword.text)
        {
            MobilePhoneFormatHelp.text = "同学，两次密码必须一样～！";
            RegisterButton.interactable = true;
        }
        else
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("userMobile", MobilePhone.text);
            postData.Add("userAuthCode", SecurityCode.text);
            // The AES key is the typed phone number followed by the key suffix; registration sends
            // userPassWD to the register path, reset sends userNewPassWord to the forgot-password
            // path.
            if (Register)
            {
                postData.Add("userPassWD", Security.AESEncrypt(Password.text, MobilePhone.text + Singleton<ProjectDef>.Instance.AesMobilePhoneKeyEndPassword));
                NetPost.Instance.Post(postData, Singleton<NetBaseDataManager>.Instance.GetRegisterPath(), RegisterCallback);
            }
            else
            {
                postData.Add("userNewPassWord", Security.AESEncrypt(Password.text, MobilePhone.text + Singleton<ProjectDef>.Instance.AesMobilePhoneKeyEndPassword));
                NetPost.Instance.Post(postData, Singleton<NetBaseDataManager>.Instance.GetUserForgetPwd(), UserPwd);
            }
        }
    }

    //设置新密码回调
    void UserPwd(string Message)
    {
        // Every reply re-enables submit. An empty reply shows error 502. A non-numeric result code
        // parses to 0 and shows code 0's text. A reply without resultCode shows nothing.
        RegisterButton.interactable = true;
        Dictionary<string, string> pairs = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(Message);
        if (pairs.Count == 0)
        {
            MobilePhoneFormatHelp.text = Singleton<ErrCodeManager>.Instance.GetErrCodeData(502).Con;
        }
        else
        {
            int backCode = 0;
            if (pairs.ContainsKey("resultCode"))
            {
                int.TryParse(pairs["resultCode"], out backCode);
                if (backCode == 1)
                {
                    // Result 1 shows prompt 525 and closes the panel when the prompt closes.
                    GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(525).Con, null, null, false, OnClickExitButton, true);
                }
                else
                    MobilePhoneFormatHelp.text = Singleton<ErrCodeManager>.Instance.GetErrCodeData(backCode).Con;
            }
        }
    }

    //客户端回调
    private void RegisterCallback(string message)
	{    
	Dictionary<string, string> Content = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
		if(Content.Count == 0)
		{
			MobilePhoneFormatHelp.text = "同学，连接服务器失败～！";
			RegisterButton.interactable = true;
		}
		else
		{
			// Any resultCode here is a failure mapped to a message; success is instead recognized
			// by the userID and userToken keys.
			if(Content.ContainsKey("resultCode"))
			{
				if(Content["resultCode"] == "7")
				{
					MobilePhoneFormatHelp.text = "同学，你输入的手机号不正确～！";
				}
				else if(Content["resultCode"] == "8")
				{
					MobilePhoneFormatHelp.text = "同学，你输入的密码不正确～！";
				}
				else if(Content["resultCode"] == "10")
				{
					MobilePhoneFormatHelp.text = "同学，你输入的手机号已经存在～！";
				}
                else if (Content["resultCode"] == "12")
                {
                    MobilePhoneFormatHelp.text = "同学，你输入的验证码不正确～！";
                }
                else
				{
					MobilePhoneFormatHelp.text = "抱歉，出现了未知错误～！";
				}
				RegisterButton.interactable = true;
			}
			else if(Content.ContainsKey("userID") && Content.ContainsKey("userToken"))
			{
				// On success the panel is hidden at once, before prompt 553, whose close action
				// still runs CloseEVE.
				gameObject.SetActive(false);
                GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(553).Con, null, null, false, OnClickExitButton, true);
            }
        }
    }

    //关闭注册界面
    public void OnClickExitButton()
    {
        if (CloseEVE != null)
        {
            CloseEVE();
        }
        // Slides to x 1300 over 0.5 s and deactivates the object when the tween completes.
        Tweener t = transform.DOLocalMoveX(1300, 0.5f);
        t.SetEase(Ease.OutQuint);
        t.onComplete = (() =>
        {
            gameObject.SetActive(false);
            return;
        });
    }

    //点击获取验证码
    public void OnClickSecurityCodeButton()
	{
        // While the countdown is ticking, further taps send nothing.
        if (ShowTime)
        {
            return;
        }
		string MPRegex = LoginSystemCheck.CheckMobilePhone(MobilePhone.text);//电话验证
		if(MPRegex != "OK")
		{
			if(MPRegex == "LengthError")
			{
				MobilePhoneFormatHelp.text = "同学，你输入的手机号码长度没有11位～！";
			}
			else
			{
				MobilePhoneFormatHelp.text = "同学，你输入的手机号码中有非数字～！";
			}
		}
		else
		{
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add("userMobile", MobilePhone.text);
            if (Register)
            {
                NetPost.Instance.Post(postData, Singleton<NetBaseDataManager>.Instance.GetSecurityCodePath(), SecurityCodeCallback);
            }
            else
            {
                NetPost.Instance.Post(postData, Singleton<NetBaseDataManager>.Instance.GetUserForgetPwdSecurityCodePwd(), SecurityCodeCallback);
            }
		}
	}
    //客户端回调
    private void SecurityCodeCallback(string message)
	{    
		Dictionary<string, string> Content = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
		if(Content.Count == 0)
		{
			MobilePhoneFormatHelp.text = Singleton<ErrCodeManager>.Instance.GetErrCodeData(502).Con;
		}
		else
		{
			int backCode = 0;
            if (Content.ContainsKey("resultCode"))
            {
                // TryParse leaves backCode 0 for non-numeric text; any code but 1 shows that
                // code's error text.
                int.TryParse(Content["resultCode"], out backCode);
				if(backCode == 1)
				{
					MobilePhoneFormatHelp.text = "验证码已经发出，请注意查收～！";
					GetShortMessageTimeCountDown();
				}
				else
					MobilePhoneFormatHelp.text = Singleton<ErrCodeManager>.Instance.GetErrCodeData(backCode).Con;
			}
		}
	}

    public void HelptextValueChange()
    {
        MobilePhoneFormatHelp.text = string.Empty;
    }

    //验证验证码倒计时
    void CheckShortMessageCountDown()
    {
        // With time left from either panel, the ticker resumes and the code button stays disabled;
        // at zero the ticker stops, texts clear and the button is enabled.
        if (ProjectTool.Instance.ShortMessageTimeCountDown > 0)
        {
            CancelInvoke("ShowWaitTime");
            InvokeRepeating("ShowWaitTime", 0f, 1f);
            ShowTime = true;
            CheckButton.interactable = false;
        }
        else
        {
            HelptextValueChange();
            CancelInvoke("ShowWaitTime");
            Time.text = string.Empty;
            ShowTime = false;
            CheckButton.interactable = true;
        }
    }
    //获取短信验证码计数
    public void GetShortMessageTimeCountDown()
    {
        // Stores 60 in the shared count and ticks immediately, then every second.
        ProjectTool.Instance.SetShortMessageTimeCounDown(SurplusTime);
        CancelInvoke("ShowWaitTime");
        InvokeRepeating("ShowWaitTime", 0f, 1f);
        ShowTime = true;
    }
    //显示倒计时
    void ShowWaitTime()
    {
		Time.text = ProjectTool.Instance.ShortMessageTimeCountDown + string.Empty;
        if (ProjectTool.Instance.ShortMessageTimeCountDown <= 0)
        {
            CheckShortMessageCountDown();
        }
    }
}
