/*
 * Describes one wave as an array of spawn entries and derives summary numbers from it: total enemy
 * count, total health from each prefab's current health, and per-portal counts by enemy type
 * index. Each method loops over enemies, so a null array throws.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WaveData", menuName = "Scriptable Objects/WaveData")]
public class WaveData : ScriptableObject
{
    public EnemySpawnData[] enemies;

    public int GetTotalCount()
    {
        int total = 0;
        // Counts entries with a null prefab too, unlike the other two methods.
        foreach (var enemyData in enemies)
        {
            total += enemyData.count;
        }
        return total;
    }
    public float GetTotalHealth()
    {
        float totalHealth = 0;
        foreach (var enemyData in enemies)
        {
            if (enemyData.enemyPrefab != null)
            {
                EnemyBase enemy = enemyData.enemyPrefab;
                if (enemy != null)
                {
                    // Example: a prefab reporting 10 health with count 5 adds 50.
                    totalHealth += enemy.GetCurrentHealth() * enemyData.count;
                }
            }
        }
        return totalHealth;
    }
    public System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, int>> GetPortalEnemiesCountMapByIndex()
    {
        var portalEnemiesCountMap = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, int>>();

        foreach (var enemyData in enemies)
        {
            if (enemyData.enemyPrefab == null)
                continue;

            int portalIndex = enemyData.fixedPortalIndex;

            if (portalIndex < 0)
            {
                // Any negative index, such as -5, is normalized to -1 so that all unassigned
                // entries share one bucket.
                portalIndex = -1;
                Debug.LogError("protal index is -1");
            }


            string typeName = enemyData.enemyPrefab.GetType().Name;
            int enemyIndex = EnemyTypeIndexMap.Map.ContainsKey(typeName) ? EnemyTypeIndexMap.Map[typeName] : -1;

            // Unknown types are logged but still counted under key -1.
            if (enemyIndex == -1)
            {
                Debug.LogError("Unknown enemy type! with type : " + typeName);
            }

            if (!portalEnemiesCountMap.ContainsKey(portalIndex))
            {
                portalEnemiesCountMap[portalIndex] = new System.Collections.Generic.Dictionary<int, int>();
            }

            if (!portalEnemiesCountMap[portalIndex].ContainsKey(enemyIndex))
            {
                portalEnemiesCountMap[portalIndex][enemyIndex] = 0;
            }

            // Entries for the same portal and type add up: Goblin counts of 3 and 4 on portal 0
            // give map[0][19] = 7.
            portalEnemiesCountMap[portalIndex][enemyIndex] += enemyData.count;
        }

        return portalEnemiesCountMap;
    }
}
