using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using LegoStandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Playing one downloaded course in the 3Dlegao scene (J16-J19), from the login on.
[Collection("App")]
public class CourseTests
{
    // J16: the course's knowledge rows before the first step are shown in order (the whole model
    // flying in to its places in a container away from the origin and spinning while a voice plays,
    // a background picture fading in and a dialogue with a voice, the part grid with the mascot, a
    // video that Skip ends), then the model view starts at step 0.
    [Fact]
    public void KnowledgeSequenceRunsInOrder()
    {
        Play(1, 101, 1011, inScene: () => ShowModel.instance.ModeContainer.transform.position = new Vector3(0, -20, 0));
        ShowknowledgeManager k = ShowknowledgeManager.instance;
        Assert.NotNull(ShowModel.instance.ModeContainer.GetComponent<Rotation>());
        Assert.Equal(3, Parts().Length);
        Engine.RunSeconds(1);
        Assert.Equal(new[] { new Vector3(-0.25f, 2.4f, 1.5f), new Vector3(0, 0, 0), new Vector3(2.5f, 1.2f, 0) }, Parts().Select(p => p.transform.localPosition).OrderBy(v => v.x));
        App.Until(() => AudioManager.Instance.Asourse4.clip != null && AudioManager.Instance.Asourse4.clip.name == "look");
        Engine.RunSeconds(1);
        Assert.NotNull(ShowModel.instance.ModeContainer.GetComponent<Rotation>());
        Assert.False(Same(Quaternion.Euler(0, 0, 0), ShowModel.instance.ModeContainer.transform.localRotation));

        k.GetTouch();
        App.Until(() => k.GetScreenTouchObj.activeSelf);
        Assert.Equal("farm", k.ScreenBG.sprite.name);
        Assert.Equal(1f, k.ScreenBG.color.a);
        Assert.True(k.DialogTextObj.activeSelf);
        Assert.Equal("Let-us-build-a-duck", k.DialogText.text);
        App.Until(() => AudioManager.Instance.Asourse4.clip != null && AudioManager.Instance.Asourse4.clip.name == "quack");
        Assert.Null(ShowModel.instance.ModeContainer.GetComponent<Rotation>());

        k.GetTouch();
        App.Until(() => k.ShowModelGranulePanle.activeSelf);
        Assert.True(k.MascotObj.activeSelf);
        Assert.Equal(new[] { "1", "2" }, Engine.FindAll<ModuleIcoScript>().Where(i => Engine.Active(i.gameObject)).Select(i => i.ModelCount.text).OrderBy(t => t));

        k.OnClickNext();
        App.Until(() => k.PlayMoviePanle.activeSelf);
        Assert.True(App.Logged("MediaPlayerCtrl: load " + Singleton<DownloadDef>.Instance.GetLocalVideoPath("duck.mp4")));

        k.OnClickSkip();
        App.Until(() => k.Show3DUI.activeSelf);
        Assert.False(k.PlayMoviePanle.activeSelf);
        Assert.Equal("0/3", Controller.Instance.Progresstext.text);
        Assert.Empty(Parts());

        // Shared bundles asked for again while they still load: the new caller is called back once
        // they are loaded, not at once.
        PublickAsset first = new PublickAsset(), again = new PublickAsset();
        first.data.Add(Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(1011, "duckshared"));
        first.LoadAllCallBack = delegate { };
        int called = 0;
        again.LoadAllCallBack = delegate { called++; };
        downloadManager.instance.LoadPublickAsset(-1011, first);
        downloadManager.instance.LoadPublickAsset(-1011, again);
        Assert.Equal(0, called);
        App.Until(() => called == 1);
        Assert.Empty(first.data);
    }

