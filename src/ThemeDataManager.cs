/*
 * Loads course theme rows from text into ThemeBaseData records and keeps them in two places: by ID
 * in a dictionary and in row order in a list. LoadStringtext and loadData clear both collections
 * and rebuild them. AddData and AddOrReplaceData change only the dictionary, so GetAllListData
 * reflects the last full load. Every loader skips rows whose ID is 0 or less.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class ThemeDataManager:Singleton<ThemeDataManager>
{
    Dictionary<int, ThemeBaseData> Data = new Dictionary<int, ThemeBaseData>();
    List<ThemeBaseData> ListData = new List<ThemeBaseData>();
    public ThemeDataManager()
    {
        
    }

    /// <summary>
    /// Rows before startline are skipped. A repeated ID replaces the dictionary entry, but both
    /// rows stay in ListData.
    /// </summary>
    public bool LoadStringtext(string _Content,int startline = 0, string _SPColumn = null, string _SPnRow = null)
    {
        Data.Clear();
        ListData.Clear();
        TableFile TFile = new TableFile();
        TFile.LoadStringText(_Content, _SPColumn, _SPnRow);
        if (TFile == null) return false;
        for (int i = startline, end = TFile.Row; i < end; i++)
        {
            ThemeBaseData tempData = new ThemeBaseData();
            tempData.Init(TFile, i);
            if (tempData != null && tempData.ID > 0)
            {
                Data[tempData.ID] = tempData;
                ListData.Add(tempData);
            }
        }
        return true;
    }

    /// <summary>
    /// Merges rows into the existing dictionary without clearing it. A row with an existing ID
    /// replaces the old record, and ListData is left untouched.
    /// </summary>
    public bool AddData(string _Content, int startline = 0, string _SPColumn = null, string _SPnRow = null)
    {
        TableFile TFile = new TableFile();
        TFile.LoadStringText(_Content, _SPColumn, _SPnRow);
        if (TFile == null) return false;
        for (int i = startline, end = TFile.Row; i < end; i++)
        {
            ThemeBaseData tempData = new ThemeBaseData();
            tempData.Init(TFile, i);
            if (tempData != null && tempData.ID > 0)
            {
                Data[tempData.ID] = tempData;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns a tab-separated row for persisting the theme, in the column order Init reads.
    /// </summary>
    public string AddOrReplaceData(ThemeBaseData data)
    {
        // The passed object itself is stored, so later changes to it show through
        // GetThemeBaseDara. Prices use the invariant culture, so a value like 9.5 is written with
        // a dot whatever the device locale.
        Data[data.ID] = data;
        return data.ID + "\t" + data.Ver_ICOAsset + "\t" + data.ICOAssetName + "\t" + data.Name + "\t" + data.Desc + "\t" + data.mainIco + "\t" + data.LightMainIco + "\t" + data.ShowTitleIco + "\t" + data.ThemeTime+ "\t" + data.OldMoney.ToString(CultureInfo.InvariantCulture) + "\t" + data.NowMoney.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Depending on type, the source is loadpath, TextContent or _Contene, and the other two
    /// arguments are ignored. Unlike LoadStringtext, this uses Data.Add, so a repeated ID throws
    /// ArgumentException partway through and leaves the rows read so far.
    /// </summary>
    public bool loadData(string loadpath, TextType type = TextType.RescouseText, TextAsset TextContent = null,string _Contene=null)
    {
        TableFile TFile = new TableFile();
        Data.Clear();
        ListData.Clear();
        switch (type)
        {
            case TextType.AssetBoundText:
                TFile.LoadTextAsset(TextContent, 0);
                break;
            case TextType.RescouseText:
                TFile.LoadResouseText(loadpath, 0);
                break;
            case TextType.SteamText:
                TFile.LoadStreamText(loadpath, null, null);
                break;
            case TextType.StringText:
                TFile.LoadStringText(_Contene, null, null);
                break;
        }
        // An empty or missing source returns false after both collections have already been
        // cleared.
        if (TFile.Row == 0) return false;//没有文件或者空文件
        for (int i = 0, end = TFile.Row; i < end; i++)
        {
            ThemeBaseData tempData = new ThemeBaseData();
            tempData.Init(TFile, i);
            if (tempData != null&&tempData.ID>0)
            {
                Data.Add(tempData.ID, tempData);
                ListData.Add(tempData);
            }
        }
        return true;
    }

    public ThemeBaseData GetThemeBaseDara(int ID)
    {
        if (Data.ContainsKey(ID)) return Data[ID];
        return null;
    }

    public Dictionary<int, ThemeBaseData> GetAllData()
    {
        return Data;
    }

    public List<ThemeBaseData> GetAllListData()
    {
        return ListData;
    }
}


/// <summary>
/// One theme row. Every field keeps its initial default until Init fills it.
/// </summary>
public class ThemeBaseData
{
    public int ID=0;                   //课程ID

    public int Ver_ICOAsset=0;            //课程图标版本号

    public float OldMoney=0f;           //原提价格
    public float NowMoney = 0f;           //课程现价
    public string ICOAssetName=string.Empty;      //课程图标资源名

    public string Name = string.Empty;                //课程名称

    public string Desc = string.Empty;                //课程描述

    public string mainIco = string.Empty;             //课程主图标

    public string LightMainIco = string.Empty;        //课程最亮图片

    public string ShowTitleIco = string.Empty;        //课程主场景文字   以每个界面预制顺序分割

    public string ThemeTime = string.Empty;           //课程节日时间 时间戳 1473836234
   
    public ThemeBaseData() { }

    public void Init(TableFile Tab,int Row)
    {
        // A table with fewer than 10 columns leaves the record at ID 0, so every loader drops it.
        if (Tab.Column < 10) return;
        ID = Tab.GetInt(Row, 0, 0);                       //课程ID

        Ver_ICOAsset = Tab.GetInt(Row, 1, 0);                //课程ico版本号

        ICOAssetName = Tab.GetString(Row, 2, string.Empty);    //课程ico资源名

        Name = Tab.GetString(Row, 3, string.Empty);           //课程名称

        Desc = Tab.GetString(Row, 4, string.Empty);                //课程描述

        mainIco = Tab.GetString(Row,5,string.Empty);             //课程主图标

        LightMainIco = Tab.GetString(Row, 6, string.Empty);        //课程最亮图片

        ShowTitleIco = Tab.GetString(Row, 7, string.Empty);        //课程主场景文字

        ThemeTime = Tab.GetString(Row, 8, string.Empty);           //课程节日时间 时间戳 1473836234

        OldMoney = Tab.GetFloat(Row, 9, 0f);
        NowMoney = Tab.GetFloat(Row, 10, 0f);

    }
}
