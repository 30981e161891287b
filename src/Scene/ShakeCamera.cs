/*
 * Shakes the object's local position at random within amplitude for a given time, then puts it
 * back where it started.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera for a while, then puts it back.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    public float amplitude = 0.3f;
    public bool isShaking { get; private set; }

    public void shakeCamera(float time, float fps)
    {
        // A call made while a shake runs is ignored, so the saved origin is always the rest
        // position and never a shaken one.
        if (!isShaking)
        {
            StartCoroutine(doShake(time, fps));
        }
    }

    private IEnumerator doShake(float time, float fps)
    {
        isShaking = true;
        Vector3 origin = transform.localPosition;
        // Example: time 0.5 and fps 30 give about 15 offsets, each held for a thirtieth of a
        // second.
        for (float t = 0f; t < time; t += 1f / fps)
        {
            transform.localPosition = origin + new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0f);
            yield return new WaitForSeconds(1f / fps);
        }
        transform.localPosition = origin;
        isShaking = false;
    }
}
