// Stand-in for the A* Pathfinding Project's Seeker and Path (Pathfinding, package not available here): a path is the straight line from start to end.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public string errorLog = "";
        public List<Vector3> vectorPath = new List<Vector3>();

        internal static Path Straight(Vector3 start, Vector3 end)
        {
            var p = new Path();
            if (!Finite(start) || !Finite(end)) { p.error = true; p.errorLog = "Start or end point is not a finite position"; return p; }
            p.vectorPath.Add(start);
            p.vectorPath.Add(end);
            return p;
        }

        internal static bool Finite(Vector3 v)
        {
            return !(float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z) || float.IsInfinity(v.x) || float.IsInfinity(v.y) || float.IsInfinity(v.z));
        }
    }

    public class Seeker : MonoBehaviour
    {
        public GraphMask graphMask = GraphMask.everything;

        /// <summary>Computes the straight path and calls back before returning.</summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            var p = Path.Straight(start, end);
            callback?.Invoke(p);
            return p;
        }
    }
}
