/*
 * Drives the main menu. InitMenueButton sets shop visibility from the VIP type and shows the star
 * count, then waits before revealing the menu root and scaling each button in. The click handlers
 * each check CanShow and clear it while a panel opens. They fetch the panel by name from
 * JM_UIObjectManager, parent it under a UI_GameobjectRoot container, and reset its transform.
 * OnClickStar blocks app exit and opens the star panel only for a VIP login; any other login gets
 * a GMPrompts prompt instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;
using DG.Tweening;
using UnityEngine.UI;

public class MenuEvent : MonoBehaviour
{
    #region Varialbe

    /// <summary>
    /// 单例
    /// </summary>
    public static MenuEvent instance = null;
    /// <summary>
    /// Duration in seconds of each button's scale tween in MainObjActive.
    /// </summary>
    public float TweenScaleTime = 0.5f;

    #endregion

    #region 引用变量
    /// <summary>
    /// 菜单根物件
    /// </summary>
    public GameObject MenuManObj;

    /// <summary>
    /// 点击按钮
    /// </summary>
    public GameObject[] ClickButton;

    /// <summary>
    /// 商店
    /// </summary>
    public GameObject ShopButton;

    /// <summary>
    /// 点击按钮
    /// </summary>
    public GameObject StartButton;

    /// <summary>
    /// 星星数量
    /// </summary>
    public Text StartNum;
    
    #endregion

    #region 屏蔽重复按钮变量
    /// <summary>
    /// Stops a second click from opening another panel while one is opening. In this class it is
    /// set back to true only by Awake, InitMenueButton, OnOpenEnd and ShowLevelChengeButton.
    /// </summary>
    public bool CanShow = true;
    #endregion

    #region 生命週期

    void Awake()
    {
        instance = this;
        CanShow = true;
    }
   

    #endregion

    #region 其它方法

    /// <summary>
    /// 设置星星数量
    /// </summary>
    /// <param name="num">星星数量</param>
    public void SetStartNum(int num)
    {
        // Adding string.Empty turns the number into text, so 12 becomes "12".
        StartNum.text = num + string.Empty;
    }

    /// <summary>
    /// 设置几个按钮出现的时间间隔
    /// </summary>
    /// <param name="delay">每次出现的延迟</param>
    public void InitMenueButton(float delay = 3.3f)
    {
        // VIP type 1 hides the shop button; any other value shows it.
        if (Singleton<JM_Player>.Instance.playerInfoData.SetVipType == 1)
        {
            ShopButton.SetActive(false);
        }
        else
        {
            ShopButton.SetActive(true);
        }
        CanShow = true;
        SetStartNum(Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount);
        // Stops an earlier MainObjActive still waiting (the only coroutine here), so the menu is
        // shown once.
        StopAllCoroutines();
        StartCoroutine(MainObjActive(delay));
    }

    /// <summary>
    /// Waits tim seconds, activates the menu root, then tweens every ClickButton from zero to full
    /// scale with InElastic. An empty array just shows the root.
    /// </summary>
    IEnumerator MainObjActive(float tim)
    {

        yield return new WaitForSeconds(tim);
        MenuManObj.SetActive(true);
        int count = ClickButton.Length;

        for (int i = 0; i < count; i++)
        {
            
            JM_Tween.SetTweenScale(ClickButton[i], TweenScaleTime, 0, Vector3.zero, Vector3.one, Ease.InElastic, true);
        }
    }

    /// <summary>
    /// 个人信息
    /// </summary>
    public void OnClickPersonaInformation()
    {
        if (!CanShow)
        {
            return;
        }
        // When this returns false, the method stops before CanShow is cleared, so later clicks are
        // still accepted. The method passes itself as the argument.
        if (!UI_GameobjectRoot.instance.ShowAntikidsPanle(OnClickPersonaInformation))
        {
            return;
        }
        CanShow = false;
        GameObject LoginSucceedPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("LoginSucceedPanelPrefabPath");
        LoginSucceedPanelObject logscript = LoginSucceedPanel.GetComponent<LoginSucceedPanelObject>();
        UI_GameobjectRoot.instance.LoginSucceedPanel = logscript;
        logscript.Init();
        // The panel's exit handler is registered with AppExitManager at level 1 before the panel
        // is shown.
        Singleton<AppExitManager>.Instance.Add(1, LoginSucceedPanel.GetComponent<LoginSucceedPanelEvent>().OnClickExitButton);
        LoginSucceedPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        // Slides the panel in from x = 1300 to the origin over 0.25 s. Only when the tween
        // finishes does OnOpenEnd hide the home screens and this menu and set CanShow back to
        // true.
        JM_Tween.SetRectTranfromTweenPos(LoginSucceedPanel.GetComponent<RectTransform>(),
            0.25f, 0f, new Vector3(1300, 0, 0), Vector3.zero, Ease.Unset, null, null, () => { OnOpenEnd(); });
        LoginSucceedPanel.transform.localScale = Vector3.one;
        LoginSucceedPanel.SetActive(true);
    }

    void OnOpenEnd()
    {
        UI_GameobjectRoot.instance.PrimaryScence.SetActive(false);
        UI_GameobjectRoot.instance.MainHomePage.SetActive(false);
        // Deactivating this GameObject also stops any coroutine Unity is running on it, including
        // a pending MainObjActive.
        this.gameObject.SetActive(false);
        CanShow = true;
    }


    /// <summary>
    /// 关卡变更
    /// </summary>
    public void OnclickLevelChenge()
    {
        if (!CanShow)
        {
            return;
        }
        CanShow = false;
        // The menu root is hidden at once, before the curtain plays.
        MenuManObj.SetActive(false);
        GameObject curtain = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("CurtainLogin");
        curtain.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        curtain.transform.localPosition = new Vector3(0, 0, -115);
        curtain.transform.localScale = Vector3.one;
        CutainLogin logscript = curtain.GetComponent<CutainLogin>();
        UI_GameobjectRoot.instance.CurtainAnim = logscript;
        curtain.SetActive(true);
        // ShowLevelChengeButton goes in as the first callback. It is the step that opens the level
        // panel and sets CanShow back to true.
        logscript.LoginIn(ShowLevelChengeButton, null);
    }

    public void ShowLevelChengeButton()
    {

        // Entries in ShowTrainObj may be null, so each one is checked before it is hidden.
        int oldcount = CourseUIRotation.Instance.ShowTrainObj.Count;
        if (oldcount > 0)
        {
            foreach (GameObject obj in CourseUIRotation.Instance.ShowTrainObj.Values)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }
        UI_GameobjectRoot.instance.MainHomePage.SetActive(false);
        // PrimaryScence may be null at this point, so it is checked before it is hidden.
        if (UI_GameobjectRoot.instance.PrimaryScence != null)
        {
            UI_GameobjectRoot.instance.PrimaryScence.SetActive(false);
        }
        GameObject levelPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("levelChenge");
        levelPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystemForward.transform);
        levelPanel.transform.localScale = Vector3.one;
        levelPanel.transform.localPosition = new Vector3(0,0,-120);
        // Drops the panel from y = 700 to y = 0 over 0.3 s with OutElastic. It keeps z at -120 to
        // match the localPosition set just above.
        JM_Tween.SetRectTranfromTweenPos(levelPanel.GetComponent<RectTransform>(),
               0.3f, 0, new Vector3(0, 700, -120), new Vector3(0, 0, -120),
               Ease.OutElastic, null, null, null);
       levelPanel.SetActive(true);
       // CanShow is set back right away, without waiting for the tween to finish.
       CanShow = true;
    }


    /// <summary>
    /// 商店
    /// </summary>
    public void OnClickShop()
    {
        if (!CanShow)
        {
            return;
        }
        CanShow = false;
        GameObject shopPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ShopPanel");
        shopPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        shopPanel.transform.localPosition = Vector3.zero;
        shopPanel.transform.localScale = Vector3.one;
        shopPanel.SetActive(true);
    }

    /// <summary>
    /// 直接跳转至商店
    /// </summary>
    public void OnClickShopDirect()
    {
        // Does the same steps as OnClickShop.
        if (!CanShow)
        {
            return;
        }
        CanShow = false;
        GameObject shopPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ShopPanel");
        shopPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        shopPanel.transform.localPosition = Vector3.zero;
        shopPanel.transform.localScale = Vector3.one;
        shopPanel.SetActive(true);
    }

    #endregion

    public void OnClickStar()
    {
        // For any login state other than Vip, a prompt shows error entry 507 with both buttons. OK
        // runs AppMainStart.Instance.ExitLogin; close only dismisses the prompt.
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con, null, null,
                       true, AppMainStart.Instance.ExitLogin, true);
        }
        else
        {
            // App exit stays blocked while the star panel is open.
            Singleton<AppExitManager>.Instance.CanExit = false;
            // Refreshes the star count from player data before the panel opens.
            SetStartNum(Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount);
            GameObject starChangePanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("StarChangePanle");
            starChangePanel.transform.SetParent(UI_GameobjectRoot.instance.ForwardEst.transform);
            starChangePanel.transform.localScale = Vector3.one;
            starChangePanel.transform.localPosition = Vector3.zero;
            starChangePanel.SetActive(true);
            // Init runs after the panel is active and placed.
            starChangePanel.GetComponent<StarChangeScript>().Init();
        }
    }

}
