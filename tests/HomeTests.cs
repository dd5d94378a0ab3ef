using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using LegoStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Jobs of the Homepage scene (J6, J7, J11-J13, J32-J34), each started by logging in as a user would.
[Collection("App")]
public class HomeTests
{
    // J11: an account with two levels gets the level picker; a choice is saved and home reloads with it.
    [Fact]
    public void ChoosingALevelSavesItAndReloadsHome()
    {
        App.LogIn(App.NewAccount(1, 2));
        Assert.Null(App.Shown<AnimController>());
        App.Shown<LevelChenge>().chooseLevel(2);
        App.Until(() => Engine.LoadedScene == "EnptyScence");
        App.Until(() => App.Shown<AnimController>() != null);
        Assert.Equal(2, Singleton<JM_Player>.Instance.NowLevelID);
        Assert.Equal(new[] { 201, 202 }, CourseUIRotation.Instance.ShowTrainObj.Keys.ToArray());
        string[] infor = File.ReadAllLines(Def.GetUserInfoPath());
        Assert.Equal("2", Security.AESDecrypt(infor[11], Singleton<ProjectDef>.Instance.GetDeviceUniqueIdentifier()));
    }

    // J12: the catalogue is fetched, saved and shown as one train per theme; with the server gone the
    // saved copy is used, and with no copy either prompt 524 asks to retry, with home left unbuilt
    // until its OK loads the catalogue.
    [Fact]
    public void HomeLoadsTheLevelCatalogue()
    {
        Account a = App.NewAccount(1);
        a.Stars = 3;
        App.LogIn(a);
        Assert.Equal(new[] { 101, 102 }, CourseUIRotation.Instance.ShowTrainObj.Keys.ToArray());
        Assert.Equal(1, Singleton<JM_Player>.Instance.NowMounthThemeIndex);
        Assert.Equal("3", MenuEvent.instance.StartNum.text);
        Assert.StartsWith("101\t1\tTH101\tAnimals", File.ReadAllText(Def.GetLocalNewestLevelVersionPath(1)));
        Assert.Contains("1*1*101", File.ReadAllText(Def.GetLocalLevelVersionFilePath()));

        Singleton<NetBaseDataManager>.Instance.SeverPort = "1";
        ReloadHome();
        App.Until(() => App.Shown<AnimController>() != null);
        Assert.Equal(new[] { 101, 102 }, CourseUIRotation.Instance.ShowTrainObj.Keys.ToArray());
        Assert.False(GMPrompts.Instance.MainObj.activeSelf);

        File.Delete(Def.GetLocalNewestLevelVersionPath(1));
        ReloadHome();
        App.Until(() => GMPrompts.Instance.MainObj.activeSelf);
        Assert.Equal(App.Text(524), GMPrompts.Instance.ShowText.text);
        Assert.Empty(Singleton<ThemeDataManager>.Instance.GetAllData());
        Engine.RunSeconds(1);
        Assert.Null(App.Shown<AnimController>());
        Singleton<NetBaseDataManager>.Instance.SeverPort = App.Server.Port + string.Empty;
        GMPrompts.Instance.OnChooseOK();
        App.Until(() => App.Shown<AnimController>() != null);
        Assert.Equal(new[] { 101, 102 }, CourseUIRotation.Instance.ShowTrainObj.Keys.ToArray());
    }

