using System.IO;
using LegoStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Issue 4: auto-login (J1), log in (J2), guest (J3), register (J4), forgotten password (J5).
[Collection("App")]
public class LoginTests
{
    // J2: a guest login without a server and a wrong password show their messages; the right one
    // saves the profile and opens Homepage.
    [Fact]
    public void LogInOpensHomepage()
    {
        Account a = App.NewAccount(1);
        LoginPanelEvent panel = LoginPanel();
        Singleton<NetBaseDataManager>.Instance.SeverPort = "1";
        panel.OnClickVisitLogin();
        App.Until(() => panel.HelpMobilePhone.text != string.Empty);
        Assert.Equal("抱歉，连接服务器失败～！", panel.HelpMobilePhone.text);
        Singleton<NetBaseDataManager>.Instance.SeverPort = App.Server.Port + string.Empty;
        Type(panel, a.Mobile, "abc999");
        App.Until(() => panel.HelpPassword.text != string.Empty);
        Assert.Equal("同学，你的密码输入错误～！", panel.HelpPassword.text);

        Type(panel, a.Mobile, "abc123");
        App.Until(() => Engine.LoadedScene == "Homepage" && App.Shown<AnimController>() != null);
        Assert.Equal(a.Id, Singleton<JM_Player>.Instance.playerInfoData.P_ID);
        Assert.Equal(1, Singleton<JM_Player>.Instance.playerInfoData.P_LoginState);
        string[] profile = File.ReadAllLines(Singleton<DownloadDef>.Instance.GetUserInfoPath());
        string key = Singleton<ProjectDef>.Instance.GetDeviceUniqueIdentifier();
        Assert.Equal(a.Id + string.Empty, Security.AESDecrypt(profile[0], key));
        Assert.Equal(a.Token, Security.AESDecrypt(profile[3], key));
        Assert.Equal(a.Mobile, Security.AESDecrypt(profile[7], key));
    }

    // J2: the input rules and the server's 7/8 show their messages; no reply, an unknown code or an
    // incomplete success are no connection / unknown errors.
    [Fact]
    public void LoginPanelMessages()
    {
        Account a = App.NewAccount(1);
        LoginPanelEvent panel = LoginPanel();
        (string mobile, string pw, string mobileHelp, string pwHelp)[] cases =
        {
            ("1390000000", "abc123", "同学，手机号码必须是11位～！", ""),
            ("1390000000x", "abc123", "同学，你输入的手机号码中有非数字～！", ""),
            (a.Mobile, "abc12", "", "同学，密码长度必需是大于6小于20位～！"),
            (a.Mobile, "abc 123", "", "同学，密码必需是由数字、字母和字符构成～！"),
            ("13700000001", "abc123", "同学，你的手机号输入错误～！", ""),
            (a.Mobile, "abc1234", "", "同学，你的密码输入错误～！"),
        };
        foreach (var c in cases)
        {
            Type(panel, c.mobile, c.pw);
            App.Until(() => panel.LoginButton.interactable);
            Assert.Equal(c.mobileHelp, panel.HelpMobilePhone.text);
            Assert.Equal(c.pwHelp, panel.HelpPassword.text);
        }
        Assert.Equal("Login", Engine.LoadedScene);
        Assert.Equal("ConnectServerError", HelpUserLogin.HelpUserLoginCallback(null, a.Mobile));
        Assert.Equal("NotKnowError", HelpUserLogin.HelpUserLoginCallback("{\"resultCode\":\"21\"}", a.Mobile));
        Assert.Equal("NotKnowError", HelpUserLogin.HelpUserLoginCallback("{\"userID\":\"5\",\"userName\":\"x\"}", a.Mobile));
    }

    // J1: a cold start with the saved profile resumes the session (server's credit, saved level);
    // once the account has logged in elsewhere the token is refused and the login panel shows.
    [Fact]
    public void AutoLoginResumesSession()
    {
        Account a = App.NewAccount(2);
        App.LogIn(a);
        a.Points = 77;
        ColdStart();
        App.Until(() => App.Shown<AnimController>() != null);
        Assert.Equal("Homepage", Engine.LoadedScene);
        PlayerInfo p = Singleton<JM_Player>.Instance.playerInfoData;
        Assert.Equal((1, a.Id, 77), (p.P_LoginState, p.P_ID, p.P_Credit));
        Assert.Equal(2, Singleton<JM_Player>.Instance.NowLevelID);

        a.Token = "elsewhere";
        ColdStart();
        App.Until(() => App.Shown<LoginPanelEvent>() != null);
        Assert.Equal("Login", Engine.LoadedScene);
    }

