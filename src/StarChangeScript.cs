/*
 * Shows a star-to-credit exchange panel. It first asks the server for the exchange rate, then
 * previews stars × rate. Confirming posts the exchange, and success stores the returned credit and
 * resets the player's stars to zero.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarChangeScript : MonoBehaviour
{
	public RectTransform MainObj;
	public Text Text_StarCount;
	public Text Text_Credit;

	/// <summary>
	/// Falls back to 0 if the server's rate fails to parse, since TryParse writes 0 on failure.
	/// </summary>
	private int NewRate = 1;

	public void Init()
	{
		GetStarChangeProportion();
	}

	private void InitPanle()
	{
		Show();
		Text_StarCount.text = Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount + string.Empty;
		// The preview is stars × rate. For example, 12 stars at a rate of 5 shows 12 × 5 = 60.
		Text_Credit.text = Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount * NewRate + string.Empty;
	}

	private void GetStarChangeProportion()
	{
		NetForm netForm = new NetForm();
		netForm.AddData(string.Empty, string.Empty);
		NetPost.Instance.Post(netForm.data, Singleton<NetBaseDataManager>.Instance.GetUserStarExchangeRate(), ChangeBack);
	}

	private void ChangeBack(string message)
	{
		Dictionary<string, string> dictionary = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
		// An empty or null reply shows prompt 502, and the panel is never shown.
		if (message == null || message == string.Empty)
		{
			GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(502).Con, null, null, false);
		}
		else if (dictionary.ContainsKey("starPointExchangeRate"))
		{
			int.TryParse(dictionary["starPointExchangeRate"], out NewRate);
			InitPanle();
		}
		else
		{
			GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(552).Con, null, null, false);
		}
	}

	public void OnClickChange()
	{
		// With no stars nothing is posted, and the panel just closes.
		if (Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount > 0)
		{
			NetForm netForm = new NetForm();
			netForm.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
			NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserStarExchange, netForm.data, Singleton<NetBaseDataManager>.Instance.GetUserStarExchange(), mgBack);
		}
		else
		{
			Close();
		}
	}

	private void mgBack(string message)
	{
		Dictionary<string, string> dictionary = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
		if (dictionary.ContainsKey("userPoint"))
		{
			int result = 0;
			int.TryParse(dictionary["userPoint"], out result);
			// Credit is taken from the server value, not computed locally. Stars are zeroed, and
			// the menu counter is then set from that zero.
			Singleton<JM_Player>.Instance.playerInfoData.PCredit = result;
			Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount = 0;
			// The login panel is refreshed only if one exists.
			if (UI_GameobjectRoot.instance.LoginSucceedPanel != null)
			{
				UI_GameobjectRoot.instance.LoginSucceedPanel.Init();
			}
			MenuEvent.instance.SetStartNum(Singleton<JM_Player>.Instance.playerInfoData.UserAllStarCount);
			Close();
			GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(550).Con, null, null, false);
		}
		else
		{
			Close();
			GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(551).Con, null, null, false);
		}
	}

	private void Show()
	{
		JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f, 0f, Vector3.right * 1500f, Vector3.zero, Ease.InElastic, null, null, null);
	}

	public void Close()
	{
		// Closes faster than it opens: 0.2 s out versus 0.3 s in.
		JM_Tween.SetRectTranfromTweenPos(MainObj, 0.2f, 0f, Vector3.zero, Vector3.right * 1500f, Ease.Unset, null, null, new TweenCallback(() => { base.gameObject.SetActive(false); }));
	}
}
