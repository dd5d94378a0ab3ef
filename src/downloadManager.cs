/*
 * Loads and stores files for the app. Down and the public-asset queue fetch through WWW coroutines
 * on this component; public asset bundles for a course load one after another and stay in memory
 * until Destroy unloads them. The remaining methods write, check and delete local files and hash
 * them with MD5. instance is only set when InitAwake is called.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

public class downloadManager : MonoBehaviour
{

	public delegate void downloadCallback(DownCallBackData Ab);

	public static downloadManager instance = null;

	/// <summary>
	/// Bundles kept loaded so their assets stay available; only Destroy unloads them.
	/// </summary>
	private List<AssetBundle> LonglifeAsset = new List<AssetBundle>();

	/// <summary>
	/// Per course id; each entry's path list shrinks as files finish, so an empty list means the
	/// course is loaded.
	/// </summary>
	private Dictionary<int,PublickAsset> PublickAssetData = new Dictionary<int, PublickAsset>(); //课程公共资源
	public delegate void LoadAllOK();

	public void InitAwake ()
	{
		instance = this;
	}

	#region 基本加载下载方式
	public static UnityEngine.Object RescouseLoad ( string datapath )
	{
		UnityEngine.Object Dataobj = Resources.Load(datapath) ;


		if(Dataobj==null)
			Debug.Log("Miss   Local File "+datapath) ;
		return  Dataobj;
	}

	public void Down ( string path,downloadCallback Db )
	{
		StartCoroutine(DownTag(path,Db)) ;
	}

	//下载文件
	private IEnumerator DownTag ( string DownPath,downloadCallback db)
	{
        if (DownPath.IndexOf("http") < 0)   //本地相对路径
        DownPath = "file:///" + DownPath;
        WWW www = new WWW(DownPath);
        yield return www;




		// The callback gets null on an error or an empty body, otherwise one object carrying the
		// bundle, bytes and texture of the response.
		if (www.error == null) {
						if (www.isDone && www.bytes.Length > 0) {
								DownCallBackData Db = new DownCallBackData ();
								Db.assetBount = www.assetBundle;
								Db.DownData = www.bytes;
								Db.Tex2D = www.texture;
								db (Db);
						} else {
								Debug.Log ("DownErr:" + DownPath + " IS Empty");
								db (null);

						}
				} else {

						db (null);
						Debug.Log ("DownErr:" + www.error + "        " + DownPath);
				}
	}
	#endregion
	#region 公共资源

	/// <summary>
	/// A course that is already registered is not loaded again: it gets its callback at once, or,
	/// while its files still load, when they are done (in place of the earlier caller's).
	/// </summary>
	public void LoadPublickAsset(int courseid,PublickAsset data)
		{
		//公共资源，如果已经在其他地方被调用了，则直接调用code
		if(PublickAssetData.ContainsKey(courseid))
			{
			if(PublickAssetData[courseid].data.Count>0)
				PublickAssetData[courseid].LoadAllCallBack=data.LoadAllCallBack;
			else
				data.LoadAllCallBack();
				return;
			}

		PublickAssetData[courseid] = data;

		//加载
		// The queue just registered starts; each finished file chains to the next through
		// LoadNextPublickdata. An empty list calls back at once.
		if(data.data.Count>0)	
			StartCoroutine(LoadPublickData(courseid,data.StreamingAssetAdress,data.data[0]));
		else
			data.LoadAllCallBack();
		}

	/// <summary>
	/// Drops the finished path and starts the one now at index 0, so files load strictly in list
	/// order; the course callback runs after the last.
	/// </summary>
	void LoadNextPublickdata(int id,string loadpath)
		{

		PublickAsset asset=PublickAssetData[id];
		asset.data.Remove(loadpath);
		if(asset.data.Count>0)
			StartCoroutine(LoadPublickData(id,asset.StreamingAssetAdress,asset.data[0]));
			else
			asset.LoadAllCallBack();
		}

	IEnumerator  LoadPublickData(int id,bool StreamingAssetAdress,string loadpath)
		{
		string Nowloadpath=loadpath;

		if(StreamingAssetAdress)
		{
			Nowloadpath=loadpath;
		}else
		{
			Nowloadpath="file:///"+loadpath;
		}

		WWW www=new WWW(Nowloadpath);
		yield return www;
		// On failure only a log is written: the remaining paths stay queued, the callback does not
		// run, and later requests for this course just replace the callback.
		if(www.error==null && www.isDone)
			{
				//立即加载
				www.assetBundle.LoadAllAssets();
				LonglifeAsset.Add(www.assetBundle);//放置bundle常驻内存
				LoadNextPublickdata(id,loadpath);
			}else
			Debug.Log("Err :"+Nowloadpath);

		//释放下载数据
		www.Dispose();
		}
	#endregion





	#region 统一存储函数
	//保存ByteData文件
	public void SaveByteData ( string SavePath,string SaveName,Byte[] Data,FileMode Mode)
	{
		if (!Directory.Exists(SavePath)) {
						Directory.CreateDirectory (SavePath);
				}

		FileStream fs = new FileStream(SavePath+"/"+SaveName,Mode); 

		fs.Write(Data,0, Data.Length);
		fs.Close();
		fs.Dispose();
	}

	//保存ByteData文件
	public void SaveByteData ( string SavePath,Byte[] Data,FileMode Mode)
	{
		// The folder is everything before the last '/'; a path without '/' makes Substring throw.
		string dataPath = SavePath.Substring (0, SavePath.LastIndexOf ('/'));
		if (!Directory.Exists(dataPath)) {
			Directory.CreateDirectory (dataPath);
		}
		FileStream fs = new FileStream(SavePath,Mode); 

		fs.Write(Data,0, Data.Length);
		fs.Close();
		fs.Dispose();
	}


	//写文件
	public bool SaveStringData ( string SavePath,string content)
	{
		string dataPath = SavePath.Substring (0, SavePath.LastIndexOf ('/'));
		if (!Directory.Exists(dataPath)) {
			Directory.CreateDirectory (dataPath);
		}
		// Overwrites any existing file; the return is true whenever no exception occurs.
		StreamWriter Writer = new StreamWriter(SavePath);
		Writer.Write(content);
		Writer.Close();
		Writer.Dispose();

		return true;
	}


	//是否存在文件
	public bool GetFileExist ( string path )
	{
		if(File.Exists(path))
			return true;
		return false;
	}


	//删除文件
	public void DeleteFile ( string Path )
	{

		if(File.Exists(Path))
		{
			File.Delete(Path);
		}
	}

	//创建文件夹  
	public void CreatFile ( string SavePath )
	{
		string dataPath = SavePath.Substring (0, SavePath.LastIndexOf ('/'));
		if (!Directory.Exists(dataPath)) {
			Directory.CreateDirectory (dataPath);
		}
	}

	//清理文件夹
	public void DeleteThisFolderAllFile ( string _file)
	{
		if(!Directory.Exists(_file))
			return;

		// Deletes the entries directly inside the folder; the folder itself stays.
		string[] Dir= Directory.GetFileSystemEntries(_file) ;

		int count=Dir.Length;
		for(int j=0;j<count;j++)
			File.Delete(Dir[j]);

	}
	#endregion


	#region 文件下载本地校验

	//读取方法：  
	public static string GetMD5HashFromFile(string fileName)
	{
		try  
		{ 
			//读取文件  
			FileStream file = new FileStream(fileName, FileMode.Open);  
			//创建MD5的密文解析器  
			MD5 md5 = new MD5CryptoServiceProvider();  
			//将字节流的文件数据 , 转化为16进制的数据包  
			byte[] retVal = md5.ComputeHash(file);  
			//文件流关闭  
			file.Close();  
			System.Text.StringBuilder sb = new System.Text.StringBuilder();  
			for (int i = 0; i < retVal.Length; i++)  
			{  
				// Two lowercase hex digits per byte, so the 16-byte MD5 gives 32 characters; an
				// IOException returns null instead.
				sb.Append(retVal[i].ToString("x2"));  
			}  
			return sb.ToString(); 
		}  
		catch (IOException)  
		{  
			return null; 
		}  




	}


	//获文件的长度
	public  Boolean GetTextOldFileContentLength(string Path, out int startpos, out int endpos)  
	{
		// Reads a "start*end" file: both outs stay 0 unless there are exactly two parts, yet true
		// is returned whenever the file exists. Example: "120*4096" gives 120 and 4096.
		startpos = 0;endpos = 0;
		if(File.Exists(Path))
		{
			string[] End_id_list=File.ReadAllText(Path).Split('*');
			if(End_id_list.Length==2)
			{
				int.TryParse(End_id_list[0],out startpos);
				int.TryParse(End_id_list[1],out endpos);
			}
			return true;
		}
		return false;

	}

	#endregion

	//删除缓冲区数据
	public void Destroy ()
	{
		// Unload(true) also destroys assets loaded from the bundles; clearing the registry lets
		// courses load again.
		int count=LonglifeAsset.Count;
		for(int j=0;j<count;j++)
			if(LonglifeAsset[j]!=null)
				LonglifeAsset[j].Unload(true);
		LonglifeAsset.Clear();

		PublickAssetData.Clear();
	}
}
