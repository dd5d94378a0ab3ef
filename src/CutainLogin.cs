/*
 * Plays the curtain animation around the login UI. LoginIn starts the CurtainIn and CurtainTopDown
 * clips, tweens the side curtains, stores both callbacks and calls the start callback after a
 * wait. LoginOut plays the reverse clips and tweens, then hides the object and calls the end
 * callback stored by LoginIn, so LoginIn must run first for that callback to be set.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class CutainLogin : MonoBehaviour
{
    //动画
    //播放在规定帧数后门拉开
    //方法ANIM播放，方法回调
    public Animator Anim_L;
    public Animator Anim_R;
    /// <summary>
    /// 顶部下落
    /// </summary>
    public Animator Anim_C;

    private GMPrompts.CloseEvent StartEVE;
    private GMPrompts.CloseEvent EndEVE;
    /// <summary>
    /// 登陆动画播放
    /// </summary>
    /// <param name="StartEve">开始框出后显示登陆框</param>
    /// <param name="EndEve">结束后删除</param>
    public void LoginIn(GMPrompts.CloseEvent StartEve,GMPrompts.CloseEvent EndEve=null)
    {
        Anim_L.Play("CurtainIn");
        Anim_R.Play("CurtainIn");
        Anim_C.Play("CurtainTopDown");

        // The left and right curtains tween in mirrored directions along x, 685 units to each
        // side.
        JM_Tween.SetTweenPos(Anim_L.gameObject, 0.8f, 0.2f, Vector3.zero, new Vector3(685, 0, 1)
            , Ease.Unset);
        JM_Tween.SetTweenPos(Anim_R.gameObject, 0.8f, 0.2f, Vector3.zero, Vector3.left * 685
            , Ease.Unset);
        StartEVE = StartEve;
        EndEVE = EndEve;
        StartCoroutine(Wait());
    }
    public void LoginOut()
    {
        Anim_L.Play("CurtainOut");
        Anim_R.Play("CurtainOut");
        Anim_C.Play("CurtainTopUp");

        JM_Tween.SetTweenPos(Anim_L.gameObject, 0.5f, 0f, Vector3.right * 685, Vector3.zero
            , Ease.Unset);
        JM_Tween.SetTweenPos(Anim_R.gameObject, 0.5f, 0f, Vector3.left * 685, Vector3.zero
            , Ease.Unset);
        StartCoroutine(WaitOut());
    }
    /// <summary>
    /// 出现的时候等待打开方法，开门后才执行框的出现
    /// </summary>
    /// <returns></returns>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(1.5f);
        // StartEVE is invoked without a null check, unlike EndEVE, so LoginIn needs a non-null
        // start callback.
        StartEVE();
    }
    /// <summary>
    /// 退出的时候等待关闭
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitOut()
    {
        yield return new WaitForSeconds(0.7f);
        // Deactivating the object stops its coroutines from resuming, but this one finishes its
        // current step, so EndEVE still runs.
        gameObject.SetActive(false);
        if (EndEVE != null)
        {
            EndEVE();
        }
    }
}
