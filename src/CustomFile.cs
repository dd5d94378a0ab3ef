/*
 * Static helpers that read a text file as a list of lines and delete a file given a folder and a
 * name.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

/// <summary>
/// 自定义的文件读写类
/// </summary>
public class CustomFile  {
    /// <summary>
    /// 存储一行数据的列表--- 把文本的每一行存在一个列表中
    /// </summary>
    public static List<string> ReadFile(string path) {
        string line;
        StreamReader reader = null;
        try {
            reader = File.OpenText(path);
        } catch (Exception) {
            // Null means the file couldn't be opened; an empty file gives an empty list instead.
            return null;
        }
        List<string> lines = new List<string>();
        while ((line = reader.ReadLine()) != null) {
            lines.Add(line);
        }
        reader.Close();
        reader.Dispose();
        return lines;
    }
    /// <summary>
    /// 删除文件
    /// </summary>
    public static void DeleteFile(string path,string name) {
        // File.Delete does not treat a missing file as an error.
        File.Delete(path + "//" + name);
    }
}
