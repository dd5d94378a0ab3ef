/*
 * Drives the logged-in user's personal panel. Most button handlers first require the Vip login
 * state; any other state gets error prompt 507, and confirming that prompt calls ExitLogin. Past
 * that check, a handler takes a named panel from JM_UIObjectManager, reparents it under a
 * LoginSystem root, resets its position and scale, and activates it. Most handlers set
 * AppExitManager.CanExit to false before opening a panel. The gift and user-admin panels slide in
 * from x 1300 with DOTween, and once the tween ends they register their own exit handler with
 * AppExitManager and set CanExit back to true. The rename flow posts the new name and keeps it in
 * SentName, so the server callback saves exactly the name that was sent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoginSucceedPanelEvent : MonoBehaviour
{
    /// <summary>
    /// GiftButton, UserAdministrator and ModificationName are disabled while their action runs.
    /// Each is re-enabled when its tween or server reply finishes.
    /// </summary>
    public Button GiftButton;
    public Button UserAdministrator;
    /// <summary>
    /// Holds the typed name. OnModificationName compares it with P_Name and, if it differs, sends
    /// it as userNewName.
    /// </summary>
    public InputField Name;
    public Button ModificationName;
    public Button RegisterButton;
    public Button LoginButton;
    // The name sent by the pending rename request.
    string SentName;
    //注销
    public void OnClickLoginButton()
    {
        // Logging out hands control to AppMainStart to switch to the login scene.
        AppMainStart.Instance.GotoLoginScence();
    }

    /// <summary>
    /// Used by the gift tween's completion callback to re-enable the gift button.
    /// </summary>
    private void SetInteractable(Button bt,bool interactable)
    {
        bt.interactable = interactable;
    }
    //退出
    public void OnClickExitButton()
    {
        Singleton<AppExitManager>.Instance.Remove(1);
        // The main scene, home page and menus are reactivated before the slide-out starts, so they
        // are already visible behind the panel as it moves off.
        UI_GameobjectRoot.instance.PrimaryScence.SetActive(true);
        UI_GameobjectRoot.instance.MainHomePage.SetActive(true);
        UI_GameobjectRoot.instance.Menus.SetActive(true);
        // Slides this panel to local x 1300 over 0.5 s. Only once it is off screen is it
        // deactivated and MenuEvent allowed to show again; deactivating earlier would cut the
        // animation short.
        gameObject.transform.DOLocalMoveX(1300, 0.5f).SetEase(Ease.OutQuint).onComplete = delegate ()
        {
            gameObject.SetActive(false);
            MenuEvent.instance.CanShow = true;
        };
    }
    //礼包
    public void OnClickGiftButton()
    {
        // Only the Vip login state may open the gift panel. Any other state gets prompt 507, whose
        // confirm action calls ExitLogin, and the same guard opens most handlers below.
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
               Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
               null,
               null,
               true,
               () =>
               {
                   AppMainStart.Instance.ExitLogin();
               }, true);

            return;
        }

        // App exit is blocked and the button disabled while the panel slides in, so a second click
        // cannot start another tween on the same panel.
        Singleton<AppExitManager>.Instance.CanExit = false;
        GiftButton.interactable = false;
        GameObject giftPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("GiftPanel");
        giftPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        // The panel starts at x 1300, off to the right, so the tween to 0 slides it into view.
        giftPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1300, 0, 0);
        giftPanel.transform.localScale = Vector3.one;
        giftPanel.SetActive(true);
        Tweener giftTween = giftPanel.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutElastic);
        // Re-enables the gift button when the slide finishes.
        giftTween.onComplete= delegate ()
        {
            SetInteractable(GiftButton, true);
        };
        // onKill also runs after completion, because DOTween kills finished tweens by default. So
        // the exit handler is registered and CanExit restored whether the tween completes or is
        // killed early.
        giftTween.onKill = delegate ()
        {
            Singleton<AppExitManager>.Instance.Add((int)ModuleID.GiftPanle, giftPanel.GetComponent<GiftPanelEvent>().OnClickExit);
            Singleton<AppExitManager>.Instance.CanExit = true;
        };
    }
    //用户管理
    public void OnClickUserAdminiButton()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
                     Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
                     null,
                     null,
                     true,
                     () =>
                     {
                         AppMainStart.Instance.ExitLogin();
                     }, true);
            return;
        }

        // Same flow as the gift panel, except that re-enabling the button, registering the exit
        // handler and restoring CanExit all run in onComplete only.
        Singleton<AppExitManager>.Instance.CanExit = false;
        UserAdministrator.interactable = false;
        GameObject modificationInformationPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ModificationInformationPanel");
        modificationInformationPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        modificationInformationPanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1300, 0, 0);
        modificationInformationPanel.GetComponent<RectTransform>().localScale = Vector3.one;
        modificationInformationPanel.SetActive(true);
        modificationInformationPanel.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutElastic).onComplete = delegate ()
        {
            UserAdministrator.interactable = true;
            Singleton<AppExitManager>.Instance.Add((int)ModuleID.ModifyInformationPanel, modificationInformationPanel.GetComponent<ModifiInforPanelEvent>().OnClickExitButton);
            Singleton<AppExitManager>.Instance.CanExit = true;
        };
        
    }

    public void OnModificationName()
    {
        // An unchanged name returns before the Vip check, so no request is sent and no prompt is
        // shown.
        if (Singleton<JM_Player>.Instance.playerInfoData.P_Name == Name.text)
            return;
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
                     Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
                     null,
                     null,
                     true,
                     () =>
                     {
                         AppMainStart.Instance.ExitLogin();
                     }, true);
            return;
        }
        int nameLegth;
        // Length is counted in bytes of the platform default encoding, not in characters. Sixteen
        // single-byte letters pass and seventeen fail, while characters that need several bytes
        // each reach the limit sooner.
        nameLegth = System.Text.Encoding.Default.GetBytes(Name.text).Length;
        if (nameLegth > 16)
        {
            GMPrompts.Instance.Show(
                     Singleton<ErrCodeManager>.Instance.GetErrCodeData(502).Con,
                     null,
                     null,
                     false,
                     null, true);

            return;
        }

        // The button stays disabled until ModificationNameCallback re-enables it on every reply
        // path.
        ModificationName.interactable = false;
        int playerID = Singleton<JM_Player>.Instance.playerInfoData.P_ID;
        //查看数据库里用户是否匹配
        var postData = new System.Collections.Generic.Dictionary<string, string>();
        postData.Add("userID", playerID.ToString());
        // The name is captured here because the field can change before the reply arrives; the
        // callback saves SentName, not Name.text.
        SentName = Name.text;
        postData.Add("userNewName", SentName);

        // Posts userID and userNewName; the reply string goes to ModificationNameCallback.
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserNameUpdate, postData, Singleton<NetBaseDataManager>.Instance.GetUserNameUpdatePath(), ModificationNameCallback);
    }

    private void ModificationNameCallback(string message)
    {
        // AnalyzeMessage turns the reply into key/value pairs. An empty result is treated as a
        // failed request and shows prompt 502.
        System.Collections.Generic.Dictionary<string, string> texts = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        if (texts.Count == 0)
        {
            GMPrompts.Instance.Show(
                     Singleton<ErrCodeManager>.Instance.GetErrCodeData(502).Con,
                     null,
                     null,
                     false,
                     null, true);
            ModificationName.interactable = true;
            return;
        }
        if (texts.ContainsKey("resultCode"))  //字典table是否包含某Key值resultCode；  
        {

            // resultCode 1 means success: the name is written into the player data and saved
            // locally, then prompt 506 is shown.
            if (texts["resultCode"] == "1") //判断Key所对应的Value值是否等于  1 
            {
                Singleton<JM_Player>.Instance.playerInfoData.P_Name = SentName;
                Singleton<JM_Player>.Instance.playerInfoData.SaveDataToLocal();
                GMPrompts.Instance.Show(
                         Singleton<ErrCodeManager>.Instance.GetErrCodeData(506).Con,
                         null,
                         null,
                         false,
                         null, true);
                ModificationName.interactable = true;
            }
            else
            {
                ModificationName.interactable = true;
                // Any other code shows the error prompt whose id is the code itself, and code 9
                // also returns to the login scene on confirm. int.Parse throws if the code is not
                // numeric.
                if (texts["resultCode"] == "9")
                {
                    GMPrompts.Instance.Show(
                        Singleton<ErrCodeManager>.Instance.GetErrCodeData(int.Parse(texts["resultCode"])).Con,
                        null,
                        null,
                        true,
                        () =>
                        {
                            AppMainStart.Instance.GotoLoginScence();
                        }, true);
                }
                else
                {
                    GMPrompts.Instance.Show(
                        Singleton<ErrCodeManager>.Instance.GetErrCodeData(int.Parse(texts["resultCode"])).Con,
                   null,
                   null,
                   false,
                   null, true);
                }   
            }
        }
        else
        {
            // A reply without resultCode only re-enables the button and shows no prompt.
            ModificationName.interactable = true;
        }
    }


    //注册
    public void OnClickRegisterButton()
    {
        // Differs from logout only in clearing GoToLoginOrRegister before the scene switch.
        Singleton<JM_Player>.Instance.GoToLoginOrRegister = false;
        AppMainStart.Instance.GotoLoginScence();
    }
    //设置
    public void OnClickSetButton()
    {
        // The settings panel opens without the Vip check, centred and with no tween. CanExit is
        // set false here and not restored by this class.
        Singleton<AppExitManager>.Instance.CanExit = false;
        GameObject setPaner = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("SetPanlepfefab");
        setPaner.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        setPaner.transform.localPosition = Vector3.zero;
        setPaner.transform.localScale = Vector3.one;
        setPaner.SetActive(true);
    }



    //留言
    public void ONClickSuggestion()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
               Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
               null,
               null,
               true,
               () =>
               {
                   AppMainStart.Instance.ExitLogin();
               }, true);

            return;
        }
        Singleton<AppExitManager>.Instance.CanExit = false;
        // Suggestion panel: Vip-guarded, centred and shown without a tween.
        GameObject speakPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("SuggestionPfefba");
        speakPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
        speakPanel.transform.localPosition = Vector3.zero;
        speakPanel.transform.localScale = Vector3.one;
        speakPanel.SetActive(true);
    }

    //花钻
    public void OnclickPayCredit()
    {
        // Both pay handlers choose the shop tab through NowChooseType before opening the same shop
        // panel. OnClickShop itself has no Vip check.
        UI_GameobjectRoot.instance.NowChooseType = ShopChooseType.Cridet;
        OnClickShop();
    }
    //会员
    public void OnclickPayVip()
    {
        UI_GameobjectRoot.instance.NowChooseType = ShopChooseType.NormalGoods;
        OnClickShop();
    }
    //分享
    public void OnClickShare()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
              Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
              null,
              null,
              true,
              () =>
                    {
                        AppMainStart.Instance.ExitLogin();
                    }, true);
            return;
        }

        Singleton<AppExitManager>.Instance.CanExit = false;
        GameObject sharePanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("sharepanle");
        // The share, sign, shop and order panels go under LoginSystemForward instead of
        // LoginSystem. The share panel is given its exit id and its Close method through
        // SetExitID.
        sharePanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystemForward.transform);
        sharePanel.transform.localPosition = Vector3.zero;
        sharePanel.transform.localScale = Vector3.one;
        sharePanel.SetActive(true);
        var share = sharePanel.GetComponent<SharePanle>();
        share.SetExitID((int)ModuleID.Share, share.Close);
    }

    //签到
    public void OnClickSign()
    {

        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
              Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
              null,
              null,
              true,
              () =>
              {
                  AppMainStart.Instance.ExitLogin();
              }, true);
            return;
        }
        Singleton<AppExitManager>.Instance.CanExit = false;
        GameObject signPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("SignPanle");
        signPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystemForward.transform);
        signPanel.transform.localScale = Vector3.one;
        var signscript = signPanel.GetComponent<SignScript>();
        // Sign data is initialised before the panel is activated.
        signscript.InitShowData();
        signPanel.transform.localPosition = Vector3.zero;
        signPanel.SetActive(true);

        // After opening the sign panel, this panel slides itself out, which also restores the main
        // scene behind it.
        OnClickExitButton();
    }



    //商城
    public void OnClickShop()
    {
        Singleton<AppExitManager>.Instance.CanExit = false;
        GameObject shopPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ShopPanel");
        shopPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystemForward.transform);
        shopPanel.transform.localScale = Vector3.one;
        shopPanel.transform.localPosition = Vector3.zero;
        shopPanel.SetActive(true);
    }
    //订购
    public void OnClickShoped()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
             Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
             null,
             null,
             true,
                     () =>
                     {
                         AppMainStart.Instance.ExitLogin();
                     }, true);
            return;
        }
        Singleton<AppExitManager>.Instance.CanExit = false;
        GameObject orderPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("OrderPanle");
        orderPanel.transform.SetParent(UI_GameobjectRoot.instance.LoginSystemForward.transform);
        orderPanel.transform.localScale = Vector3.one;
        orderPanel.transform.localPosition = Vector3.zero;
        orderPanel.SetActive(true);
        // OrderPanleScript is given this panel's GameObject through SetLastObj.
        orderPanel.GetComponent<OrderPanleScript>().SetLastObj(gameObject);

    }
    //收货地址
    public void OnClickExpressAdress()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
               Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
               null,
               null,
              true,
                     () =>
                     {
                         AppMainStart.Instance.ExitLogin();
                     }, true);
            return;
        }
        Singleton<AppExitManager>.Instance.CanExit = false;
        GameObject addressPanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("GetShopPath");
        // The address and exchange panels go under ForwardEst. SetAdressType receives type 1 and
        // the UseShopPath module id.
        addressPanel.transform.SetParent(UI_GameobjectRoot.instance.ForwardEst.transform);
        addressPanel.transform.localScale = Vector3.one;
        addressPanel.transform.localPosition = Vector3.zero;
        addressPanel.SetActive(true);
        addressPanel.GetComponent<GetShopPathScript>().SetAdressType(1, (int)ModuleID.UseShopPath);
    }

    //兑换
    public void OnClickStarChange()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            GMPrompts.Instance.Show(
                Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,
                null,
                null,
                true,
                () =>
                      {
                          AppMainStart.Instance.ExitLogin();
                      }, true);
            return;
        }
        Singleton<AppExitManager>.Instance.CanExit = false;
        GameObject starChangePanel = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("StarChangePanle");
        starChangePanel.transform.SetParent(UI_GameobjectRoot.instance.ForwardEst.transform);
        starChangePanel.transform.localScale = Vector3.one;
        starChangePanel.transform.localPosition = Vector3.zero;
        starChangePanel.SetActive(true);
        // Init is called after activation here, whereas the sign panel is set up before it is
        // shown.
        starChangePanel.GetComponent<StarChangeScript>().Init();
    }

}
