/*
 * Makes this enemy stop at intervals and raise the armor of nearby living enemies on goblinLayer,
 * skipping other blacksmiths. Update adds up time and, once repairInterval is reached, resets the
 * timer and repairs before the base update runs. Repairing sets the Repair animator flag, halts
 * pathfinding and schedules Reset by name three seconds later to undo both.
 */
using Pathfinding;
using UnityEngine;

public class BlacksmithGoblin : EnemyBase
{
   [Header("Blacksmith Vars")]
    public float repairRadius = 5f;
    public int repairAmount = 10;
    public float repairInterval = 5f;

    public LayerMask goblinLayer;
    private float repairTimer = 0f;
    public GameObject repairEffectPrefab;
    public GameObject deflectEffectPrefab;

    private bool isRepairing = false;
    public override void Update()
    {
        if (!isRepairing)
        {
            repairTimer += Time.deltaTime;
        }

        if (repairTimer >= repairInterval)
        {
            repairTimer = 0f;
            RepairNearbyGoblins();
        }
        base.Update();
    }

    void RepairNearbyGoblins()
    {
        animator.SetBool("Repair", true);
        myAIPath.canMove = false;
        if (repairEffectPrefab != null)
        {
            Instantiate(repairEffectPrefab, transform.position, Quaternion.identity);
        }
        // Only colliders on goblinLayer within repairRadius are returned, and each is handled on
        // its own, so the caster can appear in its own results.
        Collider[] nearbyObjects = Physics.OverlapSphere(transform.position, repairRadius, goblinLayer);

        foreach (Collider col in nearbyObjects)
        {
            EnemyBase enemy = col.GetComponent<EnemyBase>();
            if (enemy != null && !enemy.IsDead())
            {
                if (enemy is BlacksmithGoblin)
                {
                    continue;
                }
                enemy.BuffArmor(repairAmount);
            }
        }
        Invoke("Reset", 3f);
    }

    void Reset()
    {
        animator.SetBool("Repair", false);
        myAIPath.canMove = true;
    }
}
