/*
 * On each left click, raycasts from the main camera through the pointer and spawns objectToSpawn
 * where the ray first hits a collider.
 */
using UnityEngine;

public class ObjectSpawners : MonoBehaviour
{
    public GameObject objectToSpawn;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider != null)
                {
                    GameObject spawnedObj = Instantiate(objectToSpawn, hit.point, Quaternion.identity);
                    // Only the root's Renderer gets its own material copy. Child renderers keep
                    // theirs, and a root with no renderer is skipped.
                    Renderer objRenderer = spawnedObj.GetComponent<Renderer>();

                    if (objRenderer != null)
                    {
                        objRenderer.material = new Material(objRenderer.material);
                    }

                    
                }
            }
        }
    }
}
