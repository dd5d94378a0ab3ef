using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using LegoStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Shop, checkout, pay, delivery address, orders and renewal (J20-J26), each started by logging in.
[Collection("App")]
public class ShopTests
{
    // J21: the shop lists the level's shop goods with their icons from the file server; the credit
    // tab lists the credit packs; with no server the list fails with prompt 538.
    [Fact]
    public void ShopListsGoodsAndCreditPacks()
    {
        Account a = NewAccount(1);
        Bundle("HotAsset/Shop/Ico/G301.assetbundle", "g301.png");
        App.LogIn(a);
        Singleton<NetBaseDataManager>.Instance.SeverPort = "1";
        MenuEvent.instance.OnClickShop();
        Assert.Equal(App.Text(538), App.Prompt());
        Assert.Empty(Prices());
        GMPrompts.Instance.OnChooseOK();

        Singleton<NetBaseDataManager>.Instance.SeverPort = App.Server.Port + string.Empty;
        ShopPanle shop = App.Shown<ShopPanle>();
        shop.OnExchangeItem(3);
        App.Until(() => Prices().SequenceEqual(new[] { "6", "28" }));
        shop.OnExchangeItem(1);
        App.Until(() => Prices().SequenceEqual(new[] { "99", "99", "299", "19" }));
        // Tiles reused for the credit packs before the goods icon arrives save it as the goods' own.
        shop.OnExchangeItem(3);
        App.Until(() => File.Exists(Def.GetLocalShopIcoAssetData(301, "G301", 1)));
        Assert.False(File.Exists(Def.GetLocalShopIcoAssetData(401, "CR401", 1)));
        shop.OnExchangeItem(1);
        Engine.RunSeconds(0.5f);
        Assert.Equal(1, All<ShopitemScript>().Count(t => t.ICO.gameObject.activeSelf));
    }

    // J20: the carriage's pay button opens the theme's package; theme 202 has none (549).
    [Fact]
    public void PayThemeOpensItsPackage()
    {
        App.LogIn(NewAccount(1));
        OpenCarriage(101);
        TrainCarrige.instance.OnClickPayTheme();
        App.Until(() => App.Shown<PayIntroduceScript>() != null);
        PayIntroduceScript intro = App.Shown<PayIntroduceScript>();
        Assert.Equal("Animals-package", intro.Text_GoodsName.text);
        Assert.Equal("99", intro.Text_GoodsPrice_RMB.text);

        App.LogIn(NewAccount(2));
        OpenCarriage(202);
        TrainCarrige.instance.OnClickPayTheme();
        Assert.Equal(App.Text(549), App.Prompt());
    }

    // J22: checkout behind the child lock refuses an empty address (554); the address edited from
    // there is saved on the server and the checkout then opens the pay panel.
    [Fact]
    public void CheckoutNeedsADeliveryAddress()
    {
        Account a = NewAccount(1);
        App.LogIn(a);
        OpenCarriage(101);
        OrderDetailScript detail = Checkout();
        Assert.Equal("Animals-package", detail.Text_GName.text);
        detail.OnClickStartPay();
        Assert.Equal(App.Text(554), App.Prompt());
        Assert.True(detail.ErrMessage.activeSelf);
        GMPrompts.Instance.OnChooseOK();

        detail.OnClickChangeAdress();
        GetShopPathScript path = Shown<GetShopPathScript>();
        Fill(path, "Mia", "13900000001", "1-Brick-Road");
        path.UpdateAdress();
        App.Until(() => detail.Text_ExpcTel.text == "13900000001" && Engine.Active(detail.gameObject));
        Assert.Equal("13900000001", a.ExpMobile);
        detail.OnClickStartPay();
        Assert.Equal("应付金额:99元", Shown<Pay_PanleScript>().ShowPriceTip.text);
    }

