/*
 * Hands out GameObjects for UI keys or raw paths by keeping one JM_GameobjectPack per string in
 * Data and asking that pack's GetFree for an object. Name lookups turn the key into a path through
 * JM_UIObjectLoadPath, while path lookups use the string itself. AddTemObj plugs a given asset
 * into a pack, and Clear calls ClearObj on every pack and then drops them all.
 */
using UnityEngine;
using System.Collections.Generic;

    public class JM_UIObjectManager : Singleton<JM_UIObjectManager>
    {

        private Dictionary<string, JM_GameobjectPack> Data = new Dictionary<string, JM_GameobjectPack>();
        public JM_UIObjectManager()
        {
        }

        /// <summary>
        /// 获取一个预定义名字的对象,
        /// </summary>
        /// <param name="_Name">please returm a name from JM_UIObjectName</param>
        /// <returns></returns>
        public GameObject GetUIObjectByName(string _Name)
        {
            // A cached pack whose ModelObj is null yields null without calling GetFree. Only a
            // first-time key builds a new pack, which is stored even when GetFree returns null.
            if (Data.ContainsKey(_Name))
            {
                if (Data[_Name] != null && Data[_Name].ModelObj != null)
                {
                    return Data[_Name].GetFree(Singleton<JM_UIObjectLoadPath>.Instance.PathData[_Name]);
                }
                return null;
            }
            else
            {
                JM_GameobjectPack _data = new JM_GameobjectPack();
                GameObject _obj = _data.GetFree(Singleton<JM_UIObjectLoadPath>.Instance.PathData[_Name]);
                Data.Add(_Name, _data);
                return _obj;
            }
        }


        /// <summary>
        /// 获取某个对象但是不管Name.传哪个路径就获取哪个
        /// </summary>
        /// <param name="path">please returm a name from JM_UIObjectName</param>
        /// <returns></returns>
        public GameObject GetUIObjectByAppointName(string path)
        {
            // Same flow as GetUIObjectByName, but the argument is both the dictionary key and the
            // value passed to GetFree, with no PathData lookup.
            if (Data.ContainsKey(path))
            {
                if (Data[path] != null && Data[path].ModelObj != null)
                {
                    return Data[path].GetFree(path);
                }
                return null;
            }
            else
            {
                JM_GameobjectPack _data = new JM_GameobjectPack();
                GameObject _obj = _data.GetFree(path);
                Data.Add(path, _data);
                return _obj;
            }
        }

        /// <summary>
        /// 添加临时对象
        /// </summary>
        /// <param name="path"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public GameObject AddTemObj(string path, Object obj)
        {
            JM_GameobjectPack data = null;
            // An existing pack keeps its state and only swaps ModelObj. A new pack gets ModelObj
            // and then ClearObj before it is stored with the indexer.
            if (Data.ContainsKey(path))
            {
                data = Data[path];
                Data[path].ModelObj = obj;
            }
            else
            {
                data = new JM_GameobjectPack();
                data.ModelObj = obj;
                data.ClearObj();
                Data[path] = data;
            }
            return data.GetFree(path);
        }

        /// <summary>
        /// 清除所有内容
        /// </summary>
        public void Clear()
        {
            foreach (JM_GameobjectPack item in Data.Values)
            {
                item.ClearObj();
            }
            Data.Clear();
        }
    }
