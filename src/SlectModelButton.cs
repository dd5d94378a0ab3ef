/*
 * Labels a module-selection button with a name and id and can swap its background sprite.
 * OnDisable deactivates the object itself, so it stays hidden after its parent is reactivated.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 选中模型栏目切换模型按钮
/// </summary>
public class SlectModelButton : MonoBehaviour
{
    public Text Modelname;
    public Image BGImg;

    private int ModelID;

    public void Init(string _ModelName, int _Modelid, Sprite BGImgSprit = null)
    {
        Modelname.text = _ModelName;
        ModelID = _Modelid;
        if (BGImgSprit != null)
        {
            BGImg.sprite = BGImgSprit;
        }
    }

    #region UIClick
    public void OnClick()
    {
    }
    #endregion

    void OnDisable()
    {
        this.gameObject.SetActive(false);
    }
}
