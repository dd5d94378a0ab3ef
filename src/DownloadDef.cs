/*
 * Builds every file path and download URL the app uses from three roots: a server URL, a folder
 * under persistentDataPath, and streamingAssetsPath. Init must run first. It fills the roots and
 * creates the local folders that downloads are written into. Until then the roots are null, and
 * each getter, which only concatenates strings, returns a path with no root. Most assets keep the
 * same relative layout on both sides, so a server getter and its local twin differ only in the
 * root, as in "/Model/<name>.assetbundle". Names are not checked, so an empty name yields a file
 * called only ".assetbundle".
 */
using System;
using System.IO;
using UnityEngine;

public class DownloadDef : Singleton<DownloadDef>
{
	private string Server_path;
	
	private string Local_path;
	
	private string AppLocal_path;
	
	/// <summary>
	/// Row and column separators. PreschoolCourseQuestion and its items split their text on these
	/// same two characters, written there as literals.
	/// </summary>
	public string MessageRowSprit = "~";
	
	public string MessageColumnSprit = "|";
	
	/// <summary>
	/// Appended to nearly every asset name below, including icon, theme, course, sign, shop and
	/// some version files, not only model bundles.
	/// </summary>
	public string AssetBundleSuffixName = ".assetbundle";
	
	public string AssetCompressedName = ".zip";
	
	public string CourseMd5AssetSuffixName = ".txt";
	
	public string ModelICOSuffixName = ".assetbundle";
	
	public int DownLoadMaxCount = 1;
	
	public int PointDownLoadMaxLength = 307200;
	
	/// <summary>
	/// Suffix for the per-level, per-theme and version-list files under the Version folder.
	/// GetLocalFileVertion uses the bundle suffix there instead.
	/// </summary>
	public string LocalVersionAssetSuffixName = ".txt";
	
	/// <summary>
	/// These folders and file names are joined after Vn_Path, so the level folder is
	/// "/Version/Level" and the version lists live in "/Version/Version", for example
	/// "/Version/Version/level.txt".
	/// </summary>
	private string LocalLevelVersionPath = "/Level";
	
	private string LocalThemeVersionPath = "/Theme";
	
	private string LocalNewsetLevelVersionPath = "/NewsetLevel";
	
	private string LocalNewsetThemeVersionPath = "/NewsetTheme";
	
	private string LocalVersionPath = "/Version";
	
	private string LocaVersionFileName = "/level";
	
	private string LocalThemeVersionFileName = "/theme";
	
	private string UserInfoSavePath = "/userInfo/Infor.xx";
	
	private string UserSetSavePath = "/UserSet/Set.xx";
	
	private string UserPayCharge = "/userInfo/chr.xx";
	
	private string UserSharePath = "/userInfo/share.xx";
	
	private string UserShareImgTo = "/Share/Shareimg.jpg";
	
	private string Url_ModelICOPath = "/ModelICO";
	
	private string Url_ModelPath = "/Model";
	
	private string Url_VideoPath = "/Video";
	
	private string Url_Coursepath = "/Course";
	
	private string Url_CourseICOpath = "/CourseICO";
	
	private string Url_ThemePath = "/Theme";
	
	private string Vn_Path = "/Version";
	
	private string GoodsIcoPath = "/GoodsAsset";
	
	/// <summary>
	/// LocalSignVersion names a file, while SignDataAsset and ShopDataAsset end in '/', so their
	/// getters append a name straight after them without adding a separator.
	/// </summary>
	private string LocalSignVersion = "/HotAsset/Sign/Sign.txt";
	
	private string SignDataAsset = "/HotAsset/Sign/";
	
	private string ShopDataAsset = "/HotAsset/Shop/";
	
	public DownloadDef()
	{
	}
	
	/// <summary>
	/// Replaces the server root with one on the given host, keeping the API server's port and the
	/// same path. Init sets it from the API server's address.
	/// </summary>
	public void InitDownPath(string _ip)
	{
		this.Server_path = "http://" + _ip + ":" + Singleton<NetBaseDataManager>.Instance.SeverPort + "/filedown/Android";
	}
	
