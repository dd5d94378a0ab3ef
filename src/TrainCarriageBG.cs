/*
 * Holds three editor-assigned Image references and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainCarriageBG : MonoBehaviour
{
	public Image BG_trainCarrage;

	public Image BG_Frame;

	public Image BG_blackboard;
}
