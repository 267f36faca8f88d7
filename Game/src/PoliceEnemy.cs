using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every spawnInterval seconds it starts a stop animation. Stop opens a box zone for
/// triggerDuration seconds that stuns other enemies inside, then releases them.
/// </summary>
public class PoliceEnemy : EnemyBase
{
    [Header("Police Vars")]
    public float spawnInterval = 5f; // Time interval to trigger the stop ability
    public float triggerDuration = 3f; // Time the zone stays active
    public Vector3 boxSize = new Vector3(5f, 2f, 5f); // Size of the box collider
    public Vector3 boxOffset = Vector3.zero; // Offset from the enemy's position
    public LayerMask enemyLayer;

    bool isTriggerActive = false; // Flag to track if the trigger is active

    float spawnTimer = 0f; // Timer to track spawn interval
    bool activated = false;
    List<EnemyBase> frozenEnemies = new();
    bool isStopping = false;
    public override void Awake()
    {
        base.Awake();

        // start Playing a Sound
        AudioManager.Instance.PlaySFXAttachedLoop(SoundKey.PoliceMan, transform);
    }

    public override void Update()
    {
        base.Update();

        if (IsDead()) return;

        // isStopping is set in Stop and cleared when the zone is deactivated, so the timer waits
        // while the police stops.
        if(!isStopping)
        {
            spawnTimer += Time.deltaTime;

            if (spawnTimer >= spawnInterval)
            {
                // While a zone is active the timer is not reset, so it retries every frame.
                if (isTriggerActive == false)
                {
                    spawnTimer = 0f;

                    animator.SetBool("IsStartStop", true);
                }
            }
        }





        if (isTriggerActive)
        {
            // The box centres on boxOffset in local space and turns with the enemy. OverlapBox
            // takes half extents.
            Collider[] hits = Physics.OverlapBox(transform.TransformPoint(boxOffset), boxSize * 0.5f, transform.rotation, enemyLayer);
            foreach (var hit in hits)
            {
                if (hit.GetComponent<EnemyBase>() is EnemyBase enemy && enemy != this)
                {
                    if (enemy.IsDead() == false)
                    {
                        enemy.Stun();
                        // An enemy staying inside is stunned and added again every frame, so the
                        // list can hold duplicates.
                        frozenEnemies.Add(enemy);
                    }
                }
            }

            // Deactivation is scheduled once per activation.
            if (!activated)
            {
                activated = true;
                Invoke(nameof(DeactivateTriggerZone), triggerDuration);
            }
        }
    }

    public void Stop()
    {
        //animations
        animator.SetBool("IsStopped", true);

        ActivateTriggerZone();

        animator.SetBool("IsStartStop", false);

        isStopping = true;


        StunForSeconds(triggerDuration);
    }

    public void ActivateTriggerZone()
    {
        if (isTriggerActive) return;
        isTriggerActive = true;
    }

    void DeactivateTriggerZone()
    {
        foreach (EnemyBase enemy in frozenEnemies)
        {
            if (enemy != null && enemy.IsDead() == false)
            {
                // Each enemy still alive unstuns 0.2 seconds later.
                enemy.Invoke(nameof(UnStun), 0.2f);
            }
        }

        // The police enemy unstuns after the same 0.2 seconds.
        Invoke(nameof(UnStun), 0.2f);

        frozenEnemies.Clear();

        animator.SetBool("IsStopped", false);

        isTriggerActive = false;
        activated = false;
        isStopping = false;
    }


    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.matrix = Matrix4x4.TRS(transform.TransformPoint(boxOffset), transform.rotation, Vector3.one);
        Gizmos.DrawWireCube(Vector3.zero, boxSize);
    }
}