    // J1's other replies: none (offline login from the profile, which stays; home, with no saved
    // catalogue, asks to retry with prompt 524) and client too old (prompt 530, whose OK opens the
    // store page).
    [Fact]
    public void AutoLoginOfflineAndUpdateRequired()
    {
        Account a = App.NewAccount(1);
        App.LogIn(a);
        ColdStart(withServer: false);
        App.Until(() => Engine.LoadedScene == "Homepage" && Engine.Active(GMPrompts.Instance.MainObj));
        Assert.Equal(App.Text(524), GMPrompts.Instance.ShowText.text);
        PlayerInfo p = Singleton<JM_Player>.Instance.playerInfoData;
        Assert.Equal((2, a.Id), (p.P_LoginState, p.P_ID));
        Assert.True(File.Exists(Singleton<DownloadDef>.Instance.GetUserInfoPath()));

        App.Server.Data.Settings["minClientVersion"] = "9.0";
        try
        {
            ColdStart();
            App.Until(() => Engine.Active(GMPrompts.Instance.MainObj));
        }
        finally { App.Server.Data.Settings["minClientVersion"] = ""; }
        Assert.Equal(App.Text(530), GMPrompts.Instance.ShowText.text);
        GMPrompts.Instance.OnChooseOK();
        Assert.True(App.Logged("OpenURL: https://appstore.example/"));
        Assert.Equal("Login", Engine.LoadedScene);
    }

    // J3: after a log-out the guest logs in: the saved profile goes, Homepage opens the level picker.
    [Fact]
    public void GuestLoginOpensLevelPicker()
    {
        App.LogIn(App.NewAccount(1));
        string profile = Singleton<DownloadDef>.Instance.GetUserInfoPath();
        Assert.True(File.Exists(profile));
        AppMainStart.Instance.GotoLoginScence();
        App.Until(() => App.Shown<LoginPanelEvent>() != null);
        Singleton<JM_Player>.Instance.RunAutoLogin = true;   // as the next start of the app finds it
        App.Shown<LoginPanelEvent>().OnClickVisitLogin();
        App.Until(() => App.Shown<LevelChenge>() != null);
        Assert.Equal("Homepage", Engine.LoadedScene);
        PlayerInfo p = Singleton<JM_Player>.Instance.playerInfoData;
        Assert.Equal((3, 1000), (p.P_LoginState, p.P_ID));
        Assert.False(File.Exists(profile));
    }

    // J4: register from the login panel with the SMS code; a wrong code is refused first.
    [Fact]
    public void RegisterNewAccount()
    {
        RegisterPanelEvent reg = OpenRegisterPanel(p => p.OnRegisterButton());
        Assert.Equal("注    册", reg.SubmitText.text);
        string mobile = "1350000" + (4000 + App.Server.Accounts.Count);
        string code = RequestCode(reg, mobile);
        Submit(reg, mobile, code + "9", "new123", "new123");
        Assert.Equal("同学，你输入的验证码不正确～！", reg.MobilePhoneFormatHelp.text);
        Assert.Null(App.Server.FindAccount(mobile));

        Submit(reg, mobile, code, "new123", "new123");
        Assert.Equal(App.Text(553), GMPrompts.Instance.ShowText.text);
        Assert.Equal(Crypto.MD5U("new123"), App.Server.FindAccount(mobile).PasswordMd5);
        GMPrompts.Instance.OnChooseOK();
        App.Until(() => App.Shown<LoginPanelEvent>() != null);
    }

    // J4's other checks: a registered mobile gets no code and cannot register (10); the panel's own
    // rules stop the request.
    [Fact]
    public void RegisterPanelMessages()
    {
        Account a = App.NewAccount(1);
        RegisterPanelEvent reg = OpenRegisterPanel(p => p.OnRegisterButton());
        reg.MobilePhone.text = a.Mobile;
        reg.OnClickSecurityCodeButton();
        App.Until(() => reg.MobilePhoneFormatHelp.text != string.Empty);
        Assert.Equal(App.Text(10), reg.MobilePhoneFormatHelp.text);
        Assert.Null(App.Server.LastSmsCode(a.Mobile));

        Submit(reg, "1350000123", "1234", "abc123", "abc123");
        Assert.Equal("同学，手机号码必须是11位～！", reg.MobilePhoneFormatHelp.text);
        Submit(reg, "13500001234", "", "abc123", "abc123");
        Assert.Equal("同学，请输入短信验证码～！", reg.MobilePhoneFormatHelp.text);
        Submit(reg, "13500001234", "1234", "abc123", "abc 123");
        Assert.Equal("同学，重复密码必需是由数字、字母和字符构成～！", reg.MobilePhoneFormatHelp.text);
        Submit(reg, "13500001234", "1234", "abc123", "abc124");
        Assert.Equal("同学，两次密码必须一样～！", reg.MobilePhoneFormatHelp.text);
        Submit(reg, a.Mobile, "1234", "abc123", "abc123");
        Assert.Equal("同学，你输入的手机号已经存在～！", reg.MobilePhoneFormatHelp.text);
    }

