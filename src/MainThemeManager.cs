/*
 * Loads theme rows (ID, name, description, file path) into a dictionary keyed by theme ID and
 * looks them up by ID, giving null for unknown IDs.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainThemeBasedata
{
    public int ThemeID;
    public string Name;
    public string Desc;
    public string FilePath;
    /// <summary>
    /// Reads columns 0 to 3 of the given row in order.
    /// </summary>
    public void Init(TableFile tab, int row)
    {
        ThemeID = tab.GetInt(row, 0, 0);
        Name = tab.GetString(row, 1, string.Empty);
        Desc = tab.GetString(row, 2, string.Empty);
        FilePath = tab.GetString(row, 3, string.Empty);
    }
}


public class MainThemeManager : Singleton<MainThemeManager>
{
    private Dictionary<int, MainThemeBasedata> Data = new Dictionary<int, MainThemeBasedata>();

    public MainThemeBasedata GetMainThemeBasedata(int id)
    {
        if (Data.ContainsKey(id))
        {
            return Data[id];
        }
        return null;
    }

    public Dictionary<int, MainThemeBasedata> GetAllData()
    {
        return Data;
    }
    /// <summary>
    /// The first two rows are skipped, rows whose theme ID is 0 or less are ignored, and a repeated
    /// ID keeps the later row; both sources read from column 0, whatever Loadcolumn is.
    /// </summary>
    public bool Load(string loadpath, TextType type = TextType.AssetBoundText, int Loadcolumn = 0, TextAsset TextContent = null)
    {
        Data.Clear();
        TableFile tab = new TableFile();
        switch (type)
        {
            case TextType.AssetBoundText:
                tab.LoadTextAsset(TextContent, 0);
                break;
            case TextType.RescouseText:
                tab.LoadResouseText(loadpath, 0);
                break;
        }
        if (tab == null)
        {
            return false;
        }
        int Row = tab.Row;

        for (int i = 2; i < Row; i++)
        {
            MainThemeBasedata Basedata = new MainThemeBasedata();
            Basedata.Init(tab, i);
            if (Basedata.ThemeID <= 0)
            {
                continue;
            }
            Data[Basedata.ThemeID] = Basedata;
        }
        return true;
    }
}
