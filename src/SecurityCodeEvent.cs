/*
 * Sends an SMS code to a typed phone number and, on any reply, locks the send button for 60
 * seconds with a self-restarting one-second coroutine.
 */
using UnityEngine; 
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine.UI;
public class SecurityCodeEvent : MonoBehaviour {
	public InputField MobilePhone;		//手机号码
	public Text MobilePhoneFormatHelp;	//窗口帮助
	public Button Button;//发送按钮
	public Text SurplusTimeText;//剩余时间
	int SurplusTime = 60;
	//触发发送按钮
	public void OnClickEvent()
	{
		string MPRegex = LoginSystemCheck.CheckMobilePhone(MobilePhone.text);//电话验证
		if(MPRegex != "OK")
		{
			if(MPRegex == "LengthError")
			{
				MobilePhoneFormatHelp.text = "同学，你输入的手机号码长度没有11位～！";
			}
			else
			{
				MobilePhoneFormatHelp.text = "同学，你输入的手机号码中有非数字～！";
			}
		}
		else
		{
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add("userMobile", MobilePhone.text);
			// Only a number that CheckMobilePhone reports "OK" is posted; otherwise only the help
			// text changes.
			NetPost.Instance.Post(postData, Singleton<NetBaseDataManager>.Instance.GetSecurityCodePath(), Callback);
		}
	}
	//回调
	private void Callback(string message)
	{
		// Every reply, even a failure, starts the lock; the message is only logged.
		Debug.Log(message);
		Button.interactable = false;
		SurplusTimeText.text = SurplusTime + string.Empty;
		StartCoroutine(Time());
	}
	 IEnumerator Time() 
	 {
		yield return new WaitForSeconds(1f);
		SurplusTime --;
		SurplusTimeText.text = SurplusTime + string.Empty;
        if (SurplusTime == 0)
        {
            Button.interactable = true;
            SurplusTime = 60;
        }
        else
        {
            StartCoroutine(Time());
        }
	 }
}
