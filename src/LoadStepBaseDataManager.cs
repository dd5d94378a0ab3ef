/*
 * Reads a step table row by row into part steps, combine steps and modules, then answers queries
 * about them. Load walks the rows once and keeps its counters (NowStepID, NowModuleID) and scratch
 * state in fields: pending learn IDs, the open module's steps, and the last parsed scale,
 * rotation, height and move offset. "1" rows become part steps and StepBaseData entries, while "0"
 * rows carry module marks for SetMoudle, which can close a module or add a combine step through
 * SetStepdata. Part steps and combine steps share one ID sequence in M_StepData. The query methods
 * only read these dictionaries, so they mean something only after Load, and each Load clears the
 * step, module and part data first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class LoadStepBaseDataManager : Singleton<LoadStepBaseDataManager>
{
    #region 变量
    #region 常量定义
    /// <summary>
    /// Splits a module mark into pieces: the text before the first '&lt;', the first module ID with
    /// its bracket groups, and the second module ID.
    /// </summary>
    private char SpritMark = '<';
    /// <summary>
    /// Separates the three move offsets inside the first bracket of a combine mark, as in "0/1/0".
    /// </summary>
    private char MoveOffsetMark = '/';
    #endregion
    #region 数据字符串
    /// <summary>
    /// Keyed by module ID; filled when an end mark closes a module, or once after the row loop when
    /// no end mark was met.
    /// </summary>
    Dictionary<int, ModuleData> M_ModuleData = new Dictionary<int, ModuleData>();//加载到内存的模块数据
    /// <summary>
    /// Holds every step, part steps from "1" rows and combine steps from module marks, keyed by the
    /// one shared step ID.
    /// </summary>
    Dictionary<int, StepData> M_StepData = new Dictionary<int, StepData>();//加载到内存的合并步骤数据
    /// <summary>
    /// Only parts whose ColorID is 0 or more; a part with a negative ColorID still gets a step in
    /// M_StepData but no entry here.
    /// </summary>
    Dictionary<int, StepBaseData> Data = new Dictionary<int, StepBaseData>();//加载到内存的基础步骤数据   
    /// <summary>
    /// The combine steps of M_StepData, added in rising StepID order; each Data list holds the two
    /// module IDs its mark joins.
    /// </summary>
    Dictionary<int, StepData> CombineModuleData = new Dictionary<int, StepData>();

    private Dictionary<int, List<ModelClassify>> ClassifyData = new Dictionary<int, List<ModelClassify>>();//某模块分类的数据

    /// <summary>
    /// Overwritten by every "a" row, so the last camera row of the table wins.
    /// </summary>
    public CameraData CameraDiffuseData = new CameraData();
    /// <summary>
    /// Learn IDs read before the first "0" or "1" row of the table.
    /// </summary>
    int[] FirstKnowLedge;

    public string ScenceName = string.Empty;
    #endregion
    #region 初始化数据

    /// <summary>
    /// Next module ID; an end mark raises it even when the module has no steps, in which case that
    /// ID gets no ModuleData.
    /// </summary>
    int NowModuleID = 1;
    /// <summary>
    /// Next step ID, shared by part and combine steps: rows "1", "1", a combine mark, "1" give
    /// steps 1, 2, 3 (combine) and 4.
    /// </summary>
    int NowStepID = 1;
    /// <summary>
    /// Step ID of the last "1" row read, whether or not its part went into Data.
    /// </summary>
    int LastStepImgID;
    /// <summary>
    /// Learn IDs waiting for the next "0" or "1" row, which hands them to the step before it, or to
    /// FirstKnowLedge.
    /// </summary>
    List<int> Tem_KnowLedge = new List<int>();
    /// <summary>
    /// 当前步骤
    /// </summary>
    List<int> NowStepDatas = new List<int>();
    /// <summary>
    /// Scale, rotation and height parsed from the latest mark; SetMoudle resets them to 0,
    /// ProjectDef.ModelCameraRot and ProjectDef.ModelScaleAbsoluteYPos before parsing each mark.
    /// </summary>
    float Tem_ModScale;
    Vector3 Tem_ModRot;
    float Tem_ModPosY;
    /// <summary>
    /// Part steps of the module currently being read; cleared by Load and at "start", and copied
    /// into ModuleData at "end".
    /// </summary>
    List<StepData> Tem_StepData = new List<StepData>();
    /// <summary>
    /// 模型的移动位置
    /// </summary>
    float[] ModelMovePosData = new float[3];
    public int Row;
    /// <summary>
    /// Counts the parts added to Data during the last Load.
    /// </summary>
    public int nColumn;
    /// <summary>
    /// True until the first "0" or "1" row, so learn IDs read before then go to FirstKnowLedge
    /// instead of a step.
    /// </summary>
    bool ISFirstKnowLdge = true;
    /// <summary>
    /// Set to M_StepData.Count at the end of Load, so combine steps are counted too.
    /// </summary>
    public int AllStepCount;//总步骤
    string CutStep = "step";
    /// <summary>
    /// 是否模块的标记
    /// </summary>
    string CutMod = "mod";
    /// <summary>
    /// Matched with IndexOf anywhere in the lowercased mark, as CutMod and CutEnd are; a mark
    /// holding "mod" but neither "start" nor "end" is read as a combine mark.
    /// </summary>
    string CutStart = "start";
    string CutEnd = "end";
    string CameraMark = "A";

    /// <summary>
    /// The piece after the first '-' of a start mark, kept until the end mark copies it into
    /// ModuleData and clears it.
    /// </summary>
    string ModuleName;
    #endregion

    /// <summary>
    /// Looked for as substrings inside one bracket group of a mark to choose between GetScale,
    /// GetPos and GetRot.
    /// </summary>
    string M_Scale = "scale";
    string M_Pos = "pos";
    string M_Rot = "rot";
    #endregion

    #region 接口
    /// <summary>
    /// Returns null for an unknown ID; both part and combine steps are found here.
    /// </summary>
    public StepData GetStepDataByID(int id)
    {
        if (M_StepData.ContainsKey(id))
        {
            return M_StepData[id];
        }
        return null;
    }
    /// <summary>
    /// Returns the live dictionary, which the next Load clears; GetAllStepBaseData and
    /// GetAllModuleData do the same.
    /// </summary>
    public Dictionary<int, StepData> GetAllStepData()
    {
        return M_StepData;
    }
    public Dictionary<int, StepBaseData> GetAllStepBaseData()
    {
        return Data;
    }
    /// <summary>
    /// Null both for unknown IDs and for steps whose part had a negative ColorID.
    /// </summary>
    public StepBaseData GetStepData(int StepID)
    {
        if (Data.ContainsKey(StepID))
        {
            return Data[StepID];
        }
        return null;
    }

    public ModuleData GetModuleData(int id)
    {
        if (M_ModuleData.ContainsKey(id))
        {
            return M_ModuleData[id];
        }
        return null;
    }

    public Dictionary<int, ModuleData> GetAllModuleData()
    {
        return M_ModuleData;
    }
    public int GetLastShowImgStep()
    {
        return LastStepImgID;
    }
    public int[] GetFirstKnowLedgeList()
    {
        return FirstKnowLedge;
    }
    /// <summary>
    /// 当前模块的影响（会影响到后面的模块）
    /// </summary>
    /// <param name="ModID">模块ID</param>
    /// <param name="stepid">步骤ID</param>
    public List<int> GetModuleRelevance(int ModID, int stepid)
    {
        // For each combine step before stepid that lists ModID, adds ModID and every ID after it
        // in that step: with a combine step [3, 5], ModID 3 gives [3, 5] and ModID 5 gives [5]. An
        // ID appears once per matching step, so repeats are possible.
        List<int> Tem_data = new List<int>();
        foreach (StepData step in CombineModuleData.Values)
        {
            if (step.StepID >= stepid)
            {
                continue;
            }
            int Tem_index = step.Data.IndexOf(ModID);
            if (Tem_index >= 0)
            {
                for (int i = step.Data.Count, j = Tem_index; j < i; j++)
                {
                    Tem_data.Add(step.Data[j]);
                }
            }
        }
        return Tem_data;
    }
    /// <summary>
    /// 当前模块依赖的模块有哪些
    /// </summary>
    /// <param name="MID">模块ID</param>
    public List<int> GetModelDepend(int MID, int StepID)
    {
        // MID is appended last only when the walk did not already add it.
        List<int> Tem_data = GetModeldepend(MID, StepID);
        if (Tem_data.IndexOf(MID) < 0)
        {
            Tem_data.Add(MID);
        }
        return Tem_data;
    }
    /// <summary>
    /// Collects, depth first, every module joined after MID in combine steps before StepID, each
    /// preceded by its own earlier joins. With steps 10 [3, 5] and 12 [1, 3], a call for MID 1 and
    /// StepID 13 recurses into 3 with step ID 12, which finds step 10 and returns [5]; then 3 is
    /// added, giving [5, 3]. Recursion ends because each inner call passes a smaller step ID.
    /// </summary>
    private List<int> GetModeldepend(int MID, int StepID)
    {
        List<int> Tem_data = new List<int>();
        foreach (StepData step in CombineModuleData.Values)
        {
            if (step.StepID >= StepID)
            {
                continue;
            }
            int Tem_index = step.Data.IndexOf(MID);
            if (Tem_index >= 0)
            {
                for (int i = step.Data.Count, j = Tem_index + 1; j < i; j++)
                {
                    List<int> Tem_SubData = GetModeldepend(step.Data[j], step.StepID);
                    for (int k = Tem_SubData.Count, m = 0; m < k; m++)
                    {
                        Tem_data.Add(Tem_SubData[m]);
                    }
                    Tem_data.Add(step.Data[j]);
                }
            }
        }
        return Tem_data;
    }

    /// <summary>
    /// 获取需要放大的数据
    /// </summary>
    /// <param name="NowStepID"></param>
    /// <returns></returns>
    public List<List<int>> GetScaleModelconfig(int NowStepID, out Dictionary<int, StepData> _TemDataList)
    {
        List<List<int>> Tem_Datalist = new List<List<int>>();
        Dictionary<int, StepData> Tem_DataLists = new Dictionary<int, StepData>();
        StepData Tem_data = null;
        // An unknown step gives an empty list and a null dictionary.
        if (M_StepData.ContainsKey(NowStepID))
        {
            Tem_data = M_StepData[NowStepID];
        }
        else
        {
            _TemDataList = null;
            return Tem_Datalist;
        }

        // One group per module ID from 1 up to the step's ModuleID, each starting as [i]; IDs
        // without ModuleData still get a group.
        Dictionary<int, List<int>> Tem_NowStepDatas = new Dictionary<int, List<int>>();
        for (int i = 1; i <= Tem_data.ModuleID; i++)
        {
            List<int> Tem_NumList = new List<int>();
            Tem_NumList.Add(i);
            Tem_NowStepDatas.Add(i, Tem_NumList);
        }
        // Replays combine steps in stored order and stops at the first one after NowStepID; a step
        // [a, b] moves group b into group a when both are still open. With groups 1 to 3, [2, 1]
        // and then [3, 2] leave one group [3, 2, 1].
        foreach (StepData element in CombineModuleData.Values)
        {
            if (element.StepID > NowStepID)
            {
                break;
            }
            //如果当前的数据存在
            if (Tem_NowStepDatas.ContainsKey(element.Data[1]) && Tem_NowStepDatas.ContainsKey(element.Data[0]))
            {
                List<int> Tem_Num = Tem_NowStepDatas[element.Data[1]];
                for (int i = 0; i < Tem_Num.Count; i++)
                {
                    Tem_NowStepDatas[element.Data[0]].Add(Tem_Num[i]);
                    Tem_NowStepDatas.Remove(element.Data[1]);
                    // Entries keyed by either joined module ID are dropped before this merge is
                    // stored under its own ModuleID.
                    Tem_DataLists.Remove(element.Data[1]);
                    Tem_DataLists.Remove(element.Data[0]);
                }
                Tem_DataLists[element.ModuleID] = element;
            }

        }
        _TemDataList = Tem_DataLists;
        // Only groups still open are returned; a module merged into another appears only inside
        // that group.
        foreach (List<int> element in Tem_NowStepDatas.Values)
        {
            if (element.Count > 0)
            {
                Tem_Datalist.Add(element);
            }
        }
        return Tem_Datalist;
    }

    /// <summary>
    /// Groups the parts of one module's steps by model name and colour ID, counting each, then
    /// sorts ascending by count; parts A/1, B/2, A/1 give [B/2 count 1, A/1 count 2]. The module
    /// must be loaded, or the M_ModuleData lookup throws.
    /// </summary>
    public List<ModelClassify> GetModelClassify(int ModuleID)
    {
        if (ClassifyData.ContainsKey(ModuleID))
        {

            return ClassifyData[ModuleID];
        }
        List<ModelClassify> Tem_ClassifyDatas = new List<ModelClassify>();
        int DataCount = M_ModuleData[ModuleID].Data.Count;
        for (int i = 0; i < DataCount; i++)
        {
            int length = M_ModuleData[ModuleID].Data[i].Data.Count;
            for (int j = 0; j < length; j++)
            {
                // Parts with a negative colour ID are steps without an entry in Data.
                if (!Data.ContainsKey(M_ModuleData[ModuleID].Data[i].Data[j]))
                {
                    continue;
                }
                StepBaseData Basedata = Data[M_ModuleData[ModuleID].Data[i].Data[j]];
                int CurrentCount = Tem_ClassifyDatas.Count;
                // Module steps come from "1" rows and hold one part ID each, so this break only
                // ends that one-ID loop.
                if (CurrentCount <= 0)
                {
                    ModelClassify classify = new ModelClassify();
                    classify.ModelCount = 1;
                    classify.ModelName = Basedata.ModelName;
                    classify.ModuleColorID = Basedata.ColorID;
                    Tem_ClassifyDatas.Add(classify);
                    break;
                }
                // Linear search for the same name and colour; reaching the last entry without a
                // match adds a new group.
                for (int k = 0; k < CurrentCount; k++)
                {
                    if (Tem_ClassifyDatas[k].ModelName == Basedata.ModelName && Tem_ClassifyDatas[k].ModuleColorID == Basedata.ColorID)
                    {
                        Tem_ClassifyDatas[k].ModelCount++;
                        break;
                    }
                    else if (k == CurrentCount - 1)
                    {
                        ModelClassify classify = new ModelClassify();
                        classify.ModelCount = 1;
                        classify.ModelName = Basedata.ModelName;
                        classify.ModuleColorID = Basedata.ColorID;
                        Tem_ClassifyDatas.Add(classify);
                        break;
                    }
                }
            }
        }

        // Exchange sort by ModelCount, smallest first; equal counts are never swapped.
        for (int i = 0; i < Tem_ClassifyDatas.Count - 1; i++)
        {
            for (int j = i + 1; j < Tem_ClassifyDatas.Count; j++)
            {
                int current = Tem_ClassifyDatas[i].ModelCount;
                int later = Tem_ClassifyDatas[j].ModelCount;
                if (current > later)
                {
                    ModelClassify Tem = Tem_ClassifyDatas[i];
                    Tem_ClassifyDatas[i] = Tem_ClassifyDatas[j];
                    Tem_ClassifyDatas[j] = Tem;
                }
            }

        }
        return Tem_ClassifyDatas;
    }

    /// <summary>
    /// Same grouping and ascending order as GetModelClassify, but over every part in Data whose
    /// DataType is 1.
    /// </summary>
    public List<ModelClassify> GetAllModelClassify()
    {
        List<ModelClassify> Tem_ClassifyDatas = new List<ModelClassify>();
        foreach (StepBaseData Basedata in Data.Values)
        {
            if (Basedata.DataType != 1)
            {
                continue;
            }

            int CurrentCount = Tem_ClassifyDatas.Count;
            if (CurrentCount <= 0)
            {
                ModelClassify classify = new ModelClassify();
                classify.ModelCount = 1;
                classify.ModelName = Basedata.ModelName;
                classify.ModuleColorID = Basedata.ColorID;
                Tem_ClassifyDatas.Add(classify);
            }
            else
            {
                for (int k = 0; k < CurrentCount; k++)
                {
                    if (Tem_ClassifyDatas[k].ModelName == Basedata.ModelName && Tem_ClassifyDatas[k].ModuleColorID == Basedata.ColorID)
                    {
                        Tem_ClassifyDatas[k].ModelCount++;
                        break;
                    }
                    else if (k == CurrentCount - 1)
                    {
                        ModelClassify classify = new ModelClassify();
                        classify.ModelCount = 1;
                        classify.ModelName = Basedata.ModelName;
                        classify.ModuleColorID = Basedata.ColorID;
                        Tem_ClassifyDatas.Add(classify);
                        break;
                    }
                }
            }

        }
        for (int i = 0; i < Tem_ClassifyDatas.Count - 1; i++)
        {
            for (int j = i + 1; j < Tem_ClassifyDatas.Count; j++)
            {
                int current = Tem_ClassifyDatas[i].ModelCount;
                int later = Tem_ClassifyDatas[j].ModelCount;
                if (current > later)
                {
                    ModelClassify Tem = Tem_ClassifyDatas[i];
                    Tem_ClassifyDatas[i] = Tem_ClassifyDatas[j];
                    Tem_ClassifyDatas[j] = Tem;
                }
            }

        }
        return Tem_ClassifyDatas;
    }
    /// <summary>
    /// Steps start with an empty KnowLedge array, so only steps that received learn IDs are listed.
    /// </summary>
    public List<int> GetLearnStepList()
    {
        List<int> Datas = new List<int>();
        foreach (StepData step in M_StepData.Values)
        {
            if (step.KnowLedge.Length > 0)
            {
                Datas.Add(step.StepID);
            }
        }
        return Datas;
    }
    #endregion

    #region 加载本地数据
    /// <summary>
    /// 加载基础信息
    /// </summary>
    /// <param name="loadpath"></param>
    /// <param name="type"></param>
    /// <param name="Loadcolumn"></param>
    /// <param name="TextContent"></param>
    public bool Load(string loadpath, TextType type = TextType.AssetBoundText, int Loadcolumn = 0, TextAsset TextContent = null)
    {
        // The suffix only matters for RescouseText; the asset path reads TextContent instead.
        loadpath += "/DetailStep";

        TableFile tab = new TableFile();
        ScenceName = string.Empty;
        // Parts, steps and modules are cleared so that one Load replaces the previous table
        // instead of adding to it.
        Data.Clear();
        M_ModuleData.Clear();
        M_StepData.Clear();
        CombineModuleData.Clear();
        Tem_StepData.Clear();
        ISFirstKnowLdge = true;

        switch (type)
        {
            case TextType.AssetBoundText:
                tab.LoadTextAsset(TextContent, Loadcolumn);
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

        NowModuleID = 1;
        NowStepID = 1;
        for (int i = 0; i < Row; i++)
        {
            // Column 0 picks the row kind; lowercasing lets an "A" row reach the camera case.
            string mark = tab.GetString(i, 0, string.Empty);
            mark = mark.ToLower();
            switch (mark)
            {
                // A "0" row carries up to two marks, column 1 and then column 2; learn IDs
                // gathered so far go to step NowStepID - 1, the last step made.
                case "0":
                    string Lastcon = tab.GetString(i, 1, string.Empty).Replace(" ", string.Empty).ToLower();
                    string content = tab.GetString(i, 2, string.Empty).Replace(" ", string.Empty).ToLower();
                    int m_c = Tem_KnowLedge.Count;
                    if (ISFirstKnowLdge)
                    {
                        FirstKnowLedge = new int[m_c];
                        Tem_KnowLedge.CopyTo(FirstKnowLedge);
                    }
                    else if (M_StepData.ContainsKey(NowStepID - 1))
                    {
                        M_StepData[NowStepID - 1].KnowLedge = new int[m_c];
                        Tem_KnowLedge.CopyTo(M_StepData[NowStepID - 1].KnowLedge);
                    }
                    Tem_KnowLedge.Clear();
                    ISFirstKnowLdge = false;
                    // The marks come after the learn rows are given out, as a join mark makes a new
                    // step.
                    SetMoudle(Lastcon);
                    // Column 1 runs first, so an end mark there closes the module before a combine
                    // mark in column 2 tags its step with that module's ID.
                    SetMoudle(content);
                    break;
                // Adds one part step: its ID is NowStepID, its Data holds that ID, its ModuleID is
                // the open module, and it joins Tem_StepData for the next end mark.
                case "1":
                    StepBaseData data = new StepBaseData();
                    data.Init(tab, i, NowStepID);
                    // Init stops after the colour for a negative ColorID, so such parts get a step
                    // but no Data entry.
                    if (data.ColorID >= 0)
                    {
                        Data.Add(data.DetailStepID, data);
                        nColumn++;
                    }
                    LastStepImgID = data.DetailStepID;
                    StepData step = new StepData();
                    step.StepID = data.DetailStepID;
                    step.KnowLedge = new int[0];
                    step.Data.Add(data.DetailStepID);
                    step.CombineType = CombineTypeEunm.Combine_Step;
                    step.ModuleID = NowModuleID;
                    M_StepData.Add(data.DetailStepID, step);
                    Tem_StepData.Add(step);

                    // Pending learn IDs go to the previous step, not the one just made, so learn
                    // rows placed after a step and before the next "0" or "1" row end up on that
                    // step.
                    int m_c1 = Tem_KnowLedge.Count;
                    if (ISFirstKnowLdge)
                    {
                        FirstKnowLedge = new int[m_c1];
                        Tem_KnowLedge.CopyTo(FirstKnowLedge);
                    }
                    else if (M_StepData.ContainsKey(NowStepID - 1))
                    {
                        M_StepData[NowStepID - 1].KnowLedge = new int[m_c1];
                        Tem_KnowLedge.CopyTo(M_StepData[NowStepID - 1].KnowLedge);
                    }
                    ISFirstKnowLdge = false;
                    Tem_KnowLedge.Clear();
                    NowStepID++;
                    break;
                // Column 1 holds the position and column 2 the rotation as "(x,y,z)", column 3 the
                // maximum distance; "(1,2.5,-3)" loses its brackets and parses invariant to (1,
                // 2.5, -3), while a cell that does not split into three parts leaves that vector
                // zero.
                case "a":
                    string Poss = tab.GetString(i, 1, string.Empty).Replace("(", string.Empty);
                    Poss = Poss.Replace(")", string.Empty);
                    Vector3 Pos = Vector3.zero;
                    Vector3 Rot = Vector3.zero;
                    string[] Tem_Pos = Poss.Split(',');
                    if (Tem_Pos.Length == 3)
                    {
                        Pos = new Vector3(float.Parse(Tem_Pos[0], CultureInfo.InvariantCulture), float.Parse(Tem_Pos[1], CultureInfo.InvariantCulture), float.Parse(Tem_Pos[2], CultureInfo.InvariantCulture));
                    }
                    string Rots = tab.GetString(i, 2, string.Empty).Replace("(", string.Empty);
                    Rots = Rots.Replace(")", string.Empty);
                    string[] Tem_Rot = Rots.Split(',');
                    if (Tem_Rot.Length == 3)
                    {
                        Rot = new Vector3(float.Parse(Tem_Rot[0], CultureInfo.InvariantCulture), float.Parse(Tem_Rot[1], CultureInfo.InvariantCulture), float.Parse(Tem_Rot[2], CultureInfo.InvariantCulture));
                    }
                    float dis = tab.GetFloat(i, 3, 0f);
                    CameraDiffuseData.CameraPos = Pos;
                    CameraDiffuseData.CameraRot = Rot;
                    CameraDiffuseData.CameraMaxDis = dis;
                    break;

                // A knowledge ID of 0 or less in column 1 falls back to column 2.
                case "learn":
                    int knowledgeID = tab.GetInt(i, 1, 0);
                    if (knowledgeID <= 0)
                    {
                        knowledgeID = tab.GetInt(i, 2, 0);
                    }
                    Tem_KnowLedge.Add(knowledgeID);
                    break;
                case "scene":
                    ScenceName = tab.GetString(i, 1, string.Empty);
                    break;

            }
        }
        // Only when no end mark was met do all part steps form module 1 here, with no name and
        // stepid set to the last step ID given out.
        if (NowModuleID == 1 && Tem_StepData.Count > 0)
        {
            ModuleData data = new ModuleData();
            data.Data = Tem_StepData;
            data.ModuleID = NowModuleID;
            data.stepid = NowStepID - 1;
            M_ModuleData.Add(NowModuleID, data);
        }
        // Learn rows after the last "0" or "1" row still go to the last step, or to FirstKnowLedge
        // if the table had no such row.
        if (Tem_KnowLedge.Count > 0)
        {
            int m_c2 = Tem_KnowLedge.Count;
            if (ISFirstKnowLdge)
            {
                FirstKnowLedge = new int[m_c2];
                Tem_KnowLedge.CopyTo(FirstKnowLedge);
            }
            else if (M_StepData.ContainsKey(NowStepID - 1))
            {
                M_StepData[NowStepID - 1].KnowLedge = new int[m_c2];
                Tem_KnowLedge.CopyTo(M_StepData[NowStepID - 1].KnowLedge);
            }
            Tem_KnowLedge.Clear();
            ISFirstKnowLdge = false;
        }

        AllStepCount = M_StepData.Count;
        return true;
    }

    private void SetMoudle(string message)
    {
        // These defaults are set on every call, so a mark without scale, rotation or height groups
        // leaves scale 0 and the ProjectDef values.
        Tem_ModPosY = ProjectDef.Instance.ModelScaleAbsoluteYPos;
        Tem_ModRot = Singleton<ProjectDef>.Instance.ModelCameraRot;
        Tem_ModScale = 0;
        if (message == string.Empty || message == null)
        {
            return;
        }
        if (message.IndexOf(CutMod) > -1)//是模块
        {
            // A combine mark such as "mod<3(0/1/0)(scale=2)<5" splits into "mod",
            // "3(0/1/0)(scale=2)" and "5".
            string[] Tem_Lastdata = message.Split(SpritMark);
            if (message.IndexOf(CutStart) > -1)//加载模块的开始标记
            {
                Tem_StepData.Clear();
                // The name is the piece after the first '-'; without a '-' the previous name
                // stays.
                string[] Tem_ModName = message.Split('-');
                if (Tem_ModName.Length > 1)
                {
                    ModuleName = message.Split('-')[1];
                }
                return;
            }
            if (message.IndexOf(CutEnd) > -1)//加载模块的结束标记
            {
                // An end mark with no open steps adds no module but still raises NowModuleID.
                if (Tem_StepData.Count > 0)
                {
                    // The groups after the first '<' set the scale, height and rotation stored on
                    // the module's last step, so the mark must contain a '<'.
                    SetConfigScaleRotPos(Tem_Lastdata[1].ToLower());
                    StepData data = M_StepData[Tem_StepData[Tem_StepData.Count - 1].StepID];
                    data.ModScale = Tem_ModScale;
                    data.ModPosY = Tem_ModPosY;
                    data.ModRot = Tem_ModRot;
                    data.ModScale = Tem_ModScale;
                    // The module gets its own copy of the list because Tem_StepData is cleared
                    // right after; stepid is the last step ID given out so far.
                    ModuleData mdata = new ModuleData();
                    int len = Tem_StepData.Count;
                    List<StepData> Tem_CombineData = new List<StepData>();
                    for (int i = 0; i < len; i++)
                    {
                        Tem_CombineData.Add(Tem_StepData[i]);
                    }
                    mdata.ModuleName = ModuleName;
                    ModuleName = string.Empty;
                    mdata.Data = Tem_CombineData;
                    mdata.ModuleID = NowModuleID;
                    mdata.stepid = NowStepID - 1;
                    M_ModuleData.Add(NowModuleID, mdata);
                    Tem_StepData.Clear();
                }
                NowModuleID++;
                return;
            }
            else//加载组合模块的标记
            {
                NowStepDatas.Clear();
                // For "3(0/1/0)(scale=2)" the ID before '(' is 3, the first bracket gives move
                // offset (0, 1, 0), the third piece gives 5, and "(scale=2)" from the second '('
                // on sets scale 2; SetStepdata then stores a combine step [3, 5]. Without any '('
                // nothing is added.
                int Tem_Index = Tem_Lastdata[1].IndexOf("(");
                if (Tem_Index >= 0)
                {
                    string longstr = Tem_Lastdata[1].Substring(0, Tem_Index);
                    NowStepDatas.Add(int.Parse(longstr));
                    int buffindex = Tem_Lastdata[1].IndexOf("(");
                    string pstr = Tem_Lastdata[1].Substring(buffindex + 1, Tem_Lastdata[1].IndexOf(")") - buffindex - 1);
                    string[] pStrlist = pstr.Split(MoveOffsetMark);
                    for (int i = 0; i < ModelMovePosData.Length; i++)
                    {
                        // The first bracket must hold three numbers separated by '/', parsed with
                        // the invariant culture.
                        ModelMovePosData[i] = float.Parse(pStrlist[i], CultureInfo.InvariantCulture);
                    }
                    longstr = Tem_Lastdata[2];
                    NowStepDatas.Add(int.Parse(longstr));
                    int secindex = Tem_Lastdata[1].IndexOf("(", Tem_Index + 1);
                    if (secindex >= 0)
                    {
                        SetConfigScaleRotPos(Tem_Lastdata[1].Substring(secindex).ToLower());
                    }

                    SetStepdata(CombineTypeEunm.Combine_Module);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Passes the inside of up to three bracket groups to SetTem_ModValue in order:
    /// "(scale=2)(pos=1.5)(rotx=10/y=90)" gives "scale=2", "pos=1.5" and "rotx=10/y=90".
    /// </summary>
    private void SetConfigScaleRotPos(string con)
    {
        int index = con.IndexOf("(");
        if (index >= 0)
        {
            int eindex = con.IndexOf(")");
            string content = con.Substring(index + 1, eindex - index - 1);
            SetTem_ModValue(content);

            int secindex = con.IndexOf("(", eindex);
            int thindex = eindex;
            if (secindex >= 0)
            {
                thindex = con.IndexOf(")", eindex + 1);
                string content1 = con.Substring(secindex + 1, thindex - secindex - 1);
                SetTem_ModValue(content1);

            }
            if (secindex > 0)
            {
                int fouindex = con.IndexOf("(", secindex + 1);
                if (fouindex > secindex)
                {
                    int fiveindex = con.IndexOf(")", thindex + 1);
                    string content2 = con.Substring(fouindex + 1, fiveindex - fouindex - 1);
                    SetTem_ModValue(content2);
                }
            }
        }
    }

    /// <summary>
    /// All three tests run, so one group containing several keywords is read by each matching
    /// parser.
    /// </summary>
    private void SetTem_ModValue(string con)
    {
        if (con.Contains(M_Pos))
        {
            GetPos(con);
        }
        if (con.Contains(M_Rot))
        {
            GetRot(con);
        }
        if (con.Contains(M_Scale))
        {
            GetScale(con);
        }
    }

    private void GetRot(string con)
    {
        if (!con.Contains(M_Rot))
        {
            return;
        }
        float x = 0;
        float y = 0;
        float z = 0;
        bool hasX = false;
        bool hasY = false;
        bool hasZ = false;
        int index = con.IndexOf("(") + 1;
        // The group arrives without its parentheses from SetConfigScaleRotPos; the text runs to
        // ')' if there is one. Axes that are not given take their value from
        // ProjectDef.ModelCameraRot.
        int eindex = con.IndexOf(")");
        con = con.Substring(index, (eindex < 0 ? con.Length : eindex) - index).ToLower();
        // Each '/' piece sets every axis whose letter it contains from the text after '=':
        // "rotx=10/y=90" gives x 10, y 90 and z from ModelCameraRot. A piece that does not split
        // into exactly two parts, such as "rot=y=90", marks y as given but leaves it 0.
        string[] conlist = con.Split("/".ToCharArray());
        for (int i = conlist.Length, j = 0; j < i; j++)
        {
            if (conlist[j].Contains("x"))
            {
                string[] valuelist = conlist[j].Split("=".ToCharArray());
                if (valuelist.Length == 2)
                {
                    float.TryParse(valuelist[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
                }
                hasX = true;
            }
            if (conlist[j].Contains("y"))
            {
                string[] valuelist = conlist[j].Split("=".ToCharArray());
                if (valuelist.Length == 2)
                {
                    float.TryParse(valuelist[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
                }
                hasY = true;
            }
            if (conlist[j].Contains("z"))
            {
                string[] valuelist = conlist[j].Split("=".ToCharArray());
                if (valuelist.Length == 2)
                {
                    float.TryParse(valuelist[1], NumberStyles.Float, CultureInfo.InvariantCulture, out z);
                }
                hasZ = true;
            }
        }
        if (!hasX)
        {
            x = ProjectDef.Instance.ModelCameraRot.x;
        }
        if (!hasY)
        {
            y = ProjectDef.Instance.ModelCameraRot.y;
        }
        if (!hasZ)
        {
            z = ProjectDef.Instance.ModelCameraRot.z;
        }
        Tem_ModRot = new Vector3(x, y, z);
    }

    /// <summary>
    /// Takes the number after the only '='; "pos=1.5" gives 1.5, while no '=', several, or a number
    /// TryParse rejects gives 0.
    /// </summary>
    private void GetPos(string con)
    {
        float y = 0;
        string[] valuelist = con.Split("=".ToCharArray());
        if (valuelist.Length == 2)
        {
            float.TryParse(valuelist[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        }
        Tem_ModPosY = y;
    }
    /// <summary>
    /// Same rule as GetPos: "scale=2" gives 2, anything unreadable gives 0.
    /// </summary>
    private void GetScale(string con)
    {
        float scale = 0;
        string[] valuelist = con.Split("=".ToCharArray());
        if (valuelist.Length == 2)
        {
            float.TryParse(valuelist[1], NumberStyles.Float, CultureInfo.InvariantCulture, out scale);
        }
        Tem_ModScale = scale;
    }

    /// <summary>
    /// Turns NowStepDatas into a step with the next step ID, the move offset and the parsed scale,
    /// height and rotation; ModuleID is NowModuleID - 1, the module most recently closed by an end
    /// mark.
    /// </summary>
    private void SetStepdata(CombineTypeEunm Type = CombineTypeEunm.Combine_Step)
    {
        if (NowStepDatas.Count <= 0)
        {
            return;
        }
        StepData data = new StepData();
        data.ModuleID = NowModuleID - 1;
        data.CombineType = Type;
        data.StepID = NowStepID;
        data.KnowLedge = new int[0];
        List<int> newdata = new List<int>();
        for (int i = 0; i < NowStepDatas.Count; i++)
        {
            newdata.Add(NowStepDatas[i]);
            if (i == 0)
            {
                data.ModMovePos = new Vector3(ModelMovePosData[0], ModelMovePosData[1], ModelMovePosData[2]);
            }
        }
        data.ModScale = Tem_ModScale;

        data.ModPosY = Tem_ModPosY;
        data.ModRot = Tem_ModRot;
        // Scale and offset are reset so the next combine step does not inherit them; SetMoudle
        // resets rotation and height itself.
        Tem_ModScale = 0;
        ModelMovePosData = new float[3];
        data.Data = newdata;
        M_StepData.Add(data.StepID, data);
        // Only combine-module steps enter CombineModuleData, which the relevance, dependency and
        // grouping queries walk.
        if (Type == CombineTypeEunm.Combine_Module)
        {
            CombineModuleData.Add(data.StepID, data);
        }

        NowStepDatas.Clear();
        NowStepID++;
    }

    private int GetIDByString(string Con, string MoveChar)
    {
        if (Con == string.Empty || Con == null)
        {
            return -1;
        }
        string[] Tem_Data = Con.Split(SpritMark);
        string Tem_str = Tem_Data[0].Replace(MoveChar, string.Empty);
        int Tem_ID = -1;
        if (int.TryParse(Tem_str, out Tem_ID))
        {
        }
        return Tem_ID;
    }
    #endregion

    #region 获取模型的中心位置
    /// <summary>
    /// Returns the centre of the bounding box of the parts' EndPos and, in _MinY, the lowest y;
    /// EndPos (0,0,0) and (2,4,-2) give (1, 2, -1) and 0. A null or empty list uses every part in
    /// Data, and with no parts at all both results are zero.
    /// </summary>
    public Vector3 GetModelCenterPos(List<StepBaseData> Basedata, out float _MinY)
    {
        Dictionary<int, StepBaseData> Datas = new Dictionary<int, StepBaseData>();
        int index = 0;
        if (Basedata == null || Basedata.Count <= 0)
        {
            Datas = Data;
        }
        else
        {
            for (int i = Basedata.Count, j = 0; j < i; j++)
            {
                Datas.Add(index, Basedata[j]);
                index++;
            }
        }
        index = 0;
        float Tem_minX = 0;
        float Tem_maxX = 0;
        float Tem_minY = 0;
        float Tem_maxY = 0;
        float Tem_minZ = 0;
        float Tem_maxZ = 0;
        foreach (StepBaseData Steps in Datas.Values)
        {
            index++;
            // The first part seeds all six bounds so they do not start from zero.
            if (index == 1)
            {
                Tem_minX = Steps.EndPos.x;
                Tem_maxX = Steps.EndPos.x;
                Tem_minY = Steps.EndPos.y;
                Tem_maxY = Steps.EndPos.y;
                Tem_minZ = Steps.EndPos.z;
                Tem_maxZ = Steps.EndPos.z;
            }
            if (Steps.EndPos.x > Tem_maxX)
            {
                Tem_maxX = Steps.EndPos.x;
            }
            if (Steps.EndPos.x < Tem_minX)
            {
                Tem_minX = Steps.EndPos.x;
            }
            if (Steps.EndPos.y > Tem_maxY)
            {
                Tem_maxY = Steps.EndPos.y;
            }
            if (Steps.EndPos.y < Tem_minY)
            {
                Tem_minY = Steps.EndPos.y;
            }
            if (Steps.EndPos.z > Tem_maxZ)
            {
                Tem_maxZ = Steps.EndPos.z;
            }
            if (Steps.EndPos.z < Tem_minZ)
            {
                Tem_minZ = Steps.EndPos.z;
            }
        }
        _MinY = Tem_minY;
        return new Vector3((Tem_minX + Tem_maxX) / 2, (Tem_minY + Tem_maxY) / 2, (Tem_minZ + Tem_maxZ) / 2);
    }

    /// <summary>
    /// Uses only the first part of each step in the listed modules. Unknown module IDs and parts
    /// with a negative colour ID (not in Data) are skipped. Returns zero with _MinY 0 for an empty
    /// list.
    /// </summary>
    public Vector3 GetModelCenterpos(List<int> data, out float _MinY)
    {
        _MinY = 0;
        if (data.Count <= 0)
        {
            return Vector3.zero;
        }

        List<StepBaseData> Tem_DataList = new List<StepBaseData>();
        for (int i = data.Count, j = 0; j < i; j++)
        {
            if (M_ModuleData.ContainsKey(data[j]))
            {
                List<StepData> StepList = M_ModuleData[data[j]].Data;
                for (int k = StepList.Count, m = 0; m < k; m++)
                {
                    if (Data.ContainsKey(StepList[m].Data[0]))
                    {
                        Tem_DataList.Add(Data[StepList[m].Data[0]]);
                    }
                }
            }
        }
        // If none of the IDs yields a part, the empty list makes GetModelCenterPos use every part
        // in Data.
        return GetModelCenterPos(Tem_DataList, out _MinY);
    }

    private Dictionary<int, StepBaseData> GetModuleStepData(Dictionary<int, StepBaseData> _data, int moduleID)
    {
        int Tem_sum = _data.Count;
        ModuleData Module_Data = M_ModuleData[moduleID];
        for (int i = Module_Data.Data.Count, j = 0; j < i; j++)
        {
            for (int m = Module_Data.Data[j].Data.Count, n = 0; n < m; n++)
            {
                if (!Data.ContainsKey(Module_Data.Data[j].Data[n]))
                {
                    continue;
                }
                StepBaseData stepdata = Data[Module_Data.Data[j].Data[n]];
                _data.Add(Tem_sum, stepdata);
                Tem_sum++;
            }
        }
        return _data;
    }
    #endregion
}
