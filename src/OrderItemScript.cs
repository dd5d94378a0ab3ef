using UnityEngine;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// One order card in the horizontal list. It loads its icon from the local cache, or from the
/// server when the file is absent, and on the server path saves the bundle locally.
/// </summary>
public class OrderItemScript : MonoBehaviour {
    public int OrderID;
    //訂單時間
    public Text OrderDate;
    //商品ICO
    public Image ICO;
    OrderBaseData data;
    //是否有新資源
    bool NewAsset = false;
    string LocalDatapath;
    string ICOName;
    public void init(int orderid)
    {
        OrderID = orderid;
        data = Singleton<OrderDataManager>.Instance.GetDataByID(orderid);
        string path;
  
        // Renewable orders use the shop icon bundle for the order's value, with the ID passed
        // negated. Other orders use their theme's icon bundle.
        if (data.Ordertype == OrderType.Enum_CanRenew)
        {
            OrderDate.text = data.OrderStartDate+"--"+ data.OrderEndDate; 
            //商店homeICO      
            path = Singleton<DownloadDef>.Instance.GetLocalShopIcoAssetData(data.OrderValue*-1, "M_L"+data.OrderValue+"_0000",1);
            LocalDatapath = path;
            ICOName="M_L" + data.OrderValue + "_0000";
            // When the cached file is missing, its folder is cleared and the download goes to the
            // server. NewAsset makes DownOK write the bytes back to LocalDatapath.
            if (downloadManager.instance.GetFileExist(path))
            {
                NewAsset = false;
            }
            else
            {
                NewAsset = true;
                downloadManager.instance.DeleteThisFolderAllFile(path);
                path = Singleton<DownloadDef>.Instance.GetServerShopIcoAssetData("M_L" + data.OrderValue + "_0000");
            }
       
        }
        else
        {
        
            // This needs the theme entry loaded beforehand; OrderPanleScript fetches missing
            // themes before it builds any card.
            OrderDate.text =string.Empty;
            ThemeBaseData tdata = Singleton<ThemeDataManager>.Instance.GetThemeBaseDara(data.OrderValue);
            path = Singleton<DownloadDef>.Instance.GetLocalThemeDataPath(tdata.ICOAssetName);
            LocalDatapath = path;
            ICOName = tdata.ShowTitleIco;
            if (!downloadManager.instance.GetFileExist(path))
            {
             
                NewAsset = true;
                path = Singleton<DownloadDef>.Instance.GetServerThemePath(tdata.ICOAssetName);
            }
            else
            {
                NewAsset = false;
            }
        }
        // The callback keeps this order's cache path, icon name and NewAsset, as a reused card may
        // be initialised with another order before the download ends.
        string _localpath = LocalDatapath;
        string _iconame = ICOName;
        bool _newAsset = NewAsset;
        downloadManager.instance.Down(path, delegate(DownCallBackData db) { DownOK(db, _localpath, _iconame, _newAsset); });
        
    }
    /// <summary>
    /// On a failed download the card keeps its previous sprite. When the asset is not in the bundle,
    /// or the card has since been given another icon, the sprite also stays, but it is still resized
    /// to that old sprite.
    /// </summary>
    void DownOK(DownCallBackData db, string _localpath, string _iconame, bool _newAsset)
    {
        if (db == null || db.assetBount == null)
        {
            Debug.Log("ICO Not Find      "+_iconame);
            return;
        }
        if (_newAsset)
        {
            // The cache is written before the asset is loaded, so a bundle saved here can lack the
            // icon name.
            downloadManager.instance.SaveByteData(_localpath, db.DownData,FileMode.Create);
        }
        Texture2D bg = (Texture2D)db.assetBount.LoadAsset(_iconame);
        // The sprite is set only while the card still shows an order with this icon.
        if (bg != null && _iconame == ICOName)
        {
            ICO.sprite = Sprite.Create(bg, new Rect(0f, 0f, bg.width, bg.height), new Vector2(0.5f, 0.5f));
        }
        ICO.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ICO.sprite.rect.width);
        ICO.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ICO.sprite.rect.height);
        // Unload(false) keeps the loaded texture alive for the sprite while freeing the bundle.
        db.assetBount.Unload(false);
    }
    public void OnClickDetial()
    {
        GameObject TmpObj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("OrderExpressDetialPrefb");
        TmpObj.transform.SetParent( UI_GameobjectRoot.instance.ForwardEst.transform);
        TmpObj.transform.localPosition = Vector3.zero;
        TmpObj.transform.localScale = Vector3.one;
        TmpObj.SetActive(true);
        // The detail panel gets the card's current sprite, which may be a placeholder if the icon
        // has not finished downloading.
        TmpObj.GetComponent<OrderExpressDetialScript>().Init(ICO.sprite,OrderID);
    }
    void OnDisable()
    {
        gameObject.SetActive(false);
    }
}
