/*
 * Lists renewal offers for the order chosen in the detail panel. Init slides the panel in and
 * posts that order's OrderValue as levelID. mgBack loads the returned goods as in-shop goods, and
 * initItem places a RenewItemScript card for each one with GType 3. A reply without goods closes
 * the panel and shows message 538. Close clears the in-shop goods and slides the panel out before
 * deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class RenewScript : MonoBehaviour {
    public RectTransform MainObj;
    public ScrollRect Scroll_Rect;
    public RectTransform ObjContent;
    public static RenewScript instance=null;
    void Show()
    {
        // The static instance is assigned here rather than in Awake, so it is null until Init has
        // run once.
        instance = this;
        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f, 0, Vector3.right * 1500, Vector3.zero, Ease.InElastic);
    }

    public void Init()
    {
          Show();
            //获取商店价格
        NetForm nf = new NetForm();
        // The level id comes from the order whose id the detail panel stored when it was opened.
        nf.AddData("levelID", Singleton<OrderDataManager>.Instance.GetDataByID(OrderExpressDetialScript.Instance.NowChooseOrderID).OrderValue + string.Empty);
        NetPost.Instance.Post(nf.data, Singleton<NetBaseDataManager>.Instance.GetGoodsSellGet(), mgBack);
      
    }
    void mgBack(string mg)
    {
       
        Dictionary<string, string> message = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(mg);
        if (message.ContainsKey("goodsInfoList"))
        {
            Singleton<GoodsDataManager>.Instance.LoadInit(message["goodsInfoList"], GoodsType.NormalGoods_InShop, Singleton<DownloadDef>.Instance.MessageColumnSprit, Singleton<DownloadDef>.Instance.MessageRowSprit);
            initItem();
        }
        else
        {
            Close();
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(538).Con);
        }
    }
    void initItem()
    {
        int n = 0;
        foreach (GoodsBaseData data in Singleton<GoodsDataManager>.Instance.GetAllGoodsData(GoodsType.NormalGoods_InShop).Values)
        {
            // Only goods of type 3 get a card; the other goods are skipped.
            if (data.GType != 3)
                continue;
            GameObject TmpObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("RenewItemPferb");
            TmpObj.transform.SetParent(ObjContent);
            TmpObj.transform.localScale =Vector3.one;
            // Cards are spaced 250 px apart starting at 120. For example, n = 2 is placed at 620,
            // and three cards give a content width of 750.
            TmpObj.transform.localPosition = new Vector3(120 + n * 250, 0, 0);
            TmpObj.GetComponent<RenewItemScript>().Init(data.G_ID);
            TmpObj.SetActive(true);
            n++;
        }
        Scroll_Rect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, n * 250);
        Scroll_Rect.horizontalNormalizedPosition = 0;
    }
    public void Close()
    {
        // The in-shop goods data is cleared before the slide-out starts.
        Singleton<GoodsDataManager>.Instance.ClearInShopData();
      JM_Tween.SetRectTranfromTweenPos
            (MainObj, 0.3f, 0, Vector3.zero, Vector3.right * 1500, Ease.Unset, null, null, () =>
              {
                  // The panel is deactivated only after the tween completes.
                  gameObject.SetActive(false);
              });
    }
}
