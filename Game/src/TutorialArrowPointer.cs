using UnityEngine;

/// <summary>
/// Moves a UI arrow toward a world target. When the target is off screen, the arrow is pinned to a
/// circle around the screen centre.
/// </summary>
public class TutorialArrowPointer : MonoBehaviour
{
    public Transform target;          // The object we are pointing at
    /// <summary>
    /// The arrow is rotated to face the target.
    /// </summary>
    public RectTransform arrowUI;     // The UI Image (pivot should be at the tip)
    public RectTransform canvasRect;  // The parent Canvas

    public float edgeBuffer = 100f;   // Distance from screen edge when locked
    public float followSpeed = 5f;    // How smooth the movement is

    private Vector2 currentAnchoredPos;
    public static TutorialArrowPointer instance;

    private void Awake()
    {
            // Last one awakened wins; there is no duplicate check.
            instance = this;
    }

    void Start()
    {
        // Initialize position to center or current location
        if (arrowUI != null)
            currentAnchoredPos = arrowUI.anchoredPosition;
    }

    void Update()
    {
        // Camera.main must exist whenever a target is set.
        if (target == null || arrowUI == null || canvasRect == null) return;

        // 1. Get Screen Position of the target
        Vector3 targetScreenPos = Camera.main.WorldToScreenPoint(target.position);

        // 2. Check if the target is visible on screen (Positive Z and within X/Y bounds)
        bool isTargetVisible = IsTargetVisible(targetScreenPos);

        // 3. Vector math: Get direction from Center to Target
        Vector2 screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // If the target sits exactly at the centre this is zero, and off screen the arrow would
        // then rest at the centre.
        Vector2 directionFromCenter = ((Vector2)targetScreenPos - screenCenter).normalized;
        // Behind the camera, WorldToScreenPoint mirrors x/y about the centre, so the direction is
        // turned back round.
        if (targetScreenPos.z < 0) directionFromCenter = -directionFromCenter;

        // 4. Calculate Target Position based on visibility
        Vector2 rawTargetScreenPos;

        if (!isTargetVisible)
        {
            // lock to borders based on direction, limiting the distance from center
            float radius = Mathf.Min(Screen.width, Screen.height) / 2f - edgeBuffer;

            rawTargetScreenPos = screenCenter + (directionFromCenter * radius);
        }
        else
        {
            // If we see it, point directly at it
            rawTargetScreenPos = targetScreenPos;
        }

        // 5. Convert Screen Position to Canvas (Anchored) Position
        Vector2 localPointTarget;
        // The null camera assumes a Screen Space Overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, rawTargetScreenPos, null, out localPointTarget);

        // 6. Smoothly move the arrow there
        currentAnchoredPos = Vector2.Lerp(currentAnchoredPos, localPointTarget, Time.deltaTime * followSpeed);
        arrowUI.anchoredPosition = currentAnchoredPos;

        // 7. Rotate the Arrow
        // We rotate based on the visual screen position of the arrow vs the target
        Vector2 arrowScreenPos = RectTransformUtility.WorldToScreenPoint(null, arrowUI.position);
        Vector2 directionToFace = (rawTargetScreenPos - arrowScreenPos).normalized;

        // Calculate angle (Standard UI arrow usually points UP at 0 degrees)
        float angle = Mathf.Atan2(directionToFace.y, directionToFace.x) * Mathf.Rad2Deg;

        // Apply rotation (Assuming your arrow sprite points UP)
        Quaternion targetRotation = Quaternion.Euler(0, 0, angle - 90);
        arrowUI.localRotation = Quaternion.Lerp(arrowUI.localRotation, targetRotation, Time.deltaTime * 10f);
    }

    bool IsTargetVisible(Vector3 screenPos)
    {
        // z > 0 means the target is in front of the camera; the edges count as visible.
        return screenPos.z > 0 &&
               screenPos.x >= 0 && screenPos.x <= Screen.width &&
               screenPos.y >= 0 && screenPos.y <= Screen.height;
    }
}
