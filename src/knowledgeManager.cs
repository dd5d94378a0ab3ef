/*
 * Loads per-course knowledge rows, each listing one or more typed assets, and computes playback
 * windows for the rows that carry movie timing. LoadData reads the course's table and puts every
 * row with a positive ID into Data. Rows that contain a name=seconds:frames cell also go into
 * StepMovieData, and GetStepMovieTimeByStepOutTime sums those timings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class knowledgeBaseData
{
    public int KID = 0;
    public int knowledgeCount = 0;

    public List<knowledgeType> KType=new List<knowledgeType>();
    public List<string> AssetPath = new List<string>();

    public List<int> MovieTime = new List<int>();
    public List<int> FpsTime = new List<int>();

    public knowledgeBaseData() { }

    /// <summary>
    /// Column 1 gives the entry count, default 1. Entry i uses column 2+2i for its type and 3+2i
    /// for its asset cell. A cell "clip=12:6" stores the path clip, 12 seconds and 6 frames, and
    /// sets StepMovie. A timed cell without a colon, or with non-numeric parts, throws from the
    /// array index or int.Parse.
    /// </summary>
    public void Init(TableFile Tab,int row,out bool StepMovie)
    {
        StepMovie = false;
        KID = Tab.GetInt(row, 0,0);
        knowledgeCount= Tab.GetInt(row, 1, 1);
        for (int i = 0; i < knowledgeCount; i++)
        {
            int type = Tab.GetInt(row, i * 2 + 2, 0);
            KType.Add((knowledgeType)type);
            string cell = Tab.GetString(row, i * 2 + 3, string.Empty).Replace(" ", string.Empty);
            string[] parts, timeParts;
            parts = cell.Split('=');
            if (parts.Length >= 2)//证明存在剧情播放模式
            {
                AssetPath.Add(parts[0]);
                timeParts = parts[1].Split(':');
                MovieTime.Add(int.Parse(timeParts[0]));
                FpsTime.Add(int.Parse(timeParts[1]));
                StepMovie = true;
            }
            else
            {
                AssetPath.Add(Tab.GetString(row, i * 2 + 3, string.Empty).Replace(" ",string.Empty));
                MovieTime.Add(0);
                FpsTime.Add(0);
            }
        }
    }
}
public class knowledgeManager:Singleton<knowledgeManager>
{ 
    Dictionary<int, knowledgeBaseData> Data = new Dictionary<int, knowledgeBaseData>();

    Dictionary<int, knowledgeBaseData> StepMovieData = new Dictionary<int, knowledgeBaseData>();

    public knowledgeManager() { }

    public bool LoadData(string Path,TextType Texttype=TextType.RescouseText,TextAsset Content=null)
    {
        Data.Clear();
        StepMovieData.Clear();
        Path=Path+"/"+Singleton<ProjectDef>.Instance.CourseknowledgeName;
        TableFile Tfile = new TableFile();
        switch (Texttype)
        {
            case TextType.RescouseText:
                Tfile.LoadResouseText(Path, 0);
                break;
            case TextType.AssetBoundText:
                Tfile.LoadTextAsset(Content, 0);
                break;
        }

        if (Tfile == null) return false;
        // Reading starts at row 2, so the first two rows are never parsed as data. A repeated KID
        // makes Data.Add throw.
        for (int i = 2, rowCount = Tfile.Row; i < rowCount; i++)
        {
            knowledgeBaseData tempdata = new knowledgeBaseData();
            bool StepMovie = false;
            tempdata.Init(Tfile, i, out StepMovie);
            if (tempdata != null && tempdata.KID > 0)
            {
                Data.Add(tempdata.KID, tempdata);
                if(StepMovie)  StepMovieData.Add(tempdata.KID, tempdata);
            }
        }
        return true;
    }

    //获取当前在该课时的剧情动画开始化播放时间
    public void GetStepMovieTimeByStepOutTime(int step,out int starttime,out int endtime)
    {
        // Only the first entry of each record counts. Timings of rows with a KID below step add up
        // to the start, and the row equal to step supplies the length added on top. Example: KID 1
        // has 10 s and 12 frames, KID 2 has 5 s, and step is 2. Start is 10000+500=10500 ms and
        // end is 15500 ms. Without a matching row, end equals start.
        starttime = 0;
        endtime = 0;
        int tempCurSecond = 0;
        int tempCurFps = 0;
        int tempEndsecond = 0;
        int tempEndFps = 0;
        foreach (knowledgeBaseData tempdata in StepMovieData.Values)
        {
            if(tempdata.KID< step)
            {
                tempCurSecond += tempdata.MovieTime[0];
                tempCurFps += tempdata.FpsTime[0];
            }
            if (tempdata.KID == step)
            {
                tempEndsecond += tempdata.MovieTime[0];
                tempEndFps += tempdata.FpsTime[0];
            }
        }
        int framesPerSecond = 24;
        // Frames are summed, then turned into milliseconds at 24 a second: 30 frames add 1250 ms.
        starttime = tempCurSecond * 1000 + tempCurFps * 1000 / framesPerSecond;
        endtime = tempEndsecond * 1000 + tempEndFps * 1000 / framesPerSecond;
        endtime += starttime;
    }

    public knowledgeBaseData GetknowledgeBaseData(int ID)
    {
        if (Data.ContainsKey(ID)) return Data[ID];
        return null;
    }

    public Dictionary<int, knowledgeBaseData> GetAllData()
    {
        return Data;
    }

    public Dictionary<int, knowledgeBaseData> GetAllStepData()
    {
        return StepMovieData;
    }
}
