// Stand-in for the A* Pathfinding Project's graphs and nodes (Pathfinding, package not available here): grid graphs with walkable flags, nearest-node search.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public enum PathLog { None, Normal, Heavy, InGame, OnlyErrors }

    public class AstarData
    {
        public NavGraph[] graphs = new NavGraph[0];

        public NavGraph AddGraph(Type type)
        {
            var g = (NavGraph)Activator.CreateInstance(type);
            var list = new List<NavGraph>(graphs) { g };
            graphs = list.ToArray();
            return g;
        }

        public NavGraph FindGraph(Func<NavGraph, bool> predicate)
        {
            foreach (var g in graphs) if (g != null && predicate(g)) return g;
            return null;
        }
    }

    public abstract class NavGraph
    {
        public string name;
        internal virtual void Scan() { }
        internal virtual GraphNode Nearest(Vector3 position, bool? walkable) { return null; }
    }

    public class GridGraph : NavGraph
    {
        public Vector3 center;
        public int width, depth;
        public float nodeSize = 1f;
        public GraphCollision collision = new GraphCollision();
        GridNode[] nodes;

        public void SetDimensions(int width, int depth, float nodeSize)
        {
            this.width = width; this.depth = depth; this.nodeSize = nodeSize;
            nodes = null;
        }

        /// <summary>
        /// Rebuilding here never reads the collision settings, so every node comes out walkable.
        /// The package's grid scan tests each node against colliders using those settings and marks
        /// the blocked ones unwalkable.
        /// </summary>
        internal override void Scan() { nodes = null; Nodes(); }

        GridNode[] Nodes()
        {
            if (nodes != null) return nodes;
            nodes = new GridNode[Math.Max(0, width * depth)];
            for (int z = 0; z < depth; z++)
                for (int x = 0; x < width; x++)
                {
                    var p = new Vector3(center.x + (x + 0.5f - width / 2f) * nodeSize, center.y, center.z + (z + 0.5f - depth / 2f) * nodeSize);
                    nodes[z * width + x] = new GridNode { Walkable = true, position = (Int3)p, graph = this };
                }
            return nodes;
        }

        internal override GraphNode Nearest(Vector3 p, bool? walkable)
        {
            var ns = Nodes();
            if (ns.Length == 0) return null;
            int cx = Clamp((int)Math.Floor((p.x - center.x) / nodeSize + width / 2f), width);
            int cz = Clamp((int)Math.Floor((p.z - center.z) / nodeSize + depth / 2f), depth);
            // square rings around the nearest cell; the first ring holding a match gives the closest of that ring
            for (int r = 0; r < Math.Max(width, depth); r++)
            {
                GraphNode best = null; float bestD = float.PositiveInfinity;
                for (int z = cz - r; z <= cz + r; z++)
                    for (int x = cx - r; x <= cx + r; x++)
                    {
                        if (Math.Max(Math.Abs(x - cx), Math.Abs(z - cz)) != r || x < 0 || z < 0 || x >= width || z >= depth) continue;
                        var n = ns[z * width + x];
                        if (walkable.HasValue && n.Walkable != walkable.Value) continue;
                        float d = (n.Position - p).sqrMagnitude;
                        if (d < bestD) { bestD = d; best = n; }
                    }
                if (best != null) return best;
            }
            return null;
        }

        static int Clamp(int v, int n) { return v < 0 ? 0 : (v >= n ? n - 1 : v); }
    }

    public class GraphCollision
    {
        public bool use2D;
        public Pathfinding.Graphs.Grid.ColliderType type = Pathfinding.Graphs.Grid.ColliderType.Capsule;
        public float diameter = 1f, height = 2f;
        public LayerMask mask;
        public bool heightCheck = true;
    }

    public abstract class GraphNode
    {
        public bool Walkable;
        public Int3 position;
        public NavGraph graph;
        internal Vector3 Position => (Vector3)position;
    }

    public class GridNode : GraphNode { }

    /// <summary>Integer position in millimetres, as the package stores node positions.</summary>
    public struct Int3
    {
        public const int Precision = 1000;
        public int x, y, z;
        public Int3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        public static explicit operator Int3(Vector3 v)
        {
            return new Int3((int)Math.Round(v.x * Precision), (int)Math.Round(v.y * Precision), (int)Math.Round(v.z * Precision));
        }
        public static explicit operator Vector3(Int3 i) { return new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 position;
    }

    public class NNConstraint
    {
        public bool constrainWalkability = true;
        public bool walkable = true;
        public static NNConstraint Default => new NNConstraint();
        public static NNConstraint None => new NNConstraint { constrainWalkability = false };
    }

    public struct GraphMask
    {
        public uint value;
        public static GraphMask everything => new GraphMask { value = uint.MaxValue };
        public static GraphMask FromGraph(NavGraph graph)
        {
            var graphs = AstarPath.active != null ? AstarPath.active.data.graphs : new NavGraph[0];
            int i = Array.IndexOf(graphs, graph);
            return new GraphMask { value = i < 0 ? 0u : 1u << i };
        }
    }
}

namespace Pathfinding.Graphs.Grid
{
    public enum ColliderType { Sphere, Capsule, Ray }
}

namespace Pathfinding.RVO.Sampling
{
    // The game only names this namespace in a using; nothing from it is called.
    internal static class NamespaceAnchor { }
}