	/// <summary>
	/// Sets Local_path first because every folder check below is built from it, then sets the
	/// server root and the read-only streamingAssetsPath root. Each folder is created only when
	/// missing, and CreateDirectory also makes any missing parent folders, so calling this again
	/// leaves existing folders as they are.
	/// </summary>
	public void Init()
	{
		this.Local_path = Application.persistentDataPath + "/Lego/DR_quemingzi";
		this.InitDownPath(Singleton<NetBaseDataManager>.Instance.SeverIP);
		this.AppLocal_path = Application.streamingAssetsPath;
		if (!Directory.Exists(this.Local_path))
		{
			Directory.CreateDirectory(this.Local_path);
		}
		if (!Directory.Exists(this.getLocalVertionRootPath()))
		{
			Directory.CreateDirectory(this.getLocalVertionRootPath());
		}
		if (!Directory.Exists(this.Local_path + this.Url_ModelICOPath))
		{
			Directory.CreateDirectory(this.Local_path + this.Url_ModelICOPath);
		}
		if (!Directory.Exists(this.Local_path + this.Url_ModelPath))
		{
			Directory.CreateDirectory(this.Local_path + this.Url_ModelPath);
		}
		if (!Directory.Exists(this.Local_path + this.Url_VideoPath))
		{
			Directory.CreateDirectory(this.Local_path + this.Url_VideoPath);
		}
		if (!Directory.Exists(this.Local_path + this.Url_Coursepath))
		{
			Directory.CreateDirectory(this.Local_path + this.Url_Coursepath);
		}
		if (!Directory.Exists(this.Local_path + this.Url_ThemePath))
		{
			Directory.CreateDirectory(this.Local_path + this.Url_ThemePath);
		}
		if (!Directory.Exists(this.Local_path + this.Url_CourseICOpath))
		{
			Directory.CreateDirectory(this.Local_path + this.Url_CourseICOpath);
		}
		if (!Directory.Exists(this.Local_path + this.Vn_Path + this.LocalLevelVersionPath))
		{
			Directory.CreateDirectory(this.Local_path + this.Vn_Path + this.LocalLevelVersionPath);
		}
		if (!Directory.Exists(this.Local_path + this.Vn_Path + this.LocalThemeVersionPath))
		{
			Directory.CreateDirectory(this.Local_path + this.Vn_Path + this.LocalThemeVersionPath);
		}
		if (!Directory.Exists(this.Local_path + this.Vn_Path + this.LocalNewsetLevelVersionPath))
		{
			Directory.CreateDirectory(this.Local_path + this.Vn_Path + this.LocalNewsetLevelVersionPath);
		}
		if (!Directory.Exists(this.Local_path + this.Vn_Path + this.LocalNewsetThemeVersionPath))
		{
			Directory.CreateDirectory(this.Local_path + this.Vn_Path + this.LocalNewsetThemeVersionPath);
		}
		if (!Directory.Exists(this.Local_path + this.Vn_Path + this.LocalVersionPath))
		{
			Directory.CreateDirectory(this.Local_path + this.Vn_Path + this.LocalVersionPath);
		}
		// Makes one folder for each goods type value from 1 to 4, named by the enum's ToString. A
		// value with a named member gets its name, otherwise its digits. GetLocalGoodsPath and
		// GetLocalGoodsIDPath build the same names, so their paths fall inside these folders.
		for (int i = 1; i < 5; i++)
		{
			if (!Directory.Exists(this.Local_path + this.GoodsIcoPath + "/" + (GoodsType)i))
			{
				Directory.CreateDirectory(this.Local_path + this.GoodsIcoPath + "/" + (GoodsType)i);
			}
		}
	}
	
