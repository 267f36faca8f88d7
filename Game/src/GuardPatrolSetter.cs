/*
 * Lets the player left-click a guard and shows four preview markers around it. Each Update handles
 * selection first, then either repositions the markers around the selected guard or destroys them
 * once no guard is selected. Markers are instantiated only when the list is empty and are reused
 * until cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuardPatrolSetter : MonoBehaviour
{
    [SerializeField] private GameObject patrolPointPreviewPrefab;
    private GuardUnit selectedGuard;
    void Update()
    {
        HandleGuardSelection();
        // Positions are refreshed every frame, so the markers follow the guard while it walks.
        if (selectedGuard != null) ShowPreviewPoints(selectedGuard.transform.position, previewRadius);
        else if (previewPoints.Count > 0) ClearPreviewPoints();
    }
    void HandleGuardSelection()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // A click on nothing, or on an object without GuardUnit, keeps the current selection.
            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                GuardUnit guard = hit.collider.GetComponent<GuardUnit>();
                if (guard != null)
                {
                    selectedGuard = guard;
                    Debug.Log("Guard selected");
                    
                }
            }
        }
    }

    private List<GameObject> previewPoints = new List<GameObject>();
    private float previewRadius = 2f;

    void ShowPreviewPoints(Vector3 center, float radius)
    {
        if (previewPoints.Count == 0)
        {
            // Create preview point objects
            for (int i = 0; i < 4; i++)
            {
                GameObject point = Instantiate(patrolPointPreviewPrefab, Vector3.zero, Quaternion.identity);
                previewPoints.Add(point);
            }
        }

        // Position them around center in a circular pattern
        for (int i = 0; i < 4; i++)
        {
            // With i = 0..3 this gives 0, 90, 180 and 270 degrees, so with radius 2 the markers
            // land at offsets (2,0), (0,2), (-2,0) and (0,-2) in XZ.
            float angle = i * Mathf.PI / 2f;
            Vector3 offset = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * radius;
            Vector3 position = center + offset + Vector3.up * 0.1f;

            previewPoints[i].transform.position = position;
        }
    }

    void ClearPreviewPoints()
    {
        foreach (GameObject point in previewPoints)
        {
            if (point != null)
            {
                Destroy(point);
            }
        }
        previewPoints.Clear();
    }

}