    // J23: paying sends /pay with the chosen channel, hands the reply to the Android side and waits
    // (546); the order is reported unpaid (556), or paid (540) once the provider confirms it.
    [Fact]
    public void PayReportsTheOrderState()
    {
        Account a = NewAccount(1);
        a.Points = 30;
        SetAddress(a);
        App.LogIn(a);
        OpenCarriage(101);
        Checkout().OnClickStartPay();
        Shown<Pay_PanleScript>();
        All<PayTypeChoose>().First(p => p.PType == PayType.WeChat).OnSelect();
        Shown<Pay_PanleScript>().OnClickPay();
        Assert.Equal(App.Text(546), App.Prompt());
        Payment pay = App.Server.Payments.Last(p => p.UserId == a.Id);
        Assert.Equal(new[] { 301, 3, 2 }, new[] { pay.GoodsId, pay.TraType, pay.PayChannel });
        Assert.True(App.Logged("Call StartPay({\"orderNo\":\"" + pay.OrderNo));
        Assert.Contains("Paytype=2", File.ReadAllText(Def.GetSetConfigPath()));
        a.Points = 0;                                       // all credit spent meanwhile
        GMPrompts.Instance.OnChooseOK();
        App.Until(() => GMPrompts.Instance.ShowText.text == App.Text(556));
        Assert.Equal(0, Singleton<JM_Player>.Instance.playerInfoData.P_Credit);

        GMPrompts.Instance.OnChooseOK();
        Checkout().OnClickStartPay();
        Shown<Pay_PanleScript>().OnClickPay();
        Assert.Equal(App.Text(546), App.Prompt());
        MarkPaid(App.Server.Payments.Last(p => p.UserId == a.Id).OrderNo);
        GMPrompts.Instance.OnChooseOK();
        App.Until(() => GMPrompts.Instance.ShowText.text == App.Text(540) + ":Animals-package");
        Assert.Contains(101, a.Themes);
    }

    // J24: the default address from the profile refuses a short phone (541) and saves a good one
    // (525); an order's own address is saved from its detail panel and leaves the default one.
    [Fact]
    public void DeliveryAddressesAreSaved()
    {
        Account a = NewAccount(1);
        SetAddress(a);
        Buy(a, 311, 3);
        App.LogIn(a);
        LoginSucceedPanelEvent profile = App.OpenProfile();
        profile.OnClickExpressAdress();
        GetShopPathScript path = Shown<GetShopPathScript>();
        App.Until(() => path.Text_ConsigneeName.text == "mia");
        Fill(path, "Mia", "1390000", "2-Brick-Road");
        path.UpdateAdress();
        Assert.Equal(App.Text(541), App.Prompt());
        GMPrompts.Instance.OnChooseOK();
        Fill(path, "Mia", "13900000002", "2-Brick-Road");
        path.UpdateAdress();
        Assert.Equal(App.Text(525), App.Prompt());
        Assert.Equal("2-Brick-Road", a.ExpAddress);
        GMPrompts.Instance.OnChooseOK();

        OrderExpressDetialScript detail = OpenOrder(profile, a.Id, 311);
        App.Until(() => detail.ChooseAdressButton.activeSelf);
        detail.ChooseAdress();
        path = Shown<GetShopPathScript>();
        Fill(path, "Leo", "13900000003", "3-Brick-Road");
        path.UpdateAdress();
        Assert.Equal(App.Text(525), App.Prompt());
        Order o = App.Server.Orders.Single(x => x.UserId == a.Id);
        Assert.Equal("Leo|13900000003|3-Brick-Road", o.Name + "|" + o.Mobile + "|" + o.Address);
        Assert.Equal("Leo", o.Shipments[0].Name);
        GMPrompts.Instance.OnChooseOK();
        Engine.RunSeconds(0.5f);
        profile.OnClickExpressAdress();
        path = Shown<GetShopPathScript>();
        Assert.Equal("mia|2-brick-road", path.Text_ConsigneeName.text + "|" + path.Text_ConsigneePath.text);
    }