    // J17: on level 2 the mascot greets, then a picture question reads its title and answers (one
    // without a voice); a wrong answer plays the wrong sound and stays, the right one plays its voice
    // and moves on. The model is then built to its end and earns one star.
    [Fact]
    public void PreschoolQuestionTakesTheRightAnswer()
    {
        Account a = Play(2, 201, 2011);
        ShowknowledgeManager k = ShowknowledgeManager.instance;
        App.Until(() => k.MaskBG.activeSelf);
        Assert.True(k.PRoleAnim.gameObject.activeSelf);
        k.OnClickNext();
        App.Until(() => k.PreschoolScript.gameObject.activeSelf);
        Assert.Equal("Which-brick-is-red", k.PreschoolScript.ShowTitleText.text);
        PreschoolCourseQuestionitem[] answers = Engine.FindAll<PreschoolCourseQuestionitem>().Where(i => Engine.Active(i.gameObject)).OrderBy(i => i.ShowText.text).ToArray();
        Assert.Equal(new[] { "Blue-brick", "Red-brick" }, answers.Select(i => i.ShowText.text));
        App.Until(() => AudioManager.Instance.Asourse4.clip != null && AudioManager.Instance.Asourse4.clip.name == "q_red");
        Engine.RunSeconds(1);

        answers[0].Onclick();
        Assert.Equal("answer_wrong", AudioManager.Instance.Asourse4.clip.name);
        Engine.RunSeconds(1);
        Assert.True(k.PreschoolScript.gameObject.activeSelf);
        Assert.False(k.Show3DUI.activeSelf);

        answers[1].Onclick();
        App.Until(() => k.Show3DUI.activeSelf);
        Assert.Equal("q_red", AudioManager.Instance.Asourse4.clip.name);
        Assert.False(k.PreschoolScript.gameObject.activeSelf);
        Assert.Equal("0/2", Controller.Instance.Progresstext.text);
        Assert.Empty(Parts());

        Controller.Instance.OnClickGoNext();
        App.Until(() => Parts().Length == 1);
        Controller.Instance.OnClickGoNext();
        App.Until(() => Parts().Length == 2);
        Engine.RunSeconds(1);
        Assert.Equal("2/2", Controller.Instance.Progresstext.text);
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 1.2f, 0) }, Parts().Select(p => p.transform.localPosition).OrderBy(v => v.y));
        Controller.Instance.OnClickGoNext();
        App.Until(() => CourseEnd.instance.ContentObj.activeSelf);
        Engine.RunSeconds(2);
        Assert.Equal(1, a.Stars);
    }

    // J18: Next and Back move one step (a step's knowledge row first: a picture question answered
    // right; a device locale with a decimal comma), autoplay runs to the last step, the slider and
    // Repeat rebuild a step; by the last step every part stands at the position and rotation its
    // table row gives. Back while the full view slides out, tapped again as it slides back, brings
    // each control home.
    [Fact]
    public void BuildingTheModelStepByStep()
    {
        Play(1, 101, 1011);
        ToTheModel();
        Controller c = Controller.Instance;
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            c.OnClickGoNext();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal("1/3", c.Progresstext.text);
        Assert.Equal("duck", c.ModelName.text);
        App.Until(() => Parts().Length == 1);
        Engine.RunSeconds(1);
        Assert.Equal(new Vector3(0, 0, 0), Parts()[0].transform.localPosition);

        c.OnClickGoNext();
        ShowknowledgeManager k = ShowknowledgeManager.instance;
        App.Until(() => App.Shown<KnowledgePrefab>() != null);
        Assert.Equal("1/3", c.Progresstext.text);
        KnowledgePrefab question = App.Shown<KnowledgePrefab>();
        Toggle answer = question.GetComponent<Toggle>();
        answer.isOn = true;
        question.OnClickFalse(answer);
        Assert.Contains(k.DialogText.text, new[] { 531, 532, 533, 534, 535 }.Select(App.Text));
        question.OnClickTrue(answer);
        Assert.Equal("Yes-a-duck-has-two-legs", k.DialogText.text);
        Assert.True(k.GetScreenTouchObj.activeSelf);
        k.GetTouch();
        App.Until(() => k.Show3DUI.activeSelf);
        c.OnClickGoNext();
        Assert.Equal("2/3", c.Progresstext.text);
        App.Until(() => Parts().Length == 2);

        c.OnClickGoBack();
        Assert.Equal("1/3", c.Progresstext.text);
        App.Until(() => Parts().Length == 1);

        c.OnclickPlay();
        App.Until(() => c.Sliderprogress.value == 3);
        Assert.Equal("3/3", c.Progresstext.text);
        Engine.RunSeconds(2);
        c.OnClickRepetition();
        Engine.RunSeconds(2);
        Assert.Equal(3, Parts().Length);
        c.Sliderprogress.value = 1;
        Assert.Equal("1/3", c.Progresstext.text);
        Assert.Single(Parts());
        Engine.RunSeconds(1);
        c.Sliderprogress.value = 3;
        Assert.Equal("3/3", c.Progresstext.text);
        GameObject[] parts = Parts().OrderBy(p => p.transform.localPosition.x).ToArray();
        Assert.Equal(new[] { new Vector3(-0.25f, 2.4f, 1.5f), new Vector3(0, 0, 0), new Vector3(2.5f, 1.2f, 0) }, parts.Select(p => p.transform.localPosition));
        Assert.True(Same(Quaternion.Euler(0, 90, 0), parts[0].transform.localRotation));
        Assert.True(Same(Quaternion.Euler(0, 0, 0), parts[1].transform.localRotation));
        Assert.True(Same(Quaternion.Euler(0, 0, 0), parts[2].transform.localRotation));

        ControllerClickEvent v = ControllerClickEvent.Instance;
        Transform[] controls = { v.Tran_ShowMoreModle, v.Tran_ShowAllModule, v.Tran_AllView, v.Tran_PlayButton, v.Tran_Scroll, v.LastStep, v.NextStep, v.AllViewGoBack };
        Vector3[] home = controls.Select(t => t.localPosition).ToArray();
        v.OnClickLookAllView();
        Engine.RunSeconds(0.1f);
        v.OnClickAllViewGoBack();
        Engine.RunSeconds(0.1f);
        v.OnClickAllViewGoBack();
        Engine.RunSeconds(1);
        Assert.Equal(home, controls.Select(t => t.localPosition));
    }

    // J18 on a course whose catalogue lists the model of only some parts (the pig: a body of two
    // listed bricks around a gap row (negative colour), a head joined to it, then a tail, head and
    // tail of an unlisted brick): the course starts, Next, Back and the slider move through the
    // steps showing the parts that have a model, the top bar opens past the join step to the part
    // after it, and Back between the join's two halves undoes the first.
    [Fact]
    public void StepsWithPartsWithoutModels()
    {
        Play(1, 101, 1013);
        App.Until(() => ShowknowledgeManager.instance.Show3DUI.activeSelf);
        Controller c = Controller.Instance;
        c.Sliderprogress.value = 1;
        c.OnClickGoNext();
        Assert.Equal("2/6", c.Progresstext.text);
        Assert.Single(Parts());
        c.OnClickGoNext();
        Assert.Equal(2, Parts().Length);
        c.OnClickGoNext();
        c.OnClickGoNext();
        Assert.Equal("4/6", c.Progresstext.text);
        TopModelImgMove.instance.OnClockSwitck();
        Assert.True(TopModelImgMove.instance.ISOpen);
        Engine.RunSeconds(1);
        c.OnClickGoBack();
        Assert.Equal("3/6", c.Progresstext.text);
        Engine.RunSeconds(1);
        Assert.Equal(2, Parts().Length);
        c.Sliderprogress.value = 4;
        Assert.Equal("4/6", c.Progresstext.text);
        Assert.Empty(Parts());
        c.OnClickGoNext();                                  // the join's first half, then Back
        Engine.RunSeconds(1);
        c.OnClickGoBack();
        Engine.RunSeconds(1);
        Assert.Equal("3/6", c.Progresstext.text);
        Assert.False(App.Logged("Exception"));
    }

    // J19: Next on the last step ends the course: the first finish records it on the server and
    // adds a star; playing it again ends without a second star; leaving goes back to the carriage.
    [Fact]
    public void FinishingACourseAddsOneStar()
    {
        Account a = Play(1, 101, 1011);
        int stars = Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount;
        Finish();
        Assert.Equal(1, a.Stars);
        Assert.Contains(1011, a.CourseRecord);
        Assert.Equal(stars + 1, Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount);

        CourseEnd.instance.OnClickOniceAgain();
        App.Until(() => CourseEnd.instance != null && !CourseEnd.instance.ContentObj.activeSelf && CourseManager.instance.ShowKnow);
        Finish();
        Assert.Equal(1, a.Stars);
        Assert.Equal(stars + 1, Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount);

        CourseEnd.instance.OnClickOutCourse();
        App.Until(() => Engine.LoadedScene == "Homepage" && TrainCarrige.instance.ShowObj.activeSelf);
        App.Until(() => Engine.FindAll<ChooseCourseButton>().Any(t => t.CourseID == 1011 && t.Course_State == CourseICOstate.Eunm_Play));
    }

    // J16: with a part's model and icon missing on the device the course still starts, the model is
    // asked for once, and the part grid leaves that part out.
    [Fact]
    public void MissingPartFilesStillStartTheCourse()
    {
        string model = null;
        Play(1, 101, 1011, () =>
        {
            model = Singleton<DownloadDef>.Instance.GetDownLocalModelPath("brick_2x2");
            File.Delete(model);
            File.Delete(Singleton<DownloadDef>.Instance.GetLocalModelICOPath("brick_2x2_4"));
        });
        Engine.RunSeconds(1);
        lock (App.Log) Assert.Single(App.Log, l => l.Contains("DownErr") && l.Contains(model));
        ShowknowledgeManager k = ShowknowledgeManager.instance;
        k.GetTouch();
        App.Until(() => k.GetScreenTouchObj.activeSelf);
        k.GetTouch();
        App.Until(() => k.ShowModelGranulePanle.activeSelf);
        Assert.Equal(new[] { "2" }, Engine.FindAll<ModuleIcoScript>().Where(i => Engine.Active(i.gameObject) && Under(i.transform, k.ModelGranuleObjContent)).Select(i => i.ModelCount.text));
    }

    // Through the knowledge rows, autoplay to the last step, then Next: the course-end panel.
    static void Finish()
    {
        ToTheModel();
        Controller.Instance.OnclickPlay();
        App.Until(() => Controller.Instance.Sliderprogress.value == 3);
        Controller.Instance.OnClickGoNext();
        App.Until(() => CourseEnd.instance.ContentObj.activeSelf);
        Engine.RunSeconds(2);
    }

    // From the first knowledge row to the model view, as the user taps through them.
    static void ToTheModel()
    {
        ShowknowledgeManager k = ShowknowledgeManager.instance;
        k.GetTouch();
        App.Until(() => k.GetScreenTouchObj.activeSelf);
        k.GetTouch();
        App.Until(() => k.ShowModelGranulePanle.activeSelf);
        k.OnClickNext();
        k.OnClickSkip();
        App.Until(() => k.Show3DUI.activeSelf);
    }

    static bool Same(Quaternion a, Quaternion b)
    {
        return Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.9999f;
    }


    // The part models shown in the model container.
    static GameObject[] Parts()
    {
        return Engine.FindAll<MeshFilter>().Select(m => m.gameObject).Where(g => Engine.Active(g) && Under(g.transform, ShowModel.instance.ModeContainer.transform)).ToArray();
    }

    static bool Under(Transform t, Transform root)
    {
        for (; t != null; t = t.parent) if (t == root) return true;
        return false;
    }

    // Step table: part rows (colour, position negated and cut to 2 decimals, exponent cells as 0,
    // rotation matrix, model name, insert direction), negative colours as steps without a part
    // (left out when a module's parts are counted or centred), learn rows before the first step and
    // after a step, the camera and scene rows; with no module end mark every step is module 1, also
    // when the table is loaded again.
    [Fact]
    public void StepTablePartLearnCameraAndSceneRows()
    {
        string table = "scene Farm\nlearn 7\na (1,2,3) (10,20,30) 99\n"
            + "1 2 1.239 -2 3e-05 1 0 0 0 1 0 0 0 1 brick_2x4.prefab x\n"
            + "learn 0 8\n"
            + "1 -1 0 0 0 1 0 0 0 1 0 0 0 1 gap.prefab -y\n"
            + "1 3 0 0 0 0 0 1 0 1 0 -1 0 0 plate_1x4.fbx -1\n"
            + "1 3 1.5E-06 0 0 1 0 0 0 1 0 0 0 1 plate_1x4.fbx sideways\n";
        LoadStepBaseDataManager t = LoadTable(table);
        Assert.Equal(4, t.AllStepCount);
        Assert.Equal(new[] { 1, 3, 4 }, t.GetAllStepBaseData().Keys.OrderBy(i => i));
        StepBaseData first = t.GetStepData(1), third = t.GetStepData(3);
        Assert.Equal(2, first.ColorID);
        Assert.Equal(new Vector3(-1.23f, 2f, 0f), first.EndPos);
        Assert.Equal("brick_2x4", first.ModelName);
        Assert.Equal(Vector3.right, first.Direction);
        Assert.Equal(new Vector3(0, 90, 0), third.EndRotate);
        Assert.Equal("plate_1x4", third.ModelName);
        Assert.Equal(Vector3.down, third.Direction);
        Assert.Equal(Vector3.up, t.GetStepData(4).Direction);
        Assert.Equal(new[] { 7 }, t.GetFirstKnowLedgeList());
        Assert.Equal(new[] { 8 }, t.GetStepDataByID(1).KnowLedge);
        Assert.Empty(t.GetStepDataByID(2).KnowLedge);
        Assert.Equal(new Vector3(1, 2, 3), t.CameraDiffuseData.CameraPos);
        Assert.Equal(new Vector3(10, 20, 30), t.CameraDiffuseData.CameraRot);
        Assert.Equal(99f, t.CameraDiffuseData.CameraMaxDis);
        Assert.Equal("Farm", t.ScenceName);
        Assert.Equal(new[] { 1, 2, 3, 4 }, t.GetModuleData(1).Data.Select(d => d.StepID));
        Assert.Equal(new[] { 1 }, t.GetLearnStepList());
        Assert.Equal(new[] { "brick_2x4 1", "plate_1x4 2" }, t.GetModelClassify(1).Select(c => c.ModelName + " " + c.ModelCount));
        float minY;
        Assert.Equal(new Vector3(-0.615f, 1, 0), t.GetModelCenterpos(new List<int> { 1 }, out minY));
        Assert.Equal(new[] { 1, 2, 3, 4 }, LoadTable(table).GetModuleData(1).Data.Select(d => d.StepID));
    }

    // Step table: module marks name and close modules (the end mark's position and scale go to the
    // module's last step); a join mark makes a step of its own that moves the first module by its
    // offset onto the second, with its own pos, rot and scale groups, and learn rows before it go to
    // the step before it; modules stay apart before the join and form one group from it on.
    [Fact]
    public void StepTableModulesAndJoins()
    {
        LoadStepBaseDataManager t = LoadTable(
            "0 mod_start-body\n"
            + "1 1 0 0 0 1 0 0 0 1 0 0 0 1 brick_2x4.prefab y\n"
            + "1 1 0 -2 0 1 0 0 0 1 0 0 0 1 brick_2x4.prefab y\n"
            + "0 mod_end<(pos=2)(scale=1.5)\n"
            + "0 mod_start-head\n"
            + "1 4 0 0 0 1 0 0 0 1 0 0 0 1 brick_2x2.prefab y\n"
            + "0 mod_end<(pos=3)\n"
            + "learn 9\n"
            + "0 mod<1(10/0/-5)(pos=1)(rot:y=30)(scale=2)<2\n");
        Assert.Equal(4, t.AllStepCount);
        Assert.Equal("body", t.GetModuleData(1).ModuleName);
        Assert.Equal(new[] { 1, 2 }, t.GetModuleData(1).Data.Select(d => d.StepID));
        Assert.Equal("head", t.GetModuleData(2).ModuleName);
        Assert.Equal(new[] { 3 }, t.GetModuleData(2).Data.Select(d => d.StepID));
        Assert.Equal(2f, t.GetStepDataByID(2).ModPosY);
        Assert.Equal(1.5f, t.GetStepDataByID(2).ModScale);
        Assert.Equal(3f, t.GetStepDataByID(3).ModPosY);
        Assert.Equal(0f, t.GetStepDataByID(3).ModScale);
        StepData join = t.GetStepDataByID(4);
        Assert.Equal(CombineTypeEunm.Combine_Module, join.CombineType);
        Assert.Equal(new[] { 1, 2 }, join.Data);
        Assert.Equal(new Vector3(10, 0, -5), join.ModMovePos);
        Assert.Equal(1f, join.ModPosY);
        Assert.Equal(2f, join.ModScale);
        Assert.Equal(new Vector3(0, 30, 0), join.ModRot);
        Assert.Equal(new[] { 9 }, t.GetStepDataByID(3).KnowLedge);
        Assert.Equal(new[] { 3 }, t.GetLearnStepList());
        Dictionary<int, StepData> joined;
        Assert.Equal(new[] { "1", "2" }, t.GetScaleModelconfig(3, out joined).Select(g => string.Join(",", g)));
        Assert.Equal(new[] { "1,2" }, t.GetScaleModelconfig(4, out joined).Select(g => string.Join(",", g)));
        Assert.Equal(new[] { 2, 1 }, t.GetModelDepend(1, 5));
        Assert.Equal(new[] { "brick_2x2 1", "brick_2x4 2" }, t.GetAllModelClassify().Select(c => c.ModelName + " " + c.ModelCount));
        float minY;
        Assert.Equal(new Vector3(0, 1, 0), t.GetModelCenterPos(null, out minY));
        Assert.Equal(0f, minY);
    }

    // The step table as a course bundle gives it: the bundle's main text, 16 space-separated columns,
