/*
 * Runs the end-of-course panel. The first time a course is completed, it posts the completion to
 * the server; on success it counts a star and grows it with a curve animation, and otherwise it
 * shows the panel with the star already visible. It registers back-handlers with AppExitManager:
 * key 2 leaves the course and key 3 closes the panel. Restarting and leaving use async scene loads
 * guarded by SceneLoading. While the panel is open, the camera is locked and the controller
 * buttons are hidden through ControllerClickEvent.
 */
using UnityEngine;

public class CourseEnd : MonoBehaviour
{
    /// <summary>
    /// SceneLoading latches once a scene load starts, so repeated taps cannot queue a second load.
    /// </summary>
    private bool SceneLoading;
    public GameObject ContentObj;
    public Transform UIContent;
    public GameObject Star;

    public AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float AnimTime=1f;
    private bool ShowAinm;
    private float CurveTime;
    public GameObject ShopButton;
    public static CourseEnd instance = null;


    void Start()
    {
        instance = this;
        SceneLoading = false;
        Singleton<AppExitManager>.Instance.Add(2, OnClickOutCourse);
        // Organization-type users get no shop button.
        if (Singleton<JM_Player>.Instance.playerInfoData.SetVipType == (int)UserType.Organization)
        {
            ShopButton.SetActive(false);
        }
        else
        {
            ShopButton.SetActive(true);
        }
    }

    public void ShowPanle()
    {
        ShowAinm = false;
        // Only a course missing from UserCourseRecord is reported to the server. An already
        // recorded course shows the panel straight away without the star animation.
        if (Singleton<JM_Player>.Instance.UserCourseRecord.IndexOf(Singleton<JM_Player>.Instance.NowCourseID)<0)
        {
            NetForm form = new NetForm();
            form.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + "");
            form.AddData("courseID", Singleton<JM_Player>.Instance.NowCourseID + "");
            NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserCourseRecordAdd, form.data,
          Singleton<NetBaseDataManager>.Instance.GetUserCourseRecordAdd(), NetBack);
        }
        else
        {
            ShowEndPanle(false);
        }
    }

    void NetBack(string message)
    {
        var messagedic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);

        if (messagedic.ContainsKey("resultCode"))
        {
            int errorcode = 0;
            int.TryParse(messagedic["resultCode"], out errorcode);
            if (errorcode == (int)NetCode.Success)
            {
                Singleton<JM_Player>.Instance.UserCourseRecord.Add(Singleton<JM_Player>.Instance.NowCourseID);
                Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount++;
                ShowEndPanle(true);
                return;
            }
        }

        // Any other result still records the course locally so it is not posted again, but awards
        // no star and skips the animation. This includes a missing resultCode and one that fails
        // to parse and leaves 0.
        Singleton<JM_Player>.Instance.UserCourseRecord.Add(Singleton<JM_Player>.Instance.NowCourseID);
        ShowEndPanle(false);
    }

    private void ShowEndPanle(bool ShowAnim=false)
    {
        // Handler 3 lets the exit manager close this panel, and ClosePanle removes it again.
        Singleton<AppExitManager>.Instance.Add(3, ClosePanle);

        ContentObj.SetActive(true);
        JM_Camera.instance.SetCameraCanMove(false);
        ControllerClickEvent.Instance.HideAllButton(false);

        if (ShowAnim)
        {
            // Update runs the star scale animation while ShowAinm is true.
            CurveTime = 0;
            ShowAinm = true;
        }
        else
        {
            Star.SetActive(true);
        }
    }

    public void OnClickOniceAgain()
    {
        if (SceneLoading) return;
        SceneLoading = true;
        Application.LoadLevelAsync("3Dlegao");
    }

    public void OnClickOutCourse()
    {
        if (SceneLoading) return;

        // For analytics, leaving with the panel open counts as ending the level, and leaving
        // without it counts as failing the level.
        if (ContentObj.activeSelf)
        {
            UMScript.instance.SetEvent(4, Singleton<ProjectDef>.Instance.LevelName[Singleton<JM_Player>.Instance.NowLevelID],
                Singleton<CourseDataManager>.Instance.GetCourseBaseDara(Singleton<JM_Player>.Instance.NowCourseID).Name, false);
            
            UMScript.instance.EndLevel(Singleton<JM_Player>.Instance.NowCourseID);
        }
        else
        {
            UMScript.instance.FailLevel(Singleton<JM_Player>.Instance.NowCourseID);
        }

        SceneLoading = true;
        Singleton<AppExitManager>.Instance.Remove(2);
        Controller.Instance.SetModelISPlaying(false);
        Singleton<JM_Player>.Instance.CourseOut = true;
        Application.LoadLevelAsync("Homepage");
    }

    public void ClosePanle()
    {
        Singleton<AppExitManager>.Instance.Remove(3);
        ContentObj.SetActive(false);
        JM_Camera.instance.SetCameraCanMove(true);
        ControllerClickEvent.Instance.HideAllButton(true);
    }

    public void OnClockShare()
    {
        // App exit is disabled while sharing. The share panel is moved under UIContent with its
        // position and scale reset, then registered under the Share module id with its own Close.
        Singleton<AppExitManager>.Instance.CanExit = false;
        var SharePanle = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("sharepanle");
        SharePanle.transform.SetParent(UIContent);
        SharePanle.transform.localPosition = Vector3.zero;
        SharePanle.transform.localScale = Vector3.one;
        SharePanle.SetActive(true);
        var thissharepanle = SharePanle.GetComponent<SharePanle>();
        thissharepanle.SetExitID((int)ModuleID.Share, thissharepanle.Close);
    }



    public void OnClick_pay()
    {
        // Marks a pay intent, then leaves exactly as the exit button does.
        Singleton<JM_Player>.Instance.ClickPayTheme = true;
        OnClickOutCourse();
    }

    void Update()
    {
        if (!ShowAinm)
            return;
        // CurveTime / AnimTime runs from 0 to just over 1, and the star's x and y scale follow the
        // curve while z stays 1. Once CurveTime passes AnimTime the animation stops, leaving the
        // last evaluated scale.
        CurveTime += Time.deltaTime;
        Star.transform.localScale = new Vector3(curve.Evaluate(CurveTime / AnimTime), curve.Evaluate(CurveTime / AnimTime), 1);
        if (CurveTime > AnimTime)
        {
            ShowAinm = false;
            CurveTime = 0;
        }
    }

}
