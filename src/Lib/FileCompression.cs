/*
 * Wraps SharpZipLib to move files into a zip archive and to unpack an archive into a folder.
 * Compress streams each input file it can open into its own entry, named by the file name alone,
 * then deletes the source file, so the inputs are consumed. Decompress walks the entries in order
 * and recreates directories and files under the target, keeping only entries that resolve inside
 * it.
 */
#region 导入名称空间

using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

#endregion

namespace Lib
{
    public class FileCompression
    {
        public FileCompression() { }

        /// <summary>
        /// 压缩文件方法
        /// </summary>
        /// <param name="fileNames">待压缩文件列表</param>
        /// <param name="zipFileName">压缩成的压缩文档名</param>
        /// <param name="CompressionLevel">压缩级别，从0～9</param>
        /// <param name="SleepTimer">休息时间。确保大文件压缩正常</param>
        public static void Compress(List<System.IO.FileInfo> fileNames, string zipFileName, int CompressionLevel, int SleepTimer)
        {
            ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipFileName));
            try
            {
                zipStream.SetLevel(CompressionLevel);
                foreach (FileInfo file in fileNames)
                {
                    FileStream fileStream = null;
                    try
                    {
                        // The file is opened with write access too. A file that cannot be opened
                        // this way, for example one that is locked or read-only, is skipped
                        // without an entry and is not deleted.
                        fileStream = file.Open(FileMode.Open, FileAccess.ReadWrite);
                    }
                    catch
                    {
                        continue;
                    }

                    //实例化一个文件缓冲区
                    byte[] buffer = new byte[2048];
                    int size = 2048;

                    ZipEntry entry = new ZipEntry(Path.GetFileName(file.Name));
                    entry.DateTime = file.CreationTime > file.LastWriteTime ? file.LastWriteTime : file.CreationTime;
                    zipStream.PutNextEntry(entry);

                    while (true)
                    {
                        // Copies in 2048-byte chunks until Read returns 0 at the end of the file.
                        size = fileStream.Read(buffer, 0, size);
                        if (size <= 0) break;
                        zipStream.Write(buffer, 0, size);
                    }
                    fileStream.Close();
                    // The source is deleted right after its entry is written, before the archive
                    // is finished; a pause of SleepTimer milliseconds follows each file.
                    file.Delete();
                    System.Threading.Thread.Sleep(SleepTimer);
                }
            }
            finally
            {
                // Finish writes the zip's central directory. Because it sits in finally, it also
                // runs when copying throws midway.
                zipStream.Finish();
                zipStream.Close();
            }
        }
        /// <summary>
        /// 解压指定压缩文件到指定目录
        /// </summary>
        /// <param name="zipFile">待解压文件名</param>
        /// <param name="targetPath">解压到的路径名</param>
        public static void Decompress(string zipFile, string targetPath)
        {
            //如果目录不存在，则创建之
            if (!Directory.Exists(targetPath))
                Directory.CreateDirectory(targetPath);

            ZipEntry theEntry = null;
            byte[] data = new byte[2048];
            int size = 2048;

            // rootPath gets a trailing separator so the prefix test matches whole folders. For
            // target "/app/out", an entry resolving to "/app/outer/x" does not start with
            // "/app/out/" and is skipped.
            string rootPath = Path.GetFullPath(targetPath);
            if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !rootPath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                rootPath += Path.DirectorySeparatorChar;

            using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(zipFile)))
            {
                while ((theEntry = zipStream.GetNextEntry()) != null)
                {
                    if (theEntry.Name == String.Empty)
                        continue;

                    string entryPath = Path.GetFullPath(Path.Combine(targetPath, theEntry.Name));
                    // Entries that resolve outside the target are skipped; for example, "../x.txt"
                    // gives "/app/x.txt" for target "/app/out". The comparison is ordinal and
                    // case-sensitive.
                    if (!entryPath.StartsWith(rootPath, StringComparison.Ordinal))
                        continue;

                    if (theEntry.IsDirectory)
                    {
                        if (!Directory.Exists(entryPath))
                            Directory.CreateDirectory(entryPath);
                        continue;
                    }
                    else
                    {
                        // A file entry may come with no directory entry before it.
                        Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                        // File.Create overwrites any existing file of the same name. Read on the
                        // zip stream returns the current entry's bytes until it reaches 0 at the
                        // entry's end.
                        using (FileStream streamWriter = File.Create(entryPath))
                        {
                            while (true)
                            {
                                size = zipStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            streamWriter.Close();
                        }
                    }
                }
                zipStream.Close();
            }
        } 

    }//end class
}