	/// <summary>
	/// Deletes only the files directly inside the five version folders, leaving the folders and any
	/// subfolders in place. Directory.GetFiles throws when a folder is missing, so Init must have
	/// created them first.
	/// </summary>
	public void CleraAllVersionData()
	{
		string[] files = Directory.GetFiles(this.Local_path + this.Vn_Path + this.LocalLevelVersionPath);
		for (int i = 0; i < files.Length; i++)
		{
			File.Delete(files[i]);
		}
		files = Directory.GetFiles(this.Local_path + this.Vn_Path + this.LocalThemeVersionPath);
		for (int j = 0; j < files.Length; j++)
		{
			File.Delete(files[j]);
		}
		files = Directory.GetFiles(this.Local_path + this.Vn_Path + this.LocalNewsetLevelVersionPath);
		for (int k = 0; k < files.Length; k++)
		{
			File.Delete(files[k]);
		}
		files = Directory.GetFiles(this.Local_path + this.Vn_Path + this.LocalNewsetThemeVersionPath);
		for (int l = 0; l < files.Length; l++)
		{
			File.Delete(files[l]);
		}
		files = Directory.GetFiles(this.Local_path + this.Vn_Path + this.LocalVersionPath);
		for (int m = 0; m < files.Length; m++)
		{
			File.Delete(files[m]);
		}
	}
	
	/// <summary>
	/// The video, model and model-icon getters mirror each other. For a model "m", the URL ends in
	/// "/Model/m.assetbundle" and the local file is Local_path + "/Model/m.assetbundle". The root
	/// getters return the folder alone.
	/// </summary>
	public string GetServerVideoPath(string _name)
	{
		return this.Server_path + this.Url_VideoPath + "/" + _name;
	}
	
	public string GetLocalVideoPath(string _name)
	{
		return this.Local_path + this.Url_VideoPath + "/" + _name;
	}
	
	public string GetLocalVideoRootPath()
	{
		return this.Local_path + this.Url_VideoPath;
	}
	
	public string GetDownSeverModelPath(string MName)
	{
		return this.Server_path + this.Url_ModelPath + "/" + MName + this.AssetBundleSuffixName;
	}
	
	public string GetDownLocalModelRootPath()
	{
		return this.Local_path + this.Url_ModelPath;
	}
	
	public string GetDownLocalModelPath(string Mname)
	{
		return this.Local_path + this.Url_ModelPath + "/" + Mname + this.AssetBundleSuffixName;
	}
	
	public string GetServerModelICOPath(string _name)
	{
		return this.Server_path + this.Url_ModelICOPath + "/" + _name + this.ModelICOSuffixName;
	}
	
	public string GetLocalModelICOPath(string _Name)
	{
		return this.Local_path + this.Url_ModelICOPath + "/" + _Name + this.ModelICOSuffixName;
	}
	
	public string GetLocalModelICoRootPath()
	{
		return this.Local_path + this.Url_ModelICOPath;
	}
	
	/// <summary>
	/// Version bundles sit directly in "/Version" with the bundle suffix. For example, "abc" gives
	/// "/Version/abc.assetbundle", next to the Level, Theme and other subfolders.
	/// </summary>
	public string GetLocalFileVertion(string fileName)
	{
		return this.Local_path + this.Vn_Path + "/" + fileName + this.AssetBundleSuffixName;
	}
	
	public string GetServerFileVertion(string ThemeName)
	{
		return this.Server_path + this.Vn_Path + "/" + ThemeName + this.AssetBundleSuffixName;
	}
	
	public string getLocalVertionRootPath()
	{
		return this.Local_path + this.Vn_Path;
	}
	
	public string GetLocalThemeRootPath()
	{
		return this.Local_path + this.Url_ThemePath;
	}
	
	public string GetLocalThemeDataPath(string ThemeName)
	{
		return this.Local_path + this.Url_ThemePath + "/" + ThemeName + this.AssetBundleSuffixName;
	}
	
	public string GetServerThemePath(string ThemeName)
	{
		return this.Server_path + this.Url_ThemePath + "/" + ThemeName + this.AssetBundleSuffixName;
	}
	
