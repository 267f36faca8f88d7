/*
 * Enemy that starts airborne with myAIPath disabled and flies in a straight line toward the
 * Base-tagged object, using a path taken from the nearest grid. While flying, each Update steps it
 * toward the path's final point. Once health falls to fallThreshold of its maximum, it drops. An
 * Invoke chain of Getup and then Walking plays the recovery animations, then enables pathfinding
 * and lifts the stun.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

public class BalloonEnemy : EnemyBase
{
    [Header("Balloon Vars")]
    public float fallThreshold = 0.5f; // 50% health
    public float flySpeed = 3f; // Slightly faster flying speed
    public bool isFlying = true;

    private Transform target;
    private List<Vector3> flyPath;
    private int currentFlyIndex = 0;

    public override void Awake()
    {
        base.Awake();
        fly(true); // Start flying
        myAIPath.enabled = false; // Disable AI movement initially
        if (target == null)
        {
            GameObject baseObject = GameObject.FindWithTag("Base");
            if (baseObject != null)
                target = baseObject.transform;
        }
        if (target != null)
        {
            // The path is computed once at spawn; if there is no Base-tagged object, flyPath stays
            // null and FlyToTarget does nothing.
            GridManager gm = GridSystem.Instance.GetNearestGrid(transform.position);
            flyPath = gm.GetStraightLinePath(transform.position, target.position);
        }
    }

    public override void Update()
    {
        if (isFlying)
        {
            FlyToTarget();

            // With maxHealth 100 and fallThreshold 0.5, the drop happens on the first Update at 50
            // health or less; FallDown clears isFlying, so this runs once.
            if (currentHealth <= maxHealth * fallThreshold)
            {
                // The collider stays off through the fall and getup and is enabled again in
                // Walking, about 1.4 seconds later.
                transform.GetComponent<BoxCollider>().enabled = false;
                FallDown();
            }

        }

        // base.Update runs in every state, after the flying step.
        base.Update();
    }

    void FlyToTarget()
    {
        if (flyPath == null || currentFlyIndex >= flyPath.Count) return;
        Debug.Log("Flying!");

        
        // Only the last point of flyPath is used, at a fixed height of 0.1, so the balloon flies
        // one straight leg.
        Vector3 flyTarget = new Vector3(flyPath[flyPath.Count - 1].x, 0.1f, flyPath[flyPath.Count - 1].z);

        
        Vector3 direction = (flyTarget - transform.position).normalized;
        transform.position += direction * flySpeed * Time.deltaTime;

        if (direction != Vector3.zero)
        {
            transform.forward = direction; // Keep facing movement direction
        }

        // If close enough to the fly target, move to next waypoint
        if (Vector3.Distance(transform.position, flyTarget) < 0.2f)
        {
            // Each frame within 0.2 units adds one, and flying stops once the count reaches
            // flyPath.Count.
            currentFlyIndex++;
        }
    }

    void FallDown()
    {
        Stun();
        isFlying = false; 
        fly(false);
        animator.SetBool("IsFalling", true);
        // Invoke looks methods up by name, so renaming Getup or Walking breaks this chain.
        Invoke("Getup", 1f);
    }

    void Getup()
    {
        animator.SetBool("IsFalling", false);
        animator.SetBool("IsGetup", true);
        Invoke("Walking", 0.4f);
    }

    void Walking()
    {
        animator.SetBool("IsGetup", false);
        animator.SetBool("IsWalking", true); // Walk cycle in blend tree
        EnablePathfinding();
        UnStun();
        transform.GetComponent<BoxCollider>().enabled = true;
    }

    void EnablePathfinding()
    {
        myAIPath.enabled = true;
    }

}
