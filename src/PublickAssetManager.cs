/*
 * Plain data holders: PublickAsset groups paths, a completion callback and a location flag;
 * DownCallBackData carries one download's results.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using DG.Tweening;

public class PublickAsset
{
    public List<string> data = new List<string>();
    public downloadManager.LoadAllOK LoadAllCallBack;
    public bool StreamingAssetAdress = false;

}

public class DownCallBackData
{
    public AssetBundle assetBount;
    public Texture2D Tex2D;
    public byte[] DownData;
}
