/*
 * Sends GET and form POST requests as Unity coroutines using WWW, and passes the response text, or
 * null on any error, to a callback. A network mask object is shown while each request runs and is
 * hidden after the callback. PostUserCheck first adds a userToken and a timeStamp to the form. The
 * static Instance points to the most recently initialised component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NetPost : MonoBehaviour
{
	public static NetPost Instance = null;
    void Awake()
    {
		Instance = this;
        // Keeps this object across scene loads, so a scene change does not cut off running
        // coroutines.
        DontDestroyOnLoad(this);
    }
	
	// 供luashell 调用
	public void init()
	{
		Instance = this;
	}

	public delegate void CompareDelegate(string message);

    public void Post(Dictionary<string, string> data, string url, CompareDelegate Callback)
    {
        StartCoroutine(PostData(data, url, Callback));
    }

    /// <summary>
    /// 效验密匙验证
    /// </summary>
    /// <param name="InterfaceName"></param>
    /// <param name="data"></param>
    /// <param name="url"></param>
    /// <param name="Callback"></param>
    public void PostUserCheck(string InterfaceName,Dictionary<string, string> data, string url, CompareDelegate Callback)
    {
        string _UserToken = string.Empty;
        string _TimeStamp = string.Empty;
        // Adds to the caller's dictionary; Dictionary.Add throws if userToken or timeStamp is
        // already present, so reusing the same dictionary fails on its second use.
        GetUserToken(InterfaceName, out _UserToken, out _TimeStamp);
        data.Add("userToken", _UserToken);
        data.Add("timeStamp", _TimeStamp);
        StartCoroutine(PostData(data, url, Callback));
    }

    public void GetData(string path, CompareDelegate Callback)
    {
        StartCoroutine(Getdata(path, Callback));
    }


    IEnumerator Getdata(string path, CompareDelegate Callback)
    {
        UI_GameobjectRoot.instance.NetMask.gameObject.SetActive(true);
        Debug.Log(Time.realtimeSinceStartup + string.Empty);
        WWW www = new WWW(path);
        yield return www;


        if (www.error == null)
        {
            Debug.Log(" NetPost OK" + path);
            // The callback runs before the mask is hidden and before Dispose.
            Callback(www.text);
        }
        else
        {
            Debug.Log(" NetPost Err        " + www.error + "  " + path);
            Callback(null);
        }
        www.Dispose();
        UI_GameobjectRoot.instance.NetMask.gameObject.SetActive(false);
    }




    IEnumerator PostData(Dictionary<string, string> data, string url, CompareDelegate Callback)
    {
        float starttim = Time.realtimeSinceStartup;
        UI_GameobjectRoot.instance.NetMask.gameObject.SetActive(true);
        WWWForm form = new WWWForm();

        // Each dictionary entry becomes one form field.
        foreach (KeyValuePair<string, string> post_arg in data)
        {
            form.AddField(post_arg.Key, post_arg.Value);
        }
        WWW www = new WWW(url, form);

        yield return www;

        if (www.error == null)
        {
            Debug.Log(" NetPost OK" + url + "耗时 :" + (Time.realtimeSinceStartup - starttim));
            Callback(www.text);
        }
        else
        {
            Debug.Log(" NetPost Err        " + www.error + "  " + url + "耗时 :" + (Time.realtimeSinceStartup - starttim));
            Callback(null);
        }
        www.Dispose();
        UI_GameobjectRoot.instance.NetMask.gameObject.SetActive(false);
    }


    private void GetUserToken(string InterfaceName, out string Token, out string TimeStamp)
    {
        double nowtim = NetTime.SNTPTimeClient.GetNowTime();
        // Convert.ToInt64 rounds the time to the nearest whole number, with ties going to the even
        // number, before it is used as text.
        string mdTimeStamp = Convert.ToInt64(nowtim).ToString();

        // The token is built by nesting Security.MD5Encrypt: first over the player token, then
        // over that result joined with InterfaceName and the timestamp.
        string md5string = Security.MD5Encrypt(Security.MD5Encrypt(Singleton<JM_Player>.Instance.playerInfoData.P_Token)  + InterfaceName + mdTimeStamp);


        Token = md5string;
        TimeStamp = mdTimeStamp;



    }

    /// <summary>
    /// 当前网络状态 是不是WIFI
    /// </summary>
    /// <returns></returns>
    public bool GetNetTypeWifi()
    {
        // Only local-area reachability counts as Wi-Fi, so a connection over mobile data returns
        // false.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


}
