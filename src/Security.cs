/*
 * Static string helpers for an uppercase hex MD5 digest and for AES encryption and decryption in
 * ECB mode with PKCS7 padding, with the ciphertext carried as Base64. The key string's UTF-8 bytes
 * are the AES key as they are, so encrypt and decrypt must get the same key string.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
/// <summary>
/// 常用的一些加密和解密方法
/// </summary>
public class Security  {
    /// <summary>
    /// 加密的算法实现
    /// </summary>
    public static string MD5Encrypt(string input) {
        MD5 md5Hash = MD5.Create();
        // The input is encoded as ASCII, so non-ASCII characters become '?' before hashing; the
        // 16-byte digest gives 32 hex characters.
        byte[] data = Encoding.ASCII.GetBytes(input);
        byte[] hashData = md5Hash.ComputeHash(data);
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < hashData.Length; i++) {
            sBuilder.Append(hashData[i].ToString("X2"));
        }
        return sBuilder.ToString();
    }
    /// <summary>
    /// AES加密算法实现
    /// </summary>
    public static string AESEncrypt(string toEncrypt, string key) {
        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

        var rDel = new RijndaelManaged();
        rDel.KeySize = 128;
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        // PKCS7 pads to whole 16-byte blocks: 20 bytes of text give 32 bytes, which Base64 turns
        // into 44 characters.
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    //AES解密
    public static string AESDecrypt(string toDecrypt, string key) {
        try {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

            var rDel = new RijndaelManaged();
            rDel.KeySize = 128;
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return System.Text.Encoding.UTF8.GetString(resultArray);
        } catch {
            return "0";
        }
    }
}
