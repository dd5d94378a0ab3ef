/*
 * Shows one item with its credit and money prices and the saved delivery address, and starts
 * payment for it. Init opens the panel and reads the item from the goods data. It takes the
 * address from the player cache, asking the server first when nothing is cached. Paying checks the
 * displayed address with the same rules as the address editor, hands the item to
 * UI_GameobjectRoot.OnPay with PreInit as its callback, and closes the panel. Changing the address
 * closes this panel and opens the editor for the default address; Adressback reopens this panel
 * when the editor closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OrderDetailScript : MonoBehaviour {

    /// <summary>
    /// Panel that slides in from 1500 units to the right when enabled and back out on close.
    /// </summary>
    public RectTransform MainObj;
    /// <summary>
    /// 货物名称
    /// </summary>
    public Text Text_GName;
    /// <summary>
    /// 货物价格
    /// </summary>
    public Text Text_GPrice_Credit;
    /// <summary>
    /// 货物价格
    /// </summary>
    public Text Text_GPrice_Rmb;
    /// <summary>
    /// 收件人
    /// </summary>
    public Text Text_ExpcName;
    /// <summary>
    /// 收件人电话
    /// </summary>
    public Text Text_ExpcTel;
    /// <summary>
    /// 收件人地址
    /// </summary>
    public Text Text_ExpcPath;

    /// <summary>
    /// Shown when an address check fails before payment; Init and opening the address editor hide
    /// it again.
    /// </summary>
    public GameObject ErrMessage;

    int G_id;//货物ID
    GoodsType G_Types;//货物类型
    /// <summary>
    /// Set by Init; payBack reads its name and credit price, so Init must have run first.
    /// </summary>
    GoodsBaseData data;

    private void OnEnable()
    {
        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f, 0, Vector3.right*1500, Vector3.zero, Ease.InElastic);
    }
    /// <summary>
    /// 原本的话应该设置成字符串用商品ID，但现在
    /// </summary>
    public void Init(int goodsID,GoodsType gtype)
    {
        
        // If the panel was inactive, activating it here triggers OnEnable and its slide-in.
        base.gameObject.SetActive(true);
        ErrMessage.SetActive(false);
        G_id = goodsID;
        G_Types = gtype;
        data = Singleton<GoodsDataManager>.Instance.GetGoodsData(goodsID, gtype);
        Text_GName.text = data.GName;
        Text_GPrice_Credit.text = data.Credit_nowprice + string.Empty;
        Text_GPrice_Rmb.text = data.RMB_now + string.Empty;

        //判断是否加载过地址  若是已经加载过且没被清入登录状态 则直接显示
        if (!Singleton<JM_Player>.Instance.playerInfoData.SetExpressAdress)
        {
            NetForm nf = new NetForm();
            nf.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
            NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserExpressGetByUserID, nf.data, Singleton<NetBaseDataManager>.Instance.GetuserExprerssPath(), GetUserExpressPathBack);
        }
        else
        {
            // The address is already cached, so it is shown without a request.
            UpDataExpressInfo();
        }
    }

    //String收件人姓名：userExpName 手机号码userExpMobile 详细地址 userExpAddress
    private void GetUserExpressPathBack(string mg)
    {
        Dictionary<string, string> dic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(mg);

        // Without userExpName the cache stays as it was and its current values are shown.
        if (dic.ContainsKey("userExpName"))
        {
            Singleton<JM_Player>.Instance.playerInfoData.SetConsigneeData(dic["userExpName"], dic["userExpMobile"], dic["userExpAddress"]);
        }
        UpDataExpressInfo();
    }


    private void UpDataExpressInfo()
    {
        Text_ExpcName.text = Singleton<JM_Player>.Instance.playerInfoData.ConsigneeName;
        Text_ExpcTel.text = Singleton<JM_Player>.Instance.playerInfoData.ConsigneeTel;
        Text_ExpcPath.text = Singleton<JM_Player>.Instance.playerInfoData.ConsigneePath;
    }

    /// <summary>
    /// 发起支付请求
    /// </summary>
    public void OnClickStartPay()
    {
        //在发起支付前判断 收获地址信息是否非空  不为空 发起   为空 不发起
        if (Text_ExpcName.text.Length<2)
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(554).Con);
            ErrMessage.SetActive(true);
            return;
        }
        // As in the address editor, only the length is checked: 11 characters or more passes.
        if (Text_ExpcTel.text.Length < 11)
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(541).Con);
            ErrMessage.SetActive(true);
            return;
        }
        if (Text_ExpcPath.text.Length < 1 || Text_ExpcPath.text.Replace(" ", string.Empty).Length < 1 || Text_ExpcPath.text.ToLower() == "null")
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(555).Con);
            ErrMessage.SetActive(true);
            return;
        }
            //注意这里的payBack一定不能事件
            UI_GameobjectRoot.instance.OnPay(G_id, G_Types, PreInit);
            // The panel closes right after payment starts; PreInit reopens it with the same item
            // when OnPay calls back.
            OnClose();
    }

    private void PreInit()
    {
        Init(G_id, G_Types);
    }

    //支付回执
    /// <summary>
    /// 购买结果
    /// </summary>
    public void payBack(string messag)
    {
        // The panel closes before the reply is examined, whatever the result.
        OnClose();
        Dictionary<string, string> dic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(messag);
        if (dic.ContainsKey("resultCode")&&dic["resultCode"] != ((int)NetCode.Success) + string.Empty)
        {
            int ErrCode = int.Parse(dic["resultCode"]);
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(ErrCode).Con);
        }
        else if (dic.Count <= 0)
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(539).Con);
        }
        else
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(540).Con + " :" + data.GName);
                // On success the item's credit price is taken from the player's cached credit; for
                // example, 500 credit minus a price of 120 leaves 380. The shop panel, if present,
                // then redraws the credit.
                Singleton<JM_Player>.Instance.playerInfoData.PCredit -= data.Credit_nowprice;

            if (ShopPanle.instance != null)
            {
                ShopPanle.instance.ReflushCredit();
            }
        }

    }

    public void OnClickChangeAdress()
    {

        OnClose();
        ErrMessage.SetActive(false);
        // The editor comes from the UI object store, is placed under ForwardEst at unit scale and
        // is enabled before its callback is set, because its OnEnable clears the callback.
        GameObject obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("GetShopPath");
        obj.transform.SetParent(UI_GameobjectRoot.instance.ForwardEst.transform);
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        obj.GetComponent<GetShopPathScript>().SetCloseEVE( Adressback);
        // Type 1 edits the default address; the order ID of 1 is not read on that path.
        obj.GetComponent<GetShopPathScript>().SetAdressType(1,1);

    }

    private void Adressback()
    {
        // Init reads the address cache, which the editor updates after a successful type 1 save.
        gameObject.SetActive(true);
        Init(G_id, G_Types);
    }



    void GoShopedPanle()
    {

    }

    public void OnClose()
    {
        // Slides from the resting position to 1500 units right over 0.3 seconds, then deactivates
        // the panel.
        JM_Tween.SetRectTranfromTweenPos(MainObj, 0.3f, 0, Vector3.zero , Vector3.right *1500, Ease.Unset, null, null, () =>
        {
            gameObject.SetActive(false);
        });
    }
}
