/*
 * Collects key/value parameters for a POST form in a public dictionary; AddData uses
 * Dictionary.Add, so a repeated key throws ArgumentException.
 */
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;

public class NetForm
{
    public Dictionary<string, string> data = new Dictionary<string, string>();

    /// <summary>
    /// 向post表单中添加一个post方式提交的参数
    /// </summary>
    /// <param name="key">参数的key</param>
    /// <param name="value">参数的值</param>
    public void AddData(string key, string value)
    {
        data.Add(key, value);
    }

}
