using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.UIElements;

public class CustomPathManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static CustomPathManager Instance;
    public List<Seeker> seekers;
    public List<Transform> spawners;
    public Transform baseTarget;
    public float gridSize = 1f;

    public GameObject footprintPrefab; // Your footprint prefab with the shader
    public List<Vector3> currentPath = new List<Vector3>();
    /// <summary>
    /// Keys are "0", "1", … in seeker order, and footprintPools uses the same keys. RunLoop and
    /// ShowPath turn the indices 0..Count-1 back into these strings, so they rely on the keys being
    /// contiguous from "0".
    /// </summary>
    public Dictionary<string,List<Vector3>> allPaths = new Dictionary<string, List<Vector3>>();
    public float footprintInterval = 0.3f; // Time between footprints
    public int trailLength = 5; // How many footprints visible at once
    /// <summary>
    /// Each pool is filled lazily by ShowPath and never holds more than trailLength objects.
    /// </summary>
    private Dictionary<string, List<GameObject>> footprintPools = new Dictionary<string, List<GameObject>>();

    private Coroutine footprintRoutine;
    private bool footprintsVisible = false;
    private bool animatingDone = false;

    private void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            ToggleFootprints(true);
        }
    }

    public void ToggleFootprints(bool enable)
    {
        footprintsVisible = enable;
        // The loops and footprints of an earlier toggle go before its paths are cleared.
        StopAllCoroutines();
        foreach (var pool in footprintPools.Values) foreach (GameObject f in pool) Destroy(f);
        footprintPools.Clear();
        if (enable)
        {
            // If this check fails, the old footprints are already gone and nothing is restarted,
            // so no trail shows.
            if (seekers == null || seekers.Count <= 0 || spawners == null || spawners.Count <= 0 || baseTarget == null) 
            {
                return;
            }
            animatingDone = true;
            StartCoroutine(GenerateGridAlignedPath());
        }
        else
        {
            currentPath.Clear();
            allPaths.Clear();
            animatingDone = false;

        }
    }

    /// <summary>
    /// Runs the path requests one after another. A path error logs a warning and ends the
    /// coroutine, so RunLoop is never started and allPaths keeps only the paths made so far.
    /// </summary>
    IEnumerator GenerateGridAlignedPath()
    {
        currentPath.Clear();
        allPaths.Clear();
        footprintPools.Clear();

        bool isDone = false;
        Path path = null;
        for (int i = 0; i < seekers.Count; ++i)
        {
            isDone = false;
            // Every request goes through seekers[0], starting from seeker i's position. The
            // callback writes to the shared path and isDone locals, which is why requests must not
            // overlap.
            seekers[0].StartPath(seekers[i].transform.position, baseTarget.position, p =>
            {
                path = p;
                isDone = true;
            });

            // WaitUntil checks isDone once per frame until the callback has run.
            yield return new WaitUntil(() => isDone);
            if (path.error)
            {
                Debug.LogWarning("Path error: " + path.errorLog);
                yield break;
            }

            List<Vector3> rawPath = path.vectorPath;
            List<Vector3> simplifiedPath = SimplifyGridPath(rawPath);

            // When the loop ends, currentPath holds the last seeker's path, which is the one
            // OnDrawGizmos draws.
            currentPath = simplifiedPath;
            allPaths.Add(i.ToString(),simplifiedPath);
            footprintPools.Add(i.ToString(),new List<GameObject>()); // To access this later in animation
        }
        Debug.LogError("I have paths: " + allPaths.Count);
        StartCoroutine(RunLoop());

    }

    /// <summary>
    /// Keeps the first point, every corner where the direction from the point before changes, and
    /// the last point. For example, (0,0,0),(1,0,0),(2,0,0),(2,0,1) gives (0,0,0),(2,0,0),(2,0,1).
    /// </summary>
    List<Vector3> SimplifyGridPath(List<Vector3> rawPath)
    {
        List<Vector3> simplified = new List<Vector3>();

        // An empty input gives an empty list. A single point gives just that point, because the
        // final add needs at least two points.
        if (rawPath.Count == 0) return simplified;

        Vector3 lastDirection = Vector3.zero;
        simplified.Add(SnapToGrid(rawPath[0]));

        for (int i = 1; i < rawPath.Count; ++i)
        {
            Vector3 snappedPoint = SnapToGrid(rawPath[i]);
            Vector3 corner = SnapToGrid(rawPath[i - 1]);
            Vector3 direction = (snappedPoint - corner).normalized;

            // The vectors are compared exactly. When two neighbouring raw points snap to the same
            // cell, the direction is zero, and that also counts as a change.
            if (direction != lastDirection)
            {
                // At i == 1 the corner is rawPath[0], which was already added before the loop.
                if (i > 1) simplified.Add(corner);
                lastDirection = direction;
            }
        }
        if (rawPath.Count > 1) simplified.Add(SnapToGrid(rawPath[rawPath.Count - 1]));

        return simplified;
    }

    /// <summary>
    /// Rounds each axis to the nearest multiple of gridSize, so gridSize must not be zero. For
    /// example, with gridSize 0.5 and x = 1.3: 1.3 / 0.5 = 2.6, which rounds to 3, giving 1.5.
    /// Mathf.Round sends halves to the even integer, so -1.5 becomes -2.
    /// </summary>
    Vector3 SnapToGrid(Vector3 position)
    {
        float x = Mathf.Round(position.x / gridSize) * gridSize;
        float y = Mathf.Round(position.y / gridSize) * gridSize;
        float z = Mathf.Round(position.z / gridSize) * gridSize;
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Editor-only drawing of currentPath as cyan segments, with spheres marking the first spawner
    /// and the target.
    /// </summary>
    void OnDrawGizmos()
    {
        if (currentPath == null || currentPath.Count == 0) return;

        Gizmos.color = Color.cyan;
        for (int i = 0; i < currentPath.Count - 1; i++)
        {
            Gizmos.DrawLine(currentPath[i], currentPath[i + 1]);
        }

        // Visual start and end
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(spawners[0].position, 0.2f);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(baseTarget.position, 0.2f);
    }

    /// <summary>
    /// The loop never ends by itself. Only the StopAllCoroutines call in ToggleFootprints stops it.
    /// Each round waits for every path's ShowPath before starting them all again.
    /// </summary>
    IEnumerator RunLoop()
    {
        while (true)
        {
            Debug.Log("Starting 3 coroutines");

            List<CoroutineWithResult> coroutineList = new List<CoroutineWithResult>();           
            
            for(int i = 0; i < allPaths.Count; ++i)
            {
                // The constructor starts the coroutine at once, so all paths animate in parallel.
                coroutineList.Add(new CoroutineWithResult(this, ShowPath(i)));
            }

            // Wait until all turn all IsDone == true
            yield return new WaitUntil(() => coroutineList.All(c => c.IsDone));

            Debug.Log("All coroutines finished");
        }
    }

    /// <summary>
    /// Starts one ShowPath per path without tracking when they finish, unlike RunLoop.
    /// </summary>
    void AnimateFootprints()
    {
        for (int i = 0; i < allPaths.Count; i++)
        {
            StartCoroutine(ShowPath(i));
        }
    }
    /// <summary>
    /// The head x runs for Count + trailLength steps so the trail can slide off the end. For
    /// example, with 3 corners and trailLength 5, x goes 0..7. At x = 2, slots 0, 1 and 2 show
    /// corners 2, 1 and 0. At x = 7 every index is 3 or more, so nothing shows.
    /// </summary>
    IEnumerator ShowPath(int i)
    {
        // Loop through the whole path with some trail
        for (int x = 0; x < allPaths[i.ToString()].Count + trailLength; x++)
        {
            // Deactivate all footprints at the start of each "frame"
            for (int j = 0; j < footprintPools[i.ToString()].Count; j++)
            {
                // Hiding every slot first means a slot whose index is out of range this step stays
                // hidden.
                footprintPools[i.ToString()][j].SetActive(false);
            }

            // Show the "trail" of footprints (visually you can have "fading" steps)
            for (int j = 0; j < trailLength; j++)
            {
                // Slot j always shows the corner j steps behind the head, so slot 0 is the newest
                // footprint.
                int index = x - j;

                if (index >= 0 && index < allPaths[i.ToString()].Count)
                {
                    // If we don't have enough footprints in the pool, create a new one
                    if (j >= footprintPools[i.ToString()].Count)
                    {
                        var footprint = Instantiate(footprintPrefab);
                        footprint.name = "footprint for path " + i + " and trail num: " + j;
                        footprintPools[i.ToString()].Add(footprint);
                    }

                    // Make sure we're not exceeding path size
                    if (index < allPaths[i.ToString()].Count)
                    {
                        GameObject currentFootprint = footprintPools[i.ToString()][j];

                        // Position footprint at current step
                        currentFootprint.transform.position = allPaths[i.ToString()][index] + Vector3.up * 0.05f;
                        currentFootprint.SetActive(true);

                        // Rotate footprint to face direction of next segment if possible
                        if (index + 1 < allPaths[i.ToString()].Count)
                        {
                            // The footprint is turned to face away from the next corner, then
                            // tipped 90° about X. The last corner has no next point and keeps
                            // whatever rotation its slot already had.
                            Vector3 direction = allPaths[i.ToString()][index + 1] - allPaths[i.ToString()][index];
                            direction.Normalize();
                            if (direction != Vector3.zero)
                            {
                                Quaternion rotation = Quaternion.LookRotation(-direction, Vector3.up);
                                currentFootprint.transform.rotation = rotation * Quaternion.Euler(90f, 0, 0);
                            }
                            else
                            {
                                Quaternion rotation = Quaternion.LookRotation(-direction, Vector3.up);
                                currentFootprint.transform.rotation = rotation * Quaternion.Euler(90, 0, 0);
                            }
                        }
                    }
                }
            }

            // Wait before moving to the next "trail" position
            yield return new WaitForSeconds(footprintInterval);
        }

        // Deactivate all footprints at the end
        foreach (GameObject f in footprintPools[i.ToString()])
        {
            // Hiding everything at the end lets the next RunLoop round start from a clean state.
            f.SetActive(false);
        }
    }

    /// <summary>
    /// Wraps a coroutine so callers can poll IsDone, which Unity's Coroutine handle does not
    /// expose.
    /// </summary>
    public class CoroutineWithResult
    {
        public bool IsDone { get; private set; }
        public Coroutine Coroutine { get; private set; }

        public CoroutineWithResult(MonoBehaviour owner, IEnumerator target)
        {
            Coroutine = owner.StartCoroutine(Run(target));
        }

        private IEnumerator Run(IEnumerator target)
        {
            // Yielding the IEnumerator runs it as a nested coroutine. IsDone is set only if it
            // runs to the end, not if it is stopped.
            yield return target;
            IsDone = true;
        }
    }

}
