/*
 * Runs an in-app payment. Init fills the panel from goods data and slides it in. OnClickPay posts
 * an order request, and PayCallback passes the reply to the Android activity's StartPay, saves
 * settings and shows a prompt whose close event queries the order state. StateBack shows the
 * result by traState, updates the player's credit from userPoint, refreshes the shop and order
 * panels and slides this panel out. goodsid, _GoodsType, data, NetData and OrderCode carry state
 * between these steps, so they must run in that order. Renew goods go to a separate renewal
 * endpoint with the chosen order id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;
using DG.Tweening.Core;

public class Pay_PanleScript : MonoBehaviour 
{
    public Text ShowTip;
    public Text ShowPriceTip;

    public Button PayButton;

    public RectTransform MainObj;

    private int goodsid;
    /// <summary>
    /// Callback that Close runs if one was given to Init.
    /// </summary>
    downloadManager.LoadAllOK EVE;

    private GoodsBaseData data;

    Dictionary<string, string> NetData;

    private GoodsType _GoodsType;
    //--Pay
    private string OrderCode = string.Empty;
    #region  InitData
    public void Init(int GID,GoodsType type,downloadManager.LoadAllOK eve = null)
    {
        goodsid = GID;
        _GoodsType = type;
        EVE = eve;

        
        data = Singleton<GoodsDataManager>.Instance.GetGoodsData(GID, type);
        // An unknown goods item shows the error text and a zero price, and paying is disabled.
        if (data == null)
        {
            PayButton.interactable = false;
            ShowTip.text = Singleton<ErrCodeManager>.Instance.GetErrCodeData(520).Con;
            ShowPriceTip.text = "0元";
        }
        else
        {
            PayButton.interactable = true;
            ShowTip.text = data.GName;
            ShowPriceTip.text = "应付金额:" + data.RMB_now + "元";
        }

        show();
    }
    #endregion
    public void OnClickPay()
    {
        string Path = Singleton<NetBaseDataManager>.Instance.GetPayPath();

        NetForm Form = new NetForm();

        Form.AddData("comID", goodsid + "");
        Form.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + "");
        // The channel is sent as the enum value of the pay type chosen on the shared root, e.g. a
        // type with value 2 sends "2".
        Form.AddData("payChannelID",(int)UI_GameobjectRoot.instance.NowChoosePayType + "");
        Form.AddData("traType", (int)_GoodsType + "");
        // A renewal sends both the goods id and the chosen order id to the renewal endpoint; every
        // other type goes to the plain pay path.
        if (_GoodsType == GoodsType.Renew)
        {
            Form.AddData("goodsID", goodsid + "");
            Form.AddData("orderID", OrderExpressDetialScript.Instance.NowChooseOrderID + "");
            NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.RenewOrder_RMB, Form.data, Singleton<NetBaseDataManager>.Instance.GetRenewOrderRMB(), PayCallback);

            return;
        }
        else
        {
            NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.GetPayInterface, Form.data, Path, PayCallback);
        }
    }

    void PayCallback(string messg)
    {
        UMScript.instance.SetEvent(6, false);

        NetData = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(messg);
        // A resultCode key marks a server error and selects the message shown; int.Parse throws if
        // the code is not a number.
        if (NetData.ContainsKey("resultCode"))
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(int.Parse(NetData["resultCode"])).Con, null, null, false, null, true);
            return;
        }
        #region PayStart
        // Only a non-empty reply goes to the activity's StartPay, and it is passed as the raw
        // message.
        if (messg != null && messg.Length > 0)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("StartPay", messg);

            //支付暂存DataSet
            Singleton<SetDataManager>.Instance.SaveData();
            // NetData must hold orderNo here, or the indexer throws KeyNotFoundException.
            GetOrderStage(NetData["orderNo"]);
        }
        #endregion
    }
    /// <summary>
    /// Repeats the end of PayCallback: save, then prompt with NetData's orderNo, so PayCallback
    /// must have filled NetData first.
    /// </summary>
    void StartAppApy()
    {
        //支付暂存DataSet
        Singleton<SetDataManager>.Instance.SaveData();
        GetOrderStage(NetData["orderNo"]);
    }
    /// <summary>
    /// Stores the order number and shows a prompt whose close event is the overload below, so the
    /// state query waits until the user dismisses it.
    /// </summary>
    void GetOrderStage(string OrderID)
    {
        OrderCode = OrderID;

        GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(546).Con, null, null, false, new GMPrompts.CloseEvent(GetOrderStage), true);
    }
    void GetOrderStage()
    {
        string Path = Singleton<NetBaseDataManager>.Instance.GetOrderStatepath();
        NetForm form = new NetForm();

        form.AddData("orderNo", OrderCode);
        form.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + "");

        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.OrderState, form.data, Path, StateBack);
    }
    void StateBack(string messg)
    {
        Dictionary<string, string> reply = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(messg);
        if (reply.ContainsKey("traState"))
        {
            //Check Credit
            // Without userPoint the player's credit is kept as it is.
            if (reply.ContainsKey("userPoint"))
            {
                int credit = Singleton<JM_Player>.Instance.playerInfoData.PCredit;
                // TryParse sets credit to 0 when userPoint is not a number, so the player's credit is
                // reset and not kept.
                int.TryParse(reply["userPoint"], out credit);
                Singleton<JM_Player>.Instance.playerInfoData.PCredit = credit;
            }

            // traState picks the message: 1, 2 and 3 map to fixed texts, and 2 also adds the goods
            // name and sends an event; any other value appends the raw reply.
            int StateID = int.Parse(reply["traState"]);
            switch (StateID)
            {
                case 1:
                    GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(556).Con, null, null, false, null, true);
                    break;
                case 2:
                    GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(540).Con + ":" + data.GName, null, null, false, null, true);
                    UMScript.instance.SetEvent(7, false);
                    break;
                case 3:
                    GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(557).Con, null, null, false, null, true);
                    break;
                default:
                    GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(557).Con + messg, null, null, false, null, true);
                    break;
            }
        }
        else
        {
            // A reply without traState shows a generic error, but the panels below are still
            // refreshed and this panel still closes.
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(17).Con, null, null, false, null, true);
        }
        //----ReflushData
        if(ShopPanle.instance != null)
        {
            ShopPanle.instance.ReflushCredit();
        }
        // The order list is rebuilt only while its panel is active, by hiding its main object and
        // calling Show again.
        if(OrderPanleScript.Instance!=null&&OrderPanleScript.Instance.gameObject.activeSelf)
        {
            OrderPanleScript.Instance.MainObj.gameObject.SetActive(false);
            OrderPanleScript.Instance.Show();
        }

        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f,0,Vector3.zero,Vector3.right * 1500,Ease.Unset,null,null,()=> 
        {
            gameObject.SetActive(false);
        });
    }


    /// <summary>
    /// Fetches only the user's credit; CreditBack applies it the same way StateBack does and then
    /// refreshes the shop.
    /// </summary>
    void GetCredit()
    {
        NetForm form = new NetForm();
        form.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + "");
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserCredit, form.data, Singleton<NetBaseDataManager>.Instance.GetUserCredit(), CreditBack);
    }
    void CreditBack(string mg)
    {
        Dictionary<string, string> reply = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(mg);
        if (reply.ContainsKey("userPoint"))
        {
            //Check Credit
            int credit = Singleton<JM_Player>.Instance.playerInfoData.PCredit;
            // If userPoint is not numeric, TryParse leaves credit at 0, and that 0 is stored.
            int.TryParse(reply["userPoint"], out credit);
            Singleton<JM_Player>.Instance.playerInfoData.PCredit = credit;
        }
        if (ShopPanle.instance != null)
        {
            ShopPanle.instance.ReflushCredit();
        }
    }


    void show()
    {
        // The slide-in starts 1500 units to the right and eases to zero with an elastic overshoot.
        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.5f, 0, Vector3.right * 1500, Vector3.zero, Ease.OutElastic);
        gameObject.SetActive(true);
    }
    public void Close()
    {
        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f,0,Vector3.zero,Vector3.right * 1500,Ease.Unset,null,null,()=> 
        {
            gameObject.SetActive(false);
        });
        // EVE runs right away, before the slide-out tween finishes.
        if(EVE != null)
        {
            EVE.Invoke();
        }
    }
}
