/*
 * Lists the player's orders as horizontally scrolling cards. Enabling the panel runs Show, which
 * tweens it in and calls InitData. Back stores the returned order list in OrderDataManager.
 * InitThemeGoodsData then requests theme data only for non-renewable orders whose theme is not
 * loaded yet, and InitItem spawns one card per order once that data is in place. OnClose
 * reactivates LastObj, which has to be set first through SetLastObj, then slides this panel out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class OrderPanleScript : MonoBehaviour {
    public RectTransform MainObj;
        
    public ScrollRect Scroll_Rect;
    public RectTransform Content;
    GameObject LastObj;
    /// <summary>
    /// Card width and gap in pixels, used both for card positions and for the content width.
    /// </summary>
    int itemwidth=336;
    int itemspance = 24;
    /// <summary>
    /// Assigned in Start, so it stays null until the panel has been enabled and its Start has run.
    /// </summary>
    public static OrderPanleScript Instance = null;
    // Use this for initialization
    void Start () {
        Instance = this;
    }
    public void SetLastObj(GameObject obj)
    {
        LastObj=obj;
    }
    void OnEnable()
    {
        Show();
    }

    public void OnClose()
    {
        // The shop panel's CloseToHomePage flag is saved before LastObj is reactivated and written
        // back afterwards, so its current value survives the reactivation.
        ShopPanle shop = LastObj.GetComponent<ShopPanle>();
        if (shop != null)
        {
            bool closeToHomePage = shop.CloseToHomePage;
        
            LastObj.SetActive(true);
           
            shop.SetCloseToHomepage(closeToHomePage);
        }
        else
        {
            LastObj.SetActive(true);
        }
     // The panel is deactivated only after the 0.3 second slide-out completes.
     JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f, 0, Vector3.zero, Vector3.right * 1500, Ease.Unset, null, null, ()=> {
        gameObject.SetActive(false);
			});
	}

    public void Show()
    {
        // Turning an inactive panel on runs OnEnable, which shows it and requests the orders once.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            return;
        }
        // MainObj is switched on here because RenewItemScript hides it before calling Show to
        // reload the list.
        MainObj.gameObject.SetActive(true);
        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f,0, Vector3.right * 1500, Vector3.zero, Ease.InElastic);
        InitData();
    }
    /// <summary>
    /// 请求订单数据
    /// </summary>
    void InitData()
    {
      
        NetForm nf = new NetForm();
        nf.AddData("userID",Singleton<JM_Player>.Instance.playerInfoData.P_ID+string.Empty);
        // Back handles the reply; the rest of the loading chain starts from there.
        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.OrderInfoKey, nf.data, Singleton<NetBaseDataManager>.Instance.GetOrderInfoPath(), Back);
    }
    void Back(string message)
    {
        Dictionary<string, string> reply = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        if (reply.ContainsKey("orderInfoList"))
        {
            Singleton<OrderDataManager>.Instance.Load(reply["orderInfoList"]);
            
            InitThemeGoodsData();
        }
        else
        {
            // Without an order list in the reply, nothing is drawn and the previous content stays.
            return;
          
        }
    }
    void InitThemeGoodsData()
    {
        // The form's data dictionary is used as a set of theme ids, so two orders with theme 7
        // give a single key "7".
        NetForm missingThemes = new NetForm();
        NetForm nf = new NetForm();

        string ThemeKeys = null;
        //主題
        foreach (OrderBaseData data in Singleton<OrderDataManager>.Instance.GetAllData().Values)
        {
            if (data.Ordertype == OrderType.Enum_CanNotRenew&&Singleton<ThemeDataManager>.Instance.GetThemeBaseDara(data.OrderValue) == null)
            {
                missingThemes.data[data.OrderValue + string.Empty] = data.OrderValue + string.Empty;
           
            }
        }
        foreach (string val in missingThemes.data.Keys)
        {
            // The keys are joined with a trailing separator, for example themes 7 and 9 give
            // "7|9|". ThemeKeys starts as null and stays null when no theme is missing.
            ThemeKeys += val+"|";

        }
        // When no theme is missing, the cards are drawn at once without a second request.
        if (ThemeKeys == null)
        {
            InitItem();
            return;
        }
        nf.AddData("themeID", ThemeKeys);
        //继续请求
        NetPost.Instance.Post(nf.data, Singleton<NetBaseDataManager>.Instance.GetThemeListByThemeID(), Message);
    }
    void Message(string mg)
    {
        Dictionary<string, string> message = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(mg);
        // Without theme data in the reply, no cards are drawn.
        if(message.ContainsKey("themeInfo")){
            Singleton<ThemeDataManager>.Instance.AddData(message["themeInfo"], 0, Singleton<DownloadDef>.Instance.MessageColumnSprit, Singleton<DownloadDef>.Instance.MessageRowSprit);
            InitItem();
        }
    }
    
    /// <summary>
    /// 初始化订单渲染
    /// </summary>
    void InitItem()
    {
       
        //设置content大小
      
        int n = Singleton< OrderDataManager>.Instance.GetAllData().Count;
       
        // The width is one leading gap plus one card and gap per order. For example, three orders
        // give 24 + 3 * 360 = 1104.
        Scroll_Rect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemspance +n * (itemwidth + itemspance));
        int i = 0;
        //渲染Item
        foreach (OrderBaseData data in Singleton<OrderDataManager>.Instance.GetAllData().Values)
        {
            GameObject TmpObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("OrderItemPrefb");
            TmpObj.transform.SetParent(Content);
            TmpObj.transform.localPosition = Vector3.right * 1500;
            TmpObj.transform.localScale = Vector3.one;
            // The x value is each card's centre. Card 0 sits at 24 + 168 = 192, and card 1 at 552.
            Vector3 end = new Vector3(itemspance + (itemwidth / 2) + i * (itemwidth + itemspance), 0, 0);
            // Each card slides in from 1500 px over 0.1 seconds. Its start is delayed by 0.13
            // seconds per index, so the cards arrive one after another.
            JM_Tween.SetRectTranfromTweenPos(TmpObj.GetComponent<RectTransform>(), 0.1f,0.13f*i,Vector3.right*1500,end,Ease.Unset);
            TmpObj.GetComponent<OrderItemScript>().init(data.OrderID);
            TmpObj.SetActive(true);
            i++;
        }
        // A value of 0 scrolls the list to its left end.
        Scroll_Rect.horizontalNormalizedPosition = 0;
    }
    
}