    // J5: reset a forgotten password with the SMS code (a wrong code first), then log in with it.
    [Fact]
    public void ForgottenPasswordIsReset()
    {
        Account a = App.NewAccount(1);
        RegisterPanelEvent reg = OpenRegisterPanel(p => p.OnClick_ForgetPwd());
        Assert.Equal("确    定", reg.SubmitText.text);
        string code = RequestCode(reg, a.Mobile);
        Submit(reg, a.Mobile, code + "9", "new456", "new456");
        Assert.Equal(App.Text(12), reg.MobilePhoneFormatHelp.text);

        Submit(reg, a.Mobile, code, "new456", "new456");
        Assert.Equal(App.Text(525), GMPrompts.Instance.ShowText.text);
        GMPrompts.Instance.OnChooseOK();
        App.Until(() => App.Shown<LoginPanelEvent>() != null && App.Shown<RegisterPanelEvent>() == null);
        Type(App.Shown<LoginPanelEvent>(), a.Mobile, "new456");
        App.Until(() => Engine.LoadedScene == "Homepage" && App.Shown<AnimController>() != null);
        Assert.Equal(a.Id, Singleton<JM_Player>.Instance.playerInfoData.P_ID);
    }


    // The login panel of a start with no saved profile.
    static LoginPanelEvent LoginPanel()
    {
        App.Start();
        App.Until(() => App.Shown<LoginPanelEvent>() != null);
        return App.Shown<LoginPanelEvent>();
    }

    static void Type(LoginPanelEvent panel, string mobile, string password)
    {
        panel.MobilePhone.text = mobile;
        panel.Password.text = password;
        panel.OnClickLoginButton();
    }

    static RegisterPanelEvent OpenRegisterPanel(System.Action<LoginPanelEvent> button)
    {
        button(LoginPanel());
        App.Until(() => App.Shown<RegisterPanelEvent>() != null && App.Shown<LoginPanelEvent>() == null);
        return App.Shown<RegisterPanelEvent>();
    }

    // Types the mobile, taps "get code" and returns the code the server sent by SMS.
    static string RequestCode(RegisterPanelEvent reg, string mobile)
    {
        reg.MobilePhone.text = mobile;
        reg.OnClickSecurityCodeButton();
        App.Until(() => reg.MobilePhoneFormatHelp.text != string.Empty);
        Assert.Equal("验证码已经发出，请注意查收～！", reg.MobilePhoneFormatHelp.text);
        return App.Server.LastSmsCode(mobile);
    }

    // Fills the panel, taps the submit button and runs until a message or a prompt shows.
    static void Submit(RegisterPanelEvent reg, string mobile, string code, string password, string again)
    {
        reg.MobilePhone.text = mobile;
        reg.SecurityCode.text = code;
        reg.Password.text = password;
        reg.LastPassword.text = again;
        reg.HelptextValueChange();
        reg.OnClickRegisterButton();
        App.Until(() => reg.MobilePhoneFormatHelp.text != string.Empty || Engine.Active(GMPrompts.Instance.MainObj));
    }

    // A cold start of the app on the same device: the profile file the last run saved is still there.
    static void ColdStart(bool withServer = true)
    {
        string file = Singleton<DownloadDef>.Instance.GetUserInfoPath();
        string rel = Path.GetRelativePath(Application.persistentDataPath, file);
        byte[] saved = File.ReadAllBytes(file);
        Singleton<JM_Player>.Instance.RunAutoLogin = true;
        Singleton<JM_Player>.Instance.playerInfoData = null;
        App.Start(withServer);
        string copy = Path.Combine(Application.persistentDataPath, rel);
        Directory.CreateDirectory(Path.GetDirectoryName(copy));
        File.WriteAllBytes(copy, saved);
    }
}
