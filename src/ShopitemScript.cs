/*
 * Fills one shop tile with an item's prices and icon. Init reads the item from GoodsDataManager,
 * shows the old price and the discount badge only when the old RMB price is above zero, and starts
 * an icon download. DownOK then saves a newly fetched bundle locally, loads the icon from it and
 * shows it. Taps pass the item ID and type to ShopPanle.instance, and pressing and releasing
 * toggles a highlight image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopitemScript : MonoBehaviour {

    //===================================================
    //资源调用
    public Text Text_Price1_Now; //物品现价
    public Text Text_Price1_Old; //物品原价
    public Text Text_Price2_Now; //物品积分价格
    public Text Text_Price2_Old; //物品积分原价
    public Image ICO; //物品图片
    public Image ICO_Light; //物品图片
    public GameObject DisCount;
    public GameObject CreditObj_old;
    public GameObject RmbObj_old;
    //===================================================
    GoodsType G_Type;
    int G_ID;
    GoodsBaseData data;
    bool NewAsset = false;
	//===================================================
	
    //===================================================
    public void Init(int g_id, GoodsType g_type)
    {
        // Hidden first, so a reused tile does not show the previous item's icon while the new one
        // loads.
        ICO.gameObject.SetActive(false);
        G_ID = g_id;
        G_Type = g_type;

        //取出数据载入
        data = Singleton<GoodsDataManager>.Instance.GetGoodsData(G_ID, g_type);
        //文字信息

       
        DisCount.SetActive(false);
        
        
        // For example, RMB_old 0 hides the old price and leaves the badge off, while RMB_old 30
        // shows "30" and turns the badge on.
        if (data.RMB_old <= 0)
        {
            RmbObj_old.gameObject.SetActive(false);
        }
        else
        {
            Text_Price1_Old.text = data.RMB_old + "";
            RmbObj_old.gameObject.SetActive(true);
            DisCount.SetActive(true);
        }
        Text_Price1_Now.text = data.RMB_now + "";
        Text_Price2_Now.text = data.Credit_nowprice + "";
        //ICO图片及本地路径获取
        //如果本地没有就查询是否是新的，如果新的就替换，        
        string _path = Singleton<DownloadDef>.Instance.GetLocalShopIcoAssetData(data.G_ID, data.icopackagename, data.icoversion);
        // When the local file for this icon version is missing, the item's whole local icon folder
        // is emptied and the server path is used instead. NewAsset marks that the downloaded bytes
        // must be saved.
        if (!downloadManager.instance.GetFileExist(_path))
        {
            //如果oldICO路径文件夹里面有内容则全部删除
            downloadManager.instance.DeleteThisFolderAllFile(Singleton<DownloadDef>.Instance.GetLocalShopIcoRootAssetData(data.G_ID));
            NewAsset = true;
            _path = Singleton<DownloadDef>.Instance.GetServerShopIcoAssetData(data.icopackagename);
        }
        else
        {
            NewAsset = false;
        }
        // The callback keeps the item and NewAsset of this call, as a reused tile may be
        // initialised with another item before the download ends.
        GoodsBaseData _data = data;
        bool _newAsset = NewAsset;
        downloadManager.instance.Down(_path, delegate(DownCallBackData db) { DownOK(db, _data, _newAsset); });
    }
    private void DownOK(DownCallBackData db, GoodsBaseData _data, bool _newAsset)
    {
        // A failed download logs the package name and leaves the icon hidden.
        if (db == null || db.assetBount == null)
        {
            Debug.Log("ICO Not Find      " + _data.icopackagename);
            return;
        }
        if (_newAsset)
        {
            // 保存文件到本地
            downloadManager.instance.SaveByteData(Singleton<DownloadDef>.Instance.GetLocalShopIcoAssetData(_data.G_ID, _data.icopackagename, _data.icoversion), db.DownData, System.IO.FileMode.Create);
        }

        //载入图
        Texture2D _ico = (Texture2D)db.assetBount.LoadAsset(_data.icoNames[0]);

        // The icon is shown only while the tile still holds the item it was fetched for.
        if (_ico != null && _data == data)
        {
            // Only the first name in icoNames is loaded. The sprite covers the whole texture with
            // a centred pivot.
            ICO.sprite = Sprite.Create(_ico, new Rect(0, 0, _ico.width, _ico.height), new Vector2(0.5f, 0.5f));
            ICO.gameObject.SetActive(true);
        }
        // Unload(false) frees the bundle but keeps the loaded texture, which the sprite still
        // uses.
        db.assetBount.Unload(false);
    }

    public void OnClickPay()
    {
        ShopPanle.instance.OnClickPay(G_ID,G_Type);
    }

    public void OnClickDown()
    {
        ICO_Light.gameObject.SetActive(true);
    }

    public void OnClickUp()
    {
        
        ICO_Light.gameObject.SetActive(false);
    }
    void OnDisable()
    {
        // The icon is hidden on disable, so it stays off until a new download finishes after the
        // tile is enabled again.
        gameObject.SetActive(false);
        ICO.gameObject.SetActive(false);
    }
}
