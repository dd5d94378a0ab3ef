/*
 * Registers itself as the static Instance in Start so other scripts can reach it.
 */
using UnityEngine;

public class ProgressAnimController : MonoBehaviour {

    public static ProgressAnimController Instance =null;

    void Start()
    {
        Instance = this;
    }

    private float NowStep;

    public void UpDataAnim()
    {
    }
}
