/*
 * Flashes every child renderer to one color for a short time, then restores it. It writes through
 * a shared MaterialPropertyBlock, so the materials themselves are not changed. Awake records each
 * renderer's starting color from its shared material, trying _BaseColor and then _Color. The
 * coroutine sets the blink color and a brightened emission, waits, then writes the recorded colors
 * back by the same index. Calling Blink again stops a running flash and starts a new one.
 */
using UnityEngine;
using System.Collections;

public class MeshBlinkEffect : MonoBehaviour
{
    [Tooltip("Blink color when hit")]
    public Color blinkColor = Color.white;

    [Tooltip("How long the blink lasts")]
    public float blinkDuration = 0.1f;

    /// <summary>
    /// renderers and originalColors are parallel arrays: index i of one belongs to index i of the
    /// other.
    /// </summary>
    private Renderer[] renderers;
    private MaterialPropertyBlock mpb;
    private Color[] originalColors;
    private Coroutine blinkRoutine;

    // Shader Property IDs
    private static readonly int ColorID = Shader.PropertyToID("_BaseColor");
    private static readonly int FallbackColorID = Shader.PropertyToID("_Color");
    private static readonly int EmissionID = Shader.PropertyToID("_EmissionColor");

    void Awake()
    {
        renderers = GetComponentsInChildren<Renderer>();
        mpb = new MaterialPropertyBlock();

        // Cache original colors
        originalColors = new Color[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer r = renderers[i];
            // Check if shader uses URP BaseColor or Built-in Color
            if (r.sharedMaterial.HasProperty(ColorID))
                originalColors[i] = r.sharedMaterial.GetColor(ColorID);
            else if (r.sharedMaterial.HasProperty(FallbackColorID))
                originalColors[i] = r.sharedMaterial.GetColor(FallbackColorID);
            else
                originalColors[i] = Color.white;
        }
    }

    public void Blink()
    {
        // Stopping the old coroutine leaves the colors at the blink value, but the new run
        // overwrites them and restores them afterward.
        if (blinkRoutine != null) StopCoroutine(blinkRoutine);
        blinkRoutine = StartCoroutine(BlinkRoutine());
    }

    IEnumerator BlinkRoutine()
    {
        // 1. Set to Blink Color
        foreach (var r in renderers)
        {
            if (r == null) continue;
            // Reading the existing block first keeps other properties already set on the renderer.
            r.GetPropertyBlock(mpb);

            // If the material has neither property, _Color is still written.
            if (r.sharedMaterial.HasProperty(ColorID)) mpb.SetColor(ColorID, blinkColor);
            else mpb.SetColor(FallbackColorID, blinkColor);

            // Add Emission if shader supports it
            if (r.sharedMaterial.HasProperty(EmissionID))
                mpb.SetColor(EmissionID, blinkColor * 3f);

            r.SetPropertyBlock(mpb);
        }

        yield return new WaitForSeconds(blinkDuration);

        // 2. Revert to Original Color
        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer r = renderers[i];
            if (r == null) continue;
            r.GetPropertyBlock(mpb);

            // Restores the color cached in Awake, so later edits to the material color are not
            // picked up.
            if (r.sharedMaterial.HasProperty(ColorID)) mpb.SetColor(ColorID, originalColors[i]);
            else mpb.SetColor(FallbackColorID, originalColors[i]);

            // Reset Emission
            if (r.sharedMaterial.HasProperty(EmissionID))
                mpb.SetColor(EmissionID, Color.black);

            r.SetPropertyBlock(mpb);
        }

        // Clearing the handle tells Blink that no flash is running.
        blinkRoutine = null;
    }
}
