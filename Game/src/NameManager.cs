/*
 * Hands out random names from an editable list, never drawing the same entry twice, and prepares
 * the UI pieces for showing names in the world. Awake registers the static instance. When the
 * inspector leaves them empty, it builds a world-space canvas and a TextMeshPro label object to
 * serve as the template, with a localization watcher attached.
 */
using TMPro;
using Libra.Common;
using UnityEngine;
using System.Collections.Generic;
using Libra.Common.ECS;
using Unity.VisualScripting;

public class NameManager : MonoBehaviour
{
    /// <summary>
    /// The last instance to wake wins; there is no duplicate check.
    /// </summary>
    public static NameManager Instance;

    [Header("Name List")]
    public List<string> availableNames = new List<string>();

    [Header("UI References (Auto Created If Empty)")]
    public Transform nameCanvas;           // Parent canvas for floating names
    public GameObject nameLabelPrefab;     // TextMeshPro prefab for floating names

    void Awake()
    {
        Instance = this;

        // Auto-create world space canvas if not assigned
        if (nameCanvas == null)
        {
            CreateWorldSpaceCanvas();
        }

        // Auto-create name label prefab if not assigned
        if (nameLabelPrefab == null)
        {
            CreateDefaultNameLabelPrefab();
        }
    }

    private void CreateWorldSpaceCanvas()
    {
        GameObject canvasObj = new GameObject("NameCanvas");
        Canvas canvas = canvasObj.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;

        // dynamicPixelsPerUnit of 10 sets how densely text is rasterized on the world-space
        // canvas.
        canvasObj.AddComponent<UnityEngine.UI.CanvasScaler>().dynamicPixelsPerUnit = 10f;
        canvasObj.AddComponent<UnityEngine.UI.GraphicRaycaster>();

        RectTransform rect = canvasObj.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(1000, 1000);
        rect.position = Vector3.zero;

        nameCanvas = canvasObj.transform;
    }


    private void CreateDefaultNameLabelPrefab()
    {
        // The label is created as a live scene object and kept as nameLabelPrefab.
        GameObject labelObj = new GameObject("NameLabel");
        RectTransform rect = labelObj.AddComponent<RectTransform>();

        rect.sizeDelta = new Vector2(1.5f, 0.5f);

        TextMeshProUGUI text = labelObj.AddComponent<TextMeshProUGUI>();
        text.alignment = TextAlignmentOptions.Center;
        text.fontSize = 0.25f;
        // Auto sizing makes the text fit between sizes 0.1 and 0.15 instead of using the 0.25
        // size.
        text.enableAutoSizing = true;
        text.fontSizeMin = 0.1f;
        text.fontSizeMax = 0.15f;
        text.text = "Unnamed";
        text.raycastTarget = false;

        nameLabelPrefab = labelObj;

        // Attach localization watcher
        text.AddComponent<WatchLocalizedText>();
    }


    public string GetUniqueName()
    {
        // Returns null once the list is used up; each returned entry is removed so it is not drawn
        // again.
        if (availableNames.Count == 0) return null;

        // The integer Random.Range excludes its upper bound, so i is always a valid index.
        int i = Random.Range(0, availableNames.Count);
        string name = availableNames[i];
        availableNames.RemoveAt(i);
        return name;
    }
}
