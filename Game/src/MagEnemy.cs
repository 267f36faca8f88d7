/*
 * Enemy that raises a shield on its first hit. It stuns itself and plays the shield animation, and
 * GrabShieldDone resumes movement with health multiplied by 1.5.
 */
using UnityEngine;

public class MagEnemy : EnemyBase
{
    bool isShieled;

    public override bool TakeDamage(float damage, float armorDealPrec, Vector3 hitPoint, Vector3 bulletDir, float explosionForce, TurretBase myTower)
    {
        // The damage from the triggering hit is applied first, so the shield never absorbs it.
        bool isDead = base.TakeDamage(damage, armorDealPrec, hitPoint, bulletDir, explosionForce, myTower);

        if(isShieled == false)
        {
            Stun();
            isShieled = true;
            animator.SetTrigger("ShieldActvited");
        }

        return isDead;
    }

    public void GrabShieldDone()
    {
        UnStun();
        // Scales the remaining health: 40 becomes 60.
        currentHealth *= 1.5f;
        animator.SetBool("ShieldWalk", true);
    }

    public override void Die()
    {
        base.Die();
        int rand = Random.Range(0, 2);
        animator.SetTrigger("Death" + rand.ToString());
        Destroy(gameObject, disappearAfter);
    }

    public void Step1()
    {
        Stun();
    }

    public void Step2()
    {
        UnStun();    
    }

}
