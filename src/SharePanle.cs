/*
 * Camera snapshot and share panel. It shows the live camera feed on a material and lets the user
 * freeze a frame; choosing share slides the snapshot panel away, saves a JPEG of the screen and
 * slides the share panel in. Sharing passes the saved file path and a share type to the Android
 * activity. The camera texture is created after the user grants webcam permission; it is paused,
 * resumed and stopped as the panel changes state, and freed when the live feed is cancelled.
 * OnEnable also picks which pair of panels shows, based on the player's VIP type.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class SharePanle : MonoBehaviour 
{
    public Material CamMater;
    public GameObject PicPanle;
    public GameObject organizationPanle;
    public GameObject organizationPanle1;
    public GameObject BlockstudioPanle;
    public GameObject BlockstudioPanle1;
    public RectTransform BeatPanle;//抓拍面板
    public RectTransform sharepanle;//分享
    public Vector3 StartPos;
    public Vector3 EndPos;

    public GameObject BeatbuttonObj;
    public GameObject ShareButtonObj;

    bool SaveNowPic;

    //CamTexture
    WebCamTexture Camtex;
    /// <summary>
    /// True while a frozen frame is shown; it decides what the cancel button does.
    /// </summary>
    bool GetTextureFlag;

    int ExitID;

    /// <summary>
    /// Lets Update's rotation run only while the feed is playing.
    /// </summary>
    bool CanPlaying;
	// Use this for initialization
	void Start () 
    {
        downloadManager.instance.CreatFile(Singleton<DownloadDef>.Instance.GetShareSaveImgPath());
        BeatPanle.anchoredPosition3D = StartPos;
        sharepanle.anchoredPosition3D = EndPos;
	}
    void Update()
    {
        if(!CanPlaying) return;
        // Only the two landscape sides are handled; in any other orientation the panel keeps its
        // last rotation.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
        {
            PicPanle.transform.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
        }
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            PicPanle.transform.rotation = Quaternion.Euler(new Vector3(90, -180, 0));
        }
    }

    /// <summary>
    /// Registers the handler under _ID and keeps the id, so closing removes the same entry.
    /// </summary>
    public void SetExitID(int _ID, AppExitManager.Exit _closeeve)
    {
        ExitID = _ID;
        Singleton<AppExitManager>.Instance.Add(_ID, _closeeve);
    }

    void OnEnable()
    {
        // VIP type 1 shows the organization panels and hides the studio panels; every other value
        // does the reverse.
        if (Singleton<JM_Player>.Instance.playerInfoData.SetVipType == 1)
        {
            BlockstudioPanle.SetActive(false);
            BlockstudioPanle1.SetActive(false);
            organizationPanle.SetActive(true);
            organizationPanle1.SetActive(true);
        }
        else
        {
            BlockstudioPanle.SetActive(true);
            BlockstudioPanle1.SetActive(true);
            organizationPanle.SetActive(false);
            organizationPanle1.SetActive(false);
        }
        // A camera texture kept from earlier resumes; otherwise InitCam asks for permission and
        // creates one.
        if (Camtex != null)
        {
            Camtex.Play();
            CanPlaying = true;
        }
        else
        {
            StartCoroutine(InitCam());
        }
        BeatPanle.anchoredPosition3D = StartPos;
        sharepanle.anchoredPosition3D = EndPos;
        ShareButtonObj.SetActive(false);
        BeatbuttonObj.SetActive(true);
        GetTextureFlag = false;
        Singleton<AppExitManager>.Instance.CanExit = true;
    }
    void OnDisable()
    {
        if (Camtex != null)
        {
            Camtex.Stop();
        }
        CanPlaying = false;
        System.GC.Collect();
    }

    IEnumerator InitCam()
    {
        // If permission is denied or no camera exists, Camtex stays null and GetNowTexture does
        // nothing.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            WebCamDevice[] devices = WebCamTexture.devices;
            if (devices.Length > 0)
            {
                string deviceName = devices[0].name;
                // Asks the first listed device for screen-size frames at 15 fps; WebCamTexture may
                // deliver a different size.
                Camtex = new WebCamTexture(deviceName, Screen.width, Screen.height, 15);
                CamMater.SetTexture("_MainTex", Camtex);
                Camtex.Play();
                CanPlaying = true;
            }
        }


    }
    //Button Tag
    public void GetNowTexture()
    {
        if (Camtex == null) return;

        GetTextureFlag = true;
        BeatbuttonObj.SetActive(false);
        // Pausing keeps the last frame on the material as the snapshot.
        Camtex.Pause();
        ShareButtonObj.SetActive(true);
        CanPlaying = false;
    }

    public void ChooseShare()
    {
        // The screen is read only after the snapshot panel reaches EndPos.
        JM_Tween.SetRectTranfromTweenPos(BeatPanle, 0.15f,0,StartPos,EndPos,Ease.Unset,null,null,()=> 
        {
            SaveShotAndShowShare();
        });
    }
    void SaveShotAndShowShare()
    {
        // The old file is deleted first because it is written with FileMode.CreateNew, which fails
        // if the file already exists.
        downloadManager.instance.DeleteFile(Singleton<DownloadDef>.Instance.GetShareSaveImgPath());

        // The width is a fixed fraction of the screen, e.g. a 1920-wide screen gives 1620 pixels,
        // and the read starts at x 0, y 0.
        int SavePicWidth = (int)(Screen.width * 0.84375f);
        int SavePicHeight = Screen.height;

        Texture2D _tex = new Texture2D(SavePicWidth, SavePicHeight);

        Rect ReadScreenRe = new Rect(0, 0, Screen.width * 0.84375f, Screen.height);

        _tex.ReadPixels(ReadScreenRe, 0, 0);


        // JPEG quality 20 out of 100 keeps the saved file small.
        downloadManager.instance.SaveByteData(Singleton<DownloadDef>.Instance.GetShareSaveImgPath(), _tex.EncodeToJPG(20), System.IO.FileMode.CreateNew);
        // The shot is on disk now; its texture is freed so each share does not keep one.
        Destroy(_tex);
        JM_Tween.SetRectTranfromTweenPos(sharepanle, 0.15f,0,EndPos,StartPos,Ease.Unset,null,null,null);


    }

   /// <summary>
   /// type is passed unchanged, along with the saved image path, to the activity's share method.
   /// </summary>
   public void OnClickShare(int type)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("share", type, Singleton<DownloadDef>.Instance.GetShareSaveImgPath());
    }


    void AppleShare()
    {

    }


    //Cancle Tag
    public void OnlickCancleBeat()
    {
        // Cancelling a snapshot resumes the live feed; cancelling the live feed closes the panel
        // and frees the camera texture, so the next open asks for it again.
        if (GetTextureFlag)
        {
            // GetTextureFlag is only set when Camtex exists, so there is a texture to play here.
            Camtex.Play();
            CanPlaying = true;
            ShareButtonObj.SetActive(false);
            BeatbuttonObj.SetActive(true);
            GetTextureFlag = false;
        }
        else
        {
            //Close
            Singleton<AppExitManager>.Instance.Remove(ExitID);
            gameObject.SetActive(false);
            if (Camtex != null)
            {
                Camtex.Stop();
                Destroy(Camtex);
            }
            CanPlaying = false;
            Camtex = null;
            System.GC.Collect();
        }
    }

    public void OnClickCanleShare()
    {
        // Reverses ChooseShare: the share panel leaves first, and the snapshot panel starts
        // returning 0.15 later.
        JM_Tween.SetRectTranfromTweenPos(sharepanle, 0.15f,0,StartPos,EndPos,Ease.Unset,null,null,null);
        JM_Tween.SetRectTranfromTweenPos(BeatPanle, 0.15f,0.15f,EndPos,StartPos,Ease.Unset,null,null,null);

    }

    /// <summary>
    /// Close only hides the panel and removes the exit entry; OnDisable then stops the camera but
    /// keeps the texture.
    /// </summary>
    public void Close()
    {
        Singleton<AppExitManager>.Instance.Remove(ExitID);
        gameObject.SetActive(false);
    }
}
