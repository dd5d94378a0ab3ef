/*
 * Swipe check: Show stores a close callback, and a press-to-release pointer move of at least 200
 * pixels runs it and hides this object, with JM_Player.Antikids set true only during that call.
 */
using UnityEngine;

public class AntiKidsScript : MonoBehaviour
{

    Vector3 StartPos;
    Vector3 EndPos;
	GMPrompts.CloseEvent CloseEvent;
	
	public void Show(GMPrompts.CloseEvent _CloseEvent= null)
		{
		CloseEvent=_CloseEvent;


		}

    public void OnButtonDown()
    {
        StartPos = Input.mousePosition;
        
    }
    public void OnButtonUP()
    {
        EndPos = Input.mousePosition;

        float distance=Vector3.Distance(StartPos, EndPos);
        if(distance>=200.0f && CloseEvent!=null)
        {
            Singleton<JM_Player>.Instance.Antikids = true;
            CloseEvent();
            Close();
            Singleton<JM_Player>.Instance.Antikids = false;
        }
    }

	public void Close()
		{
		this.gameObject.SetActive(false);
		}
}
