/*
 * Shows a tooltip through TooltipManager once the pointer has rested on this object for showDelay
 * seconds of real time, and hides it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class TooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [TextArea(2, 6)]
    public string body;           // texte du tooltip
    public string title;          // optionnel
    public float showDelay = 0.12f;
    public Vector2 offset = new Vector2(12f, -12f);
    public bool followMouse = true; // si true, la tooltip suit la souris

    Coroutine showCoroutine;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A null body, or one of one character or fewer, shows nothing.
        if (body == null || body.Length <= 1) return;
        if (showCoroutine != null) StopCoroutine(showCoroutine);
        showCoroutine = StartCoroutine(DoShow(eventData));
    }

    System.Collections.IEnumerator DoShow(PointerEventData eventData)
    {
        // Real time is used, so the delay still elapses while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(showDelay);
        if (TooltipManager.Instance != null)
        {
            TooltipManager.Instance.Show(body, title, eventData.position, delay: null, offset: offset, followMouse: this.followMouse);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Stopping the pending coroutine cancels a show that has not fired yet, so a quick pass
        // over the object shows nothing.
        if (showCoroutine != null) StopCoroutine(showCoroutine);
        TooltipManager.Instance?.Hide();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
