/*
 * Keeps a static registry of grid managers, which add themselves through RegisterGrid, and answers
 * lookups over it: the main grid, the grid nearest a point, and the count. Awake sets Instance and
 * empties the registry, so grids registered before it runs are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridSystem : MonoBehaviour
{
    private static List<GridManager> allGrids = new List<GridManager>();
    public static GridSystem Instance;

    public GridManager MainGrid
    {
        get
        {
            // The first grid to register is the main one; null when none has.
            if (allGrids.Count > 0)
                return allGrids[0];
            else
                return null;
        }
    }

    public static void RegisterGrid(GridManager grid)
    {
        if (!allGrids.Contains(grid))
            allGrids.Add(grid);
    }

    public static void UnregisterGrid(GridManager grid)
    {
        allGrids.Remove(grid);
    }

    void Awake()
    {
        Instance = this;

        Debug.Log("Clear all grids in the grid system");
        allGrids = new List<GridManager> { };
    }

    public GridManager GetNearestGrid(Vector3 position)
    {
        if (allGrids.Count == 0)
        {
            return null;
        }

        // Distance goes to each grid's transform position, not the middle of its tiles; the strict
        // comparison keeps the earlier grid on ties.
        GridManager nearestGrid = allGrids[0];
        float smallestDistance = Vector3.Distance(position, nearestGrid.transform.position);

        foreach (var grid in allGrids)
        {
            float distance = Vector3.Distance(position, grid.transform.position);
            if (distance < smallestDistance)
            {
                smallestDistance = distance;
                nearestGrid = grid;
            }
        }

        return nearestGrid;
    }

    public int gridNumber()
    {
        return allGrids.Count;
    }
}
