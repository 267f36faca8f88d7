/*
 * Builds two A* grid graphs at startup from the inspector sizes and centers: a fine combat grid
 * and a coarser mining grid. It first creates an AstarPath component if the scene has none. After
 * both graphs are added, BlockManager initializes the grids, or the graphs are scanned directly
 * when a tutorial is present. Gizmos draw both areas in the editor.
 */
using UnityEngine;
using Pathfinding;
using System.Linq;

public class RuntimeGridEditor : MonoBehaviour
{
    [Header("Combat Grid Settings")]
    public Vector2 combatSize = new Vector2(50f, 50f);
    public Vector3 combatCenter;
    /// <summary>
    /// Node size in world units; at 0.25, the default 50 by 50 area gives 200 by 200 nodes.
    /// </summary>
    private float combatNodeSize = 0.25f;

    [Header("Mining Grid Settings")]
    public Vector2 miningSize = new Vector2(50f, 50f);
    public Vector3 miningCenter;
    /// <summary>
    /// At 0.5, the default 50 by 50 mining area gives 100 by 100 nodes.
    /// </summary>
    private float miningNodeSize = 0.5f;

    private void Start()
    {
        // Ensure AstarPath exists
        if (AstarPath.active == null)
        {
            var astarPath = gameObject.AddComponent<AstarPath>();
            // Turns off logging of path results for the created component.
            astarPath.logPathResults = PathLog.None;
        }

        // Both graphs are appended after any graphs already present, combat before mining.
        EditCombatGrid();
        EditMiningGrid();

        if (TutorialManager.Instance == null)
        {
            BlockManager.Instance.InitAllGrids();
        }
        else
        {
            AstarPath.active.Scan();
        }
    }

    private void EditCombatGrid()
    {
        GridGraph gridGraph = AstarPath.active.data.AddGraph(typeof(GridGraph)) as GridGraph;
        if (gridGraph == null) return;

        gridGraph.name = "Combat";
        gridGraph.center = combatCenter;
        // Max(1, ...) keeps at least one node per side; a size of 0.1 would otherwise round to 0
        // nodes.
        gridGraph.SetDimensions(
            Mathf.Max(1, Mathf.RoundToInt(combatSize.x / combatNodeSize)),
            Mathf.Max(1, Mathf.RoundToInt(combatSize.y / combatNodeSize)),
            combatNodeSize
        );

        gridGraph.collision.use2D = false;
        gridGraph.collision.type = Pathfinding.Graphs.Grid.ColliderType.Capsule;
        // A 3-unit capsule keeps combat nodes well clear of the masked layers, while mining uses
        // 0.1 and leaves nearly all the space beside obstacles walkable.
        gridGraph.collision.diameter= 3f;
        gridGraph.collision.height = 2f;
        gridGraph.collision.mask = LayerMask.GetMask("Block","Building", "Avoid Main Char");
        // With heightCheck off, nodes are not raycast onto the ground and lie on the graph plane.
        gridGraph.collision.heightCheck = false;
    }

    private void EditMiningGrid()
    {
        GridGraph gridGraph = AstarPath.active.data.AddGraph(typeof(GridGraph)) as GridGraph;
        if (gridGraph == null) return;

        gridGraph.name = "Mining";
        gridGraph.center = miningCenter;
        gridGraph.SetDimensions(
            Mathf.Max(1, Mathf.RoundToInt(miningSize.x / miningNodeSize)),
            Mathf.Max(1, Mathf.RoundToInt(miningSize.y / miningNodeSize)),
            miningNodeSize
        );

        gridGraph.collision.use2D = false;
        gridGraph.collision.type = Pathfinding.Graphs.Grid.ColliderType.Capsule;
        gridGraph.collision.diameter = 0.1f;
        gridGraph.collision.height = 2f;
        gridGraph.collision.mask = LayerMask.GetMask("Block", "Building", "Avoid Main Char");
        gridGraph.collision.heightCheck = false;
    }

    void OnDrawGizmos()
    {
        // Combat Gizmos (Red)
        Gizmos.color = Color.red;
        // Draws a flat box 0.1 tall that matches the configured area.
        Gizmos.DrawWireCube(combatCenter, new Vector3(combatSize.x, 0.1f, combatSize.y));

        // Mining Gizmos (Green)
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(miningCenter, new Vector3(miningSize.x, 0.1f, miningSize.y));
    }
}
