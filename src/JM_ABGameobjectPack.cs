/*
 * Pools instances of one downloaded asset-bundle model. GetFree queues callers until the single
 * download finishes. DownReturnObj then replays each queued request through GetFree, which returns
 * an inactive instance or instantiates a new one. It also registers the model with
 * JM_GameobjectManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class JM_ABGameobjectPack 
{
    public Object ModelObj;
    private AssetBundle AB;
    private List<GameObject> data = new List<GameObject>();
    private bool LoadIng;
    public List<JM_ABGameobjmanager.LoadObjCallback> CallbackCB = new List<JM_ABGameobjmanager.LoadObjCallback>();
    private string loadpath = string.Empty;

    public void GetFree(string downpath,JM_ABGameobjmanager.LoadObjCallback CB)
    {
        loadpath = downpath;
        if (ModelObj == null)
        {
           
            // Only the first request starts a download; later ones wait in CallbackCB, so one path
            // is fetched once.
            if (LoadIng == false)
            { 
                CallbackCB.Add(CB);
                LoadIng = true;
                downloadManager.instance.Down(downpath, DownReturnObj);
                
            }
            else
            {
                Debug.Log("wait load");
                CallbackCB.Add(CB); 
            }
            return;
        }
        int Conut = data.Count;
        for (int i = 0; i < Conut; i++)
        {
            // A deactivated instance counts as free; callers return one to the pool by
            // deactivating it.
            if (data[i] != null && data[i].gameObject.activeSelf == false)
            {
                if (AB != null)
                {
                    // Unloading with false frees the bundle but keeps the model and its instances.
                    AB.Unload(false);
                    AB = null;
                }
                 CB(data[i]);
                return;
            }
        }
       
        if (CB != null)
        {
            CB(InIt());   
        }
    }
    private void DownReturnObj(DownCallBackData db)
    {
        if (db != null && db.assetBount != null)
        {
            ModelObj = db.assetBount.mainAsset;
            AB = db.assetBount;
        }

        int ConutCB = CallbackCB.Count;
        for (int i = 0; i < ConutCB; i++)
        {
            // The replay runs while LoadIng is still true, so if no model arrived a request is
            // queued again rather than starting a new download.
            GetFree(loadpath, CallbackCB[i]);
        }
        CallbackCB.Clear();
        LoadIng = false;
        Singleton<JM_GameobjectManager>.Instance.AddTemObj(loadpath, ModelObj);
        if (CourseManager.instance.ShowKnow == false)
        {
            CourseManager.instance.LoadTemAssetOK();
        }

    }


    private GameObject InIt()
    {
        GameObject go = GameObject.Instantiate(ModelObj) as GameObject;
        data.Add(go);
        return go;
    }

    public void Clear(bool ISClearModel = false)
    {
        data.Clear();
        if (ISClearModel && AB != null)
        {
            AB.Unload(true);

        }
    }
}
