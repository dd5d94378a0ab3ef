/*
 * Shows the delivery detail panel for one order. Init stores the order, decides which action
 * buttons appear, slides the panel in, sizes the background to the given sprite and posts a
 * request for that order's delivery records. MGBack loads the reply into ExpressDataManager, and
 * initItem stacks one item card per record down the scroll content. Each card's Init reads the
 * static Instance, including orddata and ChooseAdressButton, so Init has to set orddata before the
 * reply arrives. OnClickAddPay and ChooseAdress slide this panel out and open the renewal or
 * address panel; RenewScript later reads NowChooseOrderID.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class OrderExpressDetialScript : MonoBehaviour {
    public RectTransform Mainobj;
    public Image BGICO;
    public ScrollRect Scroll_Rect;
    public RectTransform Content;
    public GameObject RenewButton;
    public GameObject ChooseAdressButton;
    /// <summary>
    /// Row pitch in pixels, used both to place each item and to size the scroll content.
    /// </summary>
    int ItemHieght=160;
    int ItemSpance;
    public int NowChooseOrderID;
    public OrderBaseData orddata;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened detail panel; item cards and
    /// RenewScript read it.
    /// </summary>
    public static OrderExpressDetialScript Instance = null;
    void Awake()
    {
        Instance = this;
    }
    void Show()
    {
        // Slides the panel in from 1500 px to the right to its rest position over 0.3 seconds.
        JM_Tween.SetRectTranfromTweenPos(Mainobj, 0.3f, 0, Vector3.right * 1500, Vector3.zero, Ease.InElastic);
    }
    public void OnClose()
    {
        // The object is deactivated only in the completion callback, after the slide-out has
        // finished.
        JM_Tween.SetRectTranfromTweenPos(Mainobj, 0.3f, 0, Vector3.zero, Vector3.right * 1500, Ease.Unset, null, null, () =>
        {
            gameObject.SetActive(false);
        });
    }
    public void Init(Sprite sp,int OrderID)
    {
        NowChooseOrderID = OrderID;
        ChooseAdressButton.SetActive(true);
 
        orddata = Singleton<OrderDataManager>.Instance.GetDataByID(OrderID);
        
       
  
        // Both buttons show only for a renewable order whose state is 1. An item card can still
        // re-show the address button for a non-renewable order with a pending shipment.
        if (orddata.Ordertype == OrderType.Enum_CanRenew&&orddata.OrderState==1)
        {
           
            RenewButton.SetActive(true);
            ChooseAdressButton.SetActive(true);
        }
        else
        {
            RenewButton.SetActive(false);
            ChooseAdressButton.SetActive(false);
        }
        Show();
        BGICO.sprite = sp;
        // The background is sized to the sprite's pixel rect, so it is drawn at its own size.
        BGICO.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, BGICO.sprite.rect.width);
        BGICO.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, BGICO.sprite.rect.height);
        //请求数据
        NetForm nf = new NetForm();
        nf.AddData("userID",Singleton<JM_Player>.Instance.playerInfoData.P_ID+string.Empty);
        nf.AddData("orderID",OrderID+string.Empty);
        // MGBack runs with the reply; until then no item cards are created.
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.GetExpressListByOrderAndUser, nf.data, Singleton<NetBaseDataManager>.Instance.GetExpressInfoByOrederID(), MGBack);
    }
    void MGBack(string mg)
    {
        Dictionary<string, string> message = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(mg);
        // A reply without the list key is ignored and the content stays empty.
        if (message.ContainsKey("expressInfoList"))
        {
            Singleton<ExpressDataManager>.Instance.Load(message["expressInfoList"]);
            initItem();
        }
    }
    void initItem()
    {
        int n = 0;
        foreach (ExpressBaseData data in Singleton<ExpressDataManager>.Instance.GetAllData().Values)
        {
            GameObject TmpObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("OrderExpressItemScript");
            TmpObj.transform.SetParent(Content);
            // n is the row index. For example, the third record has n = 2, so y = -2 * 160 - 20 =
            // -340.
            TmpObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-220, -n * ItemHieght-20, 0);
            TmpObj.transform.localScale = Vector3.one;
            TmpObj.GetComponent<OrderExpressItemScript>().Init(data.Orderid);
            TmpObj.SetActive(true);
            n++;
        }
        // Three records give a content height of 3 * 160 = 480.
        Scroll_Rect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, n * ItemHieght);
        // A value of 1 scrolls the list back to its top.
        Scroll_Rect.verticalNormalizedPosition = 1;
    }
    public void OnClickAddPay()
    {
         
        OnClose();
        Singleton<AppExitManager>.Instance.CanExit = false;
        GameObject TmpObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("RenewPanle");
        TmpObj.transform.SetParent(UI_GameobjectRoot.instance.LoginSystemForward.transform);
        TmpObj.transform.localScale = Vector3.one;
        TmpObj.transform.localPosition = Vector3.zero;
        TmpObj.GetComponent<RenewScript>().Init();
        TmpObj.SetActive(true);
    }
    public void ChooseAdress()
    {
        OnClose();
        GameObject TmpObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("GetShopPath");
        TmpObj.transform.SetParent(UI_GameobjectRoot.instance.ForwardEst.transform);
        TmpObj.transform.localScale = Vector3.one;
        TmpObj.transform.localPosition = Vector3.zero;
        TmpObj.SetActive(true);
       
        // The address type and the chosen order id are passed after the panel is activated.
        TmpObj.GetComponent<GetShopPathScript>().SetAdressType(2, NowChooseOrderID);
    }
}
