/*
 * Runs a feedback panel that slides in on enable and then registers its Close with the exit
 * manager under key 2. Submitting non-empty text posts it with the user's ID. Any reply closes the
 * panel, and Close removes the key again.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Net.Mail;
public class SuggestionScript : MonoBehaviour
{
	private enum sendtype
	{
		OK = 0,
		Canle = 1,
		Err = 2,
		NUll = 3
	}

	public RectTransform MainObj;
	public Text help;
	public Text desc;
	public InputField InputText;
	private SmtpClient _smtpClient;
	private string sendok;
	private string senderr;
	private string sendcanle;
	private bool send;
	private sendtype _sendtype = sendtype.NUll;

	private void OnEnable()
	{
		desc.text = Singleton<ErrCodeManager>.Instance.GetErrCodeData(518).Con;
		help.gameObject.SetActive(false);

		InputText.text = string.Empty;
		sendok = Singleton<ErrCodeManager>.Instance.GetErrCodeData(511).Con;
		senderr = Singleton<ErrCodeManager>.Instance.GetErrCodeData(512).Con;
		sendcanle = Singleton<ErrCodeManager>.Instance.GetErrCodeData(510).Con;
		send = false;
		// Close is registered only after the slide-in finishes, so the exit path cannot close the
		// panel mid-animation.
		JM_Tween.SetRectTranfromTweenPos(MainObj, 0.5f, 0f, Vector3.right * 1500f, Vector3.zero, Ease.OutElastic, null, null, delegate
		{
			Singleton<AppExitManager>.Instance.Add(2, Close);
			Singleton<AppExitManager>.Instance.CanExit = true;
		});
	}

	public void OnClickSubmit()
	{
		// Empty input shows the help text instead of posting; typing hides it again.
		if (InputText.text.Length < 1)
		{
            help.gameObject.SetActive(true);
			return;
		}
		NetForm netForm = new NetForm();
		netForm.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
		netForm.AddData("suggestInfo", InputText.text);
		NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.suggestAdd, netForm.data, Singleton<NetBaseDataManager>.Instance.SuggestAddPath(), MGBack);
	}

	public void OnInputValueChange()
	{
		help.gameObject.SetActive(false);
	}

	private void MGBack(string message)
	{
       // The reply is parsed, but the panel closes whatever it contains.
       Dictionary<string, string> dictionary = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        Close();
	}


	public void Close()
	{
		Singleton<AppExitManager>.Instance.Remove(2);
		JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f, 0f, Vector3.zero, Vector3.right * 1500f, Ease.Unset, null, null, delegate
		{
			base.gameObject.SetActive(false);
		});
	}
}
