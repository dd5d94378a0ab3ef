/*
 * Downloads one course asset over HTTP, either whole or in fixed-size byte ranges, saves it to
 * disk, and then moves on to the next segment or the next asset of the same course. DeownloadFile
 * gets the size with a HEAD request when it is unknown, allocates a buffer for the whole file or
 * for one segment, and starts an asynchronous request. DownResponseCallback fills that buffer from
 * the response stream. EndRead writes the buffer out, updates or deletes a ".jm" resume file, and
 * calls DeownloadFile again. The current asset, buffer, request, response and stream are kept in
 * fields, so one instance works on one request at a time.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System.Net;
using System;
using System.IO;

public class CourseDown
{

    /// <summary>
    /// Holds the bytes of the current request, either the whole file or one segment; its length
    /// sets how much the callback reads and how far EndRead moves StartPos.
    /// </summary>
    byte[] Tem_DownBT;
    CourseDownAsset Nowdata;
    /// <summary>
    /// Set when the current segment ends at AllLength, so that EndRead deletes the resume file
    /// instead of rewriting it.
    /// </summary>
    bool PointDownEnd;            // 分段下
    Stream NowStream;
    HttpWebRequest myRequest;
    HttpWebResponse response;

    /// <summary>
    /// Largest amount asked of each Read call, 10 * 1024 = 10240 bytes; if the stream returns full
    /// chunks, a 25000-byte buffer is filled as 10240, 10240 and 4520.
    /// </summary>
    int readyMaxLangth = 10 * 1024;

    public CourseDown()
    {
    }

    /// <summary>
    /// 资源下载
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool  DeownloadFile(CourseDownAsset data)
    {
        // ClearAllDown clears this flag, which also stops the chained calls that EndRead makes for
        // further segments and assets.
        if (Singleton<CourseDownManager>.Instance.CanDown == false)
        {
            return false;
        }

        Nowdata = data;
        bool _resultBool = false;
        long _resultL = 0;
        string _path = data.DownPath;
       
        #region 获取文件大小
        if (data.AllLength <= 0)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_path);

            request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

            // HEAD returns only headers, so ContentLength gives the size without transferring the
            // body.
            request.Method = "HEAD";
            request.Timeout = 2000;
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                _resultL = response.ContentLength;
                response.Close();
            }
            catch
            {
                Debug.Log("Err    " + data.DownPath + "   Not Find");
                // A file that cannot be reached drops the whole course, frees its running slot and
                // lets the manager start another course.
                Singleton<CourseDownManager>.Instance.AllCourseDownList.Remove(Nowdata.ID);
                Singleton<CourseDownManager>.Instance.DownErr = true;
                Singleton<CourseDownManager>.Instance.DowningID.Remove(Nowdata.ID);
                Singleton<CourseDownManager>.Instance.StartNextCourseDown();
                return false;
            }

            // ContentLength is -1 when the server sends no length header; any non-positive value
            // returns false here.
            if (_resultL > 0)
            {
                data.AllLength = int.Parse(_resultL + string.Empty);
            }
            else
            {
                Debug.LogError(" 长度 " + _resultL);
                return false;
            }
        }
        #endregion

        try
        {
            myRequest = (HttpWebRequest)WebRequest.Create(_path);
            myRequest.Method = "POST";
            myRequest.Timeout = 1000;
            myRequest.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            if (data.PointDown != true)
            // 全部下载
            {
                Tem_DownBT = new byte[data.AllLength];
            }
            else
            {
                
                //分段下载
                int endPos;
                // Segment bounds, for example with a segment size of 1000 and AllLength 2500:
                // StartPos 0 gives 0 to 1000, StartPos 1000 gives 1000 to 2000, and StartPos 2000
                // reaches the end, so endPos is 2500, the buffer is 500 bytes and this is the last
                // segment.
                if ((data.StartPos + Singleton<DownloadDef>.Instance.PointDownLoadMaxLength) >= data.AllLength)
                {
                    PointDownEnd = true;
                    endPos = data.AllLength;
                    // Clamps StartPos so that the buffer size below cannot go negative; the buffer
                    // then has zero length.
                    if (data.StartPos >= endPos)
                    {
                        data.StartPos = endPos;
                    }
                }
                else
                {
                    PointDownEnd = false;
                    endPos = data.StartPos + Singleton<DownloadDef>.Instance.PointDownLoadMaxLength;
                }
                Tem_DownBT = new byte[endPos - data.StartPos];
                myRequest.AddRange(data.StartPos, endPos);

            }
            // Returns at once; true only means the request was started, and the response is
            // handled later in DownResponseCallback.
            myRequest.BeginGetResponse(new AsyncCallback(DownResponseCallback), myRequest);
            _resultBool = true;
        }
        catch (Exception e)
        {
            _resultBool = false;
            Debug.Log("资源未找到" + e);
        }

        return _resultBool;
    }

    void DownResponseCallback(IAsyncResult asynchronousResult)
    {
        try
        {
            response = (HttpWebResponse)myRequest.EndGetResponse(asynchronousResult);
            NowStream = response.GetResponseStream();
            
            
            // StopCourseDown may have cleared this course's flag; in that case the response is
            // dropped before any of the body is read.
            CourseDownAssetCB _CBdata = Singleton<CourseDownManager>.Instance.AllCourseDownList[Nowdata.ID];
            if (_CBdata.CanDown == false)
            {
                response.Close();
                NowStream.Close();
                NowStream.Flush();
                NowStream.Dispose();
                Singleton<CourseDownManager>.Instance.DowningID.Remove(Nowdata.ID);
                Singleton<CourseDownManager>.Instance.StartNextCourseDown();
                return;
            }

            int readIndex = 0;
            // Read can return fewer bytes than asked for, so the loop keeps going until the buffer
            // is full, copying each chunk in at readIndex.
            while (readIndex < Tem_DownBT.Length)
            {
                byte[] readBT;
                int readyToRead = Tem_DownBT.Length - readIndex;
                if (readyToRead < readyMaxLangth)
                {
                    readBT = new byte[readyToRead];
                }
                else
                {
                    readBT = new byte[readyMaxLangth];
                }

                int realReadLen = NowStream.Read(readBT, 0, readBT.Length);
                // Zero bytes means the stream ended early; throwing sends this case through the
                // same cleanup as other errors.
                if (realReadLen <= 0)
                {
                    throw new IOException("closed at " + readIndex + " of " + Tem_DownBT.Length);
                }
                for (int i = readIndex; i < (realReadLen + readIndex); i++)
                {
                    Tem_DownBT[i] = readBT[i - readIndex];
                }
                readIndex += realReadLen;
            }
        }
        catch (Exception e)
        {
            // Any failure here, including a course ID that is no longer in the list, stops every
            // download through ClearAllDown and sets DownErr.
            if (response != null)
            {
                response.Close();
            }
            if (NowStream != null)
            {
                NowStream.Close();
                NowStream.Flush();
                NowStream.Dispose();
            }
            Singleton<CourseDownManager>.Instance.ClearAllDown();
            Singleton<CourseDownManager>.Instance.DownErr = true;
            Debug.Log("err    " + e);

            return;
        }
        EndRead();
    }

    void EndRead()
    {
        response.Close();
        NowStream.Close();
        NowStream.Flush();
        NowStream.Dispose();

        CourseDownAssetCB _CBdata = Singleton<CourseDownManager>.Instance.AllCourseDownList[Nowdata.ID];

        // A stop that arrived during reading throws the data away without saving it and frees the
        // course's slot.
        if (_CBdata.CanDown == false)
        {
            Singleton<CourseDownManager>.Instance.DowningID.Remove(Nowdata.ID);
            Singleton<CourseDownManager>.Instance.StartNextCourseDown();
            return;
        }

        #region 下资源
        // Advances by the bytes just received; in whole-file mode this reaches AllLength in one
        // step.
        Nowdata.StartPos += Tem_DownBT.Length;
        if (Nowdata.PointDown == true)
        {
            // Segments are appended in order, so SavePath grows into the file's full content.
            downloadManager.instance.SaveByteData(Nowdata.SavePath, Tem_DownBT, FileMode.Append);
            //保存断点文件
            string jm_path = Nowdata.SavePath.Substring(0, Nowdata.SavePath.LastIndexOf('.')) + ".jm";
            if (PointDownEnd != true)
            {
                downloadManager.instance.SaveStringData(jm_path, Nowdata.StartPos + "*" + Nowdata.AllLength);
            }
            else
            {
                //删除断点文件
                downloadManager.instance.DeleteFile(jm_path);
            }
        }
        else
        {
            downloadManager.instance.SaveByteData(Nowdata.SavePath, Tem_DownBT, FileMode.Create);
        }
        #endregion

        // More segments remain: Progress counts one finished segment and the same instance
        // requests the next range.
        if (Nowdata.PointDown == true && Nowdata.StartPos != Nowdata.AllLength)
        {
            _CBdata.Progress += 1;
            DeownloadFile(Nowdata);
        }
        else
        {
            // The finished asset leaves the course's list, so Data[0] becomes the next asset to
            // fetch.
            _CBdata.Data.Remove(Nowdata);

            if (Nowdata.DeCompress == true)
            {

                // Decompression runs only after the file has been fully written.
                Lib.FileCompression.Decompress(Nowdata.SavePath, Nowdata.DeCompressPath);
            }

            // No assets are left: the course is recorded as done, removed from the pending list,
            // its slot is freed and the next course is started.
            if (_CBdata == null || _CBdata.Data.Count <= 0)
            {
                Singleton<CourseDownManager>.Instance.CourseDownOK(_CBdata.LevelName, _CBdata.CourseName);
                Singleton<CourseDownManager>.Instance.AllCourseDownList.Remove(Nowdata.ID);
                Singleton<CourseDownManager>.Instance.DownedCourse.Add(Nowdata.ID);
                Singleton<CourseDownManager>.Instance.DowningID.Remove(Nowdata.ID);
                Singleton<CourseDownManager>.Instance.StartNextCourseDown();
            }
            else
            {
                _CBdata.Progress += 1;
                // Other assets remain: the same instance fetches the next one, reusing its fields.
                DeownloadFile(_CBdata.Data[0]);
            }
        }
    }
}

/// <summary>
/// One file to fetch; StartPos and AllLength are byte offsets, and EndRead advances StartPos as
/// segments finish.
/// </summary>
public class CourseDownAsset
{
    public int ID;
    public string DownPath;
    public string SavePath;
    public bool PointDown = false;          // 是否进行断点下载

    public int StartPos = 0;          // 开始位置
    public int AllLength = 0;          // 个小文件的总长度

    public bool DeCompress = false;    // 是否解压
    public string DeCompressPath;
    public CourseDownType downtype;  //课程类型 
    
	
	public string downname;			//资源名
}

/// <summary>
/// One course's download: Data is consumed from the front, Progress counts finished segments and
/// assets, and CanDown is the per-course stop flag checked before and after reading.
/// </summary>
public class CourseDownAssetCB
{
    public int ID;
    public string CourseName;
    public string LevelName;
    public int AllCount = 0;      //资源总文件数
    public int Progress = 0;
    public List<CourseDownAsset> Data = new List<CourseDownAsset>();

    public CourseICOstate State;

    public bool CanDown = true;
}
