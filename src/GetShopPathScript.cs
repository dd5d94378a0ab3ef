/*
 * Lets the player edit a recipient name, phone number and address, and sends them to the server
 * either as the account's default delivery address or as the address of one order. Enabling the
 * object clears the close callback, slides the panel in and fills the fields from the cached
 * player data or from a server request. Because OnEnable clears the callback, SetCloseEVE must be
 * called after SetActive(true). Submitting validates the three fields and posts them according to
 * the address type. The reply handler shows a prompt, updates the cache for type 1, clears the
 * callback on failure and always closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class GetShopPathScript : MonoBehaviour {

    /// <summary>
    /// Panel that slides in from 1500 units to the right when shown and back out on close.
    /// </summary>
    public RectTransform ManObj;
    /// <summary>
    /// 收件人
    /// </summary>
    public InputField Text_ConsigneeName;
    /// <summary>
    /// 收件电话
    /// </summary>
    public InputField Text_ConsigneeTel;
    /// <summary>
    /// 收件人地址
    /// </summary>
    public InputField Text_ConsigneePath;
    /// <summary>
    /// 提交按钮
    /// </summary>
    public Image SubmitButton;
    /// <summary>
    /// Set by the first user edit after loading; UpdateAdress sends nothing until it is true.
    /// </summary>
    bool ValueChanged;
    /// <summary>
    /// Stays false while the fields are being filled, so those assignments are not taken as user
    /// edits; it becomes true once loaded data is in place.
    /// </summary>
    bool StartChangeTest;
    /// <summary>
    /// Invoked at the start of OnClose; a failed server reply sets it to null, so the caller is
    /// then not notified.
    /// </summary>
    GMPrompts.CloseEvent EVE;
    //收获地址类型
    int AdressType;
    //允许更改的单号id
    int OrderID;
    /// <summary>
    /// Passing null, the default, leaves no close callback, which also makes a successful reply
    /// show its prompt.
    /// </summary>
    public void SetCloseEVE(GMPrompts.CloseEvent eve=null)
    {
        EVE = eve;
    }

    private void OnEnable()
    {
        // Drops any callback left from an earlier opening, so it has to be set again after every
        // enable.
        EVE = null;
        Show();
        Init();
    }

    void Show()
    {
        // Slides ManObj from 1500 units right to its resting position over 0.3 seconds with no
        // delay.
        JM_Tween.SetRectTranfromTweenPos(ManObj, 0.3f, 0, Vector3.right * 1500, Vector3.zero, Ease.InElastic);
    }


    /// <summary>
    /// Type 1 edits the account's default address and ignores orderid; type 2 edits the given
    /// order's address; any other type makes UpdateAdress send nothing.
    /// </summary>
    public void SetAdressType(int type ,int orderid)
    {
        AdressType = type;
        OrderID = orderid;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        StartChangeTest = false;
        ValueChanged = false;
        // The submit button stays hidden until ValueChange reports an edit made after loading.
        SubmitButton.gameObject.SetActive(false);

        //加载地址问题 （原来是没有加载地址的
        //判断是否加载过地址  若是已经加载过且没被清入登录状态 则直接显示

        if (Singleton<JM_Player>.Instance.playerInfoData.SetExpressAdress)
        {
            Text_ConsigneeName.text = Singleton<JM_Player>.Instance.playerInfoData.ConsigneeName;
            Text_ConsigneeTel.text = Singleton<JM_Player>.Instance.playerInfoData.ConsigneeTel;
            Text_ConsigneePath.text = Singleton<JM_Player>.Instance.playerInfoData.ConsigneePath;
            StartChangeTest = true;
        }
        else
        {
            //读取地址
            NetForm nf = new NetForm();
            // The request carries only the player ID; adressback fills the fields when the reply
            // arrives, and edits are ignored until then.
            nf.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
            NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserExpressGetByUserID, nf.data, Singleton<NetBaseDataManager>.Instance.GetuserExprerssPath(), adressback);
        }
    }


    //String收件人姓名：userExpName 手机号码userExpMobile 详细地址 userExpAddress
    public void ValueChange()
    {
        // Calls that arrive before the saved address is in place are ignored, so loading it does
        // not reveal the submit button.
        if (!StartChangeTest)
        {
            return;
        }
        ValueChanged = true;
        SubmitButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// 返回接收者信息
    /// </summary>
    /// <param name="mg"></param>
    private void adressback(string mg)
    {
        Dictionary<string, string> dic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(mg);

        // Without userExpName in the reply the cache is left unchanged and the fields show what it
        // already holds; with it, userExpMobile and userExpAddress are read as well.
        if (dic.ContainsKey("userExpName"))
        {
            Singleton<JM_Player>.Instance.playerInfoData.SetConsigneeData(dic["userExpName"], dic["userExpMobile"], dic["userExpAddress"]);
        }
        Text_ConsigneeName.text = Singleton<JM_Player>.Instance.playerInfoData.ConsigneeName;
        Text_ConsigneeTel.text = Singleton<JM_Player>.Instance.playerInfoData.ConsigneeTel;
        Text_ConsigneePath.text =  Singleton<JM_Player>.Instance.playerInfoData.ConsigneePath;
        StartChangeTest = true;
    }
    /// <summary>
    /// 提交更改地址行为
    /// </summary>
    public void UpdateAdress()
    {
        // Nothing is sent unless the user has edited a field since the panel opened.
        if (!ValueChanged)
        {
            return;
        }

        //判断名字不能为空
        if (Text_ConsigneeName.text.Length<2)
        {
            // Names shorter than two characters, such as "A", are rejected; each failed check
            // shows the text for its error code and returns without sending.
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(554).Con);
            return;
        }
        //判断电话是否符合
        if (Text_ConsigneeTel.text.Length < 11)
        {
            // Only the length is checked: any text of 11 or more characters passes, whether it
            // holds digits or not.
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(541).Con);
            return;
        }

        //判断地址是否合法
        if (Text_ConsigneePath.text.Length < 1 || Text_ConsigneePath.text.Replace(" ",string.Empty).Length <1|| Text_ConsigneePath.text.ToLower()=="null")
        {
            // The address must contain something other than spaces and must not be the word null
            // in any letter case, e.g. "NULL"; only spaces are stripped, so other whitespace
            // counts as content.
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(555).Con);
            return;
        }

        // userID is sent for both types; the remaining keys depend on the type.
        NetForm nf = new NetForm();
        nf.AddData("userID", Singleton<JM_Player>.Instance.playerInfoData.P_ID + string.Empty);
        switch (AdressType)
        {
            case 1: 
        //上传地址
        nf.AddData("userExpName", Text_ConsigneeName.text);
        nf.AddData("userExpMobile", Text_ConsigneeTel.text);
        nf.AddData("userExpAddress", Text_ConsigneePath.text);

        NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.UserExpressUpdate, nf.data, Singleton<NetBaseDataManager>.Instance.GetUserExpressUpdatepath(), UpdataAdressback);

                break;
            case 2:
                //上传地址
                nf.AddData("orderName", Text_ConsigneeName.text);
                nf.AddData("orderMobile", Text_ConsigneeTel.text);
                nf.AddData("orderAddress", Text_ConsigneePath.text);
                // Type 2 uses order keys for the same three values and adds the order ID given to
                // SetAdressType, sent as text.
                nf.AddData("orderID", OrderID + string.Empty);

                NetPost.Instance.PostUserCheck(Singleton<NetBaseDataManager>.Instance.OrderExpInfoUpdate, nf.data, Singleton<NetBaseDataManager>.Instance.GetUpdateOrderExpInfo(), UpdataAdressback);

                break;
        }
    }
    /// <summary>
    /// 上传订单回馈
    /// </summary>
    public void UpdataAdressback(string mg)
    {
        Dictionary<string, string> dic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(mg);

        // A resultCode other than the success code is parsed as an integer and its error text is
        // shown; a reply with no resultCode but other keys counts as success.
        if (dic.ContainsKey("resultCode") && dic["resultCode"] != ((int)NetCode.Success) + string.Empty)
        {
            int ErrCode = int.Parse(dic["resultCode"]);
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(ErrCode).Con);
            // Clearing the callback here means the OnClose call below closes the panel without
            // notifying the caller.
            EVE = null;
        }
        else if (dic.Count <= 0)
        {
            // An empty parsed reply is also treated as a failure.
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(502).Con);
            EVE = null;
        }
        else
        {
            // With no close callback a success prompt appears; the local consignee data is updated
            // only for the default address (type 1), not for an order's own address.
            if(EVE==null)
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(525).Con);
            if (AdressType == 1)
                Singleton<JM_Player>.Instance.playerInfoData.SetConsigneeData(Text_ConsigneeName.text, Text_ConsigneeTel.text, Text_ConsigneePath.text);
        }
        // Every reply path ends here, so the panel closes whether the save worked or not.
        OnClose();
    }

   
    public void OnClose()
    {
        // The callback runs as the slide-out starts, before the panel is deactivated.
        if (EVE != null)
        {
            EVE();
        }
        JM_Tween.SetRectTranfromTweenPos(ManObj, 0.3f, 0, Vector3.zero, Vector3.right * 1500, Ease.Unset, null, null, () =>
        {
            // Deactivation waits until the 0.3 second slide-out has finished.
            gameObject.SetActive(false);
        });
    }

}
