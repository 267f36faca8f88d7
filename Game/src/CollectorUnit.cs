/*
 * Unit subclass holding a carried-ore count, starting at zero, a capacity and a base transform.
 */
using UnityEngine;

public class CollectorUnit : UnitBase
{
    private int carriedOre = 0;
    /// <summary>
    /// Public, so Unity can serialize it and override the default of 5 per instance.
    /// </summary>
    public int capacity = 5;
    public Transform baseTransform;

    public override void PerformAction()
    {
        int carried = carriedOre;
        int cap = capacity;
    }
}
