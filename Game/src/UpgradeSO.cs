/*
 * An upgrade asset; the save manager finds it by upgradeId and restores only isUnlocked.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeSO", menuName = "Scriptable Objects/UpgradeSO")]
public class UpgradeSO : ScriptableObject
{
  
    public string upgradeId;  
    public string upgradeName;
    public int cost;
    public string description;
    public bool isUnlocked;

}
