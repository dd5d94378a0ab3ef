/*
 * Holds a single asset loaded from one bundle path and hands the same object to every caller.
 * Callbacks that arrive before the download ends wait in callbackdata, and downcallback runs them
 * in the order they were added. TemPath keeps the last path given, for the error log.
 */
using System.Collections.Generic;
using UnityEngine;

public class JM_ABObjectPack 
{
    private Object Tem_obj;
    private AssetBundle Tem_AB;
    private bool DownIng;
    private string TemPath;
    private List<JM_ABObjectManager.GetObjCallback> callbackdata = new List<JM_ABObjectManager.GetObjCallback>();

    /// <summary>
    /// 外部获取的调用接口
    /// </summary>
    /// <param name="db"> 获取成功后执行的回调</param>
    public void GetFree(string loadpath, JM_ABObjectManager.GetObjCallback db)
    {
        
        TemPath = loadpath;
        if (Tem_obj != null)
        {
             db(Tem_obj);
        }
        else
        {
            // DownIng makes repeat requests during a download only add their callback.
            if (DownIng==false)
            {
                downloadManager.instance.Down(loadpath,downcallback);
                DownIng = true;
            }

            // A null callback, as AddObj passes, still starts the download but is not queued.
            if (db!=null)
            {
                callbackdata.Add(db);
            }
        }
    }

    public Object GetFree()
    {
        return Tem_obj;
    }
    private void downcallback(DownCallBackData db)
    {
        int conunt = callbackdata.Count;
        if (db == null || db.assetBount == null)
        {
            callbackdata.Clear();
            DownIng = false;
            Debug.LogError(TemPath + "    null");
            // The course's load count still takes this load, so the lessons do not wait for it.
            if (CourseManager.instance.ShowKnow == false)
            {
                CourseManager.instance.LoadTemAssetOK();
            }
            return;
        }
        Tem_obj = db.assetBount.mainAsset;
        // The bundle is unloaded with false right away, so mainAsset stays usable while the bundle
        // itself is freed.
        db.assetBount.Unload(false);
        DownIng = false;
        for (int i = 0; i < conunt; i++)
        {
            callbackdata[i](Tem_obj);
        }
        callbackdata.Clear();
        if (CourseManager.instance.ShowKnow == false)
        {
            CourseManager.instance.LoadTemAssetOK();
        }
    }

    public void Clear()
    {
        if (Tem_AB!=null)
        {
            Tem_AB.Unload(true);
        }
        callbackdata.Clear();
    }
}
