using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Knows the order the match scenes are played in. Indices are build indices (0 main menu,
/// 1 tutorial, 2 "Level_Test_01", 3 power tree), the same numbers the tower unlock lists use.
/// </summary>
public class MultiLevelManager : MonoBehaviour
{
    public static MultiLevelManager Instance;

    /// <summary>
    /// Build indices of the playable levels in play order; scenes between them (menus, the power
    /// tree, story scenes) are skipped.
    /// </summary>
    [SerializeField] private List<int> levelBuildIndices = new List<int> { 1, 2 };

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The build index of the scene being played.
    /// </summary>
    public int ThisLevelIndex()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    /// <summary>
    /// The build index of the level after this one, or 0 (the main menu) when this is the last
    /// level or not a listed level.
    /// </summary>
    public int NextLevelIndex()
    {
        int position = levelBuildIndices.IndexOf(ThisLevelIndex());
        if (position < 0 || position + 1 >= levelBuildIndices.Count)
            return 0;
        return levelBuildIndices[position + 1];
    }
}
