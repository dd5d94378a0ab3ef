using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 模块缩放参数
/// </summary>
public class ScaleModel
{
    public int StepID;
    public int ModelID;//被操作的对象.
    public GameObject Obj;//被操作对象
}
/// <summary>
/// 存放当前缩放对象的tweener，模块容器名称等
/// </summary>
public class StepGameObjData
{
    public int StepID;
    public List<DG.Tweening.Tweener> tweenerdata = new List<DG.Tweening.Tweener>();
}