    // J13: tapping a theme's train fetches, saves and records its course list, and the carriage lays
    // out one tile per course, with the blackboard from the theme's icon bundle; back returns home;
    // without the server the saved list is used; seven courses lay out on a comma-decimal device.
    [Fact]
    public void TappingAThemeTrainOpensItsCarriage()
    {
        Account a = App.NewAccount(1);
        a.VipType = 1;
        string bundle = Path.Combine(App.Files, "Theme", "TH101.assetbundle");
        if (!File.Exists(bundle))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(bundle));
            using (ZipArchive zip = ZipFile.Open(bundle, ZipArchiveMode.Create)) zip.CreateEntry("th101_title.png");
        }
        App.LogIn(a);
        App.TapTrain(101);
        App.Until(() => Tiles().Length == 3);
        Assert.Equal(new[] { 1011, 1012, 1013 }, Tiles());
        Assert.True(TrainCarrige.instance.ShowObj.activeSelf);
        Assert.True(File.Exists(Def.GetLocalThemeDataPath("TH101")));
        App.Until(() => TrainCarrige.instance.BlackBoardImg.gameObject.activeSelf);
        Assert.False(CourseUIRotation.Instance.MenuList.activeSelf);
        Assert.Equal(101, Singleton<JM_Player>.Instance.NowThemeID);
        Assert.StartsWith("1011\tDuck\t1\tCI1011", File.ReadAllText(Def.GetLocalNewestThemeVersionPath(101)));
        Assert.Contains("101*1", File.ReadAllText(Def.GetLocalThemeVersionFilePath()));

        TrainCarrige.instance.OnClickBack();
        Assert.False(TrainCarrige.instance.ShowObj.activeSelf);
        Assert.True(CourseUIRotation.Instance.MenuList.activeSelf);
        Assert.True(UI_GameobjectRoot.instance.MainHomePage.activeSelf);
        App.TapTrain(102);
        App.Until(() => Tiles().Length == 2);
        Assert.Equal(new[] { 1021, 1022 }, Tiles());
        Assert.Equal(1, Singleton<JM_Player>.Instance.NowSelectThemeIndex);

        TrainCarrige.instance.OnClickBack();
        Singleton<NetBaseDataManager>.Instance.SeverPort = "1";
        App.TapTrain(101);
        App.Until(() => Tiles().Length == 3);
        Assert.True(App.Logged("Connection refused"));
        TrainCarrige.instance.OnClickBack();

        // Seven courses (four columns, so background tiles are added) on a comma-decimal device.
        CultureInfo culture = CultureInfo.CurrentCulture;
        Theme vehicles = App.Server.Data.Themes.First(t => t.Id == 102);
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            for (int id = 1023; id <= 1027; id++)
                App.Server.Data.Courses.Add(new Course { ThemeId = 102, Id = id, Row = id + "|C" + id + "|1|CI" + id + "|1|C" + id + "|||||Build|i|ip|n|5|0|0|0" });
            vehicles.Version++;
            Singleton<NetBaseDataManager>.Instance.SeverPort = App.Server.Port + string.Empty;
            TrainCarrige.instance.CourseIcoWidth = 300;
            TrainCarrige.instance.CourseIcoSpance = 100;
            TrainCarrige.instance.AddBGLangth = 1000;
            App.TapTrain(102);
            App.Until(() => Tiles().Length == 7);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            App.Server.Data.Courses.RemoveAll(c => c.Id > 1022 && c.Id < 1030);
            vehicles.Version--;
        }
    }

    // J33: the profile opens only behind the child lock: a short swipe does nothing, one of 200 px passes.
    [Fact]
    public void ChildLockGuardsTheProfile()
    {
        App.LogIn(App.NewAccount(1));
        MenuEvent.instance.OnClickPersonaInformation();
        AntiKidsScript gate = App.Shown<AntiKidsScript>();
        Assert.NotNull(gate);
        Swipe(gate, 150);
        Assert.NotNull(App.Shown<AntiKidsScript>());
        Assert.Null(App.Shown<LoginSucceedPanelObject>());
        Swipe(gate, 200);
        Assert.Null(App.Shown<AntiKidsScript>());
        Assert.NotNull(App.Shown<LoginSucceedPanelObject>());
        Assert.False(Singleton<JM_Player>.Instance.Antikids);
    }

    // J7: the profile shows name, credit and the server's VIP name, then hides home; a guest gets the
    // login block instead.
    [Fact]
    public void ProfileShowsNameCreditAndVipName()
    {
        Account a = App.NewAccount(1);
        a.Points = 120;
        a.VipLevel = 2;
        App.LogIn(a);
        LoginSucceedPanelObject panel = App.OpenProfile().GetComponent<LoginSucceedPanelObject>();
        Assert.Equal(a.Name, panel.Name.text);
        Assert.Equal("120", panel.Money.text);
        Assert.Equal("VIP2", panel.VIPType.text);
        Assert.True(panel.LoginScrusse.activeSelf);
        App.Until(() => !UI_GameobjectRoot.instance.MainHomePage.activeSelf);

        App.Start();
        App.Until(() => App.Shown<LoginPanelEvent>() != null);
        App.Shown<LoginPanelEvent>().OnClickVisitLogin();
        App.Until(() => App.Shown<LevelChenge>() != null);
        panel = App.OpenProfile().GetComponent<LoginSucceedPanelObject>();
        Assert.True(panel.LoginPanle.activeSelf);
        Assert.False(panel.LoginScrusse.activeSelf);
    }

    // J32: the volume slider and the mute icon set the home volume (0 shows the muted icon), and
    // Wi-Fi-only downloads; closing
    // saves Set.xx, which the next start reads again.
    [Fact]
    public void SettingsAreAppliedSavedAndReadAtNextStart()
    {
        App.LogIn(App.NewAccount(1));
        SetScript set = OpenSettings();
        set.VoiceSlider.value = 0f;
        Assert.Same(set.VoiceCloseSprit, set.VoiceICo.sprite);
        set.VoiceSlider.value = 0.5f;
        Assert.Same(set.VoiceOnSprit, set.VoiceICo.sprite);
        Assert.Equal(0.5f, HomapegeAudioManager.instance.Asourse1.volume);
        set.OnClickVoiceIco();
        Assert.Equal(0f, HomapegeAudioManager.instance.Asourse1.volume);
        Assert.Equal(0f, Singleton<ProjectDef>.Instance.VoiceValue);
        set.OnClickVoiceIco();                              // unmute: the volume comes back
        Assert.Equal(0.5f, HomapegeAudioManager.instance.Asourse1.volume);
        Assert.Same(set.VoiceOnSprit, set.VoiceICo.sprite);
        set.VoiceSlider.value = 0.5f;
        set.ChooseWIFI.isOn = false;
        set.OnChooseWifiButton();
        set.OnClose();
        Assert.StartsWith("voice=0.5\r\nwifi=0\r\n", File.ReadAllText(Def.GetSetConfigPath()));

        ProjectDef def = Singleton<ProjectDef>.Instance;
        def.VoiceValue = 1f;
        def.WIFIDown = true;
        Engine.LoadScene("Login");
        Engine.Frame();
        Assert.Equal(0.5f, def.VoiceValue);
        Assert.False(def.WIFIDown);
        def.WIFIDown = true;
        def.VoiceValue = 1f;
    }

    // J34: Back closes the profile panel; after a log-out from it and a new login, Back does nothing
    // while a prompt is open, closes the top registered panel (the carriage), and with nothing
    // registered shows the exit panel, whose exit quits.
    [Fact]
    public void BackClosesTheTopPanelThenOffersExit()
    {
        Account a = App.NewAccount(1);
        App.LogIn(a);
        App.OpenProfile();
        Back();
        Assert.True(UI_GameobjectRoot.instance.MainHomePage.activeSelf);
        Assert.Null(App.Shown<ExitPanle>());
        Engine.RunSeconds(1);
        App.OpenProfile().OnClickLoginButton();
        App.LogIn(a);
        Singleton<NetBaseDataManager>.Instance.SeverPort = "1";
        App.TapTrain(102);
        App.Until(() => GMPrompts.Instance.MainObj.activeSelf);
        Assert.Equal(App.Text(524), GMPrompts.Instance.ShowText.text);
        Back();
        Assert.True(GMPrompts.Instance.MainObj.activeSelf);
        Assert.True(TrainCarrige.instance.ShowObj.activeSelf);

        Singleton<NetBaseDataManager>.Instance.SeverPort = App.Server.Port + string.Empty;
        GMPrompts.Instance.OnChooseOK();
        App.Until(() => Tiles().Length == 2);
        Back();
        Assert.False(TrainCarrige.instance.ShowObj.activeSelf);
        Assert.True(CourseUIRotation.Instance.MenuList.activeSelf);
        Assert.Null(App.Shown<ExitPanle>());

        Back();
        ExitPanle exit = App.Shown<ExitPanle>();
        Assert.NotNull(exit);
        exit.OnClickCanle();
        Back();
        Assert.NotNull(App.Shown<ExitPanle>());
        App.Shown<ExitPanle>().OnClickExit();
        Assert.True(Engine.QuitRequested);
    }

    // J6: log out from settings (after its prompt; cancel stays) or from the profile panel: the Login
    // scene opens its login panel with no auto-login and the version cache is cleared.
    [Fact]
    public void LogOutReturnsToLoginWithoutAutoLogin()
    {
        Account a = App.NewAccount(1);
        App.LogIn(a);
        try
        {
            SetScript set = OpenSettings();
            set.ExitLogin();
            Assert.Equal(App.Text(536), GMPrompts.Instance.ShowText.text);
            GMPrompts.Instance.OnClose();
            Engine.Frames(2);
            Assert.Equal("Homepage", Engine.LoadedScene);
            set.ExitLogin();
            int from = App.Log.Count;
            GMPrompts.Instance.OnChooseOK();
            App.Until(() => App.Shown<LoginPanelEvent>() != null);
            Assert.Equal("Login", Engine.LoadedScene);
            Assert.DoesNotContain(App.Log.Skip(from), l => l.Contains("loginAuto"));
            Assert.False(File.Exists(Def.GetLocalNewestLevelVersionPath(1)));

            App.LogIn(a);
            from = App.Log.Count;
            App.OpenProfile().OnClickLoginButton();
            App.Until(() => App.Shown<LoginPanelEvent>() != null);
            Assert.Equal("Login", Engine.LoadedScene);
            Assert.DoesNotContain(App.Log.Skip(from), l => l.Contains("loginAuto"));
        }
        finally
        {
            // A new process would auto-login again.
            Singleton<JM_Player>.Instance.RunAutoLogin = true;
        }
    }

    static DownloadDef Def { get { return Singleton<DownloadDef>.Instance; } }



    // The course tiles laid out in the carriage.
    static int[] Tiles()
    {
        return Engine.FindAll<ChooseCourseButton>().Where(c => c.gameObject.activeSelf).Select(c => c.CourseID).OrderBy(i => i).ToArray();
    }

    // Through the menu's level button, choosing the level already chosen.
    static void ReloadHome()
    {
        MenuEvent.instance.OnclickLevelChenge();
        App.Until(() => App.Shown<LevelChenge>() != null);
        App.Shown<LevelChenge>().chooseLevel(Singleton<JM_Player>.Instance.NowLevelID);
        App.Until(() => Engine.LoadedScene == "EnptyScence");
        App.Until(() => Engine.LoadedScene == "Homepage");
    }

    static void Swipe(AntiKidsScript gate, float distance)
    {
        Engine.Mouse(true, new Vector3(100, 300, 0));
        Engine.Frame();
        gate.OnButtonDown();
        Engine.Mouse(false, new Vector3(100 + distance, 300, 0));
        Engine.Frame();
        gate.OnButtonUP();
    }


    static SetScript OpenSettings()
    {
        App.OpenProfile().OnClickSetButton();
        Engine.RunSeconds(1);
        return App.Shown<SetScript>();
    }

    static void Back()
    {
        Engine.PressKey(KeyCode.Escape);
        Engine.Frames(2);
    }
}
