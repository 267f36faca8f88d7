/*
 * A coroutine, run through StartCoroutine, that each frame sets local x and y to random values
 * around zero times magnitude while keeping z, then restores the starting local position.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public IEnumerator Shake(float duration, float magnitude)
    {
        Vector3 originalPos = transform.localPosition;
        // Starting below zero adds about 0.15 seconds, so even a zero duration shakes.
        float elapsed = -0.15f;

        while (elapsed < duration)
        {
            float x = Random.Range(-0.7f, 0.7f) * magnitude;
            float y = Random.Range(-0.7f, 0.7f) * magnitude;

            transform.localPosition = new Vector3(x, y, originalPos.z);

            elapsed += Time.deltaTime;

            yield return null;
        }

        transform.localPosition = originalPos;
    }
}
