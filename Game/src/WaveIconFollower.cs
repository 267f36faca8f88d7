/*
 * Keeps a UI icon tied to a portal: above it when the portal is on screen, otherwise at the screen
 * edge in the portal's direction. Hovering the icon shows a details panel and an arrow, shifted to
 * stay inside the screen, and leaving restores their default layout. On each PhaseManager phase
 * change, and when WaveManager calls it directly, it rebuilds the enemy list for portalIndex from
 * the current wave. It also shows its first child only during Preparing, and only when that portal
 * has enemies. Until SetPortalIndex is called, index 0 is used.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WaveIconFollower : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Transform portal;
    private Camera mainCamera;
    public RectTransform iconRect; // UI icon to position
    public RectTransform canvasRect;
    public GameObject detailsPanel;
    public GameObject arrow;
    bool isHovering;
    [Header("Offset & Settings")]
    public float edgePadding = 50f; // distance from screen border
    [Header("Offsets")]
    public float worldYOffset = 2f; // Height above the portal in world space

    private int portalIndex = 0; // Index of the portal in the wave manager
    [SerializeField] private EnemyInfoEntry enemyInfoEntry;
    [SerializeField] private RectTransform enemyEntryContainor;
    [SerializeField] private Image highlighter;

    public void ShowHighlight(bool value) {  highlighter.enabled = value; }

    void Start()
    {
        mainCamera = Camera.main;
    }

    void Update()
    {
        // Camera.main is looked up once in Start; a missing camera or portal skips positioning for
        // this frame.
        if (portal == null || mainCamera == null)
            return;

        // Project the portal world position to screen space
        Vector3 screenPos = mainCamera.WorldToScreenPoint(portal.position);

        // Check if portal is in front of the camera and within screen bounds
        bool isVisibleOnScreen = screenPos.z > 0
            && screenPos.x > 0 && screenPos.x < Screen.width
            && screenPos.y > 0 && screenPos.y < Screen.height;

        if (isVisibleOnScreen)
        {
            // Position the icon ABOVE the portal
            Vector3 aboveTarget = portal.position + Vector3.up * worldYOffset;
            Vector3 screenAbove = mainCamera.WorldToScreenPoint(aboveTarget);

            iconRect.position = screenAbove;
        }
        else
        {
            // Clamp the icon to the edge of the screen

            // Find center of the screen
            Vector3 center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

            // Direction from center to portal's screen position
            Vector3 direction = screenPos - center;
            // Drops the depth component so it does not change the direction or its length.
            direction.z = 0f;
            Vector3 dirNormalized = direction.normalized;

            // Calculate how far we can go in that direction and stay inside the screen
            float maxX = (Screen.width / 2f) - edgePadding;
            float maxY = (Screen.height / 2f) - edgePadding;

            float slope = dirNormalized.y / dirNormalized.x;
            Vector3 edgePos = center;

            // The dominant axis picks which edge is hit. For example, on 1920x1080 with padding
            // 50, direction (0.96, 0.28) has slope 0.2917, so x goes to 960+910=1870 and y to
            // 540+0.2917*910≈805.
            if (Mathf.Abs(dirNormalized.x) > Mathf.Abs(dirNormalized.y))
            {
                edgePos.x += dirNormalized.x > 0 ? maxX : -maxX;
                edgePos.y += slope * (edgePos.x - center.x);
            }
            else
            {
                // When y dominates, y is pinned to the top or bottom margin and x follows from the
                // inverse slope.
                edgePos.y += dirNormalized.y > 0 ? maxY : -maxY;
                edgePos.x += (edgePos.y - center.y) / slope;
            }

            // Clamp to bounds
            iconRect.position = edgePos;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (detailsPanel != null)
        {
            detailsPanel.SetActive(true);
            arrow.SetActive(true);
            RectTransform canvasRect = detailsPanel.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
            Vector3[] canvasCorners = new Vector3[4];
            canvasRect.GetWorldCorners(canvasCorners);

            RectTransform panel = detailsPanel.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4];
            panel.GetWorldCorners(corners);


            // Compares the bottom-left corner of the panel with that of the canvas; a panel
            // sticking out on the left is moved to the right side.
            if (corners[0].x < canvasCorners[0].x) // left side outside
            {
                Debug.Log("Panel is outside the left edge of the canvas!");
                ClampToScreen(detailsPanel.GetComponent<RectTransform>(), true);
            }
            else
                ClampToScreen(detailsPanel.GetComponent<RectTransform>());
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (detailsPanel != null)
        {
            ResetPos();
            detailsPanel.SetActive(false);
            arrow.SetActive(false);
        }
    }
    public void SetPortalIndex(int targetIndex)
    {
        portalIndex = targetIndex;
    }

    /// <summary>
    /// Checks the panel's world corners against screen pixels with a 10-unit margin; corners 0, 1
    /// and 2 are bottom-left, top-left and top-right.
    /// </summary>
    void ClampToScreen(RectTransform panel, bool rightSide = false)
    {
        Vector3[] corners = new Vector3[4];
        panel.GetWorldCorners(corners);

        Vector3 offset = Vector3.zero;

        // Left
        if (corners[0].x < 0) offset.x = -corners[0].x + 10f;
        // Right
        if (corners[2].x > Screen.width) offset.x = (Screen.width - corners[2].x) - 10f;
        // Bottom
        if (corners[0].y < 0) offset.y = -corners[0].y + 10f;
        // Top
        if (corners[1].y > Screen.height) offset.y = (Screen.height - corners[1].y) - 10f;

        // The right-side case replaces any x offset with a fixed 1000 and sets the arrow to normal
        // scale, pointing the other way.
        if (rightSide)
        {
            offset.x = 1000;
            arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(22f, 0);
            arrow.transform.localScale = Vector3.one;
        }
        // Vertical overflow moves the panel down by a fixed 65 whatever its size; with no vertical
        // offset y stays put.
        float offSetY = offset.y == 0 ? 0 : -65;
        // Added to the current position, so ResetPos on exit is needed to keep shifts from piling
        // up across hovers.
        panel.anchoredPosition += new Vector2(offset.x, offSetY);
    }

    void ResetPos()
    {
        // Default layout: the panel at -30 and the arrow at -176, mirrored through x scale -1.
        detailsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-30, 0);
        arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(-176f, 0);
        arrow.transform.localScale = new Vector3(-1, 1, 1);
    }

    public void SetTheWaveInfo(PhaseManager.Phase phase)
    {
        // Maps portal index to (enemy id to count) for the wave at currentWaveIndex.
        Dictionary<int, Dictionary<int, int>> portalInfoMap = WaveManager.Instance.Waves[WaveManager.Instance.currentWaveIndex].GetPortalEnemiesCountMapByIndex();

        // Walks backwards to destroy every old entry; Destroy takes effect at the end of the
        // frame.
        for (int i = enemyEntryContainor.childCount - 1; i >= 0; i--)
            Destroy(enemyEntryContainor.GetChild(i).gameObject);

        foreach (KeyValuePair<int, Dictionary<int, int>> portalEntry in portalInfoMap)
        {
            foreach (KeyValuePair<int, int> enemyCount in portalEntry.Value)
            {
                // Only entries for this icon's own portal are created.
                if (portalIndex == portalEntry.Key)
                {
                    int id = enemyCount.Key;
                    int count = enemyCount.Value;
                    EnemyInfoEntry entry = Instantiate(enemyInfoEntry, enemyEntryContainor);
                    entry.SetInfo(id, count.ToString());
                }
            }
        }
        if (phase == PhaseManager.Phase.Preparing)
        {
            if (portalInfoMap.ContainsKey(portalIndex))
                transform.GetChild(0).gameObject.SetActive(true);
            else
                transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so the static event keeps no handler of a disabled icon.
        PhaseManager.OnPhaseChanged += SetTheWaveInfo;
    }
    private void OnDisable()
    {
        PhaseManager.OnPhaseChanged -= SetTheWaveInfo;
    }
}
