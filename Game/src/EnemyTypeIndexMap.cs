/*
 * Maps an enemy prefab's runtime class name to the index that WaveData uses as its inner count
 * key. Lookups are exact and case-sensitive, so keys such as "looterEnemy" must match the class
 * name as written. Indices run from 0 to 19.
 */
using System.Collections.Generic;
public static class EnemyTypeIndexMap
{
    public static readonly Dictionary<string, int> Map = new()
{
            { "AngryEnemy", 0 },
            { "BalloonEnemy", 1 },
            { "BarrelEnemy", 2 },
            { "BlacksmithGoblin", 3 },
            { "ChefEnemy", 4 },
            { "DrumEnemy", 5 },
            { "FlagEnemy", 6 },
            { "HagEnemy", 7 },
            { "KingEnemy", 8 },
            { "looterEnemy", 9 },
            { "MagEnemy", 10 },
            { "MagnetEnemy", 11 },
            { "PogoEnemy", 12 },
            { "PoliceEnemy", 13 },
            { "RopeEnemy", 14 },
            { "SmokeEnemy", 15 },
            { "StackedEnemy", 16 },
            { "bossBarrelEnemy", 17},
            { "FastEnemy", 18 },
            { "Goblin", 19 }
            };
}
