using UnityEngine;
using UnityEngine.UI;

public class KnowledgePrefab : MonoBehaviour
{
	public KnowledgePrefab()
	{
	}
	
	public void OnClickClose()
	{
		// Removes the ShowModel exit entry from AppExitManager before closing the panel.
		Singleton<AppExitManager>.Instance.Remove(AppExitManager.ExitLevel.ShowModel);
		ShowknowledgeManager.instance.ClosePanel();
	}
	
	/// <summary>
	/// Toggle handlers fire on both check and uncheck; only the checked state counts as an answer.
	/// </summary>
	public void OnClickFalse(Toggle tog)
	{
		if (tog.isOn)
		{
			ShowknowledgeManager.instance.ChooseFalse();
		}
	}
	
	public void OnClickTrue(Toggle tog)
	{
		if (tog.isOn)
		{
			ShowknowledgeManager.instance.ChooseTrue();
		}
	}
}
