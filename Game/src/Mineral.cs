using UnityEngine;


public class Mineral : MonoBehaviour
{
    public enum MineralType { Gold, Gem, Silver, Coal,Tech,Copper }

    public MineralType Type;
    public int amount;
    /// <summary>
    /// Marks a mineral as already claimed so other diggers skip it.
    /// </summary>
    public bool IsBeingCollected; // Prevents multiple diggers from targeting the same mineral    
}