    // J25: the orders panel shows one card per order, a theme order with its theme's icon fetched
    // from the file server, and a card's detail lists its shipments; a guest is sent to log in (507).
    [Fact]
    public void OrdersShowTheirShipments()
    {
        Account a = NewAccount(1);
        SetAddress(a);
        Buy(a, 303, 2);
        Buy(a, 311, 3);
        App.LogIn(a);
        LoginSucceedPanelEvent profile = App.OpenProfile();
        OrderExpressDetialScript detail = OpenOrder(profile, a.Id, 311);
        App.Until(() => File.Exists(Def.GetLocalThemeDataPath("TH201")));
        Order box = App.Server.Orders.Single(o => o.UserId == a.Id && o.GoodsId == 303);
        Assert.Contains(All<OrderItemScript>(), c => c.OrderDate.text == box.Start + "--" + box.End);
        App.Until(() => All<OrderExpressItemScript>().Length == 1);
        OrderExpressItemScript row = All<OrderExpressItemScript>()[0];
        Assert.Equal("Colours" + App.Text(542), row.Text_DateName.text);
        Assert.Equal(App.Text(543), row.Text_StageText.text);
        Assert.Equal(App.Text(545), row.Text_ExpressNum.text);
        Assert.Equal("Mia", row.Text_Name.text);
        Assert.False(detail.RenewButton.activeSelf);
        // Shown again once closed (as after a renewal), the panel lists each order once.
        detail.OnClose();
        OrderPanleScript.Instance.OnClose();
        Engine.RunSeconds(1f);
        OrderPanleScript.Instance.Show();
        Engine.RunSeconds(2f);
        Assert.Equal(2, All<OrderItemScript>().Length);

        App.Start();
        App.Until(() => App.Shown<LoginPanelEvent>() != null);
        App.Shown<LoginPanelEvent>().OnClickVisitLogin();
        App.Until(() => App.Shown<LevelChenge>() != null);
        App.OpenProfile().OnClickShoped();
        Assert.Equal(App.Text(507), App.Prompt());
        Assert.Null(App.Shown<OrderPanleScript>());
    }

    // J26: a box order is renewed with its level's renewal goods through /renew; once paid the
    // order runs three months longer; with no server the renewal list fails (538).
    [Fact]
    public void BoxOrderIsRenewed()
    {
        Account a = NewAccount(1);
        SetAddress(a);
        Buy(a, 303, 2);
        App.LogIn(a);
        Order order = App.Server.Orders.Single(o => o.UserId == a.Id);
        string end = order.End;
        LoginSucceedPanelEvent profile = App.OpenProfile();
        OrderExpressDetialScript detail = OpenOrder(profile, a.Id, 303);
        Assert.True(detail.RenewButton.activeSelf);
        Singleton<NetBaseDataManager>.Instance.SeverPort = "1";
        detail.OnClickAddPay();
        Assert.Equal(App.Text(538), App.Prompt());
        GMPrompts.Instance.OnChooseOK();

        Singleton<NetBaseDataManager>.Instance.SeverPort = App.Server.Port + string.Empty;
        Engine.RunSeconds(0.5f);
        All<OrderItemScript>()[0].OnClickDetial();
        Shown<OrderExpressDetialScript>().OnClickAddPay();
        RenewItemScript item = Shown<RenewItemScript>();
        Assert.Equal("279 RMB", item.Text_Price.text);
        item.OnClickPay();
        App.Unlock();
        Assert.Equal("Level1-renewal", Shown<Pay_PanleScript>().ShowTip.text);
        Shown<Pay_PanleScript>().OnClickPay();
        Assert.Equal(App.Text(546), App.Prompt());
        Payment pay = App.Server.Payments.Last(p => p.UserId == a.Id);
        Assert.Equal(new[] { 304, 4, order.Id }, new[] { pay.GoodsId, pay.TraType, pay.RenewOrderId });
        MarkPaid(pay.OrderNo);
        GMPrompts.Instance.OnChooseOK();
        App.Until(() => GMPrompts.Instance.ShowText.text == App.Text(540) + ":Level1-renewal");
        Assert.Equal(System.DateTime.Parse(end).AddMonths(3), System.DateTime.Parse(order.End));
    }

