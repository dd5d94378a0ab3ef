/*
 * Keeps one JM_GameobjectPack per model name and hands out instances from it. A pack either loads
 * its model from Resources under ModelPath on the first request, or has the model set by AddTemObj
 * once a bundle download finishes. In the second case no Resources load happens.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源管理器类  在Resource的目录下获取根据名字获取创建Gameobject对象
/// </summary>
public class JM_GameobjectManager : Singleton<JM_GameobjectManager>
{
    //通过一个字典 存储需要的对象池
    private Dictionary<string, JM_GameobjectPack> Data = new Dictionary<string, JM_GameobjectPack>();
    //通过字典获取到相应的数据池，再同池子中进行取出
    public string ModelPath = "prefab/Model/";

    /// <summary>
    /// 根据名称从Resource中获取对象
    /// </summary>
    /// <param name="Name">模型名称</param>
    public GameObject GetGameObjectByModelName(string Name, bool InApp = false)
    {
        if (!InApp)
        {
            // Unless InApp is set, the name is mapped to the local download path, which is the key
            // AddTemObj stores bundle models under.
            Name = Singleton<DownloadDef>.Instance.GetDownLocalModelPath(Name);
        }
        if (Data.ContainsKey(Name))
        {
            
            return Data[Name].GetFree(Name);
            
        }
        else
        {
            JM_GameobjectPack Tem_GameobjectPack = new JM_GameobjectPack();
            Data[Name] = Tem_GameobjectPack;
            return Tem_GameobjectPack.GetFree(ModelPath + Name);
        }
    }

    public void AddTemObj(string loadpath,Object obj)
    {
        if (Data.ContainsKey(loadpath)==false)
        {
            JM_GameobjectPack Tem_GameobjectPack = new JM_GameobjectPack();
            Tem_GameobjectPack.SetModelObj(obj);
            Data[loadpath] = Tem_GameobjectPack;
        }
        else
        {
            // An existing pack only gets its model replaced; instances already pooled are kept.
            Data[loadpath].ModelObj = obj;
        }
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void Clear()
    {
        foreach (var Item in Data.Values)
        {
            Item.ClearObj();
        }
        Data.Clear();
    }
}
