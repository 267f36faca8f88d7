/*
 * Holds the serialized settings for one image or text element shown during a story step: its
 * content, its normalized anchor placement, its fade-in, stay and fade-out times, its size, its
 * sounds and its order among elements that play together.
 */
using UnityEngine;
using System;

// جزء الخطوة القابلة للطيّ لتعديل الـ elements
[Serializable]
public class StoryElement
{
    [Tooltip("Image or Text element type")]
    public StoryElementType elementType;

    public Sprite sprite = null;
    [TextArea(2, 6)]
    public string text;

    // use anchors to be resolution independent
    [Tooltip("UI anchored position in canvas (0..1) using normalized anchors: (0,0) bottom-left, (1,1) top-right")]
    public Vector2 anchorPosition = new Vector2(0.5f, 0.5f);
    [Tooltip("Local offset from pivot for slight adjustments")]
    public Vector2 anchoredOffset = Vector2.zero;

    public float fadeIn = 0.3f;
    public float stay = 1.8f;
    public float fadeOut = 0.3f;

    [Header("Timing")]
    public bool autoDisappear;
    /// <summary>
    /// Wait applied before the fade-in begins.
    /// </summary>
    public float delayBeforeStart = 0f;

    public int fontSize = 36;
    public Vector2 imageSize = Vector2.zero; // zero = native size or auto-fit

    [Header("Audio")]
    public AudioClip appearSFX = null;
    public AudioClip textSFX = null;

    [Tooltip("Order priority for simultaneous playing (lower plays earlier)")]
    public int order = 0;
}
