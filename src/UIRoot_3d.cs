/*
 * Publishes the scene content and loading object through a static instance set in Awake.
 */
using UnityEngine;

public class UIRoot_3d : MonoBehaviour
{
    public Transform ScenceContent;
    public GameObject LoadIngObj;
    public static UIRoot_3d instance = null;
    void Awake()
    {
        instance = this;
    }
}
