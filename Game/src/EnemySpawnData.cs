/*
 * One serializable wave entry; WaveData groups any negative fixedPortalIndex under -1.
 */
using UnityEngine;

[System.Serializable]
public class EnemySpawnData
{
    public EnemyBase enemyPrefab;
    public int count;
    public float spawnDelay;
    public float spawnInterval;
    public int fixedPortalIndex = -1;
}
