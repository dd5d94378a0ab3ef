/*
 * Turns a login server reply into a status string and, on success, fills the shared player data.
 * The reply is parsed into a dictionary: an empty result means a connection failure, a single
 * resultCode maps to a phone or password error, and a reply holding all seven core user keys is
 * applied to JM_Player. The caller's NowLoginstate then decides whether the data is saved locally
 * or the player is marked a visitor and the stored user file is deleted.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelpUserLogin
{
    #region 帮助用户登陆
    /// <summary>
    /// 帮助用户登陆
    /// </summary>
    public static string HelpUserLoginCallback(string message, string MobilePhone)
    {

        Dictionary<string, string> dic = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(message);
        if (dic.Count == 0)
        {
            //帮助用户错误
            return "ConnectServerError";
        }
        else if (dic.Count == 1)
        {
            // resultCode "7" gives MobilePhoneError and "8" gives PasswordError; any other code,
            // or a single key that is not resultCode, gives NotKnowError.
            if (dic.ContainsKey("resultCode"))
            {
                //返回结果错误、其中一个长度失败，与callback中不同
                if (dic["resultCode"] == "7")
                {
                    return "MobilePhoneError";
                }
                else if (dic["resultCode"] == "8")
                {
                    return "PasswordError";
                }
                else
                {
                    return "NotKnowError";
                }
            }
            else
            {
                return "NotKnowError";
            }
        }
        else if (dic.ContainsKey("userID") && dic.ContainsKey("userName") && dic.ContainsKey("userPoint")
            && dic.ContainsKey("userToken") && dic.ContainsKey("userVIPDeadLine") && dic.ContainsKey("userVIPLevel") && dic.ContainsKey("userVIPType"))
        {
            // The token is AES-decrypted with the phone number plus the project key suffix, the
            // same key form LoginPanelEvent uses to encrypt the password it sends.
            string TempToken = Security.AESDecrypt(dic["userToken"], MobilePhone + Singleton<ProjectDef>.Instance.AesMobilePhoneKeyEndPassword);
            // The first argument, 1, matches what AutoLogin passes when the server answers, while
            // its offline fallback passes 2.
            Singleton<JM_Player>.Instance.playerInfoData.SetBaseData(1, int.Parse(dic["userID"]), dic["userName"], int.Parse(dic["userPoint"]));
            Singleton<JM_Player>.Instance.playerInfoData.SetVipData(int.Parse(dic["userVIPLevel"]), int.Parse(dic["userVIPType"]), dic["userVIPDeadLine"]);
            Singleton<JM_Player>.Instance.playerInfoData.SetLoginData(MobilePhone, TempToken);
            if (dic.ContainsKey("userVIPDESC"))
            {
                Singleton<JM_Player>.Instance.playerInfoData.SetVipName(dic["userVIPDESC"]);
            }
            if (dic.ContainsKey("userCourse"))
            {
                Singleton<JM_Player>.Instance.playerInfoData.SetShopCourse(dic["userCourse"]);
            }
            if (dic.ContainsKey("userTheme"))
            {
                Singleton<JM_Player>.Instance.playerInfoData.SetShoptheme(dic["userTheme"]);
            }
            if (dic.ContainsKey("userVIP"))
            {
                Singleton<JM_Player>.Instance.playerInfoData.SetLevelList(dic["userVIP"]);
            }
            if (dic.ContainsKey("userSignFlag"))
            {
                // When userSignFlag is present the reply must also hold userStar, userSignCount
                // and userSignHistory as integers and the flag as a boolean, or the indexer or
                // Parse throws.
                Singleton<JM_Player>.Instance.playerInfoData.SetSignInfo(int.Parse(dic["userStar"]), int.Parse(dic["userSignCount"]),
                    int.Parse(dic["userSignHistory"]), bool.Parse(dic["userSignFlag"]));
            }
            // A visitor login skips the local save and deletes the stored user info file, so a
            // later auto-login finds no saved account data.
            if (Singleton<JM_Player>.Instance.NowLoginstate != LoginState.Visitor)
            {
                Singleton<JM_Player>.Instance.playerInfoData.SaveDataToLocal();
                UMScript.instance.SendLoginUser(int.Parse(dic["userID"]));
            }
            else
            {
                Singleton<JM_Player>.Instance.playerInfoData.P_LoginState = (int)LoginState.Visitor;
                downloadManager.instance.DeleteFile(Singleton<DownloadDef>.Instance.GetUserInfoPath());
                UMScript.instance.SetEvent(0, true);
            }
            
            // The course record is applied for both account and visitor logins, after the save or
            // delete branch.
            if (dic.ContainsKey("userCourseRecord"))
            {
                Singleton<JM_Player>.Instance.playerInfoData.SetUserCourseRecord(dic["userCourseRecord"]);
            }
            return "Loginsucceed";
        }
        else
        {
            return "NotKnowError";
        }
    }
    #endregion
}
