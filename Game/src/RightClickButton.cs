/*
 * Raises onRightClick only for UI pointer clicks made with the right mouse button; other buttons
 * do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RightClickButton : MonoBehaviour, IPointerClickHandler
{
    public System.Action onRightClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            Debug.Log("Right-click detected!");
            if (onRightClick != null)
                onRightClick.Invoke();
        }
    }

}
