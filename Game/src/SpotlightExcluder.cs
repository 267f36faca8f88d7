/*
 * Removes a named layer from the light's culling mask and moves each listed object, with all its
 * descendants, onto that layer so the light skips them. This runs on every enable and again at
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Light))]
public class SpotlightExcluder : MonoBehaviour
{
    [Header("Settings")]
    public string layerName = "SpotlightIgnore";

    [Header("Exclusion List")]
    public List<GameObject> objectsToExclude;

    void OnEnable()
    {
        DoExclusion();
    }

    void Start()
    {
        DoExclusion();
    }

    void DoExclusion()
    {
        int layer = LayerMask.NameToLayer(layerName);
        // NameToLayer returns -1 for an unknown name, and stopping here leaves the mask and the
        // objects unchanged.
        if (layer == -1)
        {
            Debug.LogError($"Layer '{layerName}' MISSING! Add it in Project Settings.");
            return;
        }

        // Clearing the layer's bit only: for layer 8 the mask is ANDed with ~256, so a repeated
        // run changes nothing more.
        Light spotlight = GetComponent<Light>();

        // 1. Hide Layer
        spotlight.cullingMask &= ~(1 << layer);

        // 2. Move Objects (Recursive)
        foreach (GameObject obj in objectsToExclude)
        {
            if (obj != null)
                SetLayerRecursively(obj, layer);
        }

        // 3. Force Refresh
        spotlight.enabled = false;
        spotlight.enabled = true;
    }

    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;

        // Loop through all children
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
}
