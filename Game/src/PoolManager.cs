using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that keeps one ComponentPool per prefab. Pooled objects with no parent of their
/// own sit under parentTransform, which defaults to this object.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager Instance;
    public Transform parentTransform;
    private readonly Dictionary<Object, object> pools = new Dictionary<Object, object>();

    void Awake()
    {
        Instance = this;
        if (parentTransform == null)
        {
            parentTransform = transform;
        }
    }

    /// <summary>
    /// Prewarms count instances under parent (or parentTransform). A prefab that already has a pool
    /// gets that pool back and nothing new is created.
    /// </summary>
    public ComponentPool<T> CreatePool<T>(T prefab, int count, Transform parent = null) where T : MonoBehaviour
    {
        if (pools.TryGetValue(prefab, out object existing))
        {
            return (ComponentPool<T>)existing;
        }
        var pool = new ComponentPool<T>(prefab, count, parent != null ? parent : parentTransform);
        pools[prefab] = pool;
        return pool;
    }
}
