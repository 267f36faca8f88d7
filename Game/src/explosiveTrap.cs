using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area-of-Effect (AoE) Trap.
/// Detects enemies within a radius at intervals and applies damage with optional knockback.
/// </summary>
public class ExplosiveTrap : TrapBase
{
    private bool isReloading = false;

    [Header("Explosive Settings")]
    public float zoneRate = 5f; 
    public float ExplosiveForce = 5f;

    [Header("Falloff Settings")]
    [Range(0f, 1f)]
    public float minDamagePercent = 0.25f;

    //when it explode, it has a cooldown, after the cooldown is reseted
    [Header("Reload Settings")]
    public float cooldownTime = 2f; 

    /// <summary>
    /// isReloading blocks repeat triggers until ResetTrap runs cooldownTime seconds later.
    /// </summary>
    public override void action()
    {
        if (isReloading) return;

        isReloading = true;

        base.action();
       
        EnemyExplosiveForce();

        if (effects.OnDamageEnemy != null)
        {
            Instantiate(effects.OnDamageEnemy, transform.position, Quaternion.identity);
        }

        Invoke(nameof(ResetTrap), cooldownTime);
    }


    void ResetTrap()
    {
        isReloading = false;
    }

    private void EnemyExplosiveForce()
    {
        // get all enemies within range 
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, zoneRate);

        //list to make sure enemys are damage just 1
        List<EnemyBase> damagedEnemies = new List<EnemyBase>();

        foreach (Collider hit in hitColliders)
        {
            EnemyBase enemyScript = hit.GetComponentInParent<EnemyBase>();

            // GetComponentInParent lets many colliders map to one enemy; the list makes sure each
            // enemy is hit once.
            if (enemyScript != null && !damagedEnemies.Contains(enemyScript))
            {
                damagedEnemies.Add(enemyScript);

                //Calcuate the distance
                //we use pos for distance becuse if not, it can not calcualte the distance correctly
                //and explode when they are not after the trap
                Vector3 enemyPos = new Vector3(enemyScript.transform.position.x, transform.position.y, enemyScript.transform.position.z);
                Vector3 trapPos = transform.position;
                // Distance ignores height, but the push direction keeps it.
                Vector3 difference = enemyPos - trapPos;
                float distance = difference.magnitude;

                //calcualte force
                //need the pure distancce to calcualte the direction that the enemy will be send
                Vector3 direction = (enemyScript.transform.position - transform.position).normalized;

                //normalize the damage and force 0=min 1=max
                float linearFactor = 1f - (distance / zoneRate);
                linearFactor = Mathf.Clamp01(linearFactor);

                // Damage and force fall off linearly from full at the centre to minDamagePercent
                // at the edge. With zoneRate 5 and distance 2.5, the factor is 0.5 and the
                // multiplier is 0.625.
                float finalMultiplier = Mathf.Lerp(minDamagePercent, 1f, linearFactor);

                float finalDamage = Damage() * finalMultiplier;
                float finalForce = ExplosiveForce * finalMultiplier;

                //to force that no one won t take 0 damage
                if (finalDamage < 1) finalDamage = 1;

                //take damage
                enemyScript.TakeDamage(finalDamage, 0f, enemyScript.transform.position, direction, finalForce, null);
            }
        }

   
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1f, 0.5f, 0f, 0.5f); 
        Gizmos.DrawWireSphere(transform.position, zoneRate);
    }
}
