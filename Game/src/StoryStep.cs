/*
 * Authoring asset for one story step, created from the Story/StoryStep menu. StorySequenceManager
 * plays its optional start sound and looping music, then spawns its elements sorted by their order
 * field.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StoryStep", menuName = "Story/StoryStep", order = 200)]
public class StoryStep : ScriptableObject
{
    [Tooltip("Optional SFX when the step starts")]
    public AudioClip stepStartSFX;

    [Tooltip("Delay before allowing 'Next' automatically (if <= 0, requires explicit Next button)")]
    public float autoAdvanceDelay = 0f;

    [Tooltip("Optional background music for the step (played via manager AudioSource, looped)")]
    public AudioClip backgroundMusic;
    [Tooltip("Elements shown in this step (images and texts)")]
    public List<StoryElement> elements = new List<StoryElement>();

}
