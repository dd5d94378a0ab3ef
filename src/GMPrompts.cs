/*
 * Shows one modal prompt at a time and blocks app exit while it is open. Show stores the two
 * callbacks, sets the text and its color, and opens the panel. OnClose or OnChooseOK then allows
 * exit again, hides the panel and runs its stored callback. Callers reach it through Instance, so
 * Awake has to run before any Show call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示信息的物件
/// </summary>
public class GMPrompts : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until then; if several copies wake, the last one to do
    /// so wins.
    /// </summary>
    public static GMPrompts Instance = null;
    public delegate void CloseEvent(); 
    /// <summary>
    /// GM介面
    /// </summary>
    public GameObject MainObj;
    /// <summary>
    /// 确定按钮
    /// </summary>
    public GameObject OkButton;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public GameObject CloseButton;
    /// <summary>
    /// 显示文字
    /// </summary>
    public Text ShowText;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    GMPrompts.CloseEvent CloseEVE;
    /// <summary>
    /// 按下按钮
    /// </summary>
    GMPrompts.CloseEvent OKEvent;


    void Awake()
    {
        Instance = this;
    }
   /// <summary>
   /// 显示提示框
   /// </summary>
   /// <param name="_con">提示内容</param>
   /// <param name="_CloseEve">关闭事件</param>
   /// <param name="ShowCloseButton">是否显示关闭按钮</param>
     /// <param name="_OKEvent">确定事件</param>
   /// <param name="ShowOKButton">是否显示确定按钮</param>
    public void Show(string _con, byte[] _color = null, GMPrompts.CloseEvent _CloseEve = null
        , bool ShowCloseButton = false, GMPrompts.CloseEvent _OKEvent = null, bool ShowOKButton = false)
    {
        // Only OnClose and OnChooseOK in this class set CanExit back to true.
        Singleton<AppExitManager>.Instance.CanExit = false;
        this.CloseEVE = _CloseEve;
        OKEvent = _OKEvent;
        ShowText.text = _con;
        Color32 c;
        if (_color == null)
        {
            c = new Color32(109, 34, 0, 255);
        }
        else
        {
            // Needs at least four bytes, read as R, G, B, A; for example {255, 0, 0, 255} gives
            // opaque red.
            c = new Color32(_color[0], _color[1], _color[2], _color[3]);
        }
        ShowText.color = c;
        MainObj.SetActive(true);
        OkButton.SetActive(ShowOKButton);
        CloseButton.SetActive(ShowCloseButton);
        // A callback forces its button visible even when its flag is false; for example, passing
        // _CloseEve with ShowCloseButton false still shows the close button.
        if (_CloseEve != null)
        {
            CloseButton.SetActive(true);
        }
        if (_OKEvent != null)
        {
            OkButton.SetActive(true);
        }
    }

    /// <summary>
    /// 按下关闭按钮
    /// </summary>
    public void OnClose()
    {
        Singleton<AppExitManager>.Instance.CanExit = true;
        // The panel is hidden before the callback runs, so a callback that calls Show again leaves
        // the new prompt open.
        MainObj.SetActive(false);
        if (CloseEVE != null)
        {
            CloseEVE();
        }

    }
    /// <summary>
    /// 按下按钮
    /// </summary>
    public void OnChooseOK()
    {
        Singleton<AppExitManager>.Instance.CanExit = true;
        MainObj.SetActive(false);
        if (OKEvent != null)
        {
            OKEvent();
        }

    }
}
