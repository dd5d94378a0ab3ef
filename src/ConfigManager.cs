/*
 * Turns rows of tables read through TableFile into typed records and keeps them in singleton
 * managers, mostly keyed by a positive ID or by name. Each loader creates a fresh TableFile and
 * fills it from a TextAsset, a Resources path, a stream path or a raw string, according to
 * TextType. It then walks the rows from a fixed start index, lets the record's Init read cells by
 * column index, and keeps only records whose key passes a check. Lookups return the stored record,
 * or null when the key is absent. Course records can also be written back as one tab-separated
 * line, and level versions are appended to a local file through TableFile.Addlist.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
//此类为读取配置文件和存贮配置文件的方法的集合
/// <summary>
/// 此类为 AudioBaseData初始化的集合( 音乐数据基表 )
/// </summary>
public class AudioBaseData
{
    public int MusicID;
    public string MusicName;
    public string MusicPath;
    public float MusicStartValue;
    public bool Loop;

	public AudioBaseData() {}

	//初始化
	public void init(TableFile tab,int row)
	{
        // Columns 0 to 4 are read in order. The ID falls back to 0, so a row with an empty or
        // invalid ID cell is dropped by the manager's MusicID > 0 check.
        MusicID = tab.GetInt(row, 0, 0);
        MusicName = tab.GetString(row, 1, string.Empty);
        MusicPath = tab.GetString(row, 2, string.Empty);
        // A missing start value falls back to 1.0 rather than 0.
        MusicStartValue = tab.GetFloat(row, 3, 1.0f);
        Loop =tab.GetBool(row, 4, false);
	}
}
/// <summary>
/// 此类为 AudioBaseDataManager 的基表管理器
/// </summary>
public class AudioBaseDataManager : Singleton<AudioBaseDataManager>
{
    /// <summary>
    /// Keyed by MusicID. Load never clears this dictionary, so calling it again merges the new rows
    /// over the old ones.
    /// </summary>
    private Dictionary<int, AudioBaseData> Data = new Dictionary<int, AudioBaseData>();
	public AudioBaseDataManager() {}
	public bool Load(string loadpath, TextType type = TextType.RescouseText, TextAsset TextContent = null)
	{
		
		TableFile maps = new TableFile();
        // Only the AssetBoundText and RescouseText cases load anything, so any other TextType
        // leaves the table unfilled.
        switch (type)
        {
            case TextType.AssetBoundText:
                maps.LoadTextAsset(TextContent);
                break;
            case TextType.RescouseText:
                maps.LoadResouseText(loadpath);
                break;
        }

		if (maps == null) {
			return false;
		}
        // Starts at index 2, so rows 0 and 1 are never read as records.
        for (int rowIndex = 2; rowIndex < maps.Row; rowIndex++)
        {
            AudioBaseData config = new AudioBaseData();
			config.init(maps, rowIndex);

            // Only positive IDs are stored, and the indexer assignment makes a later row with the
            // same ID replace an earlier one.
            if (config != null && config.MusicID > 0)
            {
                Data[config.MusicID] = config;
            }
		}
		return true;
	}
    public AudioBaseData GetAudioBaseData(int id)
    {
        if (Data.ContainsKey(id))
        {
            return Data[id];
        }
        return null;
    }
}
/// <summary>
/// 配件表的加载管理类
/// </summary>
public class BabyModelBaseData : Singleton<BabyModelBaseData>
{
    /// <summary>
    /// Maps a model name, with all spaces removed, to the integer in column 1.
    /// </summary>
    private Dictionary<string, int> Data = new Dictionary<string, int>();
    public BabyModelBaseData() { }
    public bool Load(TextAsset text)
    {
        // Cleared first, so each Load fully replaces the previous contents.
        Data.Clear();
        
        TableFile maps = new TableFile();
        maps.LoadTextAsset(text);
        if (maps == null)
        {
            return false;
        }
        // Row 0 is skipped, and only columns 0 and 1 are read.
        for (int rowIndex = 1; rowIndex < maps.Row; rowIndex++)
        {
            string name = maps.GetString(rowIndex, 0, string.Empty);
            // Every space is removed, so "Arm Left" is stored as "ArmLeft". A cell made only of
            // spaces becomes empty and the row is skipped.
            name = name.Replace(" ", string.Empty);
            if (name != null && name != string.Empty)
            {
                int count= maps.GetInt(rowIndex, 1,0);
                // If two rows reduce to the same name, the later row's count wins.
                Data[name] = count;
            }
        }
        return true;
    }

    public Dictionary<string, int> GetAllData()
    {
        // Returns the manager's own dictionary, so any change a caller makes to it changes the
        // manager's data.
        return Data;
    }

    /// <summary>
    /// 获取一种类型的名称
    /// </summary>
    /// <returns></returns>
    public List<ModelClassify> GetModelClassify()
    {
        // Builds one ModelClassify per stored name, in dictionary enumeration order. ModuleColorID
        // is left at its default of 0.
        List<ModelClassify> list = new List<ModelClassify>();

        foreach (string key in Data.Keys)
        {
            ModelClassify classify = new ModelClassify();
            classify.ModelName = key;
            classify.ModelCount = Data[key];
            list.Add(classify);
        }
        return list;
   }
}
/// <summary>
/// 此类为 ColorBaseData初始化的集合( 颜色基表 )
/// </summary>
public class ColorBaseData
{
    public int ColorID;
    public Color ModelColor;

    public void Init(TableFile Tab,int row)
    {
        // An ID of -1 marks a row that the manager skips, so ID 0 counts as a valid color.
        ColorID = Tab.GetInt(row, 0,-1);
        // The 0–255 channel values are scaled into Unity's 0–1 Color range. Alpha falls back to
        // 255, which gives full opacity. For example, cells 255, 128 and 0 with no alpha give (1,
        // about 0.502, 0, 1).
        float r = Tab.GetFloat(row, 1) / 255.0f;
        float g = Tab.GetFloat(row, 2) / 255.0f;
        float b = Tab.GetFloat(row, 3) / 255.0f;
        float a = Tab.GetFloat(row, 4,255.0f) / 255.0f;
        ModelColor = new Color(r, g, b,a);
	}
}
/// <summary>
/// 此类为 ColorDataManager 的基表管理器
/// </summary>
public class ColorDataManager : Singleton<ColorDataManager>
{
    /// <summary>
    /// Row holds the table's total row count. nColumn counts the colors actually accepted, not
    /// columns.
    /// </summary>
    public int Row = 0;
    public int nColumn = 0;
    public Dictionary<int, ColorBaseData> Data = new Dictionary<int, ColorBaseData>();
    public ColorDataManager() { }
    public bool Load(string loadpath, TextType type = TextType.RescouseText, int Loadcolumn = 0, TextAsset TextContent = null)
    {
        // The data loads only once. Any later call returns false and leaves the existing colors
        // untouched.
        if (Data.Count > 0)
        {
            return false;
        }
        // The loadpath argument is overwritten, so a RescouseText load always reads this fixed
        // Resources table.
        loadpath = "config/ColorData/ColorCode";
        TableFile maps = new TableFile();
        Data.Clear();
        switch (type)
        {
            case TextType.AssetBoundText:
                maps.LoadTextAsset(TextContent);
                break;
            case TextType.RescouseText:
                maps.LoadResouseText(loadpath, Loadcolumn);
                break;
            // SteamText loads nothing into the table.
            case TextType.SteamText:
                break;
        }
        if (maps == null)
        {
            return false;
        }
        Row = maps.Row;
        nColumn = 0;
        for (int rowIndex = 1; rowIndex < Row; rowIndex++)
        {
            ColorBaseData config = new ColorBaseData();
            config.Init(maps, rowIndex);

            // Dictionary.Add throws if the table holds the same ColorID twice, which aborts the
            // rest of the load.
            if (config.ColorID > -1)
            {
                Data.Add(config.ColorID, config);
                nColumn++;
            }
        }
        return true;
    }
    public ColorBaseData GetDataByColorID(int _colorid)
    {
        if (Data.ContainsKey(_colorid))
        {
            return Data[_colorid];
        }
        // An unknown ID is logged and gives null, so callers must check for null before using
        // ModelColor.
        Debug.Log("Err:" + _colorid + " Color ID Null");
        return null;
    }
}

/// <summary>
/// 此类为 Course_PublickModel 加载管理器(课程公用建模管理)
/// </summary>
public class Course_PublickModelManager : Singleton<Course_PublickModelManager>
{
    /// <summary>
    /// Key and value are both the asset name, so this dictionary works as a set that drops repeated
    /// names.
    /// </summary>
    public Dictionary<string, string> PublickAssetBoundel = new Dictionary<string, string>();
    public Course_PublickModelManager() { }
    public void LoadData(string loadpath, TextType type = TextType.RescouseText, TextAsset TextContent = null,string _Content=null)
    {
        PublickAssetBoundel.Clear();
        TableFile maps = new TableFile();
        switch (type)
        {
            case TextType.AssetBoundText:
                maps.LoadTextAsset(TextContent);
                break;
            case TextType.RescouseText:
                maps.LoadResouseText(loadpath);
                break;
            case TextType.SteamText:
                maps.LoadStreamText(loadpath);
                break;
            case TextType.StringText:
                maps.LoadStringText(_Content);
                break;
        }
        if (maps == null)
        {
            return ;
        }
        // Every row, including row 0, is read, and only its column 0 is used. Empty names are
        // skipped.
        for (int rowIndex = 0; rowIndex < maps.Row; rowIndex++)
        {
            string assetname = maps.GetString(rowIndex, 0, string.Empty);
            if (assetname == string.Empty || assetname == null)
            {
                continue;
            }
            PublickAssetBoundel[assetname] = assetname;
        }
    }
    /// <summary>
    /// 获取所有的课程公用素材名称
    /// </summary>
    /// <returns></returns>
    public List<string> GetAllPublickAssetName(bool inApp=false)
    {
        // With inApp false, each name becomes a download path under the player's current course
        // ID. With inApp true, each name becomes an app-local public asset path. The list follows
        // the dictionary's key order.
        List<string> list = new List<string>();

        if (!inApp)
        {
            foreach (string item in PublickAssetBoundel.Keys)
            {
                string filePath = Singleton<DownloadDef>.Instance.GetLocalCourseAssetBoundlePath(Singleton<JM_Player>.Instance.NowCourseID,item);

                list.Add(filePath);
            }
        }
        else
        {
             foreach (string str in PublickAssetBoundel.Keys)
            {
                list.Add(Singleton<DownloadDef>.Instance.GetAppLocalPublickAsset(str));
            }
        }

        return list;
    }
}
/// <summary>
/// 此类为 CourseBaseData 的课程基表管理器
/// </summary>
public class CourseDataManager : Singleton<CourseDataManager>
{
    /// <summary>
    /// Keyed by course ID. Both loaders clear it first, and GetAllData hands out this same
    /// instance.
    /// </summary>
    private Dictionary<int,CourseBaseData> Data = new Dictionary<int,CourseBaseData>();
	public CourseDataManager() {}

    public int GetIndexByCourseID(int _CID)
    {
        // Counts the keys that come before the match in enumeration order. With keys 5, 8 and 12,
        // an ID of 8 gives 1, and an ID that is absent gives Data.Count, here 3.
        int index = 0;
        foreach(int cid in Data.Keys)
        {
            if( cid == _CID)
            {
                break;
            }
            index++;
        }
        return index;
    }

    public string AddOrReplace(CourseBaseData data)
    {
        // Stores or replaces the record, then serializes it in Init's column order 0 to 17, so the
        // line can be read back through TableFile. Array fields are joined with "*". The money
        // values use the invariant culture, so the decimal mark is always ".". ISUpdate is written
        // as "1" or "0".
        Data[data.ID] = data;
        string curupdate = data.ISUpdate ? "1" : "0";
        return data.ID + "\t" + data.Name + "\t" + data.V_ICOAsset + "\t" + data.ICOAssetName + "\t" + data.V_MainAsset + "\t" +
            data.MainAssetName + "\t" + SetstringByArray("*", data.V_Video,null) + "\t" + SetstringByArray("*", null, data.VideoPath) + "\t" + SetstringByArray("*",null, data.NeedModel) + "\t" +
            SetstringByArray("*", null, data.NeedModelICO) + "\t" + data.Desc + "\t" + data.Ico + "\t" + data.IcoPress + "\t" + data.NameICo + "\t" + data.StepCount + "\t" + 
            data.OldMoney.ToString(CultureInfo.InvariantCulture) + "\t" + data.NowMoney.ToString(CultureInfo.InvariantCulture) + "\t" + curupdate;
    }
    public bool LoadStringdata(int startindex, string content, string _row, string _col)
    {
        // Unlike loadData, the caller supplies the column and row separators and the first row to
        // read.
        TableFile maps = new TableFile();
        Data.Clear();
        maps.LoadStringText(content, _col, _row);
        if (maps == null)
        {
            return false;
        }
        for (int rowIndex = startindex; rowIndex < maps.Row; rowIndex++)
        {
            CourseBaseData config = new CourseBaseData();
            config.Init(maps, rowIndex);

            if (config != null && config.ID > 0)
            {
                // Add throws on a repeated course ID, which stops the load partway through with
                // the dictionary already cleared.
                Data.Add(config.ID, config);
            }
        }
        return true;
    }

    /// <summary>
    /// 加载课程配置基表（课程基表）
    /// </summary>
    /// <param name="loadpath">加载地址</param>
    /// <param name="type">加载方式</param>
    /// <param name="TextContent">AssetbountText：写入的text文本</param>
    /// <param name="_Content">StringText：内容</param>
    /// <returns></returns>
    public bool loadData(string loadpath, TextType type = TextType.RescouseText, TextAsset TextContent = null,string _Content=null)
	{
        // A null path returns false before anything is cleared, even when StringText does not use
        // the path.
        if (loadpath == null)
        {
            return false;
        }
		TableFile maps = new TableFile();

        Data.Clear();
        switch (type) 
		{
            case TextType.AssetBoundText:
                maps.LoadTextAsset(TextContent);
                break;
            case TextType.RescouseText:
                maps.LoadResouseText(loadpath);
                break;
			case TextType.SteamText:
				maps.LoadStreamText(loadpath);
				break;
            case TextType.StringText:
                maps.LoadStringText(_Content);
                break;
		}
        
        if (maps == null)
        {
            return false;
        }
        // Reading starts at row 0. A header row whose ID cell is not a positive number is then
        // dropped by the ID > 0 check.
        for (int rowIndex = 0; rowIndex < maps.Row; rowIndex++)
        {
            CourseBaseData config = new CourseBaseData();
            config.Init(maps, rowIndex);

            if (config != null && config.ID > 0)
            {
                Data.Add(config.ID, config);
            }
		}
		return true;
	}

    public CourseBaseData GetCourseBaseDara(int CourseID)
    {
        if (Data.ContainsKey(CourseID))
        {
            return Data[CourseID];
        }
        return null;
    }

    public Dictionary<int, CourseBaseData> GetAllData()
    {
        return Data;
    }

    private string SetstringByArray(string spchar, int[] intcont,string[] stringcont)
    {
        // Joins whichever array is non-empty with spchar between items, so {3, 4} gives "3*4" and
        // a null or empty array gives "". If both arrays were given, the strings would follow the
        // ints with no separator between the two parts.
        string result = string.Empty;
        int arrCount=0;
        if( intcont != null &&intcont.Length>0)
        {
            arrCount = intcont.Length;
            for (int i = 0; i < (arrCount - 1); i++)
            {
                result += intcont[i] + spchar;
            }
            result += intcont[arrCount - 1];
        }
        if (stringcont != null && stringcont.Length > 0)
        {
            arrCount = stringcont.Length;
            for (int i = 0; i < (arrCount - 1); i++)
            {
                result += stringcont[i] + spchar;
            }
            result += stringcont[arrCount - 1];
        }
        
            return result;
        
    }

}
/// <summary>
/// 此类为 CourseBaseData初始化的集合( 课程基表 )
/// </summary>
public class CourseBaseData
{
    public int ID;
    public string Name = string.Empty;
    public uint V_ICOAsset = 0;
    public string ICOAssetName = string.Empty;
    public uint V_MainAsset = 0;
    public string MainAssetName = string.Empty;
    public int[] V_Video = new int[0];
    public string[] VideoPath = new string[0];
    public string[] NeedModel = new string[0];
    public string[] NeedModelICO = new string[0];
    public string Desc = string.Empty;
    public string Ico = string.Empty;
    public string IcoPress = string.Empty;
    public string NameICo = string.Empty;
    public int StepCount = 0;
    public float OldMoney = 0;
    public float NowMoney = 0;


    public bool ISUpdate = false;

    public CourseBaseData() { }
    public void Init(TableFile Tab,int Row)
    {
        // Rows from a table with fewer than 16 columns leave every field at its default, so ID
        // stays 0 and the loaders skip the row.
        if (Tab.Column < 16)
        {
            return;
        }

        // ID uses GetInt without an explicit fallback. The loaders keep the record only if the ID
        // comes out positive.
        ID = Tab.GetInt(Row,0);
        Name = Tab.GetString(Row, 1, string.Empty);
        V_ICOAsset = Tab.GetUInt(Row, 2);
        ICOAssetName = Tab.GetString(Row, 3, string.Empty);
        V_MainAsset = Tab.GetUInt(Row, 4);
        MainAssetName = Tab.GetString(Row, 5, string.Empty);

        // A cell such as "2*5" becomes {2, 5}. Spaces are removed from the first piece only. If
        // that first piece is empty, the count is forced to 0, so an empty cell gives an empty
        // array. Non-numeric pieces parse to 0.
        string[] getaArr = Tab.GetString(Row, 6, string.Empty).Split('*');
        int videoVersion = 0;
        int arrCount = getaArr.Length;
        if (getaArr.Length >= 1)
        {
            getaArr[0] = getaArr[0].Replace(" ", string.Empty);
        }
        if (getaArr[0] == null || getaArr[0] == string.Empty)
        {
            arrCount = 0;
        }
        V_Video = new int[arrCount];
        for (int i = 0; i < arrCount; i++)
        {
            int.TryParse(getaArr[i], out videoVersion);
            V_Video[i] = videoVersion;
        }

        // Video paths are split the same way, but pieces are kept as text, and spaces are stripped
        // only from the first piece.
        getaArr = Tab.GetString(Row, 7, string.Empty).Split('*');
        
        arrCount = getaArr.Length;
        if (getaArr.Length >= 1)
        {
            getaArr[0] = getaArr[0].Replace(" ", string.Empty);
        }
        if (getaArr[0] == null || getaArr[0] == string.Empty)
        {
            arrCount = 0;
        }
        VideoPath = new string[arrCount];
        for (int i = 0; i < arrCount; i++)
        {
            VideoPath[i] = getaArr[i];
        }

        // If either the versions or the paths came out empty, both are cleared, so a video is
        // never kept without both parts. Unequal non-zero lengths are kept as they are.
        if (V_Video.Length == 0 || VideoPath.Length == 0)
        {
            V_Video = new int[0];
            VideoPath = new string[0];
        }
        
        getaArr = Tab.GetString(Row,8, string.Empty).Split('*');
        arrCount = getaArr.Length;
        if (getaArr.Length >= 1)
        {
            getaArr[0] = getaArr[0].Replace(" ", string.Empty);
        }
        if (getaArr[0] == null||getaArr[0]==string.Empty)
        {
            arrCount = 0;
        }
        NeedModel = new string[arrCount];
        for (int i = 0; i < arrCount; i++)
        {
            NeedModel[i] = getaArr[i];
        }

        // Unlike the columns above, an empty cell here still gives a one-element array holding "",
        // because the count is never forced to 0.
        getaArr = Tab.GetString(Row, 9, string.Empty).Split('*');
        arrCount = getaArr.Length;
        NeedModelICO = new string[arrCount];
        for (int i = 0; i < arrCount; i++)
        {
            NeedModelICO[i] = getaArr[i];
        }

        Desc = Tab.GetString(Row,10, string.Empty);
        Ico = Tab.GetString(Row, 11, string.Empty);
        IcoPress = Tab.GetString(Row, 12, string.Empty);
        // StepCount becomes 0 when column 14 is not a whole number. NameICo, read next, comes from
        // column 13.
        int.TryParse(Tab.GetString(Row, 14, string.Empty),out StepCount);
        NameICo = Tab.GetString(Row, 13, string.Empty);
        OldMoney = Tab.GetFloat(Row, 15, 0f);
        NowMoney = Tab.GetFloat(Row, 16, 0f);

        // Column 17 holds the update flag that AddOrReplace writes back as "1" or "0".
        ISUpdate =Tab.GetBool(Row,17,false);
	}
}

public class ErrcordBasedata
{
    public int ID =0;
    public string Con;
    public byte[] TexColor = null;//四种颜色A/B/C/D
    public ErrcordBasedata() { }
    public void Init(TableFile tab, int row)
    {
        // An ID of 0, or any ID that is not positive, makes the manager drop the row.
        ID = tab.GetInt(row, 0, 0);
        this.Con = tab.GetString(row, 1, string.Empty);
        string colorCell = tab.GetString(row, 2, string.Empty);
        if (colorCell == null)
        {
            return;
        }
        // All spaces are removed before splitting on "/". For example, "255 / 0 / 128 / 255"
        // becomes {255, 0, 128, 255}. Any count other than four parts leaves TexColor null.
        colorCell = colorCell.Replace(" ", string.Empty);
        if (colorCell == null)
        {
            return;
        }
        string[] channels = colorCell.Split('/');
        if (channels.Length != 4)
        {
            return;
        }
        TexColor = new byte[4];
        // A part that is not a number in the 0–255 range leaves its byte at 0.
        byte.TryParse(channels[0],out TexColor[0]);
        byte.TryParse(channels[1], out TexColor[1]);
        byte.TryParse(channels[2], out TexColor[2]);
        byte.TryParse(channels[3], out TexColor[3]);

    }
}
/// <summary>
/// 错误提示基表管理器(此类为 ErrcordBasedata 初始化的集合)
/// </summary>
public class ErrCodeManager : Singleton<ErrCodeManager>
{

    private Dictionary<int, ErrcordBasedata> Data = new Dictionary<int, ErrcordBasedata>();
	public ErrCodeManager() {}
    public bool Load(string loadpath, TextType type = TextType.RescouseText, TextAsset TextContent = null)
    {
        // The path argument is replaced with this fixed Resources table, so callers cannot choose
        // another one.
        loadpath = "config/ErrCord/ErrCode";
        TableFile maps = new TableFile();
        Data.Clear();
        switch (type)
        {
            case TextType.AssetBoundText:
                maps.LoadTextAsset(TextContent);
                break;
            case TextType.RescouseText:
                maps.LoadResouseText(loadpath);
                break;
        }
        if (maps == null)
        {
            return false;
        }
        // Row 0 is skipped. Later rows with the same positive ID overwrite earlier ones.
        for (int rowIndex = 1; rowIndex < maps.Row; rowIndex++)
        {
            ErrcordBasedata config = new ErrcordBasedata();
            config.Init(maps, rowIndex);
            if (config.ID > 0)
            {
                Data[config.ID] = config;
            }
        }
        return true;
    }
    public ErrcordBasedata GetErrCodeData(int id)
    {
        if (Data.ContainsKey(id))
        {
            return Data[id];
        }
        return null;
    }
}
public class ExpressBaseData
{
    public int Orderid;
    public string ExpressNum;
    public string ExpressCorpation;
    public string ExpressDate;
    public int ExpressStage;
    public int ThemeID;
    public string ExpAdress;
    public string ExpTel;
    public string ExpName;
    public ExpressBaseData() { }
    public void Init(TableFile tab, int _row)
    {
        Orderid = tab.GetInt(_row, 0, 0);

        // A cell holding the literal text "null" is replaced with the text of error code 545.
        // ErrCodeManager must therefore be loaded with that entry first, or the .Con access throws
        // a NullReferenceException.
        string temp = tab.GetString(_row, 1, string.Empty);
        if (temp == "null")
        {
            temp = Singleton<ErrCodeManager>.Instance.GetErrCodeData(545).Con;
        }
        this.ExpressNum = temp;

        temp = tab.GetString(_row, 2, string.Empty);
        if (temp == "null")
        {
            temp = Singleton<ErrCodeManager>.Instance.GetErrCodeData(545).Con;
        }
        this.ExpressCorpation = temp;

        this.ExpressDate = tab.GetString(_row, 3, string.Empty);
        ExpressStage = tab.GetInt(_row, 4, 0);
        ThemeID = tab.GetInt(_row, 5, 0);
        ExpAdress = tab.GetString(_row, 6, string.Empty);
        ExpTel = tab.GetString(_row, 7, string.Empty);
        ExpName = tab.GetString(_row, 8, string.Empty);
    }
}
public class ExpressDataManager : Singleton<ExpressDataManager>
{

    private Dictionary<int, ExpressBaseData> Data = new Dictionary<int, ExpressBaseData>();
    public ExpressDataManager() { }
    public void Load(string mg)
    {
        // The message string is split with DownloadDef's message column and row separators. Every
        // row from 0 becomes a record, keyed by a positive order ID, with the last duplicate
        // winning.
        Data.Clear();
        TableFile maps = new TableFile();
        maps.LoadStringText(mg, Singleton<DownloadDef>.Instance.MessageColumnSprit, Singleton<DownloadDef>.Instance.MessageRowSprit);
        if (maps == null)
        {
            return;
        }
        for (int rowIndex = 0; rowIndex < maps.Row; rowIndex++)
        {
            ExpressBaseData config = new ExpressBaseData();
            config.Init(maps, rowIndex);
            if (config.Orderid > 0)
            {
                Data[config.Orderid] = config;
            }
        }
    }
    public ExpressBaseData GetExpressDataByID(int id)
    {
        if (Data.ContainsKey(id))
        {
            return Data[id];
        }
        return null;
    }
    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public Dictionary<int, ExpressBaseData> GetAllData()
    {
        return Data;
    }
}
public class FunctionBaseData
{
    public int FID;
    public int FCount;
    public Dictionary<FunctionType, string[]> Fun = new Dictionary<FunctionType, string[]>();
    public FunctionBaseData() { }
    public void Init(TableFile tab, int row)
    {
        FID = tab.GetInt(row, 0, 0);
        // FCount is the number of cells after column 1, read as type/value pairs. With FCount 4,
        // the pairs are columns (2,3) and (4,5). An odd FCount such as 3 still reads two pairs.
        FCount = tab.GetInt(row, 1, 0);
        for (int i = 0; i < FCount; i += 2)
        {
            FunctionType type = (FunctionType)tab.GetInt(row, 2 + i, 0);
            // Each value cell is split on "/". A repeated FunctionType keeps only its last pair.
            string[] values = tab.GetString(row, 3 + i, string.Empty).Split('/');
            Fun[type] = values;
        }
    }
}

public class FunctionManager : Singleton<FunctionManager>
{
    public int Row = 0;
    public int nColumn = 0;
    public Dictionary<int, FunctionBaseData> Data = new Dictionary<int, FunctionBaseData>();
    public FunctionManager() { }
    public bool Load(string loadpath, TextType type = TextType.RescouseText, int Loadcolumn = 0, TextAsset TextContent = null)
    {
        // Loads only once, like ColorDataManager. Later calls return false without reloading.
        if (Data.Count > 0)
        {
            return false;
        }
        // The path argument is replaced with this fixed table, and SteamText loads nothing.
        loadpath = "config/Function/Basefunction";
        TableFile maps = new TableFile();
        Data.Clear();
        switch (type)
        {
            case TextType.AssetBoundText:
                maps.LoadTextAsset(TextContent);
                break;
            case TextType.RescouseText:
                maps.LoadResouseText(loadpath, Loadcolumn);
                break;
            case TextType.SteamText:
                break;
        }
        if (maps == null)
        {
            return false;
        }
        Row = maps.Row;
        for (int rowIndex = 1; rowIndex < Row; rowIndex++)
        {
            FunctionBaseData config = new FunctionBaseData();
            config.Init(maps, rowIndex);

            if (config.FID > 0)
            {
                // Add throws if the table holds the same FID twice.
                Data.Add(config.FID, config);
            }
        }
        return true;
    }
    public FunctionBaseData GetData(int _id)
    {
        if (Data.ContainsKey(_id))
        {
            return Data[_id];
        }
        return null;
    }
}

public class HotAssetBaseData
{
    public int Version =0;
    public string AssetName = string.Empty;
    public HotAssetBaseData() { }

}
public class HotAssetManager : Singleton<HotAssetManager>
{
    public HotAssetBaseData Data = new HotAssetBaseData();
    public HotAssetManager() { }
    public void Load(string path)
    {
        // A fresh record is created on every call, so when the file has no rows the name is left
        // empty and the version at 0.
        Data = new HotAssetBaseData();
        TableFile maps = new TableFile();
        maps.LoadStreamText(path);
        
        if (maps == null)
        {
            return;
        }
        if (maps.Row >= 1)
        {
            // Only the first row is used: column 0 holds the asset name and column 1 the version.
            Data.AssetName = maps.GetString(0, 0, string.Empty);
            Data.Version = maps.GetInt(0, 1, 0);
        }
        
    }
    public void SaveDataToLocal(string savedata, string savepath)
    {
    }
}
/// <summary>
/// 此类为 LevelversionBaseData 初始化的集合( 级别版本基表 )
/// </summary>
public class LevelversionBaseData
{
    public int LevelID;
    public int Version;
    public int NowThemeID;
    public LevelversionBaseData() { }
    public void Init(string data)
    {
        // Parses "LevelID*Version*ThemeID". For example, "12*3*7" gives 12, 3 and 7. Missing or
        // non-numeric parts stay at 0.
        string[] vn = data.Split('*');
 
        int temp = 0;
        if (vn.Length >= 1)
        {
            int.TryParse(vn[0], out temp);
            LevelID = temp;
        }
        temp = 0;
        if (vn.Length >= 2)
        {
            int.TryParse(vn[1], out temp);
            Version = temp;
        }
        temp = 0;
        if (vn.Length >= 3)
        {
            int.TryParse(vn[2], out temp);
            NowThemeID = temp;
        }
    }
    
}
/// <summary>
/// 此类为 LevelversionManager 的基表管理器
/// </summary>
public class LevelversionManager : Singleton<LevelversionManager>
{
    private Dictionary<int, LevelversionBaseData> Data = new Dictionary<int, LevelversionBaseData>();
    /// <summary>
    /// Set by LoadInit and reused by AddOrReplaceVersion, so LoadInit must run first or the file
    /// path is empty.
    /// </summary>
    private string Path = string.Empty;
    public LevelversionManager() { }

    public void ClearData()
    {
        Data.Clear();
    }
    public void LoadInit()
    {
        Data.Clear();
        Path = Singleton<DownloadDef>.Instance.GetLocalLevelVersionFilePath();

        TableFile maps = new TableFile();
        maps.LoadStreamText(Path);
        if (maps == null)
        {
            return;
        }
        for (int rowIndex = 0; rowIndex < maps.Row; rowIndex++)
        {
            LevelversionBaseData config = new LevelversionBaseData();
            // Each row keeps the whole star-joined entry in column 0. Rows whose level ID is not
            // positive are dropped, and a later row for the same level replaces an earlier one.
            config.Init(maps.GetString(rowIndex, 0, string.Empty));
            if (config.LevelID > 0)
            {
                Data[config.LevelID] = config;
            }
        }
    }
    /// <summary>///获取级别版本,如果为0表示未下载</summary>
    /// <param name="LevelID"></param>
    /// <returns></returns>
    public bool GetVersion(int LevelID, out int version, out int TID)
    {
        // Returns false with both outputs at 0 when the level is absent. Per the existing summary,
        // a version of 0 means the level has not been downloaded.
        if (Data.ContainsKey(LevelID))
        {
            version = Data[LevelID].Version;
            TID = Data[LevelID].NowThemeID;
            return true;
        }
        version = 0;
        TID = 0;
        return false;
    }
    public bool AddOrReplaceVersion(int id, int vn, int NowMounthThemeID)
    {
        // Only a new entry takes NowMounthThemeID in memory. For an existing entry only Version
        // changes, yet the line written to the file carries the new theme ID.
        if (!Data.ContainsKey(id))
        {
            LevelversionBaseData addnew = new LevelversionBaseData();
            addnew.LevelID = id;
            addnew.NowThemeID = NowMounthThemeID;
            addnew.Version = vn;
            Data[id] = addnew;
        }
        Data[id].Version = vn;
        string datastring = id + "*" + vn + "*" + NowMounthThemeID;
        // Passes the file path, the ID as text, the star-joined line and the "*" separator to
        // TableFile.Addlist. The method returns true whatever that call does.
        TableFile.Addlist(Path, id + string.Empty, datastring, "*");
            return true;
    }
}
/// <summary>
/// 步骤组
/// </summary>
public class StepData
{
    /// <summary>
    /// Plain data holder with public fields. Data starts as an empty list of integers.
    /// </summary>
    public CombineTypeEunm CombineType;
    public int StepID;
    public int ModuleID;
    public string StepName;
    public Vector3 ModMovePos;
    public float ModScale;
    public float ModPosY;
    public Vector3 ModRot;
    public int[] KnowLedge;
    public StepData() { }
    public List<int> Data = new List<int>();
}

/// <summary>
/// 课程单元
/// </summary>
public class ModuleData
{
    /// <summary>
    /// Plain data holder. stepid starts at 0 and Data starts as an empty list of steps.
    /// </summary>
    public int ModuleID;
    public string ModuleName;
    public int[] KnowLedge;
    public int stepid =0;
    public ModuleData() { }
    public List<StepData> Data = new List<StepData>();
}



public class CameraData
{ 
    /// <summary>
    /// Plain data holder for a camera position, rotation and maximum distance.
    /// </summary>
    public Vector3 CameraPos;
    public Vector3 CameraRot;
    public float CameraMaxDis;

    public CameraData() { }
}
public class ModelClassify
{ 
    /// <summary>
    /// Filled by BabyModelBaseData.GetModelClassify with a name and count, which leaves
    /// ModuleColorID at 0.
    /// </summary>
    public int ModelCount;
    public int ModuleColorID;
    public string ModelName;
    public ModelClassify() { }
}
