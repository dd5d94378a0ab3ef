using UnityEngine;

public class UmengManager : MonoBehaviour {
    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(transform.gameObject);
        // Reports a resume on start using the key and channel set up elsewhere.
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }
    /// <summary>
    /// Assumes the first pause callback is a pause; each call flips between pause and resume.
    /// </summary>
    private bool isPause = true;
    private void OnApplicationPause()
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }
        isPause = !isPause;
    }
    private void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
