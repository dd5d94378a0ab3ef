// The start: plays Unity's part for the app (paths, the four scenes with their root objects, the
// frame loop). Tests start the app the same way through Scenes.
using System;
using System.IO;
using UnityEngine;
using UnityStandIn;

public static class Scenes
{
    /// <summary>
    /// Sets the paths and the server setting and registers the four scenes; call before loading Login.
    /// </summary>
    public static void Init(string dataFolder, string server)
    {
        Engine.SetPaths(dataFolder, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), AppContext.BaseDirectory);
        Singleton<NetBaseDataManager>.Instance.SeverIP = server;
        Engine.RegisterScene("Login", Login);
        Engine.RegisterScene("EnptyScence", () => Engine.Build("EmptyScence", "EmptyScence"));
        Engine.RegisterScene("Homepage", Homepage);
        Engine.RegisterScene("3Dlegao", Course);
    }

    // Objects every scene shares: the UI root with its net mask, the prompt dialog.
    static void Common()
    {
        Engine.Build("UI Root", "UI_GameobjectRoot ExitTagObj2=off NetMask=off CurtainAnim=null LoginSucceedPanel=null");
        Engine.Build("GMPrompts", "GMPrompts MainObj=off");
    }

    static void Login()
    {
        Common();
        Engine.Build("ProjectTool", "ProjectTool");
        Engine.Build("UMScript", "UMScript");
        Engine.Build("UmengManager", "UmengManager");
        Engine.Build("Login", "Login");
    }

    static void Homepage()
    {
        Common();
        Engine.Build("ProjectTool", "ProjectTool");
        Engine.Build("Menu", "MenuEvent ClickButton=4");
        // The menu object is the UI root's Menus (MenuEvent hides itself, the panels show Menus again).
        UI_GameobjectRoot.instance.Menus = MenuEvent.instance.gameObject;
        Engine.Build("TrainCarrige", "TrainCarrige ShowObj=off");
        // SpblackBoard is only a cache: empty, the carriage takes the blackboard from the theme bundle.
        Engine.Build("Homepage", "Homepage MaskImg=off SpblackBoard=null");
        Engine.Build("CourseUIRotation", "CourseUIRotation");
        Engine.Build("HomapegeAudioManager", "HomapegeAudioManager");
        Engine.Build("AppMainStart", "AppMainStart");
    }

    static void Course()
    {
        Common();
        // Back in a course is Appstart's (CourseEnd.OnClickOutCourse), not the UI root's AppExitManager.GoBack.
        UI_GameobjectRoot.instance.ExitTagObj1.SetActive(false);
        Engine.Build("3D", "UIRoot_3d\nShowModel");
        // The orbiting camera is Camera.main (modules parked in front of it are its children).
        Engine.Build("Main Camera", "Camera\nJM_Camera");
        GameObject controller = Engine.Build("Controller", "Controller ProgressSprit=5 ShowPlaySpeed=0.05 ArriveTime=1 SliderWidth=800 Sliderprogress.onValueChanged=SliderValueChange\nControllerClickEvent MoveTime=0.3 movepos=300\nTopModelImgMove\nProgressAnimController");
        // The top bar's six icon slots, each showing its part picture in its first child.
        TopModelImgMove top = controller.GetComponent<TopModelImgMove>();
        for (int i = 0; i < 6; i++)
        {
            GameObject icon = Engine.Build("Icon" + i, "Image");
            Engine.Build("Picture", "Image").transform.SetParent(icon.transform);
            icon.transform.SetParent(top.transform);
            top.MoveObj.Add(icon);
        }
        Engine.Build("CourseManager", "CourseManager");
        // The knowledge panels start hidden; each knowledge item shows its own.
        GameObject knowledge = Engine.Build("Knowledge", "ShowknowledgeManager MaskBG=off PmoviePanle=off Show3DUI=off PublickPanle=off PlayMoviePanle=off"
            + " ShowModelGranulePanle=off MascotObj=off ScreenBG=off DialogTextObj=off GetScreenTouchObj=off PRoleAnim=off PreschoolScript=off PPassButton=off"
            + " ModelGranuleLine=4 Ico_Width=120 Ico_Height=120 Ico_XSpance=20 Ico_YSpance=20 m_FinallySpeed=30");
        // The full view's spin speeds up over one second to 30 degrees a second.
        knowledge.GetComponent<ShowknowledgeManager>().m_TimeSpeedCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 30f));
        Engine.Build("CourseEnd", "CourseEnd ContentObj=off");
        Engine.Build("AudioManager", "AudioManager");
        Engine.Build("Panels", "AllModelMessage\nSelectModelpanle");
        Engine.Build("Appstart", "Appstart");
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        string server = "127.0.0.1", data = Path.Combine(Environment.CurrentDirectory, "data");
        float seconds = float.MaxValue;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--server") server = args[i + 1];
            else if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
            else if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
        }
        Scenes.Init(data, server);
        Engine.LoadScene("Login");
        Engine.RunUntil(() => Engine.QuitRequested, seconds);
        return 0;
    }
}
