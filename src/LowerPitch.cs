/*
 * Lowers the pitch of a shared audio source through a static instance set in Start. Each Activate
 * call subtracts 0.005 once, and PlayerMove calls it every fixed step once no enemy remains, so
 * pitch 1 reaches zero after about 200 steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LowerPitch : MonoBehaviour
{
    public static LowerPitch lp;
    public AudioSource audioSource;
    void Start()
    {
        lp = this;
    }

    public void Activate()
    {
        StartCoroutine(worker());
    }

    public static IEnumerator worker()
    {
        if (lp.audioSource.pitch > 0)
        {
            lp.audioSource.pitch -= 0.005f;
            yield return new WaitForSecondsRealtime(0.001f);
        } else
        {
            // A pitch that went just below zero on the last subtraction is set back to zero here.
            lp.audioSource.pitch = 0;
            yield break;
        }
    }
}
