/*
 * Caches one non-GameObject asset per bundle path, each in a JM_ABObjectPack. GetObj delivers the
 * asset through a callback, possibly after a download. AddObj starts a preload under the icon path
 * mapping, and GetTexture reads the already loaded asset under that same mapping.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 管理AB包下的非Gameobject对象
/// 使用方法需要自己调用类型
/// </summary>
public class JM_ABObjectManager : Singleton<JM_ABObjectManager>
{
    //通过一个字典 存储需要的对象池
    private Dictionary<string, JM_ABObjectPack> Data = new Dictionary<string, JM_ABObjectPack>();
    //通过字典获取到相应的数据池，再同池子中进行取出

    public delegate void GetObjCallback(object obj);
  
    /// <summary>
    /// 通过外部调用获取对象的方法
    /// </summary>
    public void GetObj(string loadpath, GetObjCallback db)
    {
       
        if (Data.ContainsKey(loadpath))
        {
            Data[loadpath].GetFree(loadpath, db);
        }
        else
        {
            JM_ABObjectPack Tem_AB_Gameobj = new JM_ABObjectPack();
            Tem_AB_Gameobj.GetFree(loadpath, db);
            Data[loadpath] = Tem_AB_Gameobj;
        }
    }

    public int AddObj(string Loadpath)
    {
        Loadpath = Singleton<DownloadDef>.Instance.GetLocalModelICOPath(Loadpath);

        if (Data.ContainsKey(Loadpath) == false)
        {
            JM_ABObjectPack Tem_AB_Gameobj = new JM_ABObjectPack();
            Tem_AB_Gameobj.GetFree(Loadpath, null);
            Data.Add(Loadpath, Tem_AB_Gameobj);
            // Returns 1 when a new download was started and 0 when the path was already cached.
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 获取相关已经加载好的Texture 根据地址
    /// </summary>
    public Texture2D GetTexture(string loadpath)
    {
        loadpath = Singleton<DownloadDef>.Instance.GetLocalModelICOPath(loadpath);
        if (Data.ContainsKey(loadpath))
        {
            // Until the download finishes the pack holds null, so null is returned; a loaded asset
            // that isn't a Texture2D makes the cast throw.
            return (Texture2D)Data[loadpath].GetFree();
       
        }
        return null;
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void Clear()
    {
        foreach (var Item in Data.Values)
        {
            Item.Clear();
        }
        Data.Clear();
    }
}
