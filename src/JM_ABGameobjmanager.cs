/*
 * Keeps one JM_ABGameobjectPack per bundle path, creating it on the first request and passing
 * requests and preloads to it; clear unloads each pack's bundle and forgets them all.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 管理器，管理内存里的 Gameobject
/// </summary>
public class JM_ABGameobjmanager : Singleton<JM_ABGameobjmanager>
{
    //通过一个字典 存储需要的对象池
    private Dictionary<string, JM_ABGameobjectPack> Data = new Dictionary<string, JM_ABGameobjectPack>();
    //通过字典获取到相应的数据池，再同池子中进行取出
    public delegate void LoadObjCallback(GameObject Obj);
    
    public void GetABGameobj(string LoadPath,LoadObjCallback lcb)
    {
        if (Data.ContainsKey(LoadPath))
        {
            Data[LoadPath].GetFree(LoadPath, lcb);
        }
        else
        {
            JM_ABGameobjectPack Tem_AB_Gameobj = new JM_ABGameobjectPack();
            Tem_AB_Gameobj.GetFree(LoadPath, lcb);
            Data[LoadPath] = Tem_AB_Gameobj;
        }
    }

    public int AddTempObj(string Loadpath)
    {
        // Preloads use the mapped path as the key, so GetABGameobj must be given the same mapped
        // path to reach the preloaded pack.
        Loadpath = Singleton<DownloadDef>.Instance.GetDownLocalModelPath(Loadpath);

        if (Data.ContainsKey(Loadpath)==false)
        {
            JM_ABGameobjectPack Tem_AB_Gameobj = new JM_ABGameobjectPack();
            Tem_AB_Gameobj.GetFree(Loadpath,null);
            Data[Loadpath] = Tem_AB_Gameobj;
            // 1 means a new preload started; 0 means the path was already known.
            return 1;
        }
        return 0;
    }
    

    /// <summary>
    /// 清除数据
    /// </summary>
    public void clear()
    {
        foreach (var Item in Data.Values)
        {
            Item.Clear(true);
        }
        Data.Clear();
    }
}
