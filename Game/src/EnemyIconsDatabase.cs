/*
 * Asset holding enemy icon sprites that EnemyInfoEntry.SetInfo picks by enemy index.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyIcons", menuName = "Game Data/Enemy Icons")]
public class EnemyIconsDatabase : ScriptableObject
{
    public List<Sprite> icons;
}
