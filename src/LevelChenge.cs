/*
 * Level picker panel: a chosen id goes to AppMainStart, then the panel tweens 700 units up over
 * 0.3 seconds, hides, and starts the curtain's LoginOut.
 */
using UnityEngine;

public class LevelChenge : MonoBehaviour {



	public void chooseLevel (int id){
		AppMainStart.Instance.ChengeLevel (id);
		OnClose ();
	}
	//关闭面板
	public void OnClose(){
		JM_Tween.SetRectTranfromTweenPos (this.gameObject.GetComponent<RectTransform> (), 0.3f, 0f, new Vector3(0f,0f,-120f), new Vector3(0f,700f,-120f),DG.Tweening.Ease.Unset, null, null, delegate() {

			this.gameObject.SetActive(false);
			UI_GameobjectRoot.instance.CurtainAnim.LoginOut();

		});

	}
}
