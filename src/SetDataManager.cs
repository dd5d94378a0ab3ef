/*
 * Stores the app settings held in ProjectDef as a five-line key=value text file and reads them
 * back. SaveData writes voice, wifi, lock, screen and pay type in that order. LoadStream reads
 * rows 0 to 4 by position, so the two methods must keep the same line order.
 */
using System;
using UnityEngine;


public class SetDataManager : Singleton<SetDataManager>
{
    private string Mark_Voice = "voice";
    private string Mark_WIFI= "wifi";
    private string Mark_Lock= "lock";
    private string Mark_Screen= "screen";
    private string Mark_DefPayType = "Paytype";
    public SetDataManager()
    {

    }

    //当 没有设置文档的时候 或者 设置文档加载异常的时候
    public bool LoadStream(string path)
    {
        TableFile table = new TableFile();
        table.LoadStreamText(path, null, null);
        if (table == null) return false;
        // A file with one row or none returns false and leaves every setting unchanged.
        if (table.Row <= 1) return false;

       
        // Only the text after '=' is used, and the key itself is ignored. Each setting is applied
        // only if its value parses, so one bad line doesn't stop the others.
        string tempvalue = GetValue(table.GetString(0,0,string.Empty));
        float tempV =0f;
        if (float.TryParse(tempvalue,out tempV)) Singleton<ProjectDef>.Instance.VoiceValue = tempV;

        tempvalue = GetValue(table.GetString(1, 0, string.Empty));
        int temNum = 0;
        if (int.TryParse(tempvalue, out temNum)) Singleton<ProjectDef>.Instance.WIFIDown = temNum>0? true : false;

        tempvalue = GetValue(table.GetString(2, 0, string.Empty));
        temNum = 0;
        if (int.TryParse(tempvalue, out temNum)) Singleton<ProjectDef>.Instance.ChildLock = temNum>0 ? true : false;

        tempvalue = GetValue(table.GetString(3, 0, string.Empty));
        temNum = 0;
        if (int.TryParse(tempvalue, out temNum)) Singleton<ProjectDef>.Instance.MoreScreen = temNum>0 ? true : false;

        tempvalue = GetValue(table.GetString(4, 0, string.Empty));
        temNum = 0;
        // A pay type of 0 or less, or text that isn't a number, leaves DefPayType as it was.
        if (int.TryParse(tempvalue, out temNum)) if (temNum > 0) Singleton<ProjectDef>.Instance.DefPayType = (PayType)temNum;
        return true;
    }

    /// <summary>
    /// Example: "voice=0.5" gives "0.5". A line with no '=' or with more than one gives null, which
    /// the TryParse calls reject.
    /// </summary>
    string GetValue(string line)
    {
        string[] parts = line.Split('=');
        if (parts.Length != 2) return null;
        return parts[1];
    }

    //当 设置更改的时候  保存设置文档
    public void SaveData()
    {
        string tempPath = Singleton<DownloadDef>.Instance.GetSetConfigPath();
        int Num_Wifi = 0, Num_Lock = 0, Num_Screen = 0;
        if (Singleton<ProjectDef>.Instance.WIFIDown) Num_Wifi = 1;
        if (Singleton<ProjectDef>.Instance.ChildLock) Num_Lock = 1;
        if (Singleton<ProjectDef>.Instance.MoreScreen) Num_Screen = 1;

        // Flags are written as 1 or 0, which matches the >0 test in LoadStream. The pay type is
        // taken from the UI's current choice, not from ProjectDef.DefPayType.
        string tempContent= Mark_Voice + "=" + Singleton<ProjectDef>.Instance.VoiceValue + "\r\n"
                    + Mark_WIFI + "=" + Num_Wifi + "\r\n"
                    + Mark_Lock + "=" + Num_Lock + "\r\n" 
                    + Mark_Screen + "=" + Num_Screen + "\r\n"
                    + Mark_DefPayType +"="+((int)UI_GameobjectRoot.instance.NowChoosePayType)+ "\r\n";

        downloadManager.instance.SaveStringData(tempPath, tempContent);
    }
}
