/*
 * Defines the string keys used in server messages, plus a whitelist parser that turns a flat
 * JSON-like reply into a key-to-value dictionary. NetPostKeyName holds the key strings as
 * constants. NetPostKeyDictionary.Init copies a chosen subset of them into its list, and
 * AnalyzeMessage keeps only the pairs whose key is in that list. Init must run before
 * AnalyzeMessage, because with an empty list every pair is discarded and the result is empty.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;


/// <summary>
/// Key names as they appear on the wire. Some constants share a value: ThemeKey and
/// ServerSendThemeID are both "themeID", and UserIDKey and ServerSendUserID are both "userID", so
/// whitelisting one also admits the other.
/// </summary>
public class NetPostKeyName
{
    public const string Username = "UserName";
    public const string UserPwd = "UserPwd";
    public const string configID = "configID";

    public const string SrverIp = "ip";
    public const string SrverDownIp = "ipAsset";

    public const string PlatformSystem = "devOS";

    public const string configName = "configName";
    public const string configVersionCode = "configVersionCode";
    public const string configVersionNum = "configVersionNum";

    public const string LevelKey = "levelID";
    public const string VerionLevelKey = "levelVer";

    public const string ThemeKey = "themeID";
    public const string VerionThemeKey = "themeVer";

    public const string NewLevelListKey = "levelSetStr";
    public const string NewThemeListKey = "themeSetString";

    public const string CheckClientVresion = "clientVersion";

    public const string UserIDKey = "userID";
    public const string UserNameKey = "userName";
    public const string UserPointKey = "userPoint";
    public const string UserTokenKey = "userToken";
    public const string UserVIPDeadLineKey = "userVIPDeadLine";
    public const string UserVIPLevelKey = "userVIPLevel";
    public const string UserVIPTypeKey = "userVIPType";
    public const string UserVipName = "userVIPDESC";
    public const string UserType = "userType";
    public const string UserCourseRecord = "userCourseRecord";
    public const string StarPointExchangeRate = "starPointExchangeRate";

    public const string ServerSendUserMobile = "userMobile";
    public const string ServerSendUserPassWD = "userPassWD";
    public const string Err_resultCode = "resultCode";
    public const string ServerSendThemeID = "themeID";
    public const string ServerSendUserID = "userID";
    public const string ServerSendUserToken = "userToken";
    public const string ServerSendTimeStamp = "timeStamp";
    public const string ServerSendUserAuthCode = "userAuthCode";
    public const string ServerSendGiftCode = "giftCode";
    public const string ServerSendUserNewMobile = "userNewMobile";
    public const string ServerSendUserNewPassWord = "userNewPassWord";
    public const string ServerSendUserNewName = "userNewName";
    public const string UserLevelList = "userVIP";


    public const string GoodsID = "goodsID";
    public const string ComID = "comID";
    public const string PayType = "payChannelID";
    public const string PayCourseID = "courseID";

    public const string userCourse = "userCourse";
    public const string userTheme = "userTheme";

    public const string TraType = "traType";
    public const string PingXXOrderNo = "orderNo";

    public const string GoodsType = "goodsType";
    public const string GoodsListInfo = "goodsInfoList";
    public const string GoodsInfo = "goodsInfo";

    public const string UserExpMobile = "userExpMobile";
    public const string UserExpAddress = "userExpAddress";
    public const string UserExpName = "userExpName";
    public const string ExpressInfoList = "expressInfoList";
    public const string CommodityInfoList = "commodityInfoList";

    public const string OrderState = "traState";
    public const string OrderAddress = "orderAddress";
    public const string OrderName = "orderName";
    public const string OrderMobile = "orderMobile";
    public const string OrderInfoList = "orderInfoList";
    public const string OrderID = "orderID";

    public const string UserStarAllCount = "userStar";
    public const string UserSignCount = "userSignCount";
    public const string UserSignHistoryDayCount = "userSignHistory";
    public const string UserSignFlag = "userSignFlag";

    public const string UserSignPost = "userSign";
    public const string HotAssetName = "artResPath";
    public const string HotAssetVersion = "artResVersion";

    public const string SignStarConfig = "signStarConfig";
    public const string suggestInfo = "suggestInfo";
    public const string ThemeInfo = "themeInfo";
}

public class NetPostKeyDictionary : Singleton<NetPostKeyDictionary>
{
    /// <summary>
    /// Whitelist of accepted keys, filled by Init and AddData. Each lookup is a linear search
    /// through the list.
    /// </summary>
    List<string> Data = new List<string>();
    public NetPostKeyDictionary() { }

    /// <summary>
    /// Err_resultCode is added last, so its presence means a complete Init has already run, and a
    /// second call returns without adding duplicates. Anything added with AddData before the first
    /// Init is cleared here.
    /// </summary>
    public void Init()
    {
        if (Data.Contains(NetPostKeyName.Err_resultCode)) return;
        Data.Clear();

        // Only the strings added below pass AnalyzeMessage. A key that is never listed, such as
        // "userType" from UserType or "orderAddress" from OrderAddress, is dropped from every
        // parsed message.
        AddData(NetPostKeyName.ThemeInfo);
        AddData(NetPostKeyName.SignStarConfig);
        AddData(NetPostKeyName.StarPointExchangeRate);
        AddData(NetPostKeyName.UserCourseRecord);
        AddData(NetPostKeyName.OrderState);
        AddData(NetPostKeyName.PingXXOrderNo);
        AddData(NetPostKeyName.CommodityInfoList);
        AddData(NetPostKeyName.ExpressInfoList);
        AddData(NetPostKeyName.GoodsInfo);
        AddData(NetPostKeyName.OrderInfoList);
        AddData(NetPostKeyName.UserExpAddress);
        AddData(NetPostKeyName.UserExpMobile);
        AddData(NetPostKeyName.UserExpName);
        AddData(NetPostKeyName.GoodsListInfo);
        AddData(NetPostKeyName.HotAssetVersion);
        AddData(NetPostKeyName.HotAssetName);
        AddData(NetPostKeyName.SrverIp);
        AddData(NetPostKeyName.UserStarAllCount);
        AddData(NetPostKeyName.UserSignCount);
        AddData(NetPostKeyName.UserSignHistoryDayCount);
        AddData(NetPostKeyName.UserSignFlag);
        AddData(NetPostKeyName.SrverDownIp);
        AddData(NetPostKeyName.UserLevelList);
        AddData(NetPostKeyName.CheckClientVresion);
        AddData(NetPostKeyName.UserVipName);
        AddData(NetPostKeyName.userTheme);
        AddData(NetPostKeyName.GoodsType);
        AddData(NetPostKeyName.userCourse);
        AddData(NetPostKeyName.PayCourseID);
        AddData(NetPostKeyName.PayType);
        AddData(NetPostKeyName.GoodsID);
        AddData(NetPostKeyName.NewThemeListKey);
        AddData(NetPostKeyName.NewLevelListKey);
        AddData(NetPostKeyName.LevelKey);
        AddData(NetPostKeyName.VerionLevelKey);
        AddData(NetPostKeyName.ThemeKey);
        AddData(NetPostKeyName.VerionThemeKey);
        AddData(NetPostKeyName.Username);
        AddData(NetPostKeyName.UserPwd);
        AddData(NetPostKeyName.configName);
        AddData(NetPostKeyName.configID);
        AddData(NetPostKeyName.configVersionCode);
        AddData(NetPostKeyName.configVersionNum);
        AddData(NetPostKeyName.UserIDKey);
        AddData(NetPostKeyName.UserNameKey);
        AddData(NetPostKeyName.UserPointKey);
        AddData(NetPostKeyName.UserTokenKey);
        AddData(NetPostKeyName.UserVIPDeadLineKey);
        AddData(NetPostKeyName.UserVIPLevelKey);
        AddData(NetPostKeyName.UserVIPTypeKey);
        AddData(NetPostKeyName.Err_resultCode);
    }
    /// <summary>
    /// Appends without checking for duplicates. A key added after Init survives later Init calls,
    /// because Init returns early once Err_resultCode is present.
    /// </summary>
    public void AddData(string _Name)
    {
        Data.Add(_Name);
    }
    /// <summary>
    /// Parses by plain string splitting, not as JSON. Every brace is removed, the text is split on
    /// commas, and each piece must split on colons into exactly two parts. Example:
    /// {"userID":"12","userName":"a b"} gives userID=12 and userName=ab. Null or empty input
    /// returns an empty dictionary.
    /// </summary>
    public Dictionary<string,string> AnalyzeMessage(string message)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        if (message == null || message.Length <= 0) return result;
        message = message.Replace("{", string.Empty).Replace("}", string.Empty);
        string[] MessageSprit = message.Split(',');
        for(int i=0,count=MessageSprit.Length;i< count;i++)
        {
            // A value that contains a colon, such as a host with a port, splits into more than two
            // parts, and the whole pair is skipped. A value containing a comma is cut at that
            // comma, and nested objects are flattened because their braces were removed.
            string[] tempSprit = MessageSprit[i].Split(':');
            if (tempSprit.Length == 2)
            {
               // Backslashes and double quotes are removed, then every space is deleted, so spaces
               // inside a key or value disappear.
               string Name=tempSprit[0].Replace("\"", string.Empty).Replace("\\", string.Empty).Replace('\"',' ').Replace(" ", string.Empty);
               string Value= tempSprit[1].Replace("\\", string.Empty).Replace('\"', ' ').Replace(" ", string.Empty);
                // Keys not in the whitelist are ignored. A key repeated in one message keeps its
                // first value.
                if (Data.IndexOf(Name) >= 0 && !result.ContainsKey(Name))
                {
                    result.Add(Name, Value);
                }
            }
        }
        return result;
    }
}
