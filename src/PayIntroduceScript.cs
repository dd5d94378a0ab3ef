/*
 * Shows a goods item's name, prices and description on a panel that slides in from the right, and
 * loads a 3D preview model into DescObj. Init looks up the goods data, then uses the local file if
 * it exists; if not, it clears the item's local folder, uses the server path and marks the asset
 * new, so DownOk writes the downloaded bytes to the local path before placing the model.
 * OnClickToPay checks login and the anti-kids gate, closes this panel and opens the order-detail
 * panel with the same id and type. G_ID, G_Type and data set by Init are read by every later call,
 * so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;


public class PayIntroduceScript : MonoBehaviour
{
    public RectTransform Rect_Transform;
    public Text Text_GoodsName;
    public Text Text_GoodsPrice_Credit;
    public Text Text_GoodsPrice_RMB;
    public Text Text_GoodsDesc;
    public Transform DescObj;

    private int G_ID;
    private GoodsType G_Type;

    private GoodsBaseData data;

    private bool NewAsset;
    private GameObject ShowDescObj;
    public void Init(int g_id, GoodsType g_type)
    {
        UMScript.instance.SetEvent(5, false);
        G_ID = g_id;
        G_Type = g_type;

        // Init assumes goods data exists for this id and type, because the text fields below read
        // it directly.
        data = Singleton<GoodsDataManager>.Instance.GetGoodsData(g_id, G_Type);

        Text_GoodsName.text = data.GName;
        Text_GoodsPrice_Credit.text = data.Credit_nowprice + "";
        Text_GoodsPrice_RMB.text = data.RMB_now + "";
        Text_GoodsDesc.text = data.desc;

        //----3D商品展示模型加载
        string SWfilepath = Singleton<DownloadDef>.Instance.GetLocalShopIcoDescAssetData(data.G_ID, data.Descicopackagename, data.Descicoversion);
        // NewAsset records which source was picked, so DownOk knows whether to write the bytes to
        // disk.
        if (downloadManager.instance.GetFileExist(SWfilepath))
        {
            //有资源
            NewAsset = false;
        }
        else
        {
            //无资源
            NewAsset = true;
            // With no local file, the same Down call below fetches from this server path instead.
            SWfilepath = Singleton<DownloadDef>.Instance.GetServerShopIcoDescAssetData(data.Descicopackagename);
            //清理文件夹
            downloadManager.instance.DeleteThisFolderAllFile(Singleton<DownloadDef>.Instance.GetLocalShopIcoDescRootAssetData(data.G_ID));
        }

        downloadManager.instance.Down(SWfilepath, DownOk);
    }
    private void DownOk(DownCallBackData db)
    {
        // A failed or empty download returns here, so nothing is saved and the description slot
        // stays empty.
        if (db == null || db.assetBount == null) return;

        if (NewAsset)
        {
            //SaveData
            downloadManager.instance.SaveByteData(Singleton<DownloadDef>.Instance.GetLocalShopIcoDescAssetData(data.G_ID, data.Descicopackagename, data.Descicoversion), db.DownData, System.IO.FileMode.Create);
        }

        // The model is placed under DescObj at unit scale and zero local offset, so it sits at the
        // slot's origin.
        ShowDescObj = Singleton<JM_UIObjectManager>.Instance.AddTemObj(Singleton<DownloadDef>.Instance.GetLocalShopIcoDescAssetData(data.G_ID, data.Descicopackagename, data.Descicoversion), db.assetBount.mainAsset);

        ShowDescObj.transform.SetParent(DescObj);
        ShowDescObj.transform.localScale = Vector3.one;
        ShowDescObj.transform.localPosition = Vector3.zero;
        ShowDescObj.SetActive(true);

        // Unload(false) frees the bundle but keeps the assets already loaded from it, which the
        // shown model still uses.
        db.assetBount.Unload(false);
    }

    public void OnClickToPay()
    {
        if (Singleton<JM_Player>.Instance.playerInfoData.P_LoginState != 1)//未登陆
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con, null, null, true, new GMPrompts.CloseEvent(AppMainStart.Instance.ExitLogin), true);
            return;
        }

        // Until the anti-kids check is passed, that panel is shown with OnClickToPay as its close
        // event and this call stops, so the purchase can restart from the top.
        if (!UI_GameobjectRoot.instance.ShowAntikidsPanle(new GMPrompts.CloseEvent(OnClickToPay)))
        {
            return;
        }

        // This panel slides out before the order-detail panel opens on the forward layer.
        OnClose();
        GameObject obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("OrderDetailprefba");
        obj.GetComponent<OrderDetailScript>().Init(G_ID, G_Type);

        obj.transform.SetParent(UI_GameobjectRoot.instance.ForwardEst.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
    }
    void AddCredit()
    {
        // Shop goods ask the open shop panel to add credit; other types switch the chosen shop
        // type to credit and open the shop directly.
        if (G_Type == GoodsType.NormalGoods_InShop)
        {
            ShopPanle.instance.OnClickAddPayCredit();
        }
        else
        {
            UI_GameobjectRoot.instance.NowChooseType = ShopChooseType.Cridet;
            MenuEvent.instance.OnClickShopDirect();
            ShopPanle.instance.SetCloseToHomepage(false);
        }
    }

    void OnEnable()
    {
        // Each activation slides the panel in from 1500 units to the right to its rest position.
        JM_Tween.SetRectTranfromTweenPos(Rect_Transform, 0.5f,0,Vector3.right * 1500, Vector3.zero, Ease.InElastic);
    }
    public void OnClose()
    {
        // The callback runs after the slide-out and hides the panel and its model, then unparents
        // the panel.
        JM_Tween.SetRectTranfromTweenPos(Rect_Transform, 0.3f,0,Vector3.zero,Vector3.right * 1500,Ease.Unset,null,null,()=> 
        {
            gameObject.SetActive(false);
            if (ShowDescObj != null)
            {
                ShowDescObj.SetActive(false);
            }
            transform.SetParent(null);
        });
    }
}
