/*
 * Runs the shop screen: it slides the panel in, hides the home and login pages, and lays out one
 * horizontal row of item tiles for the chosen tab, either normal goods or credit goods. Each tab's
 * list comes from the goods data manager. When that list is empty, a request is posted, and
 * Message fills the cache and builds the tiles when the reply arrives. The chosen tab lives in
 * UI_GameobjectRoot.NowChooseType, which other screens share, and the title mark is moved under
 * the matching header. Close slides the panel out, reopens the page it came from and clears
 * in-shop goods data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShopPanle : MonoBehaviour
{
    //================================================
    //资源调用
    public RectTransform ManObj;                    //位置点
    public RectTransform ObjContent;                //List表
    public ScrollRect ObjScrollRect;                //ScrollRect
    public Transform[] TitleItem;                   //标题
    public Transform NowTitleMark;                  //当前选中标记
    public Text UserCredit;                         //积分文本
    public RectTransform CreditObj;                    //积分图标
    //================================================
    public static ShopPanle instance = null;        //ShopPanle实例
    //================================================
    GoodsType Goods_type = GoodsType.NormalGoods_InShop;            //购物类型 - 当前为普通物品
    /// <summary>
    /// Holds only the tiles from the latest build; they are hidden and dropped from this list
    /// before each rebuild.
    /// </summary>
    List<GameObject> ShopItemObj = new List<GameObject>();          //刷新出来的商城物体
    /// <summary>
    /// Tile width and gap set the layout: tile i is centred at 24 + 168 + i*360, so tiles 0, 1 and
    /// 2 land at x 192, 552 and 912.
    /// </summary>
    int itemwidth = 336;                                          //物品宽度
    int itemspance = 24;                                          //物品间距
    /// <summary>
    /// Decides where Close returns: true reopens the home pages, and false reopens the
    /// login-success panel when one exists. show resets it to true, so a caller who wants false
    /// must call SetCloseToHomepage after the panel is enabled.
    /// </summary>
    public bool CloseToHomePage = true;
    //================================================
    void Awake()
    {
        // Item tiles reach the live panel through this field; the most recent Awake sets it.
        instance = this;
    }

	public void ReflushCredit() 
	{
        // A negative balance is clamped to zero in the player data itself, not only in the shown
        // text.
        if(Singleton<JM_Player>.Instance.playerInfoData.PCredit<0)
        {
            Singleton<JM_Player>.Instance.playerInfoData.PCredit=0;
        }
		UserCredit.text=Singleton<JM_Player>.Instance.playerInfoData.PCredit+"";
        // The icon's x moves left by the text's preferred width, so a wider number pushes it
        // further left; a number 60 units wide puts it at x 350.
        CreditObj.anchoredPosition3D=new Vector3(410-UserCredit.preferredWidth,-318,0);
	}
    
    //================================================
    public void OnEnable()
    {
        // NowChooseType counts from 1 while TitleItem counts from 0, so type 1 marks TitleItem[0].
        // Resetting scale and position centres the mark on its new header.
        NowTitleMark.SetParent(TitleItem[(int)UI_GameobjectRoot.instance.NowChooseType-1]);
        NowTitleMark.localScale=Vector3.one;
        NowTitleMark.localPosition=Vector3.zero;
        // Every enable runs show, including a return from the order panel, so the tiles and the
        // credit text are rebuilt then.
        show();
    }

    public void SetChooseType(ShopChooseType _type)
    {
        UI_GameobjectRoot.instance.NowChooseType=_type;
    }

    public void SetCloseToHomepage(bool flag=true)
    {
        CloseToHomePage=flag;
    }

    //================================================
    public void show()
    {
        UMScript.instance.SetEvent(5);
        CloseToHomePage=true;
        ReflushCredit();
        // Slides ManObj from x 1500 to 0 in 0.2 s. The pages underneath are hidden only when the
        // slide ends, so they stay visible behind the panel while it moves.
        JM_Tween.SetRectTranfromTweenPos(ManObj, 0.2f, 0, Vector3.right * 1500, Vector3.zero, Ease.Linear, null, null, delegate() 
        {
            MenuEvent.instance.CanShow=true;
            UI_GameobjectRoot.instance.PrimaryScence.SetActive(false);
            UI_GameobjectRoot.instance.MainHomePage.SetActive(false);
            MenuEvent.instance.gameObject.SetActive(false);
            if(UI_GameobjectRoot.instance.LoginSucceedPanel!=null)
            {
                UI_GameobjectRoot.instance.LoginSucceedPanel.gameObject.SetActive(false);
            }
        });
        // Tiles are built or requested at once, without waiting for the slide to finish.
        InitShopItem();
    }

    public void Close()
    {
        // Pages are reopened before the slide-out starts, so they show behind the leaving panel.
        // With CloseToHomePage false and no login panel, nothing is reopened.
        if(CloseToHomePage)
        { 
            UI_GameobjectRoot.instance.PrimaryScence.SetActive(true);
            UI_GameobjectRoot.instance.MainHomePage.SetActive(true);
            UI_GameobjectRoot.instance.Menus.SetActive(true);
        }
        else if(UI_GameobjectRoot.instance.LoginSucceedPanel!=null)
        {
            UI_GameobjectRoot.instance.LoginSucceedPanel.gameObject.SetActive(true);
        }
        JM_Tween.SetRectTranfromTweenPos(ManObj, 0.2f, 0, Vector3.zero, Vector3.right * 1500, Ease.Linear, null, null, delegate() 
        {
            // The panel turns itself off only after it has slid out. Clearing in-shop data here
            // means the next InitShopItem may find the list empty and post a new request.
            this.gameObject.SetActive(false);

            Singleton<GoodsDataManager>.Instance.ClearInShopData();

        }); 
    }

    public void OnExchangeItem(int _id)
    {
        // Choosing the tab that is already shown does nothing, so no rebuild or request happens.
        // _id uses the same numbering from 1 as OnEnable.
        if((int)UI_GameobjectRoot.instance.NowChooseType==_id)
            return;
        UI_GameobjectRoot.instance.NowChooseType=(ShopChooseType)_id;
        NowTitleMark.SetParent(TitleItem[_id-1]);
        NowTitleMark.localScale=Vector3.one;
        NowTitleMark.localPosition=Vector3.zero;
        InitShopItem();
    }
    
    private void InitShopItem()
    {
        // Every tab other than Cridet maps to normal goods.
        Goods_type= GoodsType.NormalGoods_InShop;
        if(UI_GameobjectRoot.instance.NowChooseType==ShopChooseType.Cridet)
        {
            Goods_type=GoodsType.Credit;
        }

        if(Goods_type==GoodsType.NormalGoods_InShop)
        {
            // A non-empty cache is used as it is; only an empty one triggers a request, and its
            // reply arrives in Message.
            if(Singleton<GoodsDataManager>.Instance.GetAllGoodsData(GoodsType.NormalGoods_InShop).Count<=0)
            {
                NetForm _form = new NetForm();
                // The normal-goods request sends the player's current level ID as text.
                _form.AddData("levelID",Singleton<JM_Player>.Instance.NowLevelID+"");

                NetPost.Instance.Post(_form.data
                , Singleton<NetBaseDataManager>.Instance.GetGoodsSellGet()
                , new NetPost.CompareDelegate(this.Message));
            }
            else
            {
                InitNormalShopItem();
            }
        }
        else
        {
            if(Singleton<GoodsDataManager>.Instance.GetAllGoodsData(GoodsType.Credit).Count<=0)
            {
                NetForm _form = new NetForm();
                _form.AddData("1","2");

                NetPost.Instance.Post(_form.data
                , Singleton<NetBaseDataManager>.Instance.GetShopCreditData()
                , new NetPost.CompareDelegate(this.Message));
            }
            else
            {
                InitCreditItem();
            }
        }
    }
    
    
    void Message(string message)
    {
         Dictionary<string, string> reply =Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
         // The reply is accepted if either list key is present. Any other reply shows error prompt
         // 538 and leaves the current tiles as they are. The list is read by the key the reply
         // holds, and its tiles are built only while their tab is still the chosen one.
         if(reply.ContainsKey("goodsInfoList")||reply.ContainsKey("commodityInfoList"))
         {
            // If a reply holds both keys, only goodsInfoList is loaded. A reply for a tab the user
            // has already left still fills the cache, so switching back later skips the request.
            switch(reply.ContainsKey("goodsInfoList") ? GoodsType.NormalGoods_InShop : GoodsType.Credit)
            {
                case GoodsType.NormalGoods_InShop:
                Singleton<GoodsDataManager>.Instance.LoadInit(reply["goodsInfoList"],GoodsType.NormalGoods_InShop,Singleton<DownloadDef>.Instance.MessageColumnSprit,Singleton<DownloadDef>.Instance.MessageRowSprit);
                if(Goods_type==GoodsType.NormalGoods_InShop)
                InitNormalShopItem();
                break;
                case GoodsType.Credit:
                Singleton<GoodsDataManager>.Instance.LoadInit(reply["commodityInfoList"],GoodsType.Credit,Singleton<DownloadDef>.Instance.MessageColumnSprit,Singleton<DownloadDef>.Instance.MessageRowSprit);
                if(Goods_type==GoodsType.Credit)
                InitCreditItem();
                break;
            }
         }
         else
         {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(538).Con);
         }
    }
    
    private void InitNormalShopItem()
    {
        // Old tiles are hidden and dropped from the list, not destroyed.
        HideAllShopItem();
        ShopItemObj.Clear();
        int _index =0;
        foreach (var _data in Singleton<GoodsDataManager>.Instance.GetAllGoodsData(Goods_type).Values)
        {
            // Only entries with GType 1 get a tile. Skipped entries do not advance _index, so the
            // row has no gaps.
            if(_data.GType!=1)
                continue;
            GameObject _obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ShopItem");
            _obj.transform.SetParent(ObjContent);
            _obj.transform.localScale=Vector3.one;
            Vector3 _end = new Vector3(itemspance+(itemwidth/2)+(_index*(itemwidth+itemspance)),0,0);
            // Each tile starts off-screen at x 2500 and slides to its slot in 0.1 s, each one 0.13
            // s after the one before, so the third tile starts at 0.26 s.
            _obj.transform.localPosition=Vector3.right*2500;
            JM_Tween.SetRectTranfromTweenPos(_obj.GetComponent<RectTransform>(), 0.1f, _index * 0.13f,Vector3.right * 2500, _end, Ease.Linear, null, null, null);
            _obj.GetComponent<ShopitemScript>().Init(_data.G_ID,Goods_type);
            _obj.SetActive(true);
            
            ShopItemObj.Add(_obj);
            _index++;
        }
        // Content width is the leading gap plus one width and one gap per tile. Three tiles give
        // 24 + 3*360 = 1104, which ends 24 units past the last tile's right edge at 1080; an empty
        // list gives 24.
        ObjScrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,itemspance+_index*(itemwidth+itemspance));
        // The scroll view returns to its left end after each rebuild.
        ObjScrollRect.horizontalNormalizedPosition=0;
    }
    private void InitCreditItem()
    {
        // Same layout as InitNormalShopItem, but every credit entry gets a tile, with no GType
        // filter.
        HideAllShopItem();
        ShopItemObj.Clear();
        int _index =0;
        foreach (var _data in Singleton<GoodsDataManager>.Instance.GetAllGoodsData(Goods_type).Values)
        {
            GameObject _obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ShopItem");
            _obj.transform.SetParent(ObjContent);
            _obj.transform.localScale=Vector3.one;
            Vector3 _end = new Vector3(itemspance+(itemwidth/2)+(_index*(itemwidth+itemspance)),0,0);
            _obj.transform.localPosition=Vector3.right*2500;
            JM_Tween.SetRectTranfromTweenPos(_obj.GetComponent<RectTransform>(), 0.1f, _index * 0.13f,Vector3.right * 2500, _end, Ease.Linear, null, null, null);
            _obj.GetComponent<ShopitemScript>().Init(_data.G_ID,Goods_type);
            _obj.SetActive(true);
            
            ShopItemObj.Add(_obj);
            _index++;
        }
        ObjScrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,itemspance+_index*(itemwidth+itemspance));
        ObjScrollRect.horizontalNormalizedPosition=0;
    }

    
    public void OnClickAddPayCredit()
    {
        // Opens the credit tab; if it is already chosen, nothing changes.
        OnExchangeItem((int)ShopChooseType.Cridet);
    }

    private void HideAllShopItem()
    {
        for (int i = 0; i < ShopItemObj.Count; i++)
        {
            ShopItemObj[i].SetActive(false);              
        }
    }

    public void OnClickPay(int id,GoodsType gtype)
    {
        // Called from a tile's OnClickPay. The introduce window is placed under
        // LoginSystemForward, not inside this panel.
        GameObject _obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ShopIntroduce");
        _obj.GetComponent<PayIntroduceScript>().Init(id,gtype);
        _obj.transform.SetParent(UI_GameobjectRoot.instance.LoginSystemForward.transform);
        _obj.transform.localPosition=Vector3.zero;
        _obj.transform.localScale=Vector3.one;
        _obj.SetActive(true);
    }
    public void OnClickToShoped()
    {
        // Any login state other than 1 shows prompt 507, and closing that prompt runs ExitLogin;
        // no order panel opens.
        if(Singleton<JM_Player>.Instance.playerInfoData.P_LoginState!=1)
        {
            GMPrompts.Instance.Show(Singleton<ErrCodeManager>.Instance.GetErrCodeData(507).Con,null,null,true,new GMPrompts.CloseEvent(AppMainStart.Instance.ExitLogin));
            return;
        }
        Singleton<AppExitManager>.Instance.CanExit=false;
        GameObject _obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("OrderPanle");
        _obj.transform.SetParent(UI_GameobjectRoot.instance.LoginSystemForward.transform);
        
        _obj.transform.localScale=Vector3.one;
        _obj.transform.localPosition=Vector3.zero;
        _obj.SetActive(true);
        // The order panel gets this panel's object before it is hidden. Enabling the shop again
        // later runs OnEnable and show once more.
        _obj.GetComponent<OrderPanleScript>().SetLastObj(this.gameObject);
        this.gameObject.SetActive(false);
    }
    //================================================
}