    static DownloadDef Def { get { return Singleton<DownloadDef>.Instance; } }

    static Account NewAccount(params int[] levels)
    {
        // As at a cold start, no goods are in memory yet.
        Singleton<GoodsDataManager>.Instance.ClearInShopData();
        Singleton<GoodsDataManager>.Instance.ClearCreditData();
        return App.NewAccount(levels);
    }

    static void SetAddress(Account a)
    {
        a.ExpName = "Mia";
        a.ExpMobile = "13900000001";
        a.ExpAddress = "1-Brick-Road";
    }

    // A purchase the payment provider has confirmed: a payment on the server, marked paid.
    static void Buy(Account a, int goods, int traType)
    {
        string no = "T" + a.Id + "-" + goods;
        App.Server.Payments.Add(new Payment { OrderNo = no, UserId = a.Id, GoodsId = goods, TraType = traType });
        MarkPaid(no);
    }

    static void MarkPaid(string orderNo)
    {
        using (HttpClient c = new HttpClient())
        {
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "orderNo", orderNo } });
            string reply = c.PostAsync("http://127.0.0.1:" + App.Server.Port + "/test/markPaid", form).Result.Content.ReadAsStringAsync().Result;
            Assert.Equal("{\"resultCode\":\"1\"}", reply);
        }
    }

    // A bundle on the file server: a zip of the named (blank) assets.
    static void Bundle(string path, params string[] entries)
    {
        string file = Path.Combine(App.Files, path);
        if (File.Exists(file)) return;
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
            foreach (string e in entries) zip.CreateEntry(e);
    }



    static T Shown<T>() where T : Component
    {
        App.Until(() => App.Shown<T>() != null);
        return App.Shown<T>();
    }

    // The shop tiles' prices from left to right.
    static string[] Prices()
    {
        return All<ShopitemScript>().OrderBy(t => t.transform.localPosition.x).Select(t => t.Text_Price1_Now.text).ToArray();
    }

    static T[] All<T>() where T : Component
    {
        return Engine.FindAll<T>().Where(c => Engine.Active(c.gameObject)).ToArray();
    }



    static void OpenCarriage(int theme)
    {
        App.TapTrain(theme);
        App.Until(() => TrainCarrige.instance.ShowObj.activeSelf);
    }

    // From the carriage's pay button through the goods detail and the child lock to the checkout.
    static OrderDetailScript Checkout()
    {
        Engine.RunSeconds(1);
        TrainCarrige.instance.OnClickPayTheme();
        Shown<PayIntroduceScript>().OnClickToPay();
        App.Unlock();
        OrderDetailScript detail = Shown<OrderDetailScript>();
        App.Until(() => !Engine.Active(UI_GameobjectRoot.instance.NetMask));
        return detail;
    }

    static void Fill(GetShopPathScript path, string name, string tel, string address)
    {
        Engine.RunSeconds(0.5f);
        path.Text_ConsigneeName.text = name;
        path.Text_ConsigneeTel.text = tel;
        path.Text_ConsigneePath.text = address;
        path.ValueChange();
    }

    // The orders panel from the profile, then the detail of the order of these goods.
    static OrderExpressDetialScript OpenOrder(LoginSucceedPanelEvent profile, int user, int goods)
    {
        Bundle("HotAsset/Shop/Ico/M_L1_0000.assetbundle", "M_L1_0000.png");
        Bundle("Theme/TH201.assetbundle", "th201_title.png");
        Engine.RunSeconds(0.5f);
        profile.OnClickShoped();
        int id = App.Server.Orders.Single(o => o.UserId == user && o.GoodsId == goods).Id;
        App.Until(() => All<OrderItemScript>().Any(c => c.OrderID == id && c.ICO.sprite != null));
        All<OrderItemScript>().First(c => c.OrderID == id).OnClickDetial();
        return Shown<OrderExpressDetialScript>();
    }
}
