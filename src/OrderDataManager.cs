/*
 * Parses an order list reply into OrderBaseData records held by ID in the OrderDataManager
 * singleton. Load builds a TableFile with the message separators from DownloadDef, fills one
 * record per row and keeps the records with a positive ID.
 */
using System.Collections.Generic;


public class OrderBaseData
{
    public int    OrderID;
    public OrderType Ordertype;
    public int    OrderValue;
    public int    OrderState;
    public string OrderStartDate;
    public string OrderEndDate;

    public string OrderExpressName;
    public string OrderExpressTel;
    public string OrderExpressAdress;

    public OrderBaseData() { }

    /// <summary>
    /// Columns are read out of order: the type comes from column 6, and the express address,
    /// telephone and name from columns 7, 8 and 9. Column 1 is never read.
    /// </summary>
    public void Init(TableFile tb,int _row)
    {
        OrderID = tb.GetInt(_row, 0, 0);
        Ordertype = (OrderType)tb.GetInt(_row, 6, 0);
        OrderValue= tb.GetInt(_row, 2, 0);
        OrderState = tb.GetInt(_row, 3, 0);
        OrderStartDate = tb.GetString(_row, 4, string.Empty);
        OrderEndDate= tb.GetString(_row, 5, string.Empty);

        OrderExpressName = tb.GetString(_row, 9, string.Empty);
        OrderExpressTel = tb.GetString(_row, 8, string.Empty);
        OrderExpressAdress = tb.GetString(_row, 7, string.Empty);
    }
}
public class OrderDataManager:Singleton<OrderDataManager>
{
     Dictionary<int, OrderBaseData> Data = new Dictionary<int, OrderBaseData>();
   
    public OrderDataManager() { }

    public void Load(string message)
    {
        // Previous orders are cleared before parsing, and a repeated OrderID keeps the last row.
        Data.Clear();
        TableFile table = new TableFile();
        table.LoadStringText(message, Singleton<DownloadDef>.Instance.MessageColumnSprit, Singleton<DownloadDef>.Instance.MessageRowSprit);
        if (table == null) return;

        for (int i=0,rows=table.Row;i< rows;i++)
        {
            OrderBaseData tempdata = new OrderBaseData();
            tempdata.Init(table, i);
            if (tempdata.OrderID > 0) Data[tempdata.OrderID] = tempdata;
        }

    }

    public Dictionary<int, OrderBaseData> GetAllData()
    {
        return Data;
    }
    public OrderBaseData GetDataByID(int id)
    {
        if (Data.ContainsKey(id)) return Data[id];
        return null;
    }
}
