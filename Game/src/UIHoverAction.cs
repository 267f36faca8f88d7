using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Forwards pointer enter, exit and click events to plain Action fields; these are public fields,
/// so any caller can replace or clear them.
/// </summary>
public class UIHoverAction : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public Action OnHoverEnter;
    public Action OnHoverExit;
    public Action OnClick;

    // Called when pointer enters the UI element
    public void OnPointerEnter(PointerEventData eventData)
    {
        OnHoverEnter?.Invoke();
    }

    // Called when pointer exits the UI element
    public void OnPointerExit(PointerEventData eventData)
    {
        OnHoverExit?.Invoke();
    }

    // Called when clicked on the UI element
    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick?.Invoke();
    }
}
