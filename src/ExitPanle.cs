/*
 * Exit panel buttons: cancel hides it and clears the shown flag; exit quits.
 */
using UnityEngine;

public class ExitPanle : MonoBehaviour 
{

	public void OnClickCanle()
	{
		this.gameObject.SetActive(false);
		AppExitManager.Instance.ShowEndpanle=false;
	}

	public void OnClickExit()
	{
		Application.Quit();
	}

	
}
