/*
 * On each left click or tap, casts a ray from the main camera through the pointer. It spawns
 * objectToSpawn unrotated at the first collider hit, then tints every renderer in the spawned
 * hierarchy white.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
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
                    Renderer[] childRenderers = spawnedObj.GetComponentsInChildren<Renderer>();

                    foreach (Renderer childRenderer in childRenderers)
                    {
                        // Reading .material gives each renderer its own material instance, so the
                        // shared asset keeps its color.
                        childRenderer.material.color = Color.white;
                    }
                }
            }
        }
    }
}
