using System.Collections;
using UnityEngine;

public class Scout_Scanner : MonoBehaviour
{
    public Material screenMat;
    public Transform ScannerObject;

    /// <summary>
    /// Expands the scan ring from 0 to 5 while fading it out, then ends. Start it with
    /// StartCoroutine.
    /// </summary>
    public IEnumerator SceneScanning()
    {
        float timer = 0f;
        float distance = 0f;
        float opacity = 1f;

        // The position is sampled once, so the ring does not follow the object after it starts.
        if (ScannerObject != null)
        {
            screenMat.SetVector("_Position", ScannerObject.position);
        }
        else
        {
            screenMat.SetVector("_Position", transform.position);
        }

        while (true)
        {
            // The timer runs at half speed, so the loop ends after about 3 seconds.
            timer += Time.deltaTime * 0.5f;

            if (timer <= 1.5f)
            {
                // Lerp clamps at timer 1, which is 2 seconds. After that the range stays 5 and the
                // opacity stays 0. At timer 0.5 the range is 2.5 and the opacity is 1.
                distance = Mathf.Lerp(0, 5, timer);
                opacity = Mathf.Lerp(2, 0, timer);
                screenMat.SetFloat("_Range", distance);
                screenMat.SetFloat("_Opacity", opacity);
            }
            else
            {
                yield break;
            }

            yield return null;
        }
    }
}
