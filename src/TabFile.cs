/*
 * Reads delimited text into a fixed grid of strings and writes single-line updates back to text
 * files. A TableFile is filled by one of the Load methods, all of which end in AnalysisMessage,
 * and is then read with typed getters that fall back to a default for missing or empty cells.
 * Separately, the static Addlist queue feeds AddOrReplaceLineString, which replaces a keyed line
 * in a file or appends a new one; the queue and the busy flag are shared by all instances.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One pending line update for AddOrReplaceLineString.
/// </summary>
public class TabReplaceLine
{
    public string Path;         //路径   
    public string mark;         //标记  
    public string content;      //内容  
    public string Markrow;      //标记列   
}

public class TableFile
{

    private int nRow;
    private int nColumn;
    private string[,] strContent;

    /// <summary>
    /// Both separators act as sets of characters, since AnalysisMessage splits on each char of the
    /// string. They persist across loads on the same instance.
    /// </summary>
    private string SpColumn = "\t";//列分割符 
    private string SPnRow = "\n";//行分割符 （保持格式） 

    /// <summary>
    /// AnalysisMessage leaves every cell of an empty source line null, so this reports true for
    /// such rows; only column 0 is checked.
    /// </summary>
    public bool CheckLineEmpty(int _row)
    {
        if (strContent[_row, 0] == null)
            return true;
        else
            return false;
    }

    static List<TabReplaceLine> WriteQueue = new List<TabReplaceLine>();
    static bool ISBasy = false;

    public bool LoadStreamText(string path, string _SPColumn = null, string _SPnRow = null)//加载  
    {
        if (_SPColumn != null)
            SpColumn = _SPColumn;

        if (_SPnRow != null)
            SPnRow = _SPnRow;

        // path must contain '/', which gives the folder to create; without one, Substring throws.
        // A missing file is created empty, and the call returns false without parsing.
        string folder = path.Substring(0, path.LastIndexOf('/'));
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        if (!File.Exists(path))
        {
            StreamWriter myFile;
            myFile = new StreamWriter(path);
            myFile.Close();
            myFile.Dispose();
            return false;
        }

        StreamReader SRead = new StreamReader(path);

        string strText = SRead.ReadToEnd();
        SRead.Close();

        return AnalysisMessage(strText);
    }

    public bool LoadStringText(string _strContent, string _SPColumn = null, string _SPnRow = null)
    {
        if (_SPColumn != null)
            SpColumn = _SPColumn;

        if (_SPnRow != null)
            SPnRow = _SPnRow;
        return AnalysisMessage(_strContent);
    }


    public bool LoadResouseText(string LoadPath, int _Column = 0)
    {
        // Resources.Load gives null for a missing asset, and then txts.text throws
        // NullReferenceException. A nonzero _Column fixes the column count and switches to
        // space-separated cells.
        TextAsset txts = Resources.Load(LoadPath) as TextAsset;
        if (_Column != 0)
        {
            nColumn = _Column;
            SpColumn = " ";
        }
        return AnalysisMessage(txts.text);
    }

    public bool LoadTextAsset(TextAsset Content, int _Column = 0)
    {
        if (_Column != 0)
        {
            nColumn = _Column;
            SpColumn = " ";
        }
        return AnalysisMessage(Content.text);
    }


    bool AnalysisMessage(string strText)
    {
        // Empty text returns false and keeps any grid from a previous load.
        if (strText == null || strText == string.Empty)
        {
            return false;
        }
        // Example with default separators: a file of two CRLF-ended lines, "a TAB b" and "c TAB
        // d", splits into three rows with the last one empty. So nRow is 3, nColumn is 2, and row
        // 2 stays all null.
        string[] AR_strRow = strText.Split(SPnRow.ToCharArray());

        nRow = AR_strRow.Length;

        string[] AR_strColumn = AR_strRow[0].Split(SpColumn.ToCharArray());

        // Once nColumn is set it is kept; cells past it, in this line or a wider later one, are
        // dropped.
        if (nColumn == 0)
            nColumn = AR_strColumn.Length;
        strContent = new string[nRow, nColumn];

        for (int nSR = 0; nSR < nRow; nSR++)
        {
            if (AR_strRow[nSR].Equals(string.Empty))
                continue;
            // Carriage returns are stripped per row, so CRLF files parse the same as LF files.
            AR_strRow[nSR] = AR_strRow[nSR].Replace("\r", string.Empty);
            AR_strColumn = AR_strRow[nSR].Split(SpColumn.ToCharArray());
            // Short rows leave their trailing cells null, which the getters treat as empty.
            for (int nSC = 0; nSC < AR_strColumn.Length && nSC < nColumn; nSC++)
            {
                strContent[nSR, nSC] = AR_strColumn[nSC];

            }
        }
        return true;
    }

    public int Row
    {
        get { return nRow; }
    }

    public int Column
    {
        get { return nColumn; }
    }
    public string GetString(int _Row, int _Column, string strDefault = "")//获取一个字符串  
    {
        if (strContent == null)
            return strDefault;
        // An index at or past Row or Column gives the default; negative indexes throw.
        if (_Row >= Row ||
            _Column >= Column)
        {
            return strDefault;
        }
        if (strContent[_Row, _Column] == null ||
            strContent[_Row, _Column].Equals(string.Empty))
        {
            return strDefault;
        }
        return strContent[_Row, _Column];
    }

    public int GetInt(int _Row, int _Column, int nDefault = 0)//获取一个数值  
    {
        if (strContent == null)
            return nDefault;
        if (_Row >= Row ||
            _Column >= Column)
        {
            return nDefault;
        }
        if (strContent[_Row, _Column] == null ||
            strContent[_Row, _Column].Equals(string.Empty))
        {
            return nDefault;
        }
        // int.Parse uses the current culture and throws FormatException or OverflowException on
        // text that is not a whole number in range.
        return int.Parse(strContent[_Row, _Column]);
    }

    public uint GetUInt(int _Row, int _Column, uint nDefault = 0)
    {
        if (strContent == null)
            return nDefault;
        if (_Row >= Row ||
            _Column >= Column)
        {
            return nDefault;
        }
        if (strContent[_Row, _Column] == null ||
            strContent[_Row, _Column].Equals(string.Empty))
        {
            return nDefault;
        }
        return uint.Parse(strContent[_Row, _Column]);
    }

    public float GetFloat(int _Row, int _Column, float fDefault = 0.0f)//获取一个误点值  
    {
        if (strContent == null)
            return fDefault;
        if (_Row >= Row ||
            _Column >= Column)
        {
            return fDefault;
        }
        if (strContent[_Row, _Column] == null ||
            strContent[_Row, _Column].Equals(string.Empty))
        {
            return fDefault;
        }
        // The invariant culture makes "1.5" parse the same on devices whose locale uses a decimal
        // comma.
        return float.Parse(strContent[_Row, _Column], CultureInfo.InvariantCulture);
    }

    public ushort GetUShort(int _Row, int _Column, ushort uDefault = 0)
    {
        if (strContent == null)
            return uDefault;
        if (_Row >= Row ||
            _Column >= Column)
        {
            return uDefault;
        }
        if (strContent[_Row, _Column] == null ||
            strContent[_Row, _Column].Equals(string.Empty))
        {
            return uDefault;
        }
        return ushort.Parse(strContent[_Row, _Column]);
    }
    public byte GetByte(int _Row, int _Column, byte byDefault = 0)//获取一个字节  
    {
        if (strContent == null)
            return byDefault;
        if (_Row >= Row ||
            _Column >= Column)
        {
            return byDefault;
        }
        if (strContent[_Row, _Column] == null ||
            strContent[_Row, _Column].Equals(string.Empty))
        {
            return byDefault;
        }
        return byte.Parse(strContent[_Row, _Column]);
    }

    public bool GetBool(int _Row, int _Column, bool bDefault = false)
    {
        if (strContent == null)
            return bDefault;
        if (_Row >= Row ||
            _Column >= Column)
        {
            return bDefault;
        }
        if (strContent[_Row, _Column] == null ||
            strContent[_Row, _Column].Equals(string.Empty))
        {
            return bDefault;
        }
        // The cell must parse as a byte: "1" gives true, "0" gives false, and "true" throws
        // FormatException.
        return byte.Parse(strContent[_Row, _Column]) > 0 ? true : false;
    }

    /// <summary>
    /// Queues an update and, when no write is running, starts draining at once. Since each write is
    /// synchronous and calls for the next, the whole queue is processed before this returns.
    /// </summary>
    public static void Addlist(string _Path, string Mark, string content, string MarkRow)
    {
        TabReplaceLine data = new TabReplaceLine();
        data.Path = _Path;
        data.mark = Mark;
        data.content = content;
        data.Markrow = MarkRow;
        WriteQueue.Add(data);
        if (!ISBasy)
            StartNextReplace();
    }

    static void StartNextReplace()
    {
        if (WriteQueue.Count > 0)
        {
            TabReplaceLine data = WriteQueue[0];
            // Removing the request before processing means each one is written once. Each finished
            // write calls back here, so the queue drains recursively.
            WriteQueue.Remove(data);
            AddOrReplaceLineString(data);
        }
    }
    /// <summary>
    /// Replaces the first line whose text before the first Markrow equals mark, else appends
    /// content. A missing file is created with content as its one line.
    /// </summary>
    static bool AddOrReplaceLineString(TabReplaceLine data)
    {
        ISBasy = true;
        string folder = data.Path.Substring(0, data.Path.LastIndexOf('/'));
        if (!Directory.Exists(folder))
            Directory.CreateDirectory(folder);

        if (!File.Exists(data.Path))
        {
            // A new file holds just content plus a newline, and the busy flag is cleared before
            // moving on.
            File.WriteAllText(data.Path, data.content + Environment.NewLine);
            ISBasy = false;
            StartNextReplace();
            return true;
        }
        string NewTxt = string.Empty;

        StreamReader reader = new StreamReader(data.Path);
        string allTxt = reader.ReadToEnd();
        reader.Dispose();


        string[] LineArray = allTxt.Split("\n".ToCharArray());

        bool hadmark = false;
        for (int i = 0; i < LineArray.Length; i++)
        {
            if (!hadmark)
            {
                // Only the text before the first Markrow occurrence is compared. With Markrow TAB
                // and mark "id3", the line "id3 TAB old" matches while "xid3 TAB old" does not; a
                // line without Markrow never matches.
                int markIndex = LineArray[i].IndexOf(data.Markrow);
                if (markIndex >= 0)
                {
                    if (LineArray[i].Substring(0, markIndex) == data.mark)
                    {
                        hadmark = true;
                        // The "\r" is added back because splitting on "\n" keeps the CR on the
                        // other lines. After the first match, no further lines are compared.
                        LineArray[i] = data.content + "\r";
                    }
                }
            }
            NewTxt += LineArray[i] + "\n";
        }

        if (hadmark)
        {
            StreamWriter sw1;
            sw1 = new StreamWriter(data.Path);
            sw1.Write(NewTxt);
            sw1.Close();
            sw1.Dispose();
        }
        else
        {
            StreamWriter sw2;
            // When no line matched, content is appended as a new line ending in
            // Environment.NewLine, and the rest of the file stays as it was.
            sw2 = new StreamWriter(data.Path, true);
            sw2.WriteLine(data.content);
            sw2.Close();
            sw2.Dispose();
        }
        ISBasy = false;
        StartNextReplace();
        return true;
    }
}
