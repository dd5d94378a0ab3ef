/*
 * Stores this toggle's pay type as the shared current choice, and turns the toggle on when it is
 * shown if its type matches that choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class PayTypeChoose : MonoBehaviour 
{
    public PayType PType;
    public Toggle toggle;
	public void OnSelect() 
    {
        UI_GameobjectRoot.instance.NowChoosePayType = PType;
	}
    void OnEnable()
    {
        if(UI_GameobjectRoot.instance.NowChoosePayType == PType)
        {
            toggle.isOn = true;
        }
    }
}
