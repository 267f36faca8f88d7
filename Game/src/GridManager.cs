using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one tile per cell keyed by world position, plus sets of blocked ("occupied") and path
/// ("taken") cells; all lookups use exact Vector3 equality, so callers must pass snapped positions.
/// </summary>
public class GridManager : MonoBehaviour
{
    [Header("Grid Settings")]
    public int width = 10; // Number of tiles along the X axis
    public int height = 10; // Number of tiles along the Z axis
    public float cellSize = 1f; // Size of each grid cell

    public Color gridColor = Color.white;
    public GameObject gridTilePrefab;
    public GameObject gambleTowerArea;
    public GameObject footprintPrefab;

    public Dictionary<Vector3, GameObject> gridTiles = new Dictionary<Vector3, GameObject>();
    private HashSet<Vector3> occupiedPositions = new HashSet<Vector3>();
    private HashSet<Vector3> takenPositions = new HashSet<Vector3>();
    private Vector3 lastTilePosition = Vector3.zero;
    private List<Vector3> previouslyHighlightedTiles = new List<Vector3>();


    [Header("Footprint Settings")]

    public float footprintInterval = 0.3f; // Thời gian giữa các footprints
    public int trailLength = 5;
    private Coroutine footprintRoutine;
    private bool footprintsVisible;

    private List<Vector3> currentPath = new List<Vector3>();
    private List<GameObject> footprintPool = new List<GameObject>();

    private void Awake()
    {
    }

    private void Start()
    {
        // Registers before generating, so GridSystem.Awake must run first; an Awake that runs
        // later clears this registration.
        GridSystem.RegisterGrid(this); // Đăng ký grid này vào hệ thống
        GenerateGrid();
    }

    /// <summary>
    /// Tính toán đường thẳng từ A đến B.
    /// </summary>
    public List<Vector3> GetStraightLinePath(Vector3 start, Vector3 end)
    {
        List<Vector3> path = new List<Vector3>();

        // Tính toán hướng di chuyển và số bước
        Vector3 direction = (end - start).normalized;
        // Steps are counted in whole world units, so for example start (0,0,0) and end (2.5,0,0)
        // give 3 steps and 4 points; rounding can repeat the same point.
        int steps = Mathf.CeilToInt(Vector3.Distance(start, end));

        // Duyệt qua từng bước
        for (int i = 0; i <= steps; i++)
        {
            Vector3 point = start + direction * i;
            // Rounds to whole units rather than to cellSize, and y stays at start.y.
            point = new Vector3(Mathf.Round(point.x), start.y, Mathf.Round(point.z)); // Làm tròn tọa độ
            path.Add(point);
        }

        return path;
    }

    /// <summary>
    /// Generate the grid dynamically.
    /// </summary>
    public void GenerateGrid()
    {
        // The loop bounds come from the transform truncated to int, but the positions are
        // multiplied by cellSize, so the keys match the object's placement only when cellSize is
        // 1.
        for (int x = (int)transform.position.x; x < (int)transform.position.x + width; x++)
        {
            for (int z = (int)transform.position.z; z < (int)transform.position.z + height; z++)
            {
                Vector3 position = new Vector3(x * cellSize, transform.position.y, z * cellSize);
                GameObject tile = Instantiate(gridTilePrefab, position, Quaternion.identity);
                tile.transform.SetParent(transform);
                tile.transform.localEulerAngles = new Vector3(90, 0, 0);
                tile.transform.localScale = new Vector3(cellSize, 1, cellSize);
                tile.name = "Tile: " + position.x + ", " + position.z;

                gridTiles[position] = tile;
                // Tiles from the row eight units past the local Z origin onward go to layer 0; the
                // test uses localPosition while the loop uses world position.
                if (position.z >= (int)transform.localPosition.z + 8)
                {
                    tile.gameObject.layer = 0;
                }
                // A cell is tested against existing colliders once, at generation time; obstacles
                // added later must be marked by calling MarkPositionOccupied.
                foreach (var collider in Physics.OverlapBox(position, Vector3.one * (cellSize / 2)))
                {
                    // Kiểm tra loại Collider
                    if (collider.CompareTag("Obstacle"))
                    {
                        // Nếu có tag "Obstacle"
                        MarkPositionOccupied(position, true);
                        // The first matching tag wins, so a cell overlapping both an Obstacle and
                        // a PathTaken collider gets only one of the two marks, depending on
                        // overlap order.
                        break;
                    }
                    else if (collider.CompareTag("PathTaken"))
                    {
                        // Nếu có tag "PathTaken"
                        MarkPositionTaken(position, true);
                        break;

                    }
                }

            }
        }
        ToggleFootprints(true);
    }

    /// <summary>
    /// Highlights a tile at a specific position.
    /// </summary>
    public void HighlightTile(Vector3 position, bool isValid)
    {
        // Positions outside the grid are ignored silently, so a highlight square may be cut off at
        // the edges.
        if (gridTiles.TryGetValue(position, out GameObject tile))
        {
            var tileRenderer = tile.GetComponent<Renderer>();
            tileRenderer.enabled = true;
            tileRenderer.material.color = isValid ? Color.green : Color.red;
        }
    }

