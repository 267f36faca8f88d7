/*
 * Data asset listing, for each level in order, the towers that become available in that level.
 * Position in levelsUnlock is the level index used by TowerLockSSystem. Each tower entry holds its
 * name, available and unavailable sprites, and its turret.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "towerUnlockObject", menuName = "Scriptable Objects/towerUnlockObject")]
public class towerUnlockObject : ScriptableObject
{
    public List<towerUnlock> levelsUnlock = new List<towerUnlock> { };
}

[Serializable]
public class towerUnlock
{   
    /// <summary>
    /// Replaced at runtime with "Level N" by TowerLockSSystem.
    /// </summary>
    public string name ="level";
    public List<Tower> towers = new List<Tower>();
}

[Serializable]
public class Tower
{   
    public string towerName;
    public Sprite OnAvilable;
    public Sprite OnNotAvilable;
    public TurretBase towerBase;
}
