/*
 * Refreshes the personal panel every time it is enabled. A visitor sees the login panel instead of
 * the logged-in view, while any other login state shows name, credit and VIP name from the player
 * data. Shop buttons 2 to 4 are hidden when SetVipType is 1 and shown otherwise; button 1 is not
 * touched.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginSucceedPanelObject : MonoBehaviour
{
    public InputField Name;

    public Text Money;

    public Text VIPType;

    public GameObject LoginPanle;

    public GameObject LoginScrusse;
    //商城4个按键
    public GameObject ShopButton1;
    public GameObject ShopButton2;
    public GameObject ShopButton3;
    public GameObject ShopButton4;


    public void Init()
    {
        switch ((LoginState)Singleton<JM_Player>.Instance.playerInfoData.P_LoginState)
        {
            case LoginState.Visitor:
                {
                    LoginScrusse.SetActive(false);

                    LoginPanle.SetActive(true);
                    break;
                }
            default:
                {
                    Name.text = Singleton<JM_Player>.Instance.playerInfoData.P_Name;
                    // Credit is turned into text by concatenating it with an empty string.
                    Money.text = Singleton<JM_Player>.Instance.playerInfoData.P_Credit + "";
                    VIPType.text = Singleton<JM_Player>.Instance.playerInfoData.P_VipName;
                    LoginScrusse.SetActive(true);
                    LoginPanle.SetActive(false);
                    break;
                }
        }
        if (Singleton<JM_Player>.Instance.playerInfoData.SetVipType == 1)
        {
            ShopButton2.SetActive(false);
            ShopButton3.SetActive(false);
            ShopButton4.SetActive(false);
        }
        else
        {
            ShopButton2.SetActive(true);
            ShopButton3.SetActive(true);
            ShopButton4.SetActive(true);
        }
    }


    private void OnEnable()
    {
        // Because Init runs from OnEnable, changes to the player data appear whenever the panel is
        // shown again.
        Init();
    }

}