	/// <summary>
	/// On the server the archive path has no course folder, for example "/Course/n.zip". Locally
	/// each course gets its own ID folder, so course 12 gives "/Course/12/n.zip" and
	/// "/Course/12/n.assetbundle".
	/// </summary>
	public string GetServerCoursePath(int CourseID, string _name)
	{
		return this.Server_path + this.Url_Coursepath + "/" + _name + this.AssetCompressedName;
	}
	
	/// <summary>
	/// Folder for one course. GetLocalCourseCompressAssetPath and GetLocalCourseAssetBoundlePath
	/// put their files directly inside it.
	/// </summary>
	public string GetLocalCourseRootPath(int ID)
	{
		return this.Local_path + this.Url_Coursepath + "/" + ID;
	}
	
	public string GetLocalCourseCompressAssetPath(int CourseID, string _name)
	{
		return this.Local_path + this.Url_Coursepath + "/" + CourseID + "/" + _name + this.AssetCompressedName;
	}
	
	public string GetLocalCourseAssetBoundlePath(int CourseID, string _name)
	{
		return this.Local_path + this.Url_Coursepath + "/" + CourseID + "/" + _name + this.AssetBundleSuffixName;
	}
	
	public string GetLocaCourseICopath(string _name)
	{
		return this.Local_path + this.Url_CourseICOpath + "/" + _name + this.AssetBundleSuffixName;
	}
	
	public string GetServerCourseICOPath(string _name)
	{
		return this.Server_path + this.Url_CourseICOpath + "/" + _name + this.AssetBundleSuffixName;
	}
	
	public string GetLocaCourseICORoot()
	{
		return this.Local_path + this.Url_CourseICOpath;
	}
	
	/// <summary>
	/// The int is written in decimal as the file name, so level 3 gives "/Version/Level/3.txt". The
	/// Newest variants use "/Version/NewsetLevel" and "/Version/NewsetTheme" instead.
	/// </summary>
	public string GetLocalLevelVersionPath(int level)
	{
		return this.Local_path + this.Vn_Path + this.LocalLevelVersionPath + "/" + level + this.LocalVersionAssetSuffixName;
	}
	
	public string GetLocalThemeVersionPath(int themeid)
	{
		return this.Local_path + this.Vn_Path + this.LocalThemeVersionPath + "/" + themeid + this.LocalVersionAssetSuffixName;
	}
	
	public string GetLocalNewestLevelVersionPath(int Level)
	{
		return this.Local_path + this.Vn_Path + this.LocalNewsetLevelVersionPath + "/" + Level + this.LocalVersionAssetSuffixName;
	}
	
	public string GetLocalNewestThemeVersionPath(int theme)
	{
		return this.Local_path + this.Vn_Path + this.LocalNewsetThemeVersionPath + "/" + theme + this.LocalVersionAssetSuffixName;
	}
	
	/// <summary>
	/// Numbered version files share "/Version/Version" with the level.txt and theme.txt files from
	/// the two getters below, so 5 gives "/Version/Version/5.txt".
	/// </summary>
	public string GetLocalVersionManagerPath(int fileName)
	{
		return this.Local_path + this.Vn_Path + this.LocalVersionPath + "/" + fileName + this.LocalVersionAssetSuffixName;
	}
	
	public string GetLocalLevelVersionFilePath()
	{
		return this.Local_path + this.Vn_Path + this.LocalVersionPath + this.LocaVersionFileName + this.LocalVersionAssetSuffixName;
	}
	
	public string GetLocalThemeVersionFilePath()
	{
		return this.Local_path + this.Vn_Path + this.LocalVersionPath + this.LocalThemeVersionFileName + this.LocalVersionAssetSuffixName;
	}
	
	/// <summary>
	/// Points into streamingAssetsPath, so this is an asset shipped with the app, not a downloaded
	/// one.
	/// </summary>
	public string GetAppLocalPublickAsset(string _name)
	{
		return this.AppLocal_path + "/publickAsset/" + _name + this.AssetBundleSuffixName;
	}
	
