/*
 * Sends usage events to Umeng analytics from one scene-persistent object reachable through the
 * static instance. Start sets the app key, begins the Umeng session with the platform name as
 * channel, and polls finished course downloads every second. Each poll drains CourseDownManager's
 * DownOKCourseName queue and reports every entry as event 100 through SetEvent, limited to once
 * per day. SetEvent can throttle an event by storing the last send date in PlayerPrefs under a key
 * built from its arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class UMScript : MonoBehaviour {
    public static UMScript instance;
    private string appkey = string.Empty;
    bool SentCourseBasy = false;

    void Start()
    {
        DontDestroyOnLoad(this);
        instance = this;
        appkey = "YOUR_UMENG_APP_KEY";
        // Zero delay and a one-second repeat, so the first poll runs right away.
        this.InvokeRepeating("GetCourseDownOKDelate", 0f, 1);
        Umeng.Analytics.StartWithAppKeyAndChannelId(appkey, Application.platform.ToString());
    }

    public void SetEvent(int id,bool EnableTimeLimit=false)
    {
        string EventKey = "EVENT" + id;
        if (EnableTimeLimit == false)
        {
            Umeng.Analytics.Event(id + "");
            return;
        }
        // Only month and day are stored, as in "3-15", and a send is skipped only when both match
        // today.
        System.DateTime date = System.DateTime.Today.Date;
        if (PlayerPrefs.HasKey(EventKey))
        {
            string[] subTime = PlayerPrefs.GetString(EventKey).Split('-');
            if (date.Date.Month == int.Parse(subTime[0]))
            {
                if (date.Date.Day == int.Parse(subTime[1]))
                {
                    return;
                }
            }
            PlayerPrefs.SetString(EventKey, date.Date.Month + "-" + date.Day);
            Umeng.Analytics.Event(id + "");
        }
        else
        {
            PlayerPrefs.SetString(EventKey, date.Date.Month + "-" + date.Day);
            Umeng.Analytics.Event(id + "");
        }
    }
    public void SetEvent(int id,string LevelName,string CourseName, bool EnableTimeLimit = false)
    {
        // Throttling is per id, level and course, so for example 100, "L1", "C2" gives key
        // "EVENT100-L1-C2".
        string EventKey = "EVENT" + id+"-"+LevelName+"-"+CourseName;
        Dictionary<string, string> keyAndValue = new Dictionary<string, string>();
        // The event carries one attribute: the level name as key and the course name as value.
        keyAndValue.Add(LevelName, CourseName);
        if (EnableTimeLimit == false)
        {
            Umeng.Analytics.Event(id + "", keyAndValue);
            return;
        }
        System.DateTime date = System.DateTime.Today.Date;
        if (PlayerPrefs.HasKey(EventKey))
        {
            string[] subTime = PlayerPrefs.GetString(EventKey).Split('-');
            if (date.Date.Month == int.Parse(subTime[0]))
            {
                if (date.Date.Day == int.Parse(subTime[1]))
                {
                    return;
                }
            }
            PlayerPrefs.SetString(EventKey, date.Date.Month + "-" + date.Day);
            Umeng.Analytics.Event(id + "",keyAndValue);
        }
        else
        {
            PlayerPrefs.SetString(EventKey, date.Date.Month + "-" + date.Day);
            Umeng.Analytics.Event(id + "", keyAndValue);
        }
    }
    public void StartLevel(int levelID)
    {
        Umeng.GA.StartLevel(levelID + "");
    }
    public void EndLevel(int levelID)
    {
        Umeng.GA.FinishLevel(levelID + "");
    }
    public void FailLevel(int levelID)
    {
        Umeng.GA.FailLevel(levelID + "");
    }
    /// <summary>
    /// 发送账号
    /// </summary>
    /// <param name="id"></param>
    public void SendLoginUser(int id)
    {
        // Sign-in is followed at once by sign-off, so only the account id is recorded.
        Umeng.GA.ProfileSignIn(id + "");
        Umeng.GA.ProfileSignOff();
    }
    void GetCourseDownOKDelate()
    {
        //发送时退出
        if (SentCourseBasy&&CourseDownManager.Instance.DownOKCourseName.Count <= 0)
        {
            return;
        }
        SentCourseBasy = true;
        Dictionary<string, string> allCourse = new Dictionary<string, string>();
        foreach (string itm in CourseDownManager.Instance.DownOKCourseName.Keys)
        {
            allCourse[itm] = CourseDownManager.Instance.DownOKCourseName[itm];
        }
        // Entries are copied and the queue cleared before sending, so the loop below works on a
        // snapshot.
        CourseDownManager.Instance.DownOKCourseName.Clear();
        foreach(string itm in allCourse.Keys)
        {
            // Each queue key is passed as the course name and its value as the level name.
            SetEvent(100, allCourse[itm], itm, true);
        }
        SentCourseBasy = false;
    }
}
