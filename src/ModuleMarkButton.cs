/*
 * On click, jumps to the step given to init. Controller's slider, model state and step ID move
 * there, knowledge display is reset, and the top image strip refreshes.
 */
using UnityEngine;

public class ModuleMarkButton : MonoBehaviour
{
	private int StepID;
	
	public ModuleMarkButton()
	{
	}
	
	public void init(int ID)
	{
		this.StepID = ID;
	}
	
	public void Onclick()
	{
		Controller.Instance.Sliderprogress.value = this.StepID;
		Controller.Instance.ShowNowModelState(this.StepID, true);
		Controller.Instance.SetNowStepID(this.StepID);
		CourseManager.instance.ShowKnowLeageIng = false;
		Controller.Instance.SetCanShowKnowledge(true);
		Controller.Instance.OnClickGoNext();
		TopModelImgMove.instance.UpdateImgData(true);
	}
}
