/*
 * Parses shop goods tables into GoodsBaseData records and keeps one ID-keyed dictionary per goods
 * type in the GoodsDataManager singleton. LoadInit builds a TableFile from a text blob and fills
 * one record per row, through InitCredit for credit tables and Init otherwise. It keeps the rows
 * with a positive ID and swaps the resulting dictionary in for that type. Lookups, the theme
 * search and the clear methods all work on whichever dictionary is current, so their results
 * depend on the last LoadInit for that type.
 */
using System.Collections.Generic;





/// <summary>
/// One goods row. Fields keep their defaults unless Init or InitCredit fills them, and a G_ID of 0
/// marks a row the manager drops.
/// </summary>
public class GoodsBaseData
{
    public int G_ID=0;                  //物品ID
    public int Credit_nowprice;    //物品积分
    public int Credit_oldprice;    //物品积分
    public string desc;            //物品描述
    public string Descicopackagename;
    public int Descicoversion;
    public string[] DescicoNames;//image ico  为图片ID号
    public string GName;           //物品名称
    public string icopackagename;
    public int icoversion;
    public string[] icoNames;//image ico  为图片ID号
    public int GType;              //物品类型 0积分  1可购买物品
    public int GValue;             //物品值
    public int Bool_Recommend;     //是否推荐
    public int GState;             //物品是否可用状态

    public int RMB_now;//RMB
    public int RMB_old;//RMB
    public GoodsBaseData() { }

    /// <summary>
    /// Reads columns 0 to 16 of one row. The two credit prices and the two RMB prices go through
    /// int.TryParse on the raw string, so a cell that isn't an integer becomes 0 instead of
    /// throwing.
    /// </summary>
    public void Init(TableFile tab,int row)
    {
        G_ID =tab.GetInt(row,0,0);                  //物品ID
        int tempNump = 0;
        int.TryParse(tab.GetString(row,1,string.Empty),out tempNump);
        Credit_nowprice = tempNump;
        tempNump = 0;
        int.TryParse(tab.GetString(row, 2, string.Empty), out tempNump);
        Credit_oldprice = tempNump;             //物品积分
        desc = tab.GetString(row,3,string.Empty);              //物品描述
        Descicopackagename=tab.GetString(row,4,string.Empty);
        Descicoversion = tab.GetInt(row, 5, 0);
        // Split('*') turns "a*b" into two names. An empty cell still gives a one-element array
        // holding an empty string.
        DescicoNames = tab.GetString(row, 6, string.Empty).Split('*');
        GName = tab.GetString(row,7,string.Empty);             //物品名称

        icopackagename=tab.GetString(row,8,string.Empty);
        icoversion = tab.GetInt(row, 9, 0);
        icoNames = tab.GetString(row, 10, string.Empty).Split('*');//物品icoNames

        GType = tab.GetInt(row,11,0);                 //物品类型 0积分  1可购买物品
        GValue= tab.GetInt(row,12,0);                //物品值
        Bool_Recommend= tab.GetInt(row, 13, 0);                 //是否推荐
        GState = tab.GetInt(row, 14, 0);                 //物品是否可用状态

       tempNump = 0;
        int.TryParse(tab.GetString(row, 15, string.Empty), out tempNump);
        // Integer division truncates the raw price: 1999 becomes 19 and 50 becomes 0.
        RMB_now =tempNump/100;             //RMB现价
        tempNump = 0;
        int.TryParse(tab.GetString(row, 16, string.Empty), out tempNump);
        RMB_old = tempNump / 100;             //RMB原价


    }

    /// <summary>
    /// Credit rows use their own column layout, with the ID in column 0 and the icon data in
    /// columns 6 to 8. A non-positive or unparsable ID returns at once and leaves G_ID at 0, so
    /// LoadInit skips the row.
    /// </summary>
    public void InitCredit(TableFile tab, int _row)
    {
        int tempNump = 0;
        int.TryParse(tab.GetString(_row, 0, string.Empty), out tempNump);
        if (tempNump <= 0) return;
        G_ID = tempNump;
        GName = tab.GetString(_row,1,string.Empty);

         tempNump  = 0;
        int.TryParse(tab.GetString(_row,2,string.Empty),out tempNump);
        RMB_now= tempNump / 100;

        // tempNump is not reset here, but TryParse writes 0 to its out argument on failure, so a
        // bad cell still yields 0.
        int.TryParse(tab.GetString(_row,3,string.Empty),out tempNump);
        RMB_old = tempNump / 100;

        GValue= tab.GetInt(_row,4,0);
        GState = tab.GetInt(_row, 5, 0);

        icoversion= tab.GetInt(_row, 6, 0);
        icopackagename= tab.GetString(_row, 7, string.Empty);
        icoNames =tab.GetString(_row,8,string.Empty).Split('*');//物品icoNames
    }
}
public class GoodsDataManager:Singleton<GoodsDataManager>
{
    Dictionary<int, GoodsBaseData> Data_Credit = new Dictionary<int, GoodsBaseData>();
    Dictionary<int, GoodsBaseData> Data_InShopGoods = new Dictionary<int, GoodsBaseData>();
    Dictionary<int, GoodsBaseData> Data_ThemeGoods = new Dictionary<int, GoodsBaseData>();

