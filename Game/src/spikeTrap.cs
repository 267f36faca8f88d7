/*
 * Spike trap that raises its spikes for spikeDuration seconds and damages each enemy in its
 * trigger at most once per damageInterval. Enemies are tracked on enter and exit, so those already
 * standing in the trap are hit the moment the spikes rise. A kill can pin one rigidbody of the
 * enemy near the trap with a joint. Reset removes those joints, wakes the bodies and clears the
 * per-enemy timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class spikeTrap : TrapBase
{
    [Header("Damage Settings")]
    [SerializeField] private float spikeDamage = 20f;
    [SerializeField] private float damageInterval = 1f;
    [SerializeField] private float knockbackForce = 5f;

    [Header("Spike Visuals")]
    [SerializeField] private List<GameObject> myspikes;

    [Header("Timing Settings")]
    [SerializeField] private float spikeDuration = 3f;

    [Header("Impale Settings")]
    [SerializeField] private bool enableImpaleEffect = true;
    [SerializeField] private float impaleHeightOffset = 0.5f;

    /// <summary>
    /// Earliest Time.time at which each enemy object may be damaged again; cleared on reset so the
    /// next raise can hit at once.
    /// </summary>
    private Dictionary<GameObject, float> nextDamageTime = new Dictionary<GameObject, float>();
    /// <summary>
    /// Enemies currently inside the trigger, kept even while the spikes are down so action can hit
    /// them as the spikes rise.
    /// </summary>
    private List<EnemyBase> enemiesInTrap = new List<EnemyBase>();

  
    /// <summary>
    /// Pinned bodies and their joints, released together in ReleaseImpaledVictims.
    /// </summary>
    private List<Rigidbody> impaledVictims = new List<Rigidbody>();
    private List<FixedJoint> tempJoints = new List<FixedJoint>(); 

    private bool areSpikesUp = false;
    private Coroutine activeTimer;

    public override void action()
    {
        // Activations while the spikes are up are ignored, so the duration timer is not extended.
        if (areSpikesUp) return;
        base.action();

        areSpikesUp = true;

        foreach (Animator animator in anim)
        {
            animator.SetBool("up", true);
        }

        foreach (GameObject spike in myspikes)
        {
            spike.SetActive(true);
        }

        
        for (int i = enemiesInTrap.Count - 1; i >= 0; i--)
        {
            if (enemiesInTrap[i] != null && !enemiesInTrap[i].IsDead())
            {
                TryDamageEnemy(enemiesInTrap[i]);
            }
        }

       
        // Stops any leftover timer so only one reset coroutine is pending.
        if (activeTimer != null) StopCoroutine(activeTimer);
        activeTimer = StartCoroutine(WaitAndReset());
    }

    IEnumerator WaitAndReset()
    {
        yield return new WaitForSeconds(spikeDuration);
        ResetSpike();
    }

    public override void ResetSpike()
    {
        base.ResetSpike();
        areSpikesUp = false;

        // Covers a reset that arrives before the timer fires, so the pending coroutine cannot
        // reset the trap a second time.
        if (activeTimer != null) StopCoroutine(activeTimer);

      
        ReleaseImpaledVictims();

        nextDamageTime.Clear();

        foreach (Animator animator in anim)
        {
            animator.SetBool("up", false);
        }

        foreach (GameObject spike in myspikes)
        {
            spike.SetActive(false);
        }
    }

    #region Collision and Damage Logic

    private void OnTriggerEnter(Collider other)
    {
        
        EnemyBase enemy = other.GetComponent<EnemyBase>();
        if (enemy != null)
        {
            if (!enemiesInTrap.Contains(enemy)) enemiesInTrap.Add(enemy);
            // Enemies entering while the spikes are down are only recorded.
            if (areSpikesUp && !enemy.IsDead())
            {
                TryDamageEnemy(enemy);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        EnemyBase enemy = other.GetComponent<EnemyBase>();
        if (enemy != null && enemiesInTrap.Contains(enemy))
        {
            enemiesInTrap.Remove(enemy);
        }
    }

    /// <summary>
    /// Runs every physics step while an enemy is inside; TryDamageEnemy's interval limits actual
    /// hits. Example: interval 1 s, hit at 2.0, a Stay at 2.5 does nothing, and one at 3.0 or later
    /// hits again.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (!areSpikesUp) return;
        EnemyBase enemy = other.GetComponent<EnemyBase>();
        if (enemy != null && !enemy.IsDead())
        {
            TryDamageEnemy(enemy);
        }
    }

    private void TryDamageEnemy(EnemyBase enemy)
    {
        GameObject enemyObject = enemy.gameObject;

        // An enemy with no entry yet is damaged immediately.
        if (!nextDamageTime.ContainsKey(enemyObject) || Time.time >= nextDamageTime[enemyObject])
        {
            ApplyDamage(enemy);
        }
    }

    private void ApplyDamage(EnemyBase enemy)
    {
        // 1. Deal Damage
        enemy.TakeDamage(spikeDamage, 0f, enemy.transform.position, transform.up, knockbackForce, null);

        if (enemy.IsDead() && enableImpaleEffect)
            ImpaleTarget(enemy);

        // 2. Update Timer
        if (nextDamageTime.ContainsKey(enemy.gameObject))
            nextDamageTime[enemy.gameObject] = Time.time + damageInterval;
        else
            nextDamageTime.Add(enemy.gameObject, Time.time + damageInterval);
    }
   
    
    private void ImpaleTarget(EnemyBase enemy)
    {
        Rigidbody[] allBones = enemy.GetComponentsInChildren<Rigidbody>();
        if (allBones.Length == 0) return;

        Rigidbody targetBone = null;
        foreach (Rigidbody b in allBones)
        {
            // Takes the first rigidbody, in GetComponentsInChildren order, whose name contains
            // Hips, Pelvis or Spine; otherwise a random one.
            if (b.gameObject.name.Contains("Hips") || b.gameObject.name.Contains("Pelvis") || b.gameObject.name.Contains("Spine"))
            {
                targetBone = b;
                break;
            }
        }
        if (targetBone == null) targetBone = allBones[Random.Range(0, allBones.Length)];

        if (targetBone != null)
        {
            Vector3 snapPos = targetBone.transform.position;
            // Example: trap at (0,0,0), bone at (2,1,4), offset 0.5 gives (1,0.5,2), with the
            // height set just above the trap and x and z moved halfway toward its centre.
            snapPos.y = transform.position.y + impaleHeightOffset;
            snapPos.x = Mathf.Lerp(snapPos.x, transform.position.x, 0.5f);
            snapPos.z = Mathf.Lerp(snapPos.z, transform.position.z, 0.5f);

            targetBone.transform.position = snapPos;

            // Attach Joint
            FixedJoint joint = targetBone.gameObject.AddComponent<FixedJoint>();

          

            // With no connected body, the joint added above fixes the bone in world space; zeroing
            // velocities keeps it from carrying momentum.
            targetBone.linearVelocity = Vector3.zero;
            targetBone.angularVelocity = Vector3.zero;

            impaledVictims.Add(targetBone);
            tempJoints.Add(joint);
        }
    }
  
    private void ReleaseImpaledVictims()
    {
        foreach (FixedJoint joint in tempJoints)
        {
            if (joint != null) Destroy(joint);
        }

        foreach (Rigidbody body in impaledVictims)
        {
            if (body != null)
            {
                body.WakeUp();
            }
        }

        tempJoints.Clear();
        impaledVictims.Clear();
    }

    #endregion
}
