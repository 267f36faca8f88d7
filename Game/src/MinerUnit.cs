/*
 * Fires its digging animation trigger on every frame that the base class calls PerformAction.
 */
using UnityEngine;
using Pathfinding;

public class MinerUnit : UnitBase
{
    public float diggingSpeed;

    public override void PerformAction()
    {
        animator.SetTrigger("Diggging test");

    }
}
