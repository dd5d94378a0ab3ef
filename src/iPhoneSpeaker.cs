/*
 * Declares a MonoBehaviour exposing a static, argument-free ForceToSpeaker method.
 */
using UnityEngine;


public class iPhoneSpeaker : MonoBehaviour
{
    public static void ForceToSpeaker()
    {
    }

}
