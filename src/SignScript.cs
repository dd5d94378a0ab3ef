/*
 * Drives a daily sign-in panel that shows one reward slot per day plus a final box. The star
 * amounts come from a '*'-separated server list, which is cached on the player object so later
 * openings skip the request. Signing posts to the server, and the reply either plays a claim
 * effect or handles an error code. The claim effect hides the panel and flies one star per awarded
 * point to the menu's start button, raising its counter on each arrival. The last arrival hands
 * the button back and closes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ICSharpCode.SharpZipLib;
using UnityEngine;
using UnityEngine.UI;

public class SignScript : MonoBehaviour
{
    public RectTransform MainObj;
    public float FlyTime = 0.3f;
    public float FlyDelay = 0.2f;
    public float OffsetCurve = 1f;
    public float StartFlyTime = 1f;
    public float WeekStartFlyTime = 1f;
    public GameObject[] MaskObjs;
    public GameObject[] ChooseObjs;
    public GameObject[] BoxItem;
    public Text[] Numtexts;
    public Outline[] OutLineText;

    public Color Text_SignColor;
    public Color TextOutline_SignColor;
    public Color Text_SignedColor;
    public Color TextOutline_SignedColor;
    public GameObject BoxSign;
    public GameObject BoxSigned;
    public GameObject SignButton;
    public GameObject Effobj;
    public GameObject SignStartIco;
    public GameObject SignDayObj;
    public GameObject SignWeekObj;

    /// <summary>
    /// Star amount per slot, in slot order; the last entry belongs to the box rather than to a day
    /// slot.
    /// </summary>
    private int[] StarArray;
    private int NowClickIndex;
    /// <summary>
    /// Stars launched by the current claim; FlyEnd compares its arrival count against this.
    /// </summary>
    private int StartCount;
    private int NowFlyindex;
    /// <summary>
    /// Scale pulse on the star counter, kept so a new arrival can stop the previous pulse before
    /// starting its own.
    /// </summary>
    private Tweener FlyEndTweener;

    public void InitShowData()
    {
        Effobj.SetActive(false);
        // Both conditions must hold to reuse the cache; an unsigned player always refetches the
        // config.
        if (Singleton<JM_Player>.Instance.playerInfoData.UserSignFlag && Singleton<JM_Player>.Instance.StarArray != null)
        {
            StarArray = Singleton<JM_Player>.Instance.StarArray;
            Init();
            Show();
            return;
        }
        NetForm netForm = new NetForm();
        netForm.AddData(string.Empty, string.Empty);
        NetPost.Instance.Post(netForm.data, Singleton<NetBaseDataManager>.Instance.GetServerSignConfig(), GetConfigBack);
    }

    private void GetConfigBack(string message)
    {
        Dictionary<string, string> dictionary = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        if (dictionary.ContainsKey("signStarConfig"))
        {
            // Each entry is parsed on its own; one that does not parse becomes 0. For example,
            // "3*5*8" gives [3, 5, 8].
            string[] entries = dictionary["signStarConfig"].Split('*');
            int count = entries.Length;
            StarArray = new int[count];
            Singleton<JM_Player>.Instance.StarArray = new int[count];
            for (int i = 0; i < count; i++)
            {
                int result = 0;
                int.TryParse(entries[i], out result);
                StarArray[i] = result;
                Singleton<JM_Player>.Instance.StarArray[i] = result;
            }
            // If the reply lacks the config key, the panel stays hidden.
            Init();
            Show();
        }
    }

    private void Init()
    {
        // The last StarArray entry is the box, so only the entries before it fill day slots.
        int daySlotCount = StarArray.Length - 1;
        int userStarNowIndex = Singleton<JM_Player>.Instance.playerInfoData.UserStarNowIndex;
        for (int i = 0; i < daySlotCount; i++)
        {
            // UserStarNowIndex counts claimed slots, so every slot below it shows as claimed.
            if (i < userStarNowIndex)
            {
                MaskObjs[i].SetActive(false);
                ChooseObjs[i].SetActive(true);
                Numtexts[i].text = "已领取";
                Numtexts[i].color = Text_SignedColor;
                OutLineText[i].effectColor = TextOutline_SignedColor;
            }
            else
            {
                MaskObjs[i].SetActive(true);
                ChooseObjs[i].SetActive(false);
                // Unclaimed slots show their reward, for example "+5" when StarArray[i] is 5.
                Numtexts[i].text = "+" + StarArray[i];
                Numtexts[i].color = Text_SignColor;
                OutLineText[i].effectColor = TextOutline_SignColor;
            }
        }
        // The box counts as claimed once the index reaches StarArray.Length. Element 6 of MaskObjs
        // is treated as the box's mask.
        if (userStarNowIndex >= daySlotCount + 1)
        {
            MaskObjs[6].SetActive(false);
            BoxSign.SetActive(false);
            BoxSigned.SetActive(true);
        }
        else
        {
            MaskObjs[6].SetActive(true);
            BoxSign.SetActive(true);
            BoxSigned.SetActive(false);
        }
        // The sign button shows only while the player still has the current sign-in to claim.
        if (!Singleton<JM_Player>.Instance.playerInfoData.UserSignFlag)
        {
            SignButton.SetActive(true);
            return;
        }
        SignButton.SetActive(false);
    }

    /// <summary>
    /// index is one-based, so only the next unclaimed slot signs. For example, with
    /// UserStarNowIndex 2, clicking box 3 signs and any other box does nothing.
    /// </summary>
    public void ClickBox(int index)
    {
        if (index - 1 == Singleton<JM_Player>.Instance.playerInfoData.UserStarNowIndex && !Singleton<JM_Player>.Instance.playerInfoData.UserSignFlag)
        {
            OnClickSign();
        }
    }

    public void OnClickSign()
    {
        NetForm netForm = new NetForm();
        netForm.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserSign, netForm.data, Singleton<NetBaseDataManager>.Instance.GetSignPath(), SignReturn);
    }

    private void SignReturn(string message)
    {
        Dictionary<string, string> dictionary = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        // This key marks success; the player's star, count and history come from the same reply.
        if (dictionary.ContainsKey("userSignCount"))
        {
            Singleton<JM_Player>.Instance.playerInfoData.SetSignInfo(int.Parse(dictionary["userStar"]), int.Parse(dictionary["userSignCount"]), int.Parse(dictionary["userSignHistory"]), false);
            // The check uses the index after SetSignInfo, so reaching MaskObjs.Length means the
            // final slot was just claimed and the longer effect plays.
            if (MaskObjs.Length == Singleton<JM_Player>.Instance.playerInfoData.UserStarNowIndex)
            {
                ShowWeekEffect();
            }
            else
            {
                ShowDayEffect();
            }
            return;
        }
        // An empty parse result shows a prompt without logging out, unlike the codes below.
        if (dictionary.Count == 0)
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(553).Con, null, null, false);
            return;
        }
        if (dictionary.ContainsKey("resultCode"))
        {
            int result = 0; int.TryParse(dictionary["resultCode"], out result);
            // Codes 9 and 15 show a prompt whose callback runs ExitLogin.
            if (result == 9 || result == 15)
            {
                GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(9).Con, null, null, true, AppMainStart.Instance.ExitLogin);
                return;
            }
            // Code 22 sets the sign flag to false and redraws, which shows the sign button again.
            if (result == 22)
            {
                Singleton<JM_Player>.Instance.playerInfoData.UserSignFlag = false;
                Init();
                return;
            }
        }
        // Any other failure, including a resultCode not handled above, shows prompt 507 and exits
        // login.
        GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con, null, null, true, AppMainStart.Instance.ExitLogin);

    }

    public void Show()
    {
        base.gameObject.SetActive(true);
        MainObj.gameObject.SetActive(true);
        // Slides in from 1500 units to the right to its rest position over 0.3 s.
        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f, 0f, Vector3.right * 1500f, Vector3.zero, Ease.InElastic, null, null, null );
    }

    public void Close()
    {
        // The object is deactivated only in the tween's completion callback, after the slide-out
        // ends.
        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f, 0f, Vector3.zero, Vector3.right * 1500f, Ease.Unset, null, null, new TweenCallback(() => { 
            base.gameObject.SetActive(false);
        }));
    }

    private void ShowDayEffect()
    {
        Effobj.SetActive(true);
        HomapegeAudioManager.instance.PlayNormalMusic(5, 3);
        // UserStarNowIndex - 1 is the slot just claimed. The effect is placed one unit lower on z
        // at that slot's position.
        Vector3 position = BoxItem[Singleton<JM_Player>.Instance.playerInfoData.UserStarNowIndex - 1].transform.position;
        SignDayObj.transform.position = new Vector3(position.x, position.y, position.z - 1f);
        SignDayObj.SetActive(true);
        StartCoroutine(waitHidenManObj(StartFlyTime));
    }

    private void ShowWeekEffect()
    {
        Effobj.SetActive(true);
        // The week effect delays its sound by 1.7 s, while the day effect plays it at once.
        StartCoroutine(WaitPlayAudio(1.7f));
        Vector3 position = BoxItem[Singleton<JM_Player>.Instance.playerInfoData.UserStarNowIndex - 1].transform.position;
        SignWeekObj.transform.position = new Vector3(position.x, position.y, position.z - 1f);
        SignWeekObj.SetActive(true);
        StartCoroutine(waitHidenManObj(WeekStartFlyTime));
    }

    private IEnumerator waitHidenManObj(float delay)
    {
        // The arrival count is reset before the wait so FlyEnd counts only this claim's stars.
        NowFlyindex = 0;
        yield return new WaitForSeconds(delay);
        MainObj.gameObject.SetActive(false);
        // The start button is parented under Effobj until the last star lands, when FlyEnd or the
        // zero-star branch moves it back.
        MenuEvent.instance.StartButton.transform.SetParent(Effobj.transform);
        StartCount = StarArray[Singleton<JM_Player>.Instance.playerInfoData.UserStarNowIndex - 1];
        // With no star to fly, FlyEnd never runs, so the button goes back and the panel closes here.
        if (StartCount <= 0)
        {
            MenuEvent.instance.StartButton.transform.SetParent(MenuEvent.instance.MenuManObj.transform);
            base.gameObject.SetActive(false);
        }
        // Star i launches at i × FlyDelay and lands FlyTime later. With FlyTime 0.3 and FlyDelay
        // 0.2, star 2 launches at 0.4 s, lands at 0.7 s and starts its scale then.
        for (int i = 0; i < StartCount; i++)
        {
						GameObject star = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("eff_star");
						star.SetActive(true);
						star.transform.SetParent(UI_GameobjectRoot.instance.LoginSystem.transform);
						star.transform.localScale = Vector3.one;
						star.transform.position = BoxItem[Singleton<JM_Player>.Instance.playerInfoData.UserStarNowIndex - 1].transform.position + Vector3.right / 2;
            Vector3 Cs = (star.transform.localPosition + MenuEvent.instance.StartButton.transform.localPosition) / 2f;
            float Cx = 0;
            // Even stars bend left and odd stars bend right. The integer Random.Range excludes its
            // upper bound, so offsets fall in [-1000, -200) or [200, 1000) before OffsetCurve
            // scales them.
            if (i % 2 == 0)
            {
                Cx = UnityEngine.Random.Range(-1000, -200);
            }
            else
            {
                Cx = UnityEngine.Random.Range(200, 1000);
            }
            Cx = Cx * OffsetCurve;
            // The control point is the midpoint between star and button, pushed sideways by the
            // offset, so the stars fan out on both sides.
            Vector3 Centerpos = new Vector3(Cx + Cs.x, Cs.y, Cs.z);
            RunCurve RC = star.GetComponent<RunCurve>();
            RC.Run(star.transform.localPosition + Vector3.right / 2, Centerpos, MenuEvent.instance.StartButton.transform.localPosition, FlyTime, i * FlyDelay, null, FlyEnd);
            float StartScaleDelay = FlyTime + i * FlyDelay;
            RC.Scale(0.5f, StartScaleDelay);
            // Each star is reparented under ForwardEst when its own launch delay ends.
            StartCoroutine(OnRunFly(star, i * FlyDelay));
        }
    }

    private IEnumerator OnRunFly(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        obj.transform.SetParent(UI_GameobjectRoot.instance.ForwardEst.transform);
    }

    /// <summary>
    /// RunCurve calls this once for each star that lands.
    /// </summary>
    private void FlyEnd()
    {
        NowFlyindex++;
        if (FlyEndTweener != null)
        {
            // Stopping the previous pulse keeps rapid arrivals from running overlapping scale
            // tweens on the counter.
            FlyEndTweener.Kill();
        }
        // When the last star lands, the start button returns to the menu and the panel hides. The
        // counter below still updates for that star.
        if (NowFlyindex >= StartCount)
        {
            MenuEvent.instance.StartButton.transform.SetParent(MenuEvent.instance.MenuManObj.transform);
            base.gameObject.SetActive(false);
        }
        HomapegeAudioManager.instance.PlayNormalMusic(6, 2);
        // The counter is read back from its text and raised by one, so each star adds one point.
        MenuEvent.instance.SetStartNum(int.Parse(MenuEvent.instance.StartNum.text) + 1);
        FlyEndTweener = JM_Tween.SetTweenScale(MenuEvent.instance.StartNum.gameObject, FlyDelay, 0f, Vector3.one * 0.75f, Vector3.one, Ease.InElastic, true, null, null, null);
    }

    private IEnumerator WaitPlayAudio(float delay)
    {
        yield return new WaitForSeconds(delay);
        HomapegeAudioManager.instance.PlayNormalMusic(5, 3);
    }
}