	public string GetUserInfoPath()
	{
		return this.Local_path + this.UserInfoSavePath;
	}
	
	public string GetSetConfigPath()
	{
		return this.Local_path + this.UserSetSavePath;
	}
	
	/// <summary>
	/// Local goods files sit in an ID folder under their type folder. For example, type name T, id
	/// 7 and name "a" give "/GoodsAsset/T/7/a.assetbundle". The server URL has no ID folder.
	/// GetLocalGoodsIDPath returns that ID folder.
	/// </summary>
	public string GetLocalGoodsPath(GoodsType type, int id, string name)
	{
		return this.Local_path + this.GoodsIcoPath + "/" + type + "/" + id + "/" + name + this.AssetBundleSuffixName;
	}
	
	public string GetLocalGoodsIDPath(GoodsType type, int id)
	{
		return this.Local_path + this.GoodsIcoPath + "/" + type + "/" + id;
	}
	
	public string GetServerGoodsPath(GoodsType type, string name)
	{
		return this.Server_path + this.GoodsIcoPath + "/" + type + "/" + name + this.AssetBundleSuffixName;
	}
	
	public string GetShareSaveImgPath()
	{
		return this.Local_path + this.UserShareImgTo;
	}
	
	public string GetLocalSignVersion()
	{
		return this.Local_path + this.LocalSignVersion;
	}
	
	/// <summary>
	/// The shared sign prefix already ends in '/', so "a" gives "/HotAsset/Sign/a.assetbundle" both
	/// locally and on the server.
	/// </summary>
	public string GetLocalSignDatapath(string assetname)
	{
		return this.Local_path + this.SignDataAsset + assetname + this.AssetBundleSuffixName;
	}
	
	public string GetSreverSignDataPath(string assetname)
	{
		return this.Server_path + this.SignDataAsset + assetname + this.AssetBundleSuffixName;
	}
	
	/// <summary>
	/// Server shop icons are keyed only by name, under "Ico/" and "Ico_Desc/".
	/// </summary>
	public string GetServerShopIcoAssetData(string assetname)
	{
		return this.Server_path + this.ShopDataAsset + "Ico/" + assetname + this.AssetBundleSuffixName;
	}
	
	public string GetServerShopIcoDescAssetData(string assetname)
	{
		return this.Server_path + this.ShopDataAsset + "Ico_Desc/" + assetname + this.AssetBundleSuffixName;
	}
	
	/// <summary>
	/// Locally each shop item gets an ID folder, and the version goes into the file name. For
	/// example, id 7, "a" and version 2 give "/HotAsset/Shop/7/Ico/a_2.assetbundle". Description
	/// icons go in "IcoDesc", without the underscore.
	/// </summary>
	public string GetLocalShopIcoAssetData(int id, string AssetName, int version)
	{
		return this.Local_path + this.ShopDataAsset + id + "/Ico/" + AssetName + "_" + version + this.AssetBundleSuffixName;
	}
	
	public string GetLocalShopIcoDescAssetData(int id, string AssetName, int version)
	{
		return this.Local_path + this.ShopDataAsset + id + "/IcoDesc/" + AssetName + "_" + version + this.AssetBundleSuffixName;
	}
	
	/// <summary>
	/// Root folders of one shop item's icons. Because the version is part of each file name,
	/// different versions of an icon have different file names in these folders.
	/// </summary>
	public string GetLocalShopIcoRootAssetData(int id)
	{
		return this.Local_path + this.ShopDataAsset + id + "/Ico";
	}
	
	public string GetLocalShopIcoDescRootAssetData(int id)
	{
		return this.Local_path + this.ShopDataAsset + id + "/IcoDesc";
	}
	
	public string PayChargePath()
	{
		return this.Local_path + this.UserPayCharge;
	}
	
	public string ShareDatapath()
	{
		return this.Local_path + this.UserSharePath;
	}
}