// read under a comma-decimal culture.
    static LoadStepBaseDataManager LoadTable(string text)
    {
        string file = Path.Combine(App.NewFolder("table"), "DetailStep.assetbundle");
        using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
        using (StreamWriter w = new StreamWriter(zip.CreateEntry("DetailStep.txt").Open())) w.Write(text);
        WWW www = new WWW("file://" + file);
        Assert.True(Engine.RunUntil(() => www.isDone, 5));
        LoadStepBaseDataManager t = Singleton<LoadStepBaseDataManager>.Instance;
        // Read on a comma-decimal device: the table's dot decimals still read as written.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { t.Load(string.Empty, TextType.AssetBoundText, 16, www.assetBundle.mainAsset as TextAsset); }
        finally { CultureInfo.CurrentCulture = culture; }
        return t;
    }

    /// <summary>
    /// Logs in with a new account of the level, downloads the course, runs beforePlay and taps Play;
    /// inScene sets up the course scene before the course loads.
    /// </summary>
    static Account Play(int level, int theme, int course, Action beforePlay = null, Action inScene = null)
    {
        Account a = DownloadTests.NewAccount(level);
        ChooseCourseButton tile = DownloadTests.Download(a, theme, course);
        if (beforePlay != null) beforePlay();
        tile.Onclick();
        App.Until(() => Engine.LoadedScene == "3Dlegao");
        if (inScene != null) inScene();
        App.Until(() => CourseManager.instance != null && CourseManager.instance.ShowKnow);
        return a;
    }
}
