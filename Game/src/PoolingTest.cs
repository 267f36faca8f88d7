using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates a 10-object pool for each listed enemy prefab at startup.
/// </summary>
public class PoolingTest : MonoBehaviour
{
    public List<EnemyBase> enemies = new List<EnemyBase>();
    public Transform parent;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < enemies.Count; i++)
        {
            PoolManager.Instance.CreatePool(enemies[i], 10 , parent);
        }
    }
}
