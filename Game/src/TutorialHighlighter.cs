using UnityEngine;

[RequireComponent(typeof(Outline))]
public class TutorialHighlighter : MonoBehaviour
{
    [Range(0f, 10f)] public float minWidth = 0.25f;
    [Range(0f, 10f)] public float maxWidth = 5f;
    public float pulseSpeed = 1f;

    private Outline outline;

    private void Awake()
    {
        outline = GetComponent<Outline>();
    }

    private void Update()
    {
        // Animate the outline ONLY if it is currently enabled
        if (outline != null && outline.enabled)
        {
            // Math.Ping-Pong creates a value that goes 0 -> 1 -> 0 over time
            float lerpValue = Mathf.PingPong(Time.time * pulseSpeed, 1f);

            // Apply the width based on that value
            outline.OutlineWidth = Mathf.Lerp(minWidth, maxWidth, lerpValue);
        }
    }

    // Call this from the Tower Script or TutorialManager
    public void Highlight()
    {
        if (outline != null)
        {
            outline.OutlineMode = Outline.Mode.OutlineAll;
            outline.enabled = true;
        }
    }

    // Call this to stop the tutorial visual when the player actually clicks it
    public void ClearHighlight()
    {
        if (outline != null)
        {
            outline.OutlineMode = Outline.Mode.OutlineHidden;
            outline.enabled = false;
        }
    }
}
