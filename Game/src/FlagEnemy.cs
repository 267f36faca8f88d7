/*
 * Buffs the speed and health of living enemies that carry no flag within buffRadius, and keeps
 * doing so for a while after death. While alive, Update counts buffTimer down and rescans every
 * BuffFrequency seconds. Die starts a scan that repeats every buffFrequencyDead seconds, and
 * StopPostDeathBuff cancels it after buffDurationAfterDeath, sets the fall animation flag and
 * destroys the object six seconds later. These methods are scheduled by string name, so renaming
 * them silently stops the schedule.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlagEnemy : EnemyBase
{
    [Header("Flag Vars")]
    public float buffRadius = 5f; 
    [Range(0f, 100f)]
    public float speedBuffPercentage = 1.2f;
    [Range(0f, 100f)]
    public float healthPercentage = 30f;
    public float buffDurationAfterDeath = 5f;

    [Header("BuffFrequency (seconds)")]

    public float BuffFrequency = 0.5f;
    public float buffFrequencyDead = 0.5f;
    public ParticleSystem fx;
    public ParticleSystem steps;
    public ParticleSystem FalgFall1;
    public ParticleSystem FlagBuff;
    public ParticleSystem FlagBuffFORMOVE;
    public ParticleSystem FalgFallFinalPS;
    private List<EnemyBase> affectedAllies = new List<EnemyBase>();
    private float buffTimer = 0.0f;
    private bool hasDied = false;

    public override void Update()
    {
        // The base update runs first, even after death.
        base.Update();

        if (IsDead()) return;

        buffTimer -= Time.deltaTime;
        // buffTimer starts at zero, so the first buff happens on the first live frame.
        if (buffTimer <= 0.0f)
        {
            ApplyBuffToNearbyAllies();
            buffTimer = BuffFrequency;
        }
    }

    void ApplyBuffToNearbyAllies()
    {
        Instantiate(FlagBuffFORMOVE, transform.position, Unity.Mathematics.quaternion.identity);
        List<EnemyBase> alliesInRange = new List<EnemyBase>();
        Collider[] colliders = Physics.OverlapSphere(transform.position, buffRadius);

        foreach (var collider in colliders)
        {
            EnemyBase enemy = collider.GetComponent<EnemyBase>();
            // Excludes every flag carrier, this one included, so flags never buff each other.
            if (enemy != null && !enemy.IsDead() && enemy.GetComponent<FlagEnemy>() == null) 
            {
                alliesInRange.Add(enemy);
            }
        }

        // Holds only the allies from the latest scan.
        affectedAllies = new List<EnemyBase>(alliesInRange);

        if (alliesInRange.Count == 0)
            return;

        foreach (EnemyBase ally in alliesInRange)
        {
            ally.ApplyBuff(speedBuffPercentage, healthPercentage);
        }
    }

    public override void Die()
    {
        base.Die();
        hasDied = true;
        // A zero delay makes the dropped flag buff at the moment of death, then again every
        // buffFrequencyDead seconds.
        InvokeRepeating("ApplyBuffFromDroppedFlag", 0.0f, buffFrequencyDead);
        Invoke("StopPostDeathBuff", buffDurationAfterDeath);
    }

    void ApplyBuffFromDroppedFlag()
    {
        ApplyBuffToNearbyAllies();
    }

    void StopPostDeathBuff()
    {
        CancelInvoke("ApplyBuffFromDroppedFlag");
        animator.SetBool("IsFlagFalled", true);
        Destroy(gameObject,6);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, buffRadius);
    }
    public void PlayFX()
    {
        if (fx != null)
        {
            fx.Play();
        }
    }
    public void Step()
    {
    }
    public void FlagFall()
    {
        animator.SetBool("IsStartWaving", true);
    }
    public void FlagFallFinal()
    {
    }

    
}
