/*
 * On its first frame, switches straight to the Homepage scene.
 */
using UnityEngine;

public class EmptyScence : MonoBehaviour {


	void Start () 
	{
		UnityEngine.Application.LoadLevel("Homepage");
	}
}
