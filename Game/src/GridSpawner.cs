using UnityEngine;

public class GridSpawner : MonoBehaviour
{
   public int gridWidth = 5;  // Number of objects along the X-axis
    public int gridHeight = 5; // Number of objects along the Z-axis
    public float spacing = 2f;  // Distance between objects

    public GameObject prefab;  // The object to spawn

    /// <summary>
    /// Positions are in world space starting at the origin, not at this object. A 5 by 5 grid with
    /// spacing 2 covers 0 to 8 on X and Z. A zero or negative size spawns nothing.
    /// </summary>
    void Start()
    {
        for (int x = 0; x < gridWidth; x++)
        {
            for (int z = 0; z < gridHeight; z++)
            {
                // Calculate position in grid
                Vector3 spawnPosition = new Vector3(x * spacing, 0, z * spacing);
                
                // Spawn object
                Instantiate(prefab, spawnPosition, Quaternion.identity);
            }
        }
    }
}
