/*
 * Shows one renewal offer with its price and icon, and starts payment when clicked. Init reads the
 * goods entry and loads its icon bundle from the local cache path if the file exists. Otherwise it
 * clears the goods' local icon folder and downloads from the server path. DowmBack builds the
 * sprite from the bundle's first icon name. MGBakc handles a purchase reply by showing a prompt,
 * deducting credit on success and reloading the order panel.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

public class RenewItemScript : MonoBehaviour {
    public Text Text_Price;
    public Image ICO;
    bool NewAsset = false;
    GoodsBaseData data;
    public void Init(int _id)
    {
        data = Singleton<GoodsDataManager>.Instance.GetGoodsData(_id,GoodsType.NormalGoods_InShop);
        Text_Price.text = data.RMB_now + " RMB";
        string localpath = Singleton<DownloadDef>.Instance.GetLocalShopIcoAssetData(data.G_ID, data.icopackagename, data.icoversion);
        if (downloadManager.instance.GetFileExist(localpath))
        {
            NewAsset = false;
        }
        else
        {
            downloadManager.instance.DeleteThisFolderAllFile(Singleton<DownloadDef>.Instance.GetLocalShopIcoRootAssetData(data.G_ID));
            NewAsset = true;
            localpath = Singleton<DownloadDef>.Instance.GetServerShopIcoAssetData( data.icopackagename);
        }
        // The same callback handles both the cached and the downloaded bundle.
        downloadManager.instance.Down(localpath, DowmBack);
    }
    
    public void DowmBack(DownCallBackData db)
    {
        // After a failed download, the card keeps whatever sprite it already had.
        if (db == null || db.assetBount == null)
        {
            return;
        }
        Texture2D bg = (Texture2D)db.assetBount.LoadAsset(data.icoNames[0]);
        ICO.sprite = Sprite.Create(bg, new Rect(0f, 0f, bg.width, bg.height), new Vector2(0.5f, 0.5f));
        db.assetBount.Unload(false);
    }
    public void OnClickPay()
    {
        // Payment goes ahead only when ShowAntikidsPanle returns true; this method is passed to it
        // as the callback.
        if (!UI_GameobjectRoot.instance.ShowAntikidsPanle(OnClickPay))
        {
            return ;
        }
        UI_GameobjectRoot.instance.OnPay(data.G_ID,GoodsType.Renew,null);
        // Closing the renewal panel also clears the in-shop goods data.
        RenewScript.instance.Close();
    }
    public void MGBakc(string messag){
        
        Dictionary<string, string> message = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(messag);
        // A result code other than success is shown as the error message for that code.
        if (message.ContainsKey("resultCode") && message["resultCode"] != ((int)NetCode.Success) + string.Empty)
        {
            int Errcode = int.Parse(message["resultCode"]);
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(Errcode).Con, null, null, false, null, true);
        }
        else if (message.Count <= 0)
        {
            // An empty reply shows message 539.
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(539).Con, null, null, false, null, true);
        }
        else
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(540).Con+" :" + data.GName, null, null, false, null, true);
            // On success, the price is deducted locally from the player's credit.
            Singleton<JM_Player>.Instance.playerInfoData.P_Credit -= data.Credit_nowprice;
        }
        if (UI_GameobjectRoot.instance.LoginSucceedPanel != null)
        {
            UI_GameobjectRoot.instance.LoginSucceedPanel.Init();
        }
        // MainObj is hidden and Show is called so the order list is requested again. If the panel
        // object itself is inactive, Show only activates it, and OnEnable repeats the call.
        OrderPanleScript.Instance.MainObj.gameObject.SetActive(false);
        OrderPanleScript.Instance.Show();
    }
    void OnDisable()
    {
        gameObject.SetActive(false);
    }
}
