/*
 * Destroys its GameObject lifetime seconds after Start runs.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float lifetime = 5f;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }
}
