/*
 * Generic pool that reuses inactive instances of a prefab component instead of creating new ones
 * each time. Get hands out a queued instance or creates one, activates it and notifies it if it is
 * IPoolable. ReturnToPool notifies, deactivates and queues the instance, and constructor
 * prewarming goes through the same return path.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComponentPool<T> where T : MonoBehaviour
{
    private readonly Queue<T> pool = new Queue<T>();
    private readonly T prefab;
    private readonly Transform parent;

    /// <summary>
    /// Counts every instance this pool has ever created, whether handed out or queued.
    /// </summary>
    public int TotalCount { get; private set; } = 0;
    public int AvailableCount => pool.Count;

    public ComponentPool(T prefab, int prewarmCount = 0, Transform parent = null)
    {
        this.prefab = prefab;
        this.parent = parent;

        for (int i = 0; i < prewarmCount; i++)
        {
            T instance = CreateNew();
            ReturnToPool(instance);
        }
    }

    private T CreateNew()
    {
        T instance = Object.Instantiate(prefab, parent);
        instance.gameObject.SetActive(false);
        TotalCount++;
        return instance;
    }

    public T Get()
    {
        T instance = pool.Count > 0 ? pool.Dequeue() : CreateNew();
        // Activation happens before OnGetFromPool, so the callback sees an active object.
        instance.gameObject.SetActive(true);

        // Call OnGetFromPool if it's IPoolable
        if (instance is IPoolable poolable)
            poolable.OnGetFromPool();

        return instance;
    }

    public void ReturnToPool(T instance)
    {
        // Call OnReturnToPool if it's IPoolable
        if (instance is IPoolable poolable)
            poolable.OnReturnToPool();

        instance.gameObject.SetActive(false);
        pool.Enqueue(instance);
    }
}
