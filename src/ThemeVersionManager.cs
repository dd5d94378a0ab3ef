/*
 * Keeps a local map from theme ID to downloaded version. The map is loaded from a file of
 * id*version lines and updated one entry at a time. LoadInit must run first, because it sets the
 * file path that AddOrReplaceVersion passes on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;

public class ThemeVersionManager:Singleton<ThemeVersionManager>
{
    Dictionary<int, int> Data = new Dictionary<int, int>();
    string Path = string.Empty;

    public ThemeVersionManager() { }

    public void LoadInit()
    {
        Data.Clear();
        Path = Singleton<DownloadDef>.Instance.GetLocalThemeVersionFilePath();
        TableFile Tfile = new TableFile();
        Tfile.LoadStreamText(Path, null, null);
        if (Tfile == null) return;
        for (int i = 0, end = Tfile.Row; i < end; i++)
        {
            // Example: "12*3" maps theme 12 to version 3. A line with more or fewer parts, or with
            // non-numeric parts, is skipped.
            string[] Content = Tfile.GetString(i, 0, string.Empty).Split('*');
            int tempID = 0, tempVersion = 0;
            if (Content.Length==2&&int.TryParse(Content[0], out tempID) && int.TryParse(Content[1], out tempVersion))
            {
                Data[tempID] = tempVersion;
            }
        }
    }

    public bool GetVersion(int ThemeID,out int version)
    {
        if(Data.ContainsKey(ThemeID))
        {
            version = Data[ThemeID];
            return true;
        }
        version = 0;
        return false;
    } 

    public bool AddOrReplaceVersion(int id,int vn)
    {
        Data[id] = vn;
        string Content = id + "*" + vn;
        TableFile.Addlist(Path, id + string.Empty, Content, "*");
        return true;
    } 
}
