/*
 * Handles a gift-code redemption panel. Four input fields each hold one chunk of the code, and
 * focus moves forward once a chunk reaches four characters. OnClickGiftButton requires a VIP
 * login, validates the chunks and posts the user ID with the joined code. Callback reads the
 * parsed reply and either shows an error prompt or stores the returned points and VIP fields,
 * saves them locally and slides the panel out. OKButton is disabled while a request is pending and
 * is re-enabled on every reply branch.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 礼品面板事件
/// </summary>
public class GiftPanelEvent : MonoBehaviour
{
    public InputField One, Two, Three, Four;
    public Button OKButton;
    public Text Help;
    private void OnEnable()
    {
        // The fields are cleared on each activation, so a code typed before the panel was hidden
        // does not remain.
        One.text = string.Empty;
        Two.text = string.Empty;
        Three.text = string.Empty;
        Four.text = string.Empty;
    }
    /// <summary>
    /// 礼品系统点击
    /// </summary>
    public void OnClickGiftButton()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != (int)LoginState.Vip)
        {
            // A player who is not a VIP gets prompt 507 with ExitLogin as its action, and no
            // request is sent.
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con, null,null,true, AppMainStart.Instance.ExitLogin);
            return;
        }
        // Disabled before validation so a second tap cannot post again while waiting; the
        // invalid-code branch re-enables it at once.
        OKButton.interactable = false;
        if (LoginSystemCheck.CheckGiftCode(One.text, Two.text, Three.text, Four.text))
        {
            int UserID = Singleton<JM_Player>.Instance.playerInfoData.P_ID;
            // The chunks are joined with no separator, so four four-character chunks give one
            // sixteen-character code.
            string GiftCode = One.text + Two.text + Three.text + Four.text;
            Dictionary<string, string> giftpostdir = new Dictionary<string, string>();
            giftpostdir.Add("userID", UserID.ToString());
            giftpostdir.Add("giftCode", GiftCode);
            NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.GiftCodeUse
                , giftpostdir, Singleton<NetBaseDataManager>.Instance.GetGiftPath(), Callback);
        }
        else
        {
            Help.text = Singleton<ErrCodeManager>.Instance.GetErrCodeData(501).Con;
            OKButton.interactable = true;
        }
    }
    /// <summary>
    /// 回调
    /// </summary>
    /// <param name="message"></param>
    private void Callback(string message)
    {
        Dictionary<string, string> dic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        string Tip = string.Empty;
        if (dic.Count == 0)
        {
            // An empty dictionary means no usable reply was parsed, and error 502 is shown.
            Tip = Singleton<ErrCodeManager>.Instance.GetErrCodeData(502).Con;
            OKButton.interactable = true;
            GMPrompts.Instance.Show(Tip);
        }
        else if (dic.Count == 1)
        {
            if (dic.ContainsKey("resultCode"))
            {
                // A lone resultCode is mapped straight to an error text by its number; a single
                // key other than resultCode leaves Tip empty, so an empty prompt is shown.
                Tip = Singleton<ErrCodeManager>.Instance.GetErrCodeData(int.Parse(dic["resultCode"])).Con;
            }
            OKButton.interactable = true;
            GMPrompts.Instance.Show(Tip);
        }
        else if (dic.ContainsKey("userPoint") && dic.ContainsKey("userVIPDeadLine") && dic.ContainsKey("userVIPLevel") && dic.ContainsKey("userVIPType"))
        {
            Singleton<JM_Player>.Instance.playerInfoData.P_Credit = int.Parse(dic["userPoint"]);
            Singleton<JM_Player>.Instance.playerInfoData.P_VipExpirationTime = dic["userVIPDeadLine"];
            Singleton<JM_Player>.Instance.playerInfoData.P_VipLevel = int.Parse(dic["userVIPLevel"]);
            Singleton<JM_Player>.Instance.playerInfoData.SetVipType = int.Parse(dic["userVIPType"]);
            // The four returned values are written to the shared player data before saving, so the
            // local copy holds the new VIP state.
            Singleton<JM_Player>.Instance.playerInfoData.SaveDataToLocal();
            OKButton.interactable = true;
            // Slides to x 1300 and then calls OnClickExit, which removes the exit entry and runs a
            // second slide to the same x before deactivating the panel.
            Tweener hide = gameObject.transform.DOLocalMoveX(1300, 0.5f);
            hide.SetEase(Ease.OutQuint);
            hide.onComplete = () =>
            {
                OnClickExit();
            };
        }
        else
        {
            // A reply lacking one of the four keys redeemed nothing here.
            Tip = Singleton<ErrCodeManager>.Instance.GetErrCodeData(502).Con;
            OKButton.interactable = true;
            GMPrompts.Instance.Show(Tip);
        }
    }
    public void OnClickExit()
    {
        Singleton<AppExitManager>.Instance.Remove((int)ModuleID.GiftPanle);
        Tweener hide = gameObject.transform.DOLocalMoveX(1300, 0.5f);
        hide.SetEase(Ease.OutQuint);
        hide.onComplete = () =>
        {
            gameObject.SetActive(false);
        };
    }
    //监听输入事件
    //值变化事件
    public void OneValueChange()
    {
        // Each chunk moves focus on once it reaches four characters; the last field has none to
        // move to and hides the mobile input instead.
        if (One.text.Length >= 4)
        {
            Two.Select();
        }
    }
    public void TwoValueChange()
    {
        if (Two.text.Length >= 4)
        {
            Three.Select();
        }
    }
    public void ThreeValueChange()
    {
        if (Three.text.Length >= 4)
        {
            Four.Select();
        }
    }
    public void foreValueChange()
    {
        if (Four.text.Length >= 4)
        {
            Four.shouldHideMobileInput = true;
        }
    }
}