    /// <summary>
    /// Lights a (2*radius+1)-square centred on position, for example 9 tiles for radius 1; the
    /// earlier square is cleared first so only one square is lit at a time.
    /// </summary>
    public void HighlightTiles(Vector3 position, int radius, bool isValid)
    {

        RestorePreviousTiles();
        List<Vector3> highlightedTiles = new List<Vector3>();

        for (int x = -radius; x <= radius; x++)
        {
            for (int z = -radius; z <= radius; z++)
            {
                Vector3 tilePosition = new Vector3(
                    position.x + (x * cellSize),
                    position.y,
                    position.z + (z * cellSize)
                );

                HighlightTile(tilePosition, isValid);
                // Out-of-grid positions are recorded as well; restoring them later does nothing.
                highlightedTiles.Add(tilePosition);
            }
        }

        previouslyHighlightedTiles = highlightedTiles;
    }

    /// <summary>
    /// Restores the color of a tile to its default state.
    /// </summary>
    private void RestoreTileColor(Vector3 position)
    {
        if (gridTiles.TryGetValue(position, out GameObject tile))
        {
            var tileRenderer = tile.GetComponent<Renderer>();
            // Tiles stay hidden unless highlighted; the colour is reset to grey before hiding.
            tileRenderer.material.color = Color.grey; // Default tile color
            tileRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Checks if a tile position is occupied.
    /// </summary>
    public bool IsPositionOccupied(Vector3 position)
    {
        return occupiedPositions.Contains(position);
    }

    public bool IsPositionTaken(Vector3 position)
    {
        return takenPositions.Contains(position);
    }

    /// <summary>
    /// Marks a position as occupied.
    /// </summary>
    public void MarkPositionOccupied(Vector3 position, bool highlight = true)
    {
        // The highlight flag does nothing here; duplicates are ignored by the set.
        occupiedPositions.Add(position);
    }

    public void MarkPositionTaken(Vector3 position, bool highlight = true)
    {
        takenPositions.Add(position);
    }

    public void MarkPositionUnOccupied(Vector3 position)
    {
        if (occupiedPositions.Contains(position))
        {

            occupiedPositions.Remove(position);
        }
    }

    /// <summary>
    /// With cellSize 2, x = 3.1 gives Round(1.55)*2 = 4. Y is taken from the grid's transform so
    /// the result can be used as a gridTiles key.
    /// </summary>
    public Vector3 GetNearestPointOnGrid(Vector3 position)
    {
        float snappedX = Mathf.Round(position.x / cellSize) * cellSize;
        float snappedZ = Mathf.Round(position.z / cellSize) * cellSize;
        return new Vector3(snappedX, transform.position.y, snappedZ);
    }

    /// <summary>
    /// Returns true once per change of position, which lets callers redraw only when the cursor
    /// moves to a new cell.
    /// </summary>
    public bool IsNewTile(Vector3 position)
    {
        if (position != lastTilePosition)
        {
            lastTilePosition = position;
            return true;
        }
        return false;
    }

    public void SetTileUnwalkable(Vector3 position, float radius = 0.5f)
    {
        // The node is changed directly and the bounds are also rescanned; a rescan may recompute
        // walkability from the scene and overwrite the flag.
        var nearest = AstarPath.active.GetNearest(position);
        if (nearest.node != null)
        {
            nearest.node.Walkable = false;
        }

        Bounds bounds = new Bounds(position, Vector3.one * radius);

        // Update A* graph
        AstarPath.active.UpdateGraphs(bounds);
    }

    public void SetTileWalkable(Vector3 position)
    {
        var nearest = AstarPath.active.GetNearest(position);
        if (nearest.node != null)
        {
            nearest.node.Walkable = true;
            Bounds bounds = new Bounds(position, Vector3.one * 0.5f);

            // Update A* graph
            AstarPath.active.UpdateGraphs(bounds);
        }
    }

    /// <summary>
    /// Restores the color of all previously highlighted tiles.
    /// </summary>
    public void RestorePreviousTiles()
    {
        foreach (Vector3 position in previouslyHighlightedTiles)
        {
            {
                // Restore the original color
                RestoreTileColor(position);
            }
        }

        // Clear the list after restoring
        previouslyHighlightedTiles.Clear();
    }

    /// <summary>
    /// Checks if a tile exists at the given position.
    /// </summary>
    public bool IsTileExist(Vector3 position)
    {
        if (gridTiles.TryGetValue(position, out GameObject tile))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Draws gizmos for the grid in the Unity editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (width <= 0 || height <= 0 || cellSize <= 0f)
        {
            return;
        }

        // Set Gizmo color
        Gizmos.color = gridColor;

        // Draw vertical and horizontal grid lines
        for (int x = (int)transform.position.x; x < (int)transform.position.x + width; x++)
        {
            for (int z = (int)transform.position.z; z < (int)transform.position.z + height; z++)
            {
                Vector3 position = new Vector3(x * cellSize, transform.position.y, z * cellSize);
                Gizmos.DrawWireCube(position, new Vector3(cellSize, 0.1f, cellSize));
            }
        }
    }

    /// <summary>
    /// A breadth-first search over 4-connected cells, so the path it returns uses the fewest steps;
    /// only occupied cells block, and taken cells count as walkable.
    /// </summary>
    public List<Vector3> FindPath(Vector3 start, Vector3 end)
    {
        start = GetNearestPointOnGrid(start);
        end = GetNearestPointOnGrid(end);
        Queue<Vector3> openSet = new Queue<Vector3>();
        Dictionary<Vector3, Vector3> cameFrom = new Dictionary<Vector3, Vector3>();

        openSet.Enqueue(start);
        // start maps to itself, which marks it as visited and ends the backtrack below.
        cameFrom[start] = start;
        Vector3[] directions = {
            new Vector3(cellSize, 0, 0),
            new Vector3(-cellSize, 0, 0),
            new Vector3(0, 0, cellSize),
            new Vector3(0, 0, -cellSize),
        };

        while (openSet.Count > 0)
        {
            Vector3 current = openSet.Dequeue();
            if (current == end) break;

            foreach (Vector3 direction in directions)
            {
                Vector3 neighbor = current + direction;
                if (!IsTileExist(neighbor) || IsPositionOccupied(neighbor) || cameFrom.ContainsKey(neighbor)) continue;

                openSet.Enqueue(neighbor);
                cameFrom[neighbor] = current;
            }
        }

        List<Vector3> path = new List<Vector3>();
        // An empty list means there is no route; if start equals end, the list is [start].
        if (!cameFrom.ContainsKey(end)) return path;

        Vector3 pathTile = end;
        while (pathTile != start)
        {
            path.Add(pathTile);
            pathTile = cameFrom[pathTile];
        }
        path.Add(start);
        path.Reverse();

        return path;
    }

    /// <summary>
    /// Find tile that fit to tower position (free tile, not be ocuppied)
    /// </summary>
    public Vector3? FindNearestAvailableTile(Vector3 worldPosition, int maxSearchRadius = 10)
    {
        // Chuyển đổi vị trí thế giới sang lưới
        Vector3 gridPosition = GetNearestPointOnGrid(worldPosition);

        // Tìm kiếm theo các rings từ nhỏ đến lớn
        for (int ring = 0; ring <= maxSearchRadius; ring++)
        {
            // Duyệt qua các ô trong vòng tròn
            for (int x = -ring; x <= ring; x++)
            {
                for (int z = -ring; z <= ring; z++)
                {
                    // Tính toán vị trí ô
                    Vector3 candidatePosition = new Vector3(
                        gridPosition.x + x * cellSize,
                        gridPosition.y,
                        gridPosition.z + z * cellSize
                    );

                    // Kiểm tra điều kiện ô trống
                    if (IsTileExist(candidatePosition) && !IsPositionOccupied(candidatePosition))
                    {
                        return candidatePosition;
                    }
                }
            }
        }

        return null; // Không tìm thấy ô trống
    }

    /// <summary>
    /// Kiểm tra xem sau khi thêm một Plane, liệu còn đường hợp lệ từ A đến B hay không.
    /// </summary>
    /// <param name="tilePosition">Vị trí của Plane mới.</param>
    /// <returns>True nếu không còn đường đi hợp lệ, False nếu còn đường đi.</returns>
    public bool WillTileBlockPath(Vector3 tilePosition)
    {
        // Lấy vị trí điểm xuất phát (A) và điểm kết thúc (B)
        GameObject spawner = GameObject.FindGameObjectWithTag("Spawner");
        GameObject baseObject = GameObject.FindGameObjectWithTag("Base");

        if (spawner == null || baseObject == null)
        {
            return false; // Không xác định được điểm đầu và cuối
        }

        var start = FindNearestAvailableTile(spawner.transform.position);
        var end = FindNearestAvailableTile(baseObject.transform.position);
        if (start == null || end == null) return false;

        // Tạm thời thêm Plane (chặn đường đi)
        bool wasOccupied = IsPositionOccupied(tilePosition);

        // A cell that was already blocked is left blocked, so the restore step never clears a mark
        // this call did not add.
        if (!wasOccupied) MarkPositionOccupied(tilePosition, false);

        // Kiểm tra đường đi từ A đến B
        List<Vector3> path = FindPath(start.Value, end.Value);

        // Khôi phục trạng thái ô
        if (!wasOccupied) MarkPositionUnOccupied(tilePosition);


        // Nếu không tìm thấy đường đi, trả về True (không còn đường đi hợp lệ)
        return path.Count == 0;
    }

    public void ToggleFootprints(bool enable)
    {
    }
}
