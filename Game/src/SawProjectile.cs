/*
 * Saw that chains through a fixed list of enemies. Initialize turns the given transforms into
 * EnemyBase entries, stores the stats and sets maxHits to the list length. Update flies the saw
 * straight at the current entry each frame. Each enemy trigger deals damage and may reduce later
 * damage, stun armoured enemies and apply the element effect. The saw then steps to the next
 * living entry or destroys itself. ChangeTarget swaps the list for a single enemy, which ends the
 * chain on the next hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class SawProjectile : ProjectileBase
{
    [Header("Projectile Settings")]
    public List<EnemyBase> targets = new List<EnemyBase>();
    public int maxHits = 3; // Maximum enemies it can hit
    public float stunDuration = 0.6f;
    private float speed;
    private float lifetime;
    private int damage;

    private bool doesDamage;
    private TurretBase myTower;
    private Vector3 initialDirection;
    private TurretBase.ElementType storedElement;

    public int currentTargetIndex = 0;
    public int hitCount = 0;

    public override void Start()
    {
        base.Start();
    }

    public void Initialize(List<Transform> targets, int damage, float lifetime, float speed,TurretBase myTower, TurretBase.ElementType element)
    {
        // Every passed transform must be non-null; an object without EnemyBase adds a null entry,
        // which SetTarget skips and Update treats as the end.
        for (int i = 0; i < targets.Count; ++i)
        {
            EnemyBase enemyBase = targets[i].GetComponent<EnemyBase>();
            this.targets.Add(enemyBase);
        }

        this.damage = damage;
        this.lifetime = lifetime;
        this.speed = speed;
        storedElement = element;
        this.myTower = myTower;
        // Replaces the inspector value, so the chain length is always the number of targets handed
        // in.
        maxHits = targets.Count;

        // With no targets nothing is aimed, and Update destroys the saw on its first frame because
        // index 0 is not below a count of 0.
        if (targets.Count > 0)
        {
            SetTarget(this.targets[0]);
        }
    }

    private void SetTarget(EnemyBase newTarget)
    {
        // Skips null or dead entries, for example [dead, alive] from index 0 stops at index 1;
        // running off the end destroys the saw.
        while (currentTargetIndex < targets.Count && (newTarget == null || newTarget.IsDead()))
        {
            currentTargetIndex++;

            if (currentTargetIndex < targets.Count)
            {
                newTarget = targets[currentTargetIndex].GetComponent<EnemyBase>();
            }
            else
            {
                Destroy(gameObject);
                return;
            }
        }

        // Set initial direction only if a valid target exists
        if (newTarget != null && !newTarget.IsDead())
        {
            Vector3 directionToTarget = newTarget.transform.position - transform.position;
            // Flattened to the horizontal plane before normalising.
            directionToTarget.y = 0f;
            initialDirection = directionToTarget.normalized;
        }
    }


    void Update()
    {
        // Ensure we have valid targets
        if (currentTargetIndex >= targets.Count || targets[currentTargetIndex] == null)
        {
            Destroy(gameObject);
            return;
        }

        // Update target position
        Vector3 targetPosition = targets[currentTargetIndex].transform.position + new Vector3(0f, 0.2f, 0f);

        transform.LookAt(targetPosition);
        transform.position += transform.forward * speed * Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (
            !doesDamage
            && other.CompareTag("Enemy")
            && !other.CompareTag("Magnet"))
        {
            EnemyBase enemyBase = other.transform.GetComponent<EnemyBase>();

            if (enemyBase != null)
            {
                Vector3 storedHitPos =  other.ClosestPoint(transform.position);
                enemyBase.TakeDamage(damage, 0f, storedHitPos, transform.forward, explosionForce, myTower);
                
                Debug.LogError("saw have jump: " + maxHits + " hit: " + hitCount + " and its have special: "+myTower.specialUpgradesApplied.Count);
                if (!myTower.specialUpgradesApplied.Contains(1))
                {
                    Debug.LogError("Sawblade have the special upgrade 1");
                    // Applies when upgrade index 1 is absent; damage then shrinks to 80% per hit
                    // and truncates, 10 becomes 8, then 6 (from 6.4).
                    damage = (int)(damage * 0.8f);
                }
                // hitCount 0 and 2 are the first and third hits; only armoured enemies on those
                // hits are stunned, and only with upgrade index 2.
                if (hitCount == 0 || hitCount == 2)
                {
                    if(enemyBase.armor > 0)
                    {
                        if (myTower.specialUpgradesApplied.Contains(2))
                        {
                            Debug.LogError("Saw have the special upgrade 2");
                            enemyBase.StunForSeconds(stunDuration, true);
                        }
                    }                    
                }
                if (enemyBase.damageEffect != null)
                {
                    Instantiate(enemyBase.damageEffect, other.ClosestPoint(transform.position), Quaternion.identity);

                    // The collision effect spawns only inside this check, so an enemy without
                    // damageEffect shows neither effect.
                    if(projectileCollisionEffect != null)
                    {
                        Instantiate(projectileCollisionEffect, other.ClosestPoint(transform.position), Quaternion.identity);
                    }
                }

                ApplyEffect(enemyBase);
            }

            // Any "Enemy" trigger counts as a hit here, even if it is not the entry currently
            // aimed at.
            doesDamage = true;

            hitCount++;
            // With 3 targets, hits at index 0 and 1 move on, and the third hit makes hitCount 3
            // and ends the saw.
            if (hitCount >= maxHits || currentTargetIndex >= targets.Count-1)
            {
                Destroy(gameObject);
            }
            else
            {
                // Move to the next target in the list of targets
                currentTargetIndex++;
                doesDamage = false;  // Reset doesDamage flag so the projectile can hit the next target
                // SetTarget may skip dead entries or destroy the saw if none remain.
                SetTarget(targets[currentTargetIndex]);  // Set the next target from the list of targets
            }
        }
    }

    private void ApplyEffect(EnemyBase enemy)
    {
        // Poison and Electric each last 3 seconds; any other element value does nothing.
        switch (storedElement)
        {
            case TurretBase.ElementType.None:
                Debug.Log("Normal");
                break;

            case TurretBase.ElementType.Poison:
                Debug.Log("Poison");
                enemy.ApplyPoisonEffect(3f);
                break;

            case TurretBase.ElementType.Electric:
                Debug.Log("Electric effect");
                enemy.ApplyElectricEffect(3f);
                break;
        }
    }

    public override void ChangeTarget(EnemyBase newTarget)
    {
        base.ChangeTarget(newTarget);
        // Replaces the list with one target, which the index then points at.
        targets = new List<EnemyBase>();
        targets.Add(newTarget);
        currentTargetIndex = 0;

        // newTarget must be non-null because its transform is read here.
        Vector3 directionToTarget = newTarget.transform.position - transform.position;
        directionToTarget.y = 0f;
        initialDirection = directionToTarget.normalized;

    }


}
