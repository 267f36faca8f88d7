/*
 * Each LateUpdate places uiElement in canvas space, either over worldObject's screen projection or
 * at the mouse, then adds offset. It does nothing without uiElement, or when it is not following
 * the mouse and worldObject is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldToUI : MonoBehaviour
{
    [SerializeField]
    private bool followMouse = false;
    public RectTransform uiElement;
    public Transform worldObject;
    public Canvas canvas;
    public TurretBase targetTower;
    public Button clickButton;
    public Vector2 offset;

    /// <summary>
    /// LateUpdate runs after Update, so the tracked object has already moved for this frame before
    /// the label follows it.
    /// </summary>
    private void LateUpdate()
    {
        if (uiElement == null)
        {
            return;
        }

        if (!followMouse && worldObject != null)
        {
            // World mode always passes canvas.worldCamera and writes localPosition, while mouse
            // mode passes null for overlay canvases and writes anchoredPosition.
            Vector3 screenPosition = Camera.main.WorldToScreenPoint(worldObject.position);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvas.transform as RectTransform,
                screenPosition,

                canvas.worldCamera,
                out localPoint
            );
            localPoint += offset;
            // Match the canvas's local space
            uiElement.localPosition = localPoint;
        }
        else
        {
            if (followMouse)
            {
                Vector2 localPosition;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvas.transform as RectTransform,
                Input.mousePosition,
                canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera,
                out localPosition);

                // Apply the position to the UI element
                uiElement.anchoredPosition = localPosition + offset;
            }
        }

    }
}
