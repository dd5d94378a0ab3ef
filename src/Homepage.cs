/*
 * Holds the home scene's sprites and black mask. Show undoes what CourseUIRotation.OnClickTheme
 * hid: it switches the theme menu, the main page and the menus back on and fades the background
 * music from 0 up to 1 over 0.4.
 */
using UnityEngine;

/// <summary>
/// 首页场景控制：课程默认图、黑板图缓存、黑色遮罩，以及从车厢返回首页
/// </summary>
public class Homepage : MonoBehaviour
{
    public static Homepage Instance = null;
    //课程图标加载中的默认图
    public Sprite def_course;
    //课程等待状态图
    public Sprite def_courseWait;
    //当前主题黑板图（为空时车厢自己下载）
    public Sprite SpblackBoard;
    //全屏黑色遮罩，切换场景时渐变
    public SpriteRenderer MaskImg;
    //当前点击的课程
    public int NowChooseCourseID;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 关闭车厢后回到首页
    /// </summary>
    public void Show()
    {
        CourseUIRotation.Instance.MenuList.gameObject.SetActive(true);
        UI_GameobjectRoot.instance.PrimaryScence.SetActive(true);
        UI_GameobjectRoot.instance.MainHomePage.SetActive(true);
        UI_GameobjectRoot.instance.Menus.SetActive(true);
        HomapegeAudioManager.instance.TweenAudioVolime(0, 1, 0.4f);
    }
}
