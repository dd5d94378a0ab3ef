/*
 * Queues course downloads by ID and starts them, each with its own CourseDown, while fewer than
 * DownLoadMaxCount are running. StartNextCourseDown takes the first course that is neither stopped
 * nor running, sizes its ranged files to set the progress counts, marks it as downloading and
 * starts its first asset. CourseDown calls StartNextCourseDown again whenever a course ends, fails
 * or is stopped. ClearAllDown halts everything, and StopCourseDown halts one course. CourseDown
 * also changes these collections from its response callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;
public enum DownType { movie = 0, texture = 1, video=2, Gameobject=3 }
public enum CourseDownType { ModelICO = 0,Model=1,ModelManData=2,ModelVideo=3 }
/// <summary>
/// 课件下载状态
/// </summary>
public enum CourseICOstate { Eunm_Lock =0,Eunm_Play=1,Enum_NeedDown=2,Enum_CalculationIng=3,Enum_WaitDown=4,Enum_DownIng=5,Enum_Update=6,Enum_PleaseWait=7,Enum_None = 8,Enum_Err = 9}
public class CourseDownManager : Singleton<CourseDownManager> {

    /// <summary>
    /// Set to true on size or download failures; nothing in this file sets it back to false.
    /// </summary>
    public bool DownErr;
    /// <summary>
    /// Keyed by course ID; AddDown replaces any entry that has the same ID.
    /// </summary>
    public Dictionary<int, CourseDownAssetCB> AllCourseDownList = new Dictionary<int, CourseDownAssetCB>();
    public Dictionary<string ,string> DownOKCourseName =  new Dictionary<string, string>();  //key CourseName, value LevelName
	public List<int> DowningID = new List<int>();
    public List<int> DownedCourse = new List<int>();
    public bool CanDown = true;


    public void  ClearAllDown()
    {
        // DeownloadFile checks this flag, so no new request starts until AddDown sets it again.
        CanDown = false;
        AllCourseDownList.Clear();
        DowningID.Clear();
        DownedCourse.Clear();
    }

    public void AddDown(CourseDownAssetCB Data)
    {
        CanDown = true;
        AllCourseDownList[Data.ID] = Data;
        TrainCarrige.instance.WaitNextScendDownCourse();
    }


  	public void StartNextCourseDown()
	{
		// The number of running courses is capped at DownLoadMaxCount.
		if(DowningID.Count >= Singleton<DownloadDef>.Instance.DownLoadMaxCount)
		{
			return;
		}

        foreach (int _key in AllCourseDownList.Keys)
		{
            if (AllCourseDownList[_key].CanDown == false)
            {
                continue;
            }
            if (DowningID.IndexOf(_key) < 0)
			{
                int _count = AllCourseDownList[_key].Data.Count;
                AllCourseDownList[_key].State = CourseICOstate.Enum_CalculationIng;
                bool _getLengthFailed = false;
                #region 文件大小计算
                // For ranged files, for example a length of 2500 with a segment size of 1000:
                // partcount is 2, the remainder of 500 makes it 3, and AllCount grows by 2. A
                // StartPos of 2000 adds 2 already-finished segments to Progress.
                for (int i = 0; i < _count; i++)
                {
                    if (AllCourseDownList[_key].Data[i].PointDown == true)
                    {
                        int fileLength = 0;
                        if (AllCourseDownList[_key].Data[i].AllLength <= 0)
                        {
                            fileLength = Singleton<CourseDownManager>.Instance.GetDownAssetLength(AllCourseDownList[_key].Data[i].DownPath);
                        }
                        else
                        {
                            fileLength = AllCourseDownList[_key].Data[i].AllLength;
                        }

                        // A file whose size cannot be found removes the whole course before it
                        // starts.
                        if (fileLength <= 0)
                        {
                            _getLengthFailed = true;

                            AllCourseDownList.Remove(_key);
                            break;
                        }
                        AllCourseDownList[_key].Data[i].AllLength = fileLength;
                        int partcount = fileLength / Singleton<DownloadDef>.Instance.PointDownLoadMaxLength;
                        int yuNum = fileLength % Singleton<DownloadDef>.Instance.PointDownLoadMaxLength;
                        int haveDownCount = AllCourseDownList[_key].Data[i].StartPos / Singleton<DownloadDef>.Instance.PointDownLoadMaxLength;
                        if (yuNum > 0)
                        {
                            partcount++;
                        }

                        AllCourseDownList[_key].AllCount += partcount - 1;
                        AllCourseDownList[_key].Progress += haveDownCount;
                    }
                }
                #endregion

                if (_getLengthFailed == false)
                {
                    if (DowningID.IndexOf(_key) < 0)
                    {
                        AllCourseDownList[_key].State = CourseICOstate.Enum_DownIng;
                        DowningID.Add(_key);
                        CourseDown tem_courseDown = new CourseDown();
                        tem_courseDown.DeownloadFile(AllCourseDownList[_key].Data[0]);

                        // Starts one more course right away while fewer than three are running;
                        // the cap check at the top still applies.
                        if (DowningID.Count < 3)
                        {
                            StartNextCourseDown();
                        }
                    }
                }

                // At most one course is started per call; more are started by the recursion above
                // or by later calls.
                break;
			}
		}
	}

    /// <summary>
    /// Only flags the course; a running CourseDown notices the flag at its next check and frees the
    /// slot. Returns null for an unknown ID.
    /// </summary>
    public CourseDownAssetCB StopCourseDown(int cid)
    {
        if (AllCourseDownList.ContainsKey(cid))
        {
            AllCourseDownList[cid].CanDown = false;
            return AllCourseDownList[cid];
        }

        return null;
    }


    // 获取文件大小
    public int GetDownAssetLength(string _path)
    {
        long _resultL = 0;
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_path);
        request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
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
            Debug.Log("Err    " + _path + "   Not Find");
            DownErr = true;
        }

        return int.Parse(_resultL + string.Empty);
    }


	public void CourseDownOK(string levelname,string coursename)
	{
        // Keyed by course name, so a later course with the same name overwrites the stored level
        // name.
        DownOKCourseName[coursename] = levelname;
	}





}
