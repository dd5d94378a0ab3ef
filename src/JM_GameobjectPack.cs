/*
 * Pools instances of one model: GetFree loads the model from Resources if none is set, then
 * returns the first inactive instance or instantiates a new one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池类
/// </summary>
public class JM_GameobjectPack 
{
    public Object ModelObj;
   private List<GameObject> data = new List<GameObject>();

    public GameObject GetFree(string Name)
    {
        if (ModelObj == null)
        {
            ModelObj = Resources.Load(Name);
            if (ModelObj == null)
            {
                Debug.Log("Err: "+Name + " Null");
                return null;
            }
        }
        int Conut = data.Count;
        for (int i = 0; i < Conut; i++)
        {
            // Example: with A active and B inactive, B is returned; if both are active a third
            // instance is made. Returned objects are not activated here.
            if (data[i].gameObject.activeSelf ==false)
            {
                return data[i];
            }
        }
        return InIt();
        
    }

    private GameObject InIt()
    {
        GameObject go = GameObject.Instantiate(ModelObj) as GameObject;
        data.Add(go);
        return go;
    }

    public void SetModelObj(Object obj)
    {
        ModelObj = obj; 
    }

    public void ClearObj()
    {
        // Only forgets the instances; unlike Clear, it leaves them in the scene.
        data.Clear();
    }

    public void Clear(bool ISClearModel = false)
    {
        int conut = data.Count;
        for (int i = 0; i < conut; i++)
        {
            GameObject.Destroy(data[i]);
        }
        data.Clear();
        if (ISClearModel)
        {
            GameObject.Destroy(ModelObj);
        }
    }
}
