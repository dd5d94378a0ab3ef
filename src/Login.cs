/*
 * Drives the login scene. Start sets up shared singletons, creates a NetPost object if none
 * exists, then either runs AutoLogin or shows the curtain. The curtain opens into the register
 * panel on the first visit and the login panel afterwards; both get OnCutainLoginClose as their
 * success callback, which plays the curtain out and, through the end callback given in
 * ShowCutainLogin, loads the next scene. GetSrverIP is a separate path that fetches server
 * addresses before running auto-login.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Login : MonoBehaviour
{
    public Transform LoginContent;
    public AutoLogin AL;
    //加载动画物体
    private CutainLogin loginAnimscript;
    public static Login Instance = null;
    void Start()
    {
        //初始化
        Instance = this;
        // InitBaseData runs first because it clears the UI object cache and loads the paths,
        // settings and error codes that AutoLogin and the panels read.
        InitBaseData();
        // Starts as LocalInfo; the login panel overwrites it with Successful or Visitor before
        // each post.
        Singleton<JM_Player>.Instance.NowLoginstate = LoginState.LocalInfo;
        if (NetPost.Instance == null)
        {
            // The network object is created and initialised only when none exists yet, and its
            // parent is cleared so it sits at the scene root.
            GameObject netPostObj = Singleton<JM_GameobjectManager>.Instance.GetGameObjectByModelName("NetPost", true);
            netPostObj.transform.parent = null;
            netPostObj.SetActive(true);
            netPostObj.GetComponent<NetPost>().init();
            netPostObj.GetComponent<downloadManager>().InitAwake();
        }
        System.GC.Collect();
        //否询问
        if (Singleton<JM_Player>.Instance.RunAutoLogin)
        {
            // Auto-login gets GotoHomePage for success; when the server rejects the saved login,
            // AutoLogin calls back into ShowCutainLogin through Instance.
            AL.Logining(GotoHomePage);
        }
        else
        {
            ShowCutainLogin();
        }
    }
    /// <summary>
    /// 初始化基本数据
    /// </summary>
    private void InitBaseData()
    {
        Singleton<JM_UIObjectManager>.Instance.Clear();
        iPhoneSpeaker.ForceToSpeaker();
        Singleton<JM_Player>.Instance.InitPlayerInfo();                 //玩家基本数据初始化
        Singleton<JM_UIObjectLoadPath>.Instance.LoadAllpath();          //初始化UI加载路径
        Singleton<DownloadDef>.Instance.Init();                         //四个默认Path初始化
        Singleton<SetDataManager>.Instance.LoadStream(Singleton<DownloadDef>.Instance.GetSetConfigPath());         //设置信息初始化
        Singleton<NetPostKeyDictionary>.Instance.Init();                //通讯数据初始化

        Singleton<LevelversionManager>.Instance.LoadInit();             //课程版本
        Singleton<ThemeVersionManager>.Instance.LoadInit();             //主题版本
        Singleton<AudioBaseDataManager>.Instance.Load("config/Audio/AppMusic", TextType.RescouseText, null);//音频信息初始化

        Singleton<ColorDataManager>.Instance.Load(string.Empty, TextType.RescouseText, 0, null);           //版本颜色信息初始化
        Singleton<ErrCodeManager>.Instance.Load(string.Empty, TextType.RescouseText, null);                  //错误代码信息初始化
        Singleton<JM_Player>.Instance.ThemeVersion.Clear();

    }

    private void GotoHomePage()
    {
        // Each successful route ends here: auto-login calls it directly, and the curtain calls it
        // after LoginOut.
        Application.LoadLevel("EnptyScence");
    }
    #region 帘子登陆动画显示
    /// <summary>
    /// 显示帘子动画
    /// </summary>
    public void ShowCutainLogin()
    {
        // The curtain sits under LoginContent at z -5 while the panels go to z -6; ShowLoginPanle
        // runs after the curtain's wait and GotoHomePage after it closes.
        GameObject cutainloginobj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("CurtainLogin");
        cutainloginobj.transform.SetParent(LoginContent);
        cutainloginobj.transform.localPosition = new Vector3(0, 0, -5);
        cutainloginobj.transform.localScale = Vector3.one;
        loginAnimscript = cutainloginobj.GetComponent<CutainLogin>();
        cutainloginobj.SetActive(true);
        loginAnimscript.LoginIn(ShowLoginPanle, GotoHomePage);
    }
    /// <summary>
    /// 关闭帘子动画（开门）
    /// </summary>
    private void OnCutainLoginClose()
    {
        loginAnimscript.LoginOut();
    }
    #endregion
    #region 显示登陆界面
    /// <summary>
    /// 显示登陆界面
    /// </summary>
    public void ShowLoginPanle()
    {
        // While GoToLoginOrRegister is false the register panel is shown and the flag set, so
        // every later call shows the login panel.
        if (!Singleton<JM_Player>.Instance.GoToLoginOrRegister)
        {
            ShowRegisterPanle();
            Singleton<JM_Player>.Instance.GoToLoginOrRegister = true;
            return;
        }
        GameObject loginpanelobj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("LoginPanel");
        loginpanelobj.transform.SetParent(LoginContent);
        JM_Tween.SetRectTranfromTweenPos(loginpanelobj.GetComponent<RectTransform>(), 0.5f, 0, Vector3.right * 1500, new Vector3(0, 0, -6),
            Ease.OutElastic);
        loginpanelobj.transform.localScale = Vector3.one;
        loginpanelobj.SetActive(true);
        // Success runs OnCutainLoginClose; false here deactivates the close button, and
        // ShowLoginPanle serves both as the way back from register and to re-show this panel.
        loginpanelobj.GetComponent<LoginPanelEvent>().SetCloseEVE(OnCutainLoginClose
            , false, ShowLoginPanle, ShowLoginPanle);
    }
    /// <summary>
    /// 显示注册界面
    /// </summary>
    private void ShowRegisterPanle()
    {
        GameObject registerpaneobj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("RegisterPanel");
        registerpaneobj.transform.SetParent(LoginContent);
        registerpaneobj.transform.localScale = Vector3.one;
        registerpaneobj.transform.localPosition = Vector3.zero;
        JM_Tween.SetRectTranfromTweenPos(registerpaneobj.GetComponent<RectTransform>(), 0.5f, 0, Vector3.right * 1500, new Vector3(0, 0, -6),
           Ease.OutElastic);
        registerpaneobj.SetActive(true);
        // The register panel gets the same success callback and ShowLoginPanle as its way back;
        // LoginPanelEvent also passes true from its register button but false from
        // forgot-password.
        registerpaneobj.GetComponent<RegisterPanelEvent>().SetEVENT(OnCutainLoginClose, ShowLoginPanle, true);
    }
    #endregion
    #region 获取服务器IP地址
    /// <summary>
    /// 获取服务器IP地址
    /// </summary>
    public void GetSrverIP()
    {
        NetPost.Instance.GetData("http://203.0.113.10:8080/lego/getIP", IpBack);
    }
    /// <summary>
    /// Ip回调，须改
    /// </summary>
    /// <param name="messge"></param>
    private void IpBack(string messge)
    {
        Dictionary<string, string> dic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(messge);
        // The server IP and asset path change only when an ip key is returned, and ipAsset is then
        // read without a check; auto-login runs either way, with the earlier settings if nothing
        // came back.
        if (dic!=null && dic.ContainsKey("ip"))
        {
            Singleton<NetBaseDataManager>.Instance.SeverIP = dic["ip"];
            Singleton<DownloadDef>.Instance.InitDownPath(dic["ipAsset"]);
        }
        AL.Logining(GotoHomePage);
    }
    #endregion
}
