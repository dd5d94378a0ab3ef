/*
 * Scene-wide UI root that exposes itself through a static instance and holds the layer objects and
 * the current shop and pay type choices that other panels read and write. OnPay checks that the
 * goods item exists, then opens the pay-type panel on the forward layer. ShowAntikidsPanle returns
 * true once the player has passed the anti-kids check; otherwise it shows that panel with the
 * given callback and returns false. Update sends Escape or Q presses to AppExitManager's GoBack.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Core;


public class UI_GameobjectRoot : MonoBehaviour
{
    public GameObject UI_Root;
    public GameObject UI_Main;
    public GameObject MainHomePage;//主菜单页面
    public GameObject LoginSystem;//登录系统
    public GameObject PrimaryScence;//主场景
    public GameObject Menus;//菜单界面
    public GameObject NetMask;
    public GameObject LoginSystemForward;//登陆界面上层
    public GameObject ForwardEst;//菜单界面上层
    public GameObject SenceContent;
    public GameObject TrainCarrigeContent;
    public CutainLogin CurtainAnim;
    public LoginSucceedPanelObject LoginSucceedPanel;
    public GameObject ExitTagObj1;
    public GameObject ExitTagObj2;
    public ShopChooseType NowChooseType = ShopChooseType.NormalGoods;
    public PayType NowChoosePayType = PayType.Alipay;
	public static UI_GameobjectRoot instance = null;
	
	public void Awake()
	{
        // Set in Awake so that other scripts' Start and later calls can find it; a second root
        // would replace it.
        instance = this;
	}
    void Start()
    {
        // Once Start runs, the stored default pay type replaces the inspector default.
        NowChoosePayType = Singleton<ProjectDef>.Instance.DefPayType;
    }
    public void OnPay(int gid,GoodsType type,downloadManager.LoadAllOK eve)
    {
        //检测商品的有效性
        if (Singleton<GoodsDataManager>.Instance.GetGoodsData(gid, type) == null)
        {
            Debug.Log("Goods Miss" + gid);
            return;
        }
        // The panel is fetched by name, placed under ForwardEst at zero offset and unit scale, and
        // then Init fills and shows it.
        GameObject obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("ChoosePayType");
        obj.transform.SetParent(instance.ForwardEst.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.GetComponent<Pay_PanleScript>().Init(gid,type,eve);
    }

    #region AntiKids
    public bool ShowAntikidsPanle(GMPrompts.CloseEvent CloseEvent)
    {
        
        if (Singleton<JM_Player>.Instance.Antikids)
        {
            return true;
        }
        else
        {
            GameObject obj = Singleton<JM_UIObjectManager>.Instance.GetUIObjectByName("AntiKids");
            obj.GetComponent<AntiKidsScript>().Show(CloseEvent);
            obj.transform.SetParent(instance.ForwardEst.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.SetActive(true);
            return false;
        }
    }
    #endregion
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
        {
            // Back only acts while the first exit tag is shown and the second is hidden.
            if (ExitTagObj1.activeSelf && (!ExitTagObj2.activeSelf))
            {
                Singleton<AppExitManager>.Instance.GoBack();
            }
        }
    }
}
