/*
 * Loads model name descriptions keyed by name ID, once per run, and looks them up by that ID,
 * giving null for unknown IDs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelNameBaseData
{
    public string NameID;
    public string Desc;
    public void Init(TableFile tab, int row)
    {
        NameID = tab.GetString(row, 0, string.Empty);
        Desc = tab.GetString(row, 1, string.Empty);
    }
}
public class ModelNameManager : Singleton<ModelNameManager>
{
    public int Row;
    public int nColumn;
    public Dictionary<string, ModelNameBaseData> Data = new Dictionary<string, ModelNameBaseData>();
    /// <summary>
    /// 加载本地数据
    /// </summary>
    /// <param name="loadpath"></param>
    /// <param name="type"></param>
    /// <param name="Loadcolumn"></param>
    /// <param name="TextContent"></param>
    public bool Load(string loadpath, TextType type = TextType.AssetBoundText, int Loadcolumn = 0, TextAsset TextContent = null)
    {
        // While entries exist, a call returns false and keeps the loaded data.
        if (Data.Count > 0)
        {
            return false;
        }
        // The loadpath argument is always replaced by this fixed resource path; only the resource
        // source uses Loadcolumn, the asset source reads from column 0.
        loadpath = "config/Model/pieces";
        TableFile tab = new TableFile();
        Data.Clear();

        switch (type)
        {
            case TextType.AssetBoundText:
                tab.LoadTextAsset(TextContent, 0);
                break;
            case TextType.RescouseText:
                tab.LoadResouseText(loadpath, Loadcolumn);
                break;
            case TextType.SteamText:

                break;
        }
        if (tab == null)
        {
            return false;
        }
        Row = tab.Row;
        nColumn = 0;

        // Row 0 is skipped; for a repeated name ID the first row wins, and nColumn counts the
        // distinct IDs kept.
        for (int i = 1; i < Row; i++)
        {
            ModelNameBaseData Tem_Data = new ModelNameBaseData();
            Tem_Data.Init(tab, i);
            if (!Data.ContainsKey(Tem_Data.NameID))
            {
                Data.Add(Tem_Data.NameID, Tem_Data);
                nColumn++;
            }
        }
        return true;
    }

    public ModelNameBaseData GetData(string stringid)
    {
        if (Data.ContainsKey(stringid))
        {
            return Data[stringid];
        }
        return null;
    }
}
