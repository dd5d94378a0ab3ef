/*
 * Keeps the last awakened instance in a static field, exposing its model container.
 */
using UnityEngine;

public class ShowModel : MonoBehaviour
{
	public GameObject ModeContainer;

	public static ShowModel instance = null;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
	}
}
