using UnityEngine;

public class UmengManager : MonoBehaviour {
    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(transform.gameObject);
        // Reports a resume on start using the key and channel set up elsewhere.
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }
    /// <summary>
    /// Unity passes true when the app pauses and false when it resumes (also once at start).
    /// </summary>
    private bool isPause = true;
    private void OnApplicationPause(bool pauseStatus)
    {
        isPause = pauseStatus;
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }
    }
    private void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
