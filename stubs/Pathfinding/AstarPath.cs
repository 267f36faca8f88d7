// Stand-in for the A* Pathfinding Project's AstarPath component (global namespace; package not available here): holds the graphs, nearest-node lookups.
using System;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    public PathLog logPathResults = PathLog.Normal;
    public AstarData data = new AstarData();

    void Awake() { active = this; }
    void OnDestroy() { if (active == this) active = null; }

    /// <summary>Rebuilds every graph's nodes (all walkable: the stand-in does no collision scan).</summary>
    public void Scan()
    {
        foreach (var g in data.graphs) g.Scan();
    }

    /// <summary>The stand-in keeps the node flags as they are; nothing to recompute.</summary>
    public void UpdateGraphs(Bounds bounds) { }

    public NNInfo GetNearest(Vector3 position) { return GetNearest(position, NNConstraint.None); }

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        var best = new NNInfo { position = position };
        float bestDist = float.PositiveInfinity;
        foreach (var g in data.graphs)
        {
            var node = g.Nearest(position, constraint != null && constraint.constrainWalkability ? constraint.walkable : (bool?)null);
            if (node == null) continue;
            float d = (node.Position - position).sqrMagnitude;
            if (d < bestDist) { bestDist = d; best.node = node; best.position = node.Position; }
        }
        return best;
    }
}
