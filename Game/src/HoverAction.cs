/*
 * Forwards Unity's mouse enter and exit callbacks to optional delegates, and skips them when they
 * are unassigned.
 */
using System;
using UnityEngine;

public class HoverAction : MonoBehaviour
{
    public Action OnHoverEnter;
    public Action OnHoverExit;

    private void OnMouseEnter()
    {
        OnHoverEnter?.Invoke();
    }

    private void OnMouseExit()
    {
        OnHoverExit?.Invoke();
    }
}
