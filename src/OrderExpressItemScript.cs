/*
 * Fills one delivery-record card from ExpressDataManager by id and reads the detail panel's static
 * Instance for the order's type and theme. For a non-renewable order, the title is the theme name
 * followed by message 542; otherwise it is the delivery date followed by that message. Stage 1
 * gets the Stage_Send colour and message 543, and any other stage gets Stage_Sent and 544.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderExpressItemScript : MonoBehaviour {
    public Text Text_DateName;
    public Text Text_StageText;
    public Text Text_ExpressName;
    public Text Text_ExpressNum;
    public Text Text_Name;
    public Text Text_Tel;
    public Text Text_Adress;
    public Color32 Stage_Send;
    public Color32 Stage_Sent;
    public void Init(int id)
    {
        ExpressBaseData data = Singleton<ExpressDataManager>.Instance.GetExpressDataByID(id);
        // A stage-1 record of a non-renewable order turns the address button back on, after the
        // detail panel's Init has hidden it for that order type.
        if (data.ExpressStage == 1&&OrderExpressDetialScript.Instance.orddata.Ordertype==OrderType.Enum_CanNotRenew)
        {
            OrderExpressDetialScript.Instance.ChooseAdressButton.SetActive(true);
        }
        if (OrderExpressDetialScript.Instance.orddata.Ordertype == OrderType.Enum_CanNotRenew)
        {
            //名字
            Text_DateName.text = Singleton<ThemeDataManager>.Instance.GetThemeBaseDara(OrderExpressDetialScript.Instance.orddata.OrderValue).Name + Singleton<ErrCodeManager>.Instance.GetErrCodeData(542).Con;
        }
        else
        {
            Text_DateName.text = data.ExpressDate+Singleton<ErrCodeManager>.Instance.GetErrCodeData(542).Con;
        }
        //快递状态
        if (data.ExpressStage == 1)
        {
            Text_StageText.color = Stage_Send;
            Text_StageText.text = Singleton<ErrCodeManager>.Instance.GetErrCodeData(543).Con;
        }
        else
        {
            Text_StageText.color = Stage_Sent;
            Text_StageText.text = Singleton<ErrCodeManager>.Instance.GetErrCodeData(544).Con;
        }

        Text_ExpressName.text = data.ExpressCorpation;
        Text_ExpressNum.text = data.ExpressNum;
        Text_Name.text = data.ExpName;
        Text_Tel.text = data.ExpTel;
        Text_Adress.text = data.ExpAdress;
        
    }
    void OnDisable()
    {
        gameObject.SetActive(false);
    }
}
