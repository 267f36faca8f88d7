/*
 * Drives a guard that stays near the player, patrols random walkable points around them and fights
 * enemies. Each Update ticks the timers and asks CalculateState for the next state. ChangeState
 * runs the entry actions only when that state differs from the current one, and then the per-state
 * logic runs and the animator flags are synced. SpawnProjectile spends ammo and forces Reloading
 * at zero, and after reloading the guard walks back to the player before it patrols again. All
 * movement goes through the base class's MoveTo and the shared AIPath.
 */
using UnityEngine;
using Pathfinding;

public class GuardUnit : UnitBase
{
    [Header("Guard Settings")]
    [SerializeField] private float detectionRange = 6f;
    [SerializeField] private float maxDistanceFromPlayer = 12f;
    [SerializeField] private float minDistanceFromPlayer = 3f;

    [Header("Attack Settings")]

    [SerializeField] private float attackCooldown = 1f;
    [SerializeField] private int maxAmmo = 2;
    [SerializeField] private float reloadTime = 2f;
    [SerializeField] private float bulletSpeed = 10f;

    [Header("Shooting References")]
    [SerializeField] private Transform firePoint;
    [SerializeField] private GameObject bulletPrefab;

    [Header("Patrol Settings")]
    public float patrolRadius = 3f;
    public float patrolUpdateRate = 3f;

    private float attackTimer;
    private int currentAmmo;
    private float patrolTimer;
    private float reloadTimer;

    public CollectorBase.WorkerType myWorkerType = CollectorBase.WorkerType.Guard;

    /// <summary>
    /// Guard-specific state, kept separate from the base class's UnitState, which MoveTo still
    /// sets.
    /// </summary>
    private enum GuardState
    {
        Idle,
        Patrol,
        Combat,
        Reloading,
        Returning
    }

    private GuardState currentGuardState;
    /// <summary>
    /// Read only by ChangeState, to decide whether entering Patrol should pick a new point at once.
    /// </summary>
    private GuardState previousGuardState;
    private Transform playerTransform;
    private EnemyBase currentEnemyTarget;

    public override void Start()
    {
        base.Start();

        if (PlayerController.Instance != null)
        {
            playerTransform = PlayerController.Instance.transform;
        }

        currentAmmo = maxAmmo;
        attackTimer = 0f;

        // Starting above patrolUpdateRate makes the first Patrol tick choose a point immediately
        // instead of waiting a full interval.
        patrolTimer = patrolUpdateRate + 1f;

        currentGuardState = GuardState.Patrol;
    }

    public override void Update()
    {
        base.Update();
        // Without a player there is nothing to measure distances from, so only the base update
        // runs until PlayerController.Instance appears.
        if (playerTransform == null)
        {
            if (PlayerController.Instance != null) playerTransform = PlayerController.Instance.transform;
            return;
        }

        // The timer may go slightly below zero; UpdateAnimations treats any value <= 0 as ready to
        // fire.
        if (attackTimer > 0)
        {
            attackTimer -= Time.deltaTime;
        }

        patrolTimer += Time.deltaTime;

        GuardState nextState = CalculateState();

        if (nextState != currentGuardState)
        {
            ChangeState(nextState);
        }

        RunStateLogic();

        UpdateAnimations();
    }

    /// <summary>
    /// Precedence is Reloading until its timer expires, then Returning until within
    /// minDistanceFromPlayer, then leaving maxDistanceFromPlayer forces Returning, a live target
    /// gives Combat, and otherwise Patrol. With the defaults 3 and 12, a guard that drifts to 13
    /// units walks back until it is within 3, so it does not flicker at the 12 boundary.
    /// </summary>
    GuardState CalculateState()
    {
        if (currentGuardState == GuardState.Reloading)
        {
            // The reload countdown runs here because RunStateLogic has no Reloading case; it
            // advances only while Reloading.
            reloadTimer -= Time.deltaTime;
            if (reloadTimer <= 0)
            {
                // Ammo is refilled before leaving Reloading, so later combat starts with a full
                // magazine.
                FinishReloadLogic();
                return GuardState.Returning; // После перезарядки идем домой
            }
            return GuardState.Reloading;
        }

        float distToPlayer = Vector3.Distance(transform.position, playerTransform.position);

        if (currentGuardState == GuardState.Returning)
        {
            if (distToPlayer <= minDistanceFromPlayer)
            {
                return GuardState.Patrol;
            }
            return GuardState.Returning;
        }

        if (distToPlayer > maxDistanceFromPlayer)
        {
            return GuardState.Returning;
        }

        // The target search runs only inside the leash range, so a guard walking home ignores
        // enemies.
        DetectTarget();

        if (currentEnemyTarget != null)
        {
            return GuardState.Combat;
        }

        return GuardState.Patrol;
    }

    void ChangeState(GuardState newState)
    {
        previousGuardState = currentGuardState;
        currentGuardState = newState;

        switch (newState)
        {
            case GuardState.Combat:
                // Stopping the path lets the guard stand still and turn toward the target in
                // RunStateLogic.
                myAIPath.isStopped = true;
                break;

            case GuardState.Returning:
                myAIPath.isStopped = false;
                break;

            case GuardState.Patrol:
                myAIPath.isStopped = false;
                // Если пришли из погони или перезарядки — сразу выбираем новую цель патруля
                if (previousGuardState == GuardState.Combat ||
                    previousGuardState == GuardState.Returning ||
                    previousGuardState == GuardState.Reloading)
                {
                    // Forcing the timer past patrolUpdateRate makes the very next RunStateLogic
                    // pick a fresh patrol point instead of waiting out the interval.
                    patrolTimer = patrolUpdateRate + 1f;
                }
                break;

            case GuardState.Reloading:
                myAIPath.isStopped = true;
                reloadTimer = reloadTime;
                break;
        }
    }