    public GoodsDataManager()
    {
    }

    /// <summary>
    /// Double quotes are stripped from the whole text before parsing, so no cell value keeps one.
    /// The method always returns true.
    /// </summary>
    public bool LoadInit(string con, GoodsType type, string _SPColumn = null, string _SPnRow = null)
    {
        con =con.Replace("\"",string.Empty);
        // The type's current dictionary is cleared in place before the replacement is built, so a
        // reference taken earlier from GetAllGoodsData ends up empty rather than keeping the old
        // rows.
        switch(type)
        {
            case GoodsType.Credit:
                Data_Credit.Clear();
                break;
            case GoodsType.NormalGoods_InShop:
                Data_InShopGoods.Clear();
                break;
            case GoodsType.ThemeGoods:
                Data_ThemeGoods.Clear();
                break;
        }
        
        TableFile tb = new TableFile();
        tb.LoadStringText(con, _SPColumn, _SPnRow);
        Dictionary<int, GoodsBaseData> tempAddData = new Dictionary<int, GoodsBaseData>();
        for(int i=0,rows=tb.Row;i< rows;i++)
        {
            GoodsBaseData tempData = new GoodsBaseData();
            if (type == GoodsType.Credit) tempData.InitCredit(tb, i);
            else  tempData.Init(tb, i);
            // A repeated G_ID overwrites the earlier row, so the last row with that ID wins.
            if (tempData.G_ID > 0) tempAddData[tempData.G_ID] = tempData;
        }
        switch (type)
        {
            case GoodsType.Credit:
                Data_Credit = tempAddData;
                break;
            case GoodsType.NormalGoods_InShop:
                Data_InShopGoods = tempAddData;
                break;
            case GoodsType.ThemeGoods:
                Data_ThemeGoods = tempAddData;
                break;
        }
        return true;
    }

    /// <summary>
    /// Renew has no table of its own and reads the in-shop goods. Returns null when the ID is
    /// absent or the type has no case.
    /// </summary>
    public GoodsBaseData GetGoodsData(int id,GoodsType type=GoodsType.NormalGoods_InShop)
    {
        GoodsBaseData reData = null;
        switch (type)
        {
            case GoodsType.Credit:
                if (Data_Credit.ContainsKey(id)) reData = Data_Credit[id];
                break;
            case GoodsType.NormalGoods_InShop:
                if (Data_InShopGoods.ContainsKey(id)) reData = Data_InShopGoods[id];
                break;
            case GoodsType.ThemeGoods:
                if (Data_ThemeGoods.ContainsKey(id)) reData = Data_ThemeGoods[id];
                break;
            case GoodsType.Renew:
                if (Data_InShopGoods.ContainsKey(id)) reData = Data_InShopGoods[id];
                break;
        }
        return reData;
    }

    /// <summary>
    /// Linear scan that compares each row's GValue with the given ID and returns the first match,
    /// or null if there is none. If several rows share the value, which one comes back depends on
    /// dictionary enumeration order.
    /// </summary>
    public GoodsBaseData GetThemeGoodsByThemeID(int courseid)
    {
        GoodsBaseData reData = null;
        foreach(GoodsBaseData tempData in Data_ThemeGoods.Values)
        {
            if(tempData.GValue==courseid)
            {
                reData = tempData;
                break;
            }
        }
        return reData;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so a later Clear call or LoadInit for that type
    /// empties what the caller holds. Types without a case here, Renew among them, give null.
    /// </summary>
    public Dictionary<int, GoodsBaseData> GetAllGoodsData(GoodsType type = GoodsType.NormalGoods_InShop)
    {
        switch(type)
        {
            case GoodsType.Credit:
                return Data_Credit;
            case GoodsType.NormalGoods_InShop:
                return Data_InShopGoods;
            case GoodsType.ThemeGoods:
                return Data_ThemeGoods;
            default:
                return null;
        }
    }


    public void ClearCreditData()
    {
        Data_Credit.Clear();
    }
    public void ClearInShopData()
    {
        Data_InShopGoods.Clear();
    }
    public void ClearThemeData()
    {
        Data_ThemeGoods.Clear();
    }
}
