/*
 * Draws the route from this object to CollectorBase.Instance as a line, using the A* Pathfinding
 * Project Seeker. StartDrowPath asks for a path. The callback thins its points and starts a
 * coroutine that adds one vertex every drawSpeed seconds and stretches the texture tiling as the
 * line grows. ClearPath removes vertices from the start at the same pace.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using System.Collections;

[RequireComponent(typeof(Seeker), typeof(LineRenderer))]
public class pathView : MonoBehaviour
{
    public float drawSpeed = 0.05f;
    public float LineDotDensity = 15;
    Transform endPoint;

    Seeker seeker;
    LineRenderer lineRenderer;
    Material runtimeMat;
    int drawnPointCount = 0;

    private void Awake()
    {
        seeker = GetComponent<Seeker>();
        lineRenderer = GetComponent<LineRenderer>();
        // The copied material lets the tiling changes in LongDot affect only this line.
        runtimeMat = Instantiate(lineRenderer.material); // создаём копию материала
        lineRenderer.material = runtimeMat;
        lineRenderer.alignment = LineAlignment.View;
        lineRenderer.textureMode = LineTextureMode.Tile;
    }

    public void StartDrowPath()
    {
        endPoint = CollectorBase.Instance.transform;
        // The result arrives later, in OnPathComplete.
        seeker.StartPath(transform.position, endPoint.position, OnPathComplete);
    }

    void OnPathComplete(Path p)
    {
        // A failed path leaves any existing line unchanged.
        if (p.error)
            return;

        // Облегчение пути и рисуем постепенно
        List<Vector3> simplified = SimplifyPath(p.vectorPath, 0.5f);
        // Stops an earlier drawing on this component so two coroutines don't write positions at
        // once.
        StopAllCoroutines();
        StartCoroutine(DrawPathGradually(simplified));
    }

    IEnumerator DrawPathGradually(List<Vector3> points)
    {
        lineRenderer.positionCount = 0;
        for (int i = 0; i < points.Count; i++)
        {
            lineRenderer.positionCount = i + 1;

            Vector3 point = points[i];
            // Each vertex is raised 0.15 units on y.
            point.y += 0.15f;

            lineRenderer.SetPosition(i, point);
            // Counts across every drawing and is never reset.
            drawnPointCount++;

            if (i > 5)
            {
                // Tiling updates start from the seventh vertex onward.
                LongDot();
            }

            yield return new WaitForSeconds(drawSpeed);

        }


    }

    void LongDot()
    {
        if (runtimeMat == null)
            return;
        // The texture repeats once per LineDotDensity vertices. For example, 30 vertices / 15
        // gives 2 repeats.
        float length = lineRenderer.positionCount / LineDotDensity;
        Material mat = lineRenderer.material;
        Vector4 st = runtimeMat.GetVector("_Texture_ST");
        st.x = length;
        // In Unity's _ST convention, x is the horizontal tiling scale, and the offsets are left as
        // they were.
        runtimeMat.SetVector("_Texture_ST", st);           
    }

    void longDontArrow(Vector3 Lastpoint, Vector3 DiractionPoint)
    {
        var dir = (DiractionPoint - Lastpoint).normalized;
    }

    private List<Vector3> SimplifyPath(List<Vector3> points, float minDistance = 0.3f)
    {
        var newPoints = new List<Vector3>();
        // Requires at least one point.
        newPoints.Add(points[0]);

        for (int i = 1; i < points.Count; i++)
        {
            // Distance is measured to the last kept point, not the previous raw one. With 0.5,
            // points at 0, 0.3 and 0.6 along a line keep 0 and 0.6.
            if (Vector3.Distance(points[i], newPoints[newPoints.Count - 1]) > minDistance)
                newPoints.Add(points[i]);
        }

        return newPoints;
    }

    public IEnumerator ClearPath()
    {
        List<Vector3> points = new List<Vector3>();

        for (int i = 0; i < lineRenderer.positionCount; i++)
        {
            points.Add(lineRenderer.GetPosition(i));
        }

        while (points.Count > 0)
        {
            // Drops the vertex at the start, so the line shrinks from its origin toward the
            // collector.
            points.RemoveAt(0);

            lineRenderer.positionCount = points.Count;

            if (points.Count > 0)
                lineRenderer.SetPositions(points.ToArray());

            yield return new WaitForSeconds(drawSpeed);
        }

    }

    void RemoveDots()
    {

    }
}
