using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one exit handler per face level and shows the exit panel on a back action.
/// </summary>
public class AppExitManager : Singleton<AppExitManager>
{
	public delegate void Exit();
	public enum PanleEnum { TrainCarrage }
	public static class ExitLevel { public const int ShowModel = 3; }

	public bool ShowEndpanle=false;//是否显示退出界面

	private Dictionary<int,Exit> Data=new Dictionary<int, Exit> ();

	public bool CanExit=true;
	
	public void Add(int faceLevel,Exit Delegate)
		{
		// A second handler added for the same level replaces the first one.
		Data[faceLevel]=Delegate;

		}
	
	public void Remove(int faceid)
		{
		Data.Remove(faceid);

		CanExit=true;
		}

	public void GoBack()
	{
		// An open prompt blocks back; otherwise the panel of the highest face level closes itself
		// (its handler removes it), and only with none registered does the exit panel show.
		if(!CanExit)
			return;
		// Handlers of panels that went with their scene are dropped.
		foreach(KeyValuePair<int,Exit> handler in new List<KeyValuePair<int,Exit>>(Data))
			if(handler.Value.Target is UnityEngine.Object && (UnityEngine.Object)handler.Value.Target==null)
				Data.Remove(handler.Key);
		if(Data.Count>0)
		{
			int top=int.MinValue;
			foreach(int faceLevel in Data.Keys)
				top=Math.Max(top,faceLevel);
			Data[top]();
			return;
		}

		// The ShowEndpanle flag keeps repeated back presses from opening the panel again until
		// ExitPanle cancels it.
		if(!ShowEndpanle)
		{
			GameObject exitObj= JM_UIObjectManager.Instance.GetUIObjectByName("ExitPanel");
			exitObj.transform.SetParent(UI_GameobjectRoot.instance.ForwardEst.transform);
			exitObj.transform.localScale=Vector3.one;
			// The z value of -300 places the panel in front of the other UI under ForwardEst.
			exitObj.transform.localPosition= new Vector3(0f,0f,-300f);
			exitObj.SetActive(true);
				ShowEndpanle=true;
		}
		return;
	}
}
