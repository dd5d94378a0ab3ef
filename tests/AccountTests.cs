using System.IO;
using LegoStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The account panel jobs (J8-J10, J27-J31): log in, open the profile panel past the child lock, act.
[Collection("App")]
public class AccountTests
{
    /// <summary>
    /// The player data the app filled in at login; it is compared against the server's Account to
    /// show the app took the server's values.
    /// </summary>
    static PlayerInfo Player { get { return Singleton<JM_Player>.Instance.playerInfoData; } }



    static LoginSucceedPanelEvent LogInAndOpenProfile(Account a)
    {
        // Resets the app's singletons and uses a new data folder, so it starts from a clean state
        // even within one test.
        App.LogIn(a);
        return App.OpenProfile();
    }

    // One line of the profile file Infor.xx, decrypted.
    static string Saved(int line)
    {
        string[] lines = File.ReadAllLines(Singleton<DownloadDef>.Instance.GetUserInfoPath());
        return Security.AESDecrypt(lines[line], Singleton<ProjectDef>.Instance.GetDeviceUniqueIdentifier());
    }


    [Fact]
    public void RenameSavesTheNewName()
    {
        Account a = App.NewAccount(1);
        LoginSucceedPanelEvent panel = LogInAndOpenProfile(a);
        panel.Name.text = "名字太长了名字太长了";           // 30 bytes: refused before any request
        panel.OnModificationName();
        Assert.Equal(App.Text(502), App.Prompt());
        // The OK is needed: Prompt returns as soon as the dialog is active, so a dialog left open
        // would return the old text again.
        GMPrompts.Instance.OnChooseOK();
        panel.Name.text = "Mia";
        panel.OnModificationName();
        Assert.Equal(App.Text(506), App.Prompt());
        // The server record and the file on disk are checked separately, so a name that was sent
        // but not saved locally still fails.
        Assert.Equal("Mia", a.Name);
        Assert.Equal("Mia", Saved(1));
    }

    static T OpenFromProfile<T>(LoginSucceedPanelEvent panel) where T : Component
    {
        panel.OnClickUserAdminiButton();
        // The wait also requires the admin button to be interactable again, not only the panel to
        // be shown.
        App.Until(() => App.Shown<ModifiInforPanelEvent>() != null && panel.UserAdministrator.interactable);
        // The password panel is one step further, opened from the info panel.
        if (typeof(T) == typeof(ModifiPasswordPanelEvent)) App.Shown<ModifiInforPanelEvent>().OnModificationPasswordButton();
        return App.Shown<T>();
    }

    [Fact]
    public void ChangeMobileNeedsTheCodeSentToIt()
    {
        Account a = App.NewAccount(1);
        ModifiInforPanelEvent p = OpenFromProfile<ModifiInforPanelEvent>(LogInAndOpenProfile(a));
        p.MobilePhone.text = "13800000000";                 // the seed account's number
        p.OnClickSecurityCodeButton();
        App.Until(() => p.Help.text == "同学，你输入的手机号码已经存在～！");
        Assert.True(p.SecurityButton.interactable);
        // For example, id 2000 gives "13600002000". The 136 prefix keeps it apart from
        // NewAccount's 139 numbers and from every other account.
        string mobile = "136" + a.Id.ToString("D8");
        p.MobilePhone.text = mobile;
        p.OnClickSecurityCodeButton();
        App.Until(() => p.Help.text == "验证码已经发出，请注意查收～！");
        Assert.False(p.SecurityButton.interactable);
        // Prefixing "x" makes the code wrong but keeps the real one for the next attempt.
        p.SecurityCode.text = "x" + App.Server.LastSmsCode(mobile);
        p.OnClickSubmitButton();
        App.Until(() => p.Help.text == "同学，你输入的验证码无效～！");
        p.SecurityCode.text = App.Server.LastSmsCode(mobile);
        p.OnClickSubmitButton();
        Assert.Equal(App.Text(525), App.Prompt());
        Assert.Equal(mobile, a.Mobile);
        Assert.Equal(mobile, Saved(7));
    }

