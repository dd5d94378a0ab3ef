/*
 * Shows a horizontal strip of icons for the model classifications of the current step's module,
 * and animates it in on open and out on close. Open activates ShowObj and calls Init. Init asks
 * Controller for the step ID, finds that step's module and its classification list, and places one
 * pooled icon object per entry, centred on the content origin. It loads each icon's texture from
 * Resources, sizes the content, scroll and background rects, and starts the opening tweens.
 * OnClose plays the reverse tweens and deactivates the three rects once the background tween is
 * killed. Instance is assigned in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using DG;
public class AllModelMessage : MonoBehaviour
{

    public float Ico_Width;
    public float Ico_Height;
    public float Ico_BetweenSpace;
    public float ShowMaxNumber = 7;
    public float OpenTime = 0.4f;
    /// <summary>
    /// Caps the width of the scroll and background rects only. The content rect always gets the
    /// full strip width, so it becomes wider than the scroll rect when the cap applies.
    /// </summary>
    public float MaxWidth = 1000f;

    public RectTransform Rect_Content;
    public RectTransform Rect_Scroll;
    public RectTransform Rect_BGImg;
    public GameObject ShowObj;
    GameObject ShowModelNameText;
    public static AllModelMessage Instance = null;
    Vector3 ShowObjNormalPos;
    Vector3 ShowObjHidePos;
    void Start()
    {
        Instance = this;
        ShowObjNormalPos = ShowObj.transform.localPosition;
        ShowObjHidePos = ShowObjNormalPos + new Vector3(0, 1500f, 0);
    }
    void Init()
    {

        Controller.Instance.SetBGMaskActive(true);
        int nowstepid = Controller.Instance.GetNowStepID();
        // Step IDs below 1 are treated as step 1, for example before any step has started.
        if (nowstepid < 1) nowstepid = 1;
        StepData nstepdata = Singleton<LoadStepBaseDataManager>.Instance.GetStepDataByID(nowstepid);

        ModuleData tmpmoduledata = Singleton<LoadStepBaseDataManager>.Instance.GetModuleData(nstepdata.ModuleID);
        List<ModelClassify> tmplist = Singleton<LoadStepBaseDataManager>.Instance.GetModelClassify(tmpmoduledata.ModuleID);
        int count = tmplist.Count;
        // Each icon takes its width plus one gap. For example, 3 icons at width 100 with gap 20
        // give 360, and Start_X is -180 + 50 + 10 = -120. The centres land at -120, 0 and 120,
        // symmetric around the content origin.
        float tem_width = count * (Ico_Width + Ico_BetweenSpace);
        float Start_X = -tem_width / 2f + Ico_Width / 2f + Ico_BetweenSpace / 2f;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ModuleIcoPrefba");
            // A missing pooled object is skipped but its index still advances, so its slot is left
            // empty rather than closed up.
            if (obj == null) continue;
            Vector3 pos = new Vector3(Start_X + i * (Ico_Width + Ico_BetweenSpace), 0, 0);

            obj.transform.SetParent(Rect_Content);
            obj.GetComponent<RectTransform>().anchoredPosition3D = pos;
            obj.transform.localScale = new Vector3(1, 1, 1);
            // The Resources path is IconsPath + ModelName + "_" + ModuleColorID. When no texture
            // is found, the icon gets no new sprite and only a log line is written.
            string path = Singleton<ProjectDef>.Instance.IconsPath + tmplist[i].ModelName + "_" + tmplist[i].ModuleColorID;
            Texture2D texture = (Texture2D)Resources.Load(path);
            if (texture != null)
            {
                // The sprite covers the whole texture and has a centred pivot.
                Sprite sprit = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                obj.GetComponent<ModuleIcoScript>().SetICo(sprit, tmplist[i].ModelCount);
            }
            else {
                Debug.Log(tmplist[i].ModelName + "_" + tmplist[i].ModuleColorID + "    Not Find");
            }
        }
        float tem_scroll_width;
        if (tem_width > MaxWidth)
            tem_scroll_width = MaxWidth;
        else
            tem_scroll_width = tem_width;
        // The content is sized from the left edge to the full strip width. Scroll and background
        // use the capped width, for example 12 icons of 120 give 1440 for the content and 1000 for
        // the others.
        Rect_Content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, tem_width);
        Rect_Scroll.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, tem_scroll_width);
        Rect_BGImg.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, tem_scroll_width);
        // Read after resizing. It is the resting position that the slide-in ends at.
        Vector3 tem_content_pos = Rect_Content.transform.localPosition;



        Rect_Scroll.gameObject.SetActive(true); Rect_Content.gameObject.SetActive(true); Rect_BGImg.gameObject.SetActive(true);


        // Vector3.left is (-1, 0, 0), so subtracting it times 1000 starts the content 1000 units
        // to the right. It then slides left into place over OpenTime.
        JM_Tween.SetTweenPos(Rect_Content.gameObject, OpenTime, 0, tem_content_pos - Vector3.left * 1000, tem_content_pos);
        // The background opens by growing its X scale from 0 to 1 while Y stays at 1.
        JM_Tween.SetTweenScale(Rect_BGImg.gameObject, OpenTime, 0, new Vector3(0, 1, 1), new Vector3(1, 1, 1));
    }
    public void Open()
    {

        ShowObj.SetActive(true);
        Init();
    }
    public void OnClose()
    {
        Vector3 tem_content_pos = Rect_Content.transform.localPosition;
        // This mirrors the opening tween: the content slides 1000 units to the right of where it
        // currently is.
        JM_Tween.SetTweenPos(Rect_Content.gameObject, OpenTime, 0, tem_content_pos, tem_content_pos - Vector3.left * 1000);
        Tween closeTween = JM_Tween.SetTweenScale(Rect_BGImg.gameObject, OpenTime, 0, new Vector3(1, 1, 1), new Vector3(0, 1, 1));
        // Deactivation waits for the background tween to be killed, so the rects stay visible
        // while the close animation plays.
        closeTween.onKill = () =>
       {
           SetObjActive(Rect_Scroll.gameObject, false, Rect_Content.gameObject, Rect_BGImg.gameObject);
       };
    }
    /// <summary>
    /// obj1 and obj2 are optional; a null one is skipped.
    /// </summary>
    void SetObjActive(GameObject obj, bool active, GameObject obj1 = null, GameObject obj2 = null)
    {
        obj.SetActive(active);
        if (obj1 != null)
            obj1.SetActive(active);
        if (obj2 != null)
            obj2.SetActive(active);
    }
}
