/*
 * Builds and shows a scrolling list of module-name buttons. SetData lays out one button per module
 * from LoadStepBaseDataManager and sizes the scroll area, background and hide button, capping the
 * visible height at 500. OnClickOpen hides the controller panels, shows the background mask, fills
 * the list and tweens the content in. OnClose reverses this and tweens the content out to y 1000.
 * ISOpen changes only in the tweens' onKill callbacks, which auto-kill runs after each tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelectModelpanle : MonoBehaviour
{
    public static SelectModelpanle instance;
    public float ButtonHight;
    public float ButtonSpance;
    private float Startpos;
    public RectTransform ContentRect;
    public RectTransform BgRect;
    public RectTransform ScrollRecttran;
    public RectTransform HideButton;

    public ScrollRect scrollrect;

    public float Movetime;

    private Tweener ButtonMoveTweener;
    private Tweener panletweener;

    private Tweener closeTweenOPenbutton;
    private Tweener CloseGameobjtweener;

    public float ModelMessageSpaceX = 10;

    private bool ISOpen;

    // Use this for initialization
    void Start()
    {
        instance = this;
        // The first button is placed half a button height below zero.
        Startpos = -ButtonHight / 2f;
        HideButton.gameObject.SetActive(false);
    }

    public int SetData()
    {
        int count = 0;
        foreach (var data in Singleton<LoadStepBaseDataManager>.Instance.GetAllModuleData().Values)
        {
            var obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ModelName_SelectButton");
            if (obj == null)
            {
                continue;
            }

            obj.GetComponent<SlectModelButton>().Init(data.ModuleName, data.ModuleID);

            obj.transform.SetParent(ContentRect);

            // Each slot is ButtonHight + ButtonSpance tall, so with height 80 and spacing 20 the
            // buttons land at y -40, -140, -240. Buttons the UI manager cannot supply are skipped
            // without using a slot.
            var offerset = new Vector3(0, Startpos - (ButtonHight + ButtonSpance) * count, 0);
            obj.GetComponent<RectTransform>().anchoredPosition3D = offerset;
            obj.SetActive(true);
            obj.transform.localScale = new Vector3(1, 1, 1);

            count++;
        }

        float YSize = (ButtonHight + ButtonSpance) * count;
        ContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, YSize);

        // Shorter lists shrink the scroll area and background to fit. For three such buttons YSize
        // is 300, the scroll area is centred at y 350 and the hide button sits at -315. Lists of
        // 500 or more stay at 500 and scroll.
        if (YSize < 500f)
        {
            ScrollRecttran.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, YSize);
            ScrollRecttran.anchoredPosition3D = new Vector3(0, 500 - YSize / 2, 0);

            BgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, YSize);
            BgRect.anchoredPosition3D = new Vector3(-20, 500 - YSize / 2 - 20, 0);

            ContentRect.anchoredPosition3D = new Vector3(0, 500 - YSize / 2, 0);

            HideButton.anchoredPosition3D = new Vector3(0, -YSize-15, 0);
        }
        else
        {
            ScrollRecttran.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 500f);
            ScrollRecttran.anchoredPosition3D = new Vector3(0, 500, 0);

            BgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 500f);
            BgRect.anchoredPosition3D = new Vector3(-20, 500, 0);
            HideButton.anchoredPosition3D = new Vector3(0, -515, 0);
        }

        return count;
    }

    public void OnClickOpen()
    {
        if (ISOpen) return;

        ControllerClickEvent.Instance.hideControllview();
        Controller.Instance.SetBGMaskActive(true);

        closeTweenOPenbutton.Kill();
        CloseGameobjtweener.Kill();

        SetData();

        // SetUpdate(true) makes the tween ignore Time.timeScale.
        var openbt = ContentRect.DOLocalMoveY(60, Movetime, false).SetUpdate(true).SetEase(Ease.InBounce).SetAutoKill(true);

        openbt.onComplete = delegate
        {
            SetObjActive(HideButton.gameObject, null, true);
        };

        // Auto-kill fires onKill after completion, so ISOpen becomes true only once the slide-in
        // has ended.
        openbt.onKill = delegate
        {
            SetISOpenDelatge(true);
        };

        ContentRect.gameObject.SetActive(true);
        BgRect.gameObject.SetActive(true);
        ScrollRecttran.gameObject.SetActive(true);

        OnClickModelMessage();
    }

    private void SetObjActive(GameObject obj, GameObject obj1, bool active)
    {
        obj.SetActive(active);
        if (obj1 != null)
        {
            obj1.SetActive(active);
        }
    }

    public void OnClose()
    {
        ControllerClickEvent.Instance.ShowControllview();
        BgRect.gameObject.SetActive(false);

        var closebt = ContentRect.DOLocalMoveY(1000, Movetime, false).SetUpdate(true).SetEase(Ease.InBack).SetAutoKill(true);

        closebt.onComplete = delegate
        {
            SetObjActive(ContentRect.gameObject, HideButton.gameObject, false);
        };


        closebt.onKill = delegate
        {
            // ISOpen turns false only once the slide-out tween is killed, which auto-kill does
            // after it completes.
            SetISOpenDelatge(false);
        };

        AllModelMessage.Instance.OnClose();
    }

    public void OnClickModelMessage()
    {
        AllModelMessage.Instance.Open();
    }

    private void SetISOpenDelatge(bool open)
    {
        ISOpen = open;
    }

}
