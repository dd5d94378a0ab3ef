public enum DownType { movie = 0, texture = 1, video=2, Gameobject=3 }
public enum CourseDownType { ModelICO = 0,Model=1,ModelManData=2,ModelVideo=3 }
/// <summary>
/// 课件下载状态
/// </summary>
public enum CourseICOstate { Eunm_Lock =0,Eunm_Play=1,Enum_NeedDown=2,Enum_CalculationIng=3,Enum_WaitDown=4,Enum_DownIng=5,Enum_Update=6,Enum_PleaseWait=7,Enum_None = 8,Enum_Err = 9}
