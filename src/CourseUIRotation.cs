using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 首页主题火车轮播
/// </summary>
public class CourseUIRotation : MonoBehaviour
{
    public static CourseUIRotation Instance = null;
    //轮播惯性
    public bool SliderMomentFlag = true;
    //当前显示的主题火车 key 主题ID
    public Dictionary<int, GameObject> ShowTrainObj = new Dictionary<int, GameObject>();
    //主题菜单列表
    public GameObject MenuList;

    void Awake()
    {
        Instance = this;
    }
}
