/*
 * Asset holding enemy key names, which EnemyInfoEntry prefixes with "Enemies/" or "EnemiesDes/"
 * before translating them.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyLocs", menuName = "Game Data/Enemy Locs")]
public class EnemyLocsDatabase : ScriptableObject
{
    public List<string> locs;
}
