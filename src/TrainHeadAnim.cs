/*
 * On enable, if MyAnim is assigned, plays idle on the main Animator and start on the four smoke
 * Animators. On disable, it sets the smoke to zero scale, which hides the smoke until something
 * rescales it.
 */
using UnityEngine;

public class TrainHeadAnim : MonoBehaviour
{
    public Animator MyAnim;
    public Animator Smoke1;
    public Animator Smoke2;
    public Animator Smoke3;
    public Animator Smoke4;

    private void OnEnable()
    {
        if (MyAnim != null)
        {
            MyAnim.Play("idle");
            Smoke1.Play("start");
            Smoke2.Play("start");
            Smoke3.Play("start");
            Smoke4.Play("start");
        }
    }

    private void OnDisable()
    {
        Smoke1.transform.localScale = Vector3.zero;
        Smoke2.transform.localScale = Vector3.zero;
        Smoke3.transform.localScale = Vector3.zero;
        Smoke4.transform.localScale = Vector3.zero;
    }
}
