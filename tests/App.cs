using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LegoStandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// All app tests share one process-wide engine and the app's singletons, so they run in one collection.
[CollectionDefinition("App", DisableParallelization = true)]
public class AppCollection { }

/// <summary>
/// Starts the app the way the host does, against a server stand-in on a free port, and acts as the user.
/// </summary>
public static class App
{
    public static LegoServer Server;
    public static string Files;
    public static readonly List<string> Log = new List<string>();

    /// <summary>
    /// A cold start from the Login scene with a fresh data folder; withServer false points the app at
    /// a port nobody listens on.
    /// </summary>
    public static void Start(bool withServer = true)
    {
        StartServer();
        lock (Log) Log.Clear();
        // A cold start: the app's process-wide state as a new process has it.
        Singleton<JM_Player>.Instance.playerInfoData = null;
        Singleton<JM_Player>.Instance.RunAutoLogin = true;
        Singleton<JM_Player>.Instance.CourseOut = false;
        Singleton<AppExitManager>.Instance.CanExit = true;
        if (NetPost.Instance != null) NetPost.Instance.StopAllCoroutines();   // no request of the last run is in flight
        Scenes.Init(NewFolder("data"), "127.0.0.1");
        Singleton<NetBaseDataManager>.Instance.SeverPort = (withServer ? Server.Port : FreePort()) + string.Empty;
        Engine.LoadScene("Login");
    }

    /// <summary>
    /// A fresh account on the server (its own mobile number, password "abc123"), with the given levels.
    /// </summary>
    public static Account NewAccount(params int[] levels)
    {
        StartServer();
        Account a = new Account();
        lock (Server.Accounts)
        {
            a.Id = 2000 + Server.Accounts.Count;
            a.Mobile = "139" + a.Id.ToString("D8");
            a.PasswordMd5 = Crypto.MD5U("abc123");
            a.Name = "user" + a.Id;
            a.VipType = 2;
            a.Levels.AddRange(levels);
            Server.Accounts.Add(a);
        }
        return a;
    }

    /// <summary>
    /// Starts the app and logs in through the login panel as the user would, until the Homepage scene
    /// has loaded its theme catalogue (or opened the level picker when the account has no single level).
    /// </summary>
    public static void LogIn(Account a, string password = "abc123")
    {
        Start();
        Until(() => Shown<LoginPanelEvent>() != null);
        LoginPanelEvent panel = Shown<LoginPanelEvent>();
        panel.MobilePhone.text = a.Mobile;
        panel.Password.text = password;
        panel.OnClickLoginButton();
        Until(() => Engine.LoadedScene == "Homepage");
        Until(() => Shown<AnimController>() != null || Shown<LevelChenge>() != null);
    }

    static void StartServer()
    {
        if (Server != null) return;
        Files = NewFolder("files");
        Server = new LegoServer(FreePort(), Files);
        Server.Start();
        Engine.Logged += line => { lock (Log) Log.Add(line); };
    }

    /// <summary>Taps the theme's train on the home carousel.</summary>
    public static void TapTrain(int theme)
    {
        CourseUIRotation.Instance.ShowTrainObj[theme].GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>The text of a prompt id (config/ErrCord/ErrCode).</summary>
    public static string Text(int id)
    {
        return Singleton<ErrCodeManager>.Instance.GetErrCodeData(id).Con;
    }

    /// <summary>Waits for the prompt dialog and returns its text.</summary>
    public static string Prompt()
    {
        Until(() => Engine.Active(GMPrompts.Instance.MainObj));
        return GMPrompts.Instance.ShowText.text;
    }

    /// <summary>Passes the child lock that is showing with a 300 px swipe.</summary>
    public static void Unlock()
    {
        Until(() => Shown<AntiKidsScript>() != null);
        AntiKidsScript gate = Shown<AntiKidsScript>();
        Engine.Mouse(true, new Vector3(100, 100, 0));
        Engine.Frames(2);
        gate.OnButtonDown();
        Engine.Mouse(false, new Vector3(400, 100, 0));
        Engine.Frames(2);
        gate.OnButtonUP();
    }

    /// <summary>
    /// Opens the profile panel from the menu as the user does, passing the child lock with a 300 px
    /// swipe, and waits until it has slid in over the home page.
    /// </summary>
    public static LoginSucceedPanelEvent OpenProfile()
    {
        MenuEvent.instance.OnClickPersonaInformation();
        Unlock();
        Until(() => Shown<LoginSucceedPanelEvent>() != null && !Engine.Active(UI_GameobjectRoot.instance.MainHomePage));
        return Shown<LoginSucceedPanelEvent>();
    }

    public static string NewFolder(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "lego-tests", Path.GetRandomFileName(), name);
        Directory.CreateDirectory(dir);
        return dir;
    }

    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public static void Until(Func<bool> done, float seconds = 30)
    {
        Assert.True(Engine.RunUntil(done, seconds), "timed out");
    }

    /// <summary>The live, active component of this type, or null.</summary>
    public static T Shown<T>() where T : Component
    {
        foreach (T c in Engine.FindAll<T>())
            if (Engine.Active(c.gameObject)) return c;
        return null;
    }

    public static bool Logged(string part)
    {
        lock (Log) return Log.Exists(l => l.Contains(part));
    }
}
