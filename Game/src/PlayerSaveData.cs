using System.Collections.Generic;
[System.Serializable]
    public class PlayerSaveData
{
    // We store a list of Strings. 
    // The key is the ScriptableObject's name (e.g., "SniperTower")
    public List<string> unlockedTowerNames = new List<string>();
}