    [Fact]
    public void ChangePasswordTakesEffectAtTheNextLogin()
    {
        Account a = App.NewAccount(1);
        ModifiPasswordPanelEvent p = OpenFromProfile<ModifiPasswordPanelEvent>(LogInAndOpenProfile(a));
        p.OnClickSecurityCodeButton();
        // No number is typed, so the code goes to the account's own mobile; the wait ends once the
        // server has recorded one.
        App.Until(() => App.Server.LastSmsCode(a.Mobile) != null);
        p.SecurityCode.text = App.Server.LastSmsCode(a.Mobile);
        p.Password.text = "new!pass1";
        p.RepetitionPassword.text = "new!pass2";
        p.OnClickSubmitButton();
        // The mismatch is checked on the client with no request, so the help text is there at once
        // and needs no wait.
        Assert.Equal("同学，两次密码必须一样～！", p.Help.text);
        p.RepetitionPassword.text = "new!pass1";
        p.OnClickSubmitButton();
        Assert.Equal(App.Text(525), App.Prompt());
        // LogIn waits for the Homepage scene, so it would time out if the old password were still
        // the only one that works.
        App.LogIn(a, "new!pass1");
        Assert.Equal(a.Id, Player.P_ID);
    }

    [Fact]
    public void GiftCodeAddsPointsAndVipOnce()
    {
        Account a = App.NewAccount(1);
        // A 16-character code, split into four boxes of 4. For example, id 2000 gives
        // "GT00000000002000": "GT00", "0000", "0000", "2000".
        string code = "GT" + a.Id.ToString("D14");
        App.Server.Data.Gifts.Add(new GiftCode { Code = code, Points = 100, VipLevel = 3, VipType = 2, VipDays = 30 });
        LoginSucceedPanelEvent panel = LogInAndOpenProfile(a);
        for (int round = 0; round < 2; round++)             // the second time the code is used up
        {
            panel.OnClickGiftButton();
            App.Until(() => App.Shown<GiftPanelEvent>() != null && panel.GiftButton.interactable);
            GiftPanelEvent gift = App.Shown<GiftPanelEvent>();
            Assert.True(gift.OKButton.interactable);
            gift.One.text = code.Substring(0, 4);
            gift.Two.text = code.Substring(4, 4);
            gift.Three.text = code.Substring(8, 4);
            gift.Four.text = code.Substring(12, 4);
            gift.OnClickGiftButton();
            // Only the first round waits for the panel to close; in the second round it stays open
            // and the used-code prompt is read after the loop.
            if (round == 0) App.Until(() => App.Shown<GiftPanelEvent>() == null);
        }
        Assert.Equal(App.Text(LegoServer.GiftUsed), App.Prompt());
        // The points are 100, not 200, which shows the second round added nothing.
        Assert.Equal(100, a.Points);
        Assert.Equal(100, Player.P_Credit);
        Assert.Equal("100", Saved(2));
        Assert.Equal(a.VipDeadLine, Saved(4));
        Assert.Equal("3", Saved(5));
    }

    [Fact]
    public void SignInOncePerDay()
    {
        Account a = App.NewAccount(1);
        for (int day = 0; day < 2; day++)                   // then the next start the same day
        {
            LogInAndOpenProfile(a).OnClickSign();
            // The first box's text is filled in once the sign-in data has loaded.
            App.Until(() => App.Shown<SignScript>() != null && App.Shown<SignScript>().Numtexts[0].text != "");
            SignScript sign = App.Shown<SignScript>();
            Assert.Equal(day == 0 ? "+1" : "已领取", sign.Numtexts[0].text);
            Assert.Equal(day == 0, Engine.Active(sign.SignButton));
            sign.ClickBox(day + 1);
            // On the second day the panel is not expected to close.
            App.Until(() => day == 1 || App.Shown<SignScript>() == null);
            Engine.RunSeconds(1);
            // After both days the count is still 1, so signing in again the same day gave no star.
            Assert.Equal(1, a.Stars);
            Assert.Equal("1", MenuEvent.instance.StartNum.text);
        }
    }

