/*
 * Asset created from the Story menu that lists story steps in order and names the scene to load
 * afterwards, by name or by build index, where -1 means the index is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StorySequence", menuName = "Story/StorySequence", order = 100)]
public class StorySequence : ScriptableObject
{
    [Tooltip("Ordered list of steps")]
    public List<StoryStep> steps = new List<StoryStep>();

    [Tooltip("Name of the next scene to load after the sequence finishes (or leave empty to not auto-load)")]
    public string nextSceneName;

    [Tooltip("Optional: load scene by build index instead of name. Use -1 to ignore.")]
    public int nextSceneBuildIndex = -1;
}
