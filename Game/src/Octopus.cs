/*
 * Swings the octopus trap with one of two random hit animations, then lets its hand deal area
 * damage when HandHit is called; ResetSpike re-arms the swing.
 */
using UnityEngine;

public class Octopus : TrapBase
{
    public OctopusHandAction Hand;

    public float zoneHitRate;

    public float explosiveForce = 8;

    private bool swingLocked = false;
    public override void action()
    {
        base.action();
        if (!swingLocked)
        {
            // Integer Random.Range excludes the upper bound, so hitIndex is 0 or 1.
            int hitIndex = Random.Range(0,2);

            foreach (Animator animator in anim)
            {
                animator.SetTrigger("hitting");
                animator.SetInteger("hit", hitIndex);
            }

            swingLocked = true;
        }
    }



    public override void ResetSpike() //animation events to reset the trap
    {
        base.ResetSpike();
        swingLocked = false;
    }

    public void HandHit()
    {
        Hand.EnemyExplosiveForce(zoneHitRate, Damage(), effects.OnDamageEnemy, explosiveForce);

    }
}