    [Fact]
    public void StarsBecomeCredit()
    {
        Account a = App.NewAccount(1);
        // Four stars become 20 credit here, and the exchange leaves no stars.
        a.Stars = 4;
        LoginSucceedPanelEvent panel = LogInAndOpenProfile(a);
        panel.OnClickStarChange();
        App.Until(() => App.Shown<StarChangeScript>() != null && App.Shown<StarChangeScript>().Text_Credit.text == "20");
        StarChangeScript star = App.Shown<StarChangeScript>();
        Assert.Equal("4", star.Text_StarCount.text);
        star.OnClickChange();
        Assert.Equal(App.Text(550), App.Prompt());
        App.Until(() => App.Shown<StarChangeScript>() == null);
        Assert.Equal(20, a.Points);
        Assert.Equal(20, Player.P_Credit);
        Assert.Equal("0", MenuEvent.instance.StartNum.text);

        // With no stars left the exchange only closes the panel.
        GMPrompts.Instance.OnChooseOK();
        panel.OnClickStarChange();
        // The same StarChangeScript instance is reused, so its count is read straight from star.
        App.Until(() => App.Shown<StarChangeScript>() != null && star.Text_StarCount.text == "0");
        star.OnClickChange();
        App.Until(() => App.Shown<StarChangeScript>() == null);
        Assert.Equal(20, a.Points);
        // No prompt appears for an empty exchange.
        Assert.False(Engine.Active(GMPrompts.Instance.MainObj));
    }

    [Fact]
    public void FeedbackReachesTheServer()
    {
        Account a = App.NewAccount(1);
        LogInAndOpenProfile(a).ONClickSuggestion();
        App.Until(() => App.Shown<SuggestionScript>() != null);
        SuggestionScript s = App.Shown<SuggestionScript>();
        s.OnClickSubmit();
        // Submitting an empty text only shows the help label.
        Assert.True(Engine.Active(s.help.gameObject));
        s.InputText.text = "More trains please";
        // The stub InputField raises no change event, so the handler is called by hand after
        // setting the text.
        s.OnInputValueChange();
        s.OnClickSubmit();
        App.Until(() => App.Shown<SuggestionScript>() == null);
        // Exactly one matching suggestion, so a single submit stores one record.
        Assert.Single(App.Server.Suggestions.FindAll(x => x.UserId == a.Id && x.Text == "More trains please"));
    }

    [Fact]
    public void SharePhotoIsSavedAndHandedToAndroid()
    {
        LogInAndOpenProfile(App.NewAccount(1)).OnClickShare();
        App.Until(() => App.Shown<SharePanle>() != null);
        SharePanle share = App.Shown<SharePanle>();
        string file = Singleton<DownloadDef>.Instance.GetShareSaveImgPath();
        for (int i = 0; i < 2; i++)                         // a second shot replaces the first
        {
            Engine.Frames(2);
            share.GetNowTexture();
            Assert.True(Engine.Active(share.ShareButtonObj));
            share.ChooseShare();
            App.Until(() => File.Exists(file));
            // Cancelling both panels after the first shot lets the second round take the photo
            // again over the same file.
            if (i == 0) { share.OnClickCanleShare(); share.OnlickCancleBeat(); }
        }
        share.OnClickShare(1);
        // The Android call only reaches the log, through the stub's AndroidJavaObject.Call and
        // Debug.Log into App.Log.
        Assert.True(App.Logged("Call share(1, " + file + ")"));
        Assert.Equal(0xFF, File.ReadAllBytes(file)[0]);
    }

    [Fact]
    public void GuestIsSentToLogIn()
    {
        App.Start();
        App.Until(() => App.Shown<LoginPanelEvent>() != null);
        App.Shown<LoginPanelEvent>().OnClickVisitLogin();
        App.Until(() => Engine.LoadedScene == "Homepage" && App.Shown<LevelChenge>() != null);
        LoginSucceedPanelEvent panel = App.OpenProfile();
        // A guest sees the login area of the profile panel instead of the account details.
        Assert.True(Engine.Active(panel.GetComponent<LoginSucceedPanelObject>().LoginPanle));
        panel.OnClickGiftButton();
        // A gift code needs an account, so a guest gets prompt 507, and confirming it leads back
        // to the Login scene.
        Assert.Equal(App.Text(507), App.Prompt());
        GMPrompts.Instance.OnChooseOK();
        App.Until(() => Engine.LoadedScene == "Login");
    }
}