    void RunStateLogic()
    {
        switch (currentGuardState)
        {
            case GuardState.Patrol:
                // With patrolUpdateRate 3, a new random point around the player's current position
                // is picked every 3 seconds.
                if (patrolTimer >= patrolUpdateRate)
                {
                    patrolTimer = 0f;
                    MoveTo(GetRandomReachablePointNearPlayer());
                }
                break;

            case GuardState.Combat:
                if (currentEnemyTarget != null)
                {
                    Vector3 targetPos = new Vector3(
                        currentEnemyTarget.transform.position.x,
                        transform.position.y,
                        currentEnemyTarget.transform.position.z
                    );
                    // The look point keeps the guard's own height, so LookAt only turns the guard
                    // around the vertical axis and never tilts it.
                    transform.LookAt(targetPos);

                }
                break;

            case GuardState.Returning:
                // The destination is reset every frame, so the guard follows a moving player.
                MoveTo(playerTransform.position);
                break;
        }
    }

    /// <summary>
    /// Keeps the current target while it is alive and within detectionRange; otherwise it scans for
    /// a replacement and picks the nearest living EnemyBase.
    /// </summary>
    void DetectTarget()
    {
        if (currentEnemyTarget != null)
        {
            if (currentEnemyTarget.IsDead() ||
                Vector3.Distance(transform.position, currentEnemyTarget.transform.position) > detectionRange)
            {
                currentEnemyTarget = null;
            }
        }

        if (currentEnemyTarget == null)
        {
            // Only colliders on the layer named Enemy are considered; if none qualify, newTarget
            // stays null and CalculateState returns Patrol.
            Collider[] hits = Physics.OverlapSphere(transform.position, detectionRange, LayerMask.GetMask("Enemy"));


            float dist = Mathf.Infinity;
            EnemyBase newTarget = null;

            foreach (var hit in hits)
            {
                EnemyBase enemy = hit.GetComponent<EnemyBase>();
                if (enemy != null && !enemy.IsDead())
                {
                    float d = Vector3.Distance(transform.position, enemy.transform.position);
                    if (d < dist)
                    {
                        dist = d;
                        newTarget = enemy;
                    }
                }
            }
            currentEnemyTarget = newTarget;
            if (currentEnemyTarget != null)
            {
                // OnSpotted is called when a looter becomes the new target, not on every frame
                // while it stays targeted.
                if (currentEnemyTarget is looterEnemy looter)
                {
                    looter.OnSpotted();
                }
            }
        }

    }
    public void SpawnProjectile()
    {
        // Does nothing without ammo or a target, so a call after the target was dropped spends no
        // ammo.
        if (currentAmmo <= 0 || currentEnemyTarget == null) return;

        if (bulletPrefab != null && firePoint != null)
        {
            GameObject bulletObj = Instantiate(bulletPrefab, firePoint.position, Quaternion.identity);
            Guard_bullet bulletScript = bulletObj.GetComponent<Guard_bullet>();
            // Passes 5 as damage and 1 second as lifetime; the bullet schedules its own
            // destruction after that lifetime.
            bulletScript.Initialize(currentEnemyTarget.transform, 5f, 1f, bulletSpeed);
        }

        currentAmmo--;
        attackTimer = attackCooldown;

        if (currentAmmo <= 0)
        {
            // ChangeState is called directly, so the next CalculateState finds Reloading already
            // set and holds it for reloadTime seconds.
            ChangeState(GuardState.Reloading);
        }
    }
    private void FinishReloadLogic()
    {
        currentAmmo = maxAmmo;
    }

    void UpdateAnimations()
    {
        // SpawnProjectile resets attackTimer, which turns this flag off until the cooldown has run
        // out.
        bool isShooting = currentGuardState == GuardState.Combat && attackTimer <= 0 && currentAmmo > 0;
        bool isReloading = currentGuardState == GuardState.Reloading;
        // Small residual velocities under 0.1 do not count as walking.
        bool isMoving = !myAIPath.isStopped && myAIPath.velocity.magnitude > 0.1f;

        animator.SetBool("IsShooting", isShooting);
        animator.SetBool("IsReloading", isReloading);
        animator.SetBool("IsMoving", isMoving);
    }
    /// <summary>
    /// Tries up to 10 random spots within patrolRadius of the player, at the guard's own height,
    /// and returns the first one whose nearest graph node is walkable, snapped to that node's
    /// position. After 10 misses it falls back to the player's position.
    /// </summary>
    Vector3 GetRandomReachablePointNearPlayer()
    {
        Vector3 center = playerTransform.position;

        for (int i = 0; i < 10; i++)
        {
            Vector2 randomCircle = Random.insideUnitCircle * patrolRadius;
            Vector3 guessPoint = new Vector3(center.x + randomCircle.x, transform.position.y, center.z + randomCircle.y);

            NNInfo info = AstarPath.active.GetNearest(guessPoint, NNConstraint.Default);

            if (info.node != null && info.node.Walkable)
            {
                return (Vector3)info.node.position;
            }
        }
        return center;
    }
}
