/*
 * Base component holding a placeable building's name, costs, tile size, sound indexes and unlock
 * settings; Place moves the building and records its position.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public string TowerName;

    public int goldCost;
    public int techCost;

    public Vector3 position;

    public int buildingTileSize;

    public int buildSoundEffectIndex;
    public int destroySoundEffectIndex;
    
    public bool isUnlocked = true; 
    public int unlockInLevel = -1; 

    public virtual void Place(Vector3 newPosition)
    {
        position = newPosition;
        transform.position = newPosition;
    }
}
