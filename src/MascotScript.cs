/*
 * Holds the Animator's "print" bool true while the mouse is pressed on this object's collider.
 */
using UnityEngine;

public class MascotScript : MonoBehaviour
{
    public Animator MyAnim;

    void OnMouseDown()
    {
        MyAnim.SetBool("print",true);    
    }

    void OnMouseUp()
    {
        MyAnim.SetBool("print", false);   
    }

}
