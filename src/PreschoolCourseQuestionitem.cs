/*
 * One answer option, parsed from "text~flag~voice", where a flag above 0 marks it correct. A
 * correct click plays "yes". Only on the first correct click while LoadIng is false does it also
 * play its voice and then ShowknowledgeManager's OnClickNext. A wrong click plays "no" and a sound
 * unless an answer was already taken. ReadNowText lets the question read the options in turn.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PreschoolCourseQuestionitem : MonoBehaviour
{
	public Animator MyAnim;
	
	public Text ShowText;
	
	private bool istrue;
	
	private string VoiceName;
	
	private downloadManager.LoadAllOK ReadEVE;
	
	private GameObject EffectObj;
	
	public PreschoolCourseQuestionitem()
	{
	}
	
	public void Init(string con)
	{
		this.MyAnim.SetBool("read", false);
		string[] fields = con.Split(new char[] { '~' });
		this.ShowText.text = fields[0];
		if (fields.Length >= 2)
		{
			int answerFlag = 0;
			// A flag that does not parse leaves 0, so the option counts as wrong.
			int.TryParse(fields[1], out answerFlag);
			if (answerFlag > 0)
			{
				this.istrue = true;
			}
			else
			{
				this.istrue = false;
			}
		}
		if (fields.Length >= 3)
		{
			this.VoiceName = fields[2];
		}
		else
		{
			this.VoiceName = null;
		}
		this.MyAnim.Play("normal");
	}
	
	public void Onclick()
	{
		if (this.istrue)
		{
			this.MyAnim.Play("yes");
			if (!PreschoolCourseQuestion.LoadIng)
			{
				PreschoolCourseQuestion.LoadIng = true;
				this.GoNext();
			}
		}
		else
		{
			if (PreschoolCourseQuestion.LoadIng)
			{
				return;
			}
			this.MyAnim.Play("no");
			AudioManager.Instance.PlayRecouseAudio(Singleton<AudioBaseDataManager>.Instance.GetAudioBaseData(4).MusicPath, 4, null);
		}
	}
	
	private void GoNext()
	{
		string localCourseAssetBoundlePath = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, this.VoiceName);
		AudioManager.Instance.PlayABAudio(localCourseAssetBoundlePath, 4, new downloadManager.LoadAllOK(ShowknowledgeManager.instance.OnClickNext));
	}
	
	public void ReadNowText(downloadManager.LoadAllOK eve)
	{
		// With no voice the callback fires at once, so the question's read chain skips this item
		// instead of stopping.
		if (this.VoiceName == null)
		{
			eve();
			return;
		}
		this.ReadEVE = eve;
		this.MyAnim.SetBool("read", true);
		string localCourseAssetBoundlePath = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID, this.VoiceName);
		AudioManager.Instance.PlayABAudio(localCourseAssetBoundlePath, 4, new downloadManager.LoadAllOK(this.SetEVE));
	}
	
	private void SetEVE()
	{
		// The caller's callback runs before the read animation resets.
		this.ReadEVE();
		this.MyAnim.SetBool("read", false);
		this.MyAnim.Play("normal");
	}
	
	private void OnDisable()
	{
		base.gameObject.SetActive(false);
		if (this.EffectObj != null)
		{
			this.EffectObj.SetActive(false);
			this.EffectObj.transform.SetParent(null);
			this.EffectObj = null;
		}
	}
}
