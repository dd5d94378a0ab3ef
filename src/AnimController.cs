/*
 * Plays the Animator's "start" state on request, skipping it when no Animator is assigned.
 */
using UnityEngine;

/// <summary>
/// 等级首页场景的开场动画
/// </summary>
public class AnimController : MonoBehaviour
{
    public Animator MyAnim;

    public void InitAnim()
    {
        if (MyAnim != null)
        {
            MyAnim.Play("start");
        }
    }
}
