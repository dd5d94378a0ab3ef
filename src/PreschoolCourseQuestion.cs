/*
 * Shows one spoken multiple-choice question built from a single string. The string is split on
 * '|'; the first section is "title~voice" and each later one goes to a
 * PreschoolCourseQuestionitem. Init slides the panel in and plays the title voice. When that voice
 * ends, ReadVoiceEnd reads each item's voice in order. The static LoadIng is shared with the items
 * so that only the first correct click advances.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PreschoolCourseQuestion : MonoBehaviour
{
	public Text ShowTitleText;
	
	public RectTransform MainObj;
	
	public RectTransform Content;
	
	public static bool LoadIng = false;
	
	private int NowReadIndex;
	
	private List<PreschoolCourseQuestionitem> PreschoolScriptData = new List<PreschoolCourseQuestionitem>();
	
	private Tweener MoveTween;
	
	private Vector3 startpos = new Vector3(0f, 256f, 0f);
	
	private Vector3 MainObjInPos = new Vector3(156f, -27f, 0f);
	
	private Vector3 MainObjOutPos = new Vector3(1000f, -27f, 0f);
	
	public PreschoolCourseQuestion()
	{
	}
	
	public void Init(string path)
	{
		// Reset so a correct click on the new question is accepted again.
		PreschoolCourseQuestion.LoadIng = false;
		// Stops any slide still running from an earlier Init or OutAnim before starting the new
		// one.
		TweenExtensions.Kill(this.MoveTween);
		base.gameObject.SetActive(true);
		this.NowReadIndex = 0;
		this.MainObj.anchoredPosition3D = this.MainObjOutPos;
		this.MoveTween = JM_Tween.SetRectTranfromTweenPos(this.MainObj, 0.25f, 0f, this.MainObjOutPos, this.MainObjInPos, Ease.Unset, null, null, null);
		// The split never returns null, so the null check on titleVoice always passes.
		string[] sections = path.Split(new char[] { '|' });
		// The first section must contain '~', otherwise this index throws.
		string titleVoice = sections[0].Split(new char[] { '~' })[1];
		this.ShowTitleText.text = sections[0].Split(new char[] { '~' })[0];
		if (titleVoice != null)
		{
			string localCourseAssetBoundlePath = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, titleVoice);
			AudioManager.Instance.PlayABAudio(localCourseAssetBoundlePath, 4, new downloadManager.LoadAllOK(this.ReadVoiceEnd));
		}
		this.PreschoolScriptData.Clear();
		int sectionCount = sections.Length;
		// Items are 166 units apart and centred on y 0. For example, 3 items (4 sections) start at 166,
		// then 0, then -166. The panel height is 134 plus 166 per item.
		float firstItemY = (sectionCount - 2) * 83;
		this.MainObj.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 134 + (sectionCount - 1) * 166);
		for (int i = 1; i < sectionCount; i++)
		{
			// Spaces are stripped from the whole section, so item text is shown without them.
			sections[i] = sections[i].Replace(" ", string.Empty);
			if (sections[i] == null || sections[i] == string.Empty)
			{
				// An empty section ends the setup, so no items after it are created, although the
				// panel height set above already counts them.
				return;
			}
			GameObject itemObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("PreschoolCourseQuestionitem" + i);
			PreschoolCourseQuestionitem item = itemObj.GetComponent<PreschoolCourseQuestionitem>();
			item.Init(sections[i]);
			this.PreschoolScriptData.Add(item);
			itemObj.transform.SetParent(this.Content);
			itemObj.transform.localScale = Vector3.one;
			itemObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(this.startpos.x, firstItemY - (i - 1) * 166f, this.startpos.z);
			itemObj.SetActive(true);
		}
	}
	
	public void OutAnim(float tim)
	{
		this.MoveTween = JM_Tween.SetRectTranfromTweenPos(this.MainObj, tim, 0f, this.MainObjInPos, this.MainObjOutPos, Ease.Unset, null, null, delegate ()
		{
			base.gameObject.SetActive(false);
		});
	}
	
	private void ReadVoiceEnd()
	{
		int count = this.PreschoolScriptData.Count;
		if (count > this.NowReadIndex)
		{
			// Each item calls back here when its voice ends, so reading moves one item at a time
			// until the list runs out.
			this.PreschoolScriptData[this.NowReadIndex++].ReadNowText(new downloadManager.LoadAllOK(this.ReadVoiceEnd));
		}
	}
}
