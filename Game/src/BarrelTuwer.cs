/*
 * Turns the turret toward whichever of the four world axis directions lies closest to its target
 * and launches barrel projectiles from the muzzle while ammo lasts. Targeting sweeps four boxes
 * around the tower and drops flyers when flying attack is off. It also drops enemies whose line
 * from the muzzle is blocked, then picks the survivor nearest the tower. Three special upgrades
 * shorten reloading, turn on stunning for launched barrels, and raise both the ammo and the number
 * of calls counted per launch animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class BarrelTuwer : TurretBase
{
    [SerializeField] public GameObject barrelObject;
    public float BarrelForce;
    private int _shootBarrel;
    public int BarrelShootNumber = 1;

    [Space(10)][Header("Upgrate Settings")] 
    [SerializeField] private float ReloadTimeUpgrade = 3;
    [SerializeField] private float TimeEnemyStun = 3;
    [SerializeField] private int BarrelShootNumberUpgrade = 3;
    /// <summary>
    /// Makes the ammo refill of the third upgrade happen only the first time it is applied.
    /// </summary>
    private bool upgradeAmmoGiven;
    [SerializeField] private bool StunEnemy;
    public Transform muzzle;

    // Add a detection length property for the box cast
    public float detectionLength = 10f;
    public float detectionWidth = 2f;
    public float detectionHeight = 3f; // New height for the box cast
    public bool CanFlyAttack = true;


    // Predefined rotations for the box cast
    private static readonly Quaternion[] DetectionRotations = new Quaternion[]
    {
        Quaternion.Euler(0, 0, 0),   // Forward
        Quaternion.Euler(0, 90, 0),  // Right
        Quaternion.Euler(0, 180, 0), // Back
        Quaternion.Euler(0, 270, 0)  // Left
    };

    /// <summary>
    /// Enemies build up here across scans and leave only when destroyed or farther than
    /// detectionLength from the tower.
    /// </summary>
    private List<Transform> enemiesInRange = new List<Transform>();

    // Layer masks for detection and obstruction
    private int enemyLayerMask;
    private int obstacleLayerMask;

    public override void Update()
    {
        base.Update();
        if (target != null)
        {
            // LookRotation receives a world axis, so the tower turns in 90 degree steps instead of
            // following the exact bearing. Lerp clamps its factor at 1, so a large rotationSpeed
            // times deltaTime makes the turn instant.
            Quaternion lookRotation = Quaternion.LookRotation(GetCloserDirection(target));
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, turretStats.rotationSpeed * Time.deltaTime);
        }
    }

    public override void AttackSingleTarget()
    {
        if (PauseMenuManager.GameIsPause)
        {
            return;
        }

        if (target != null && currentAmmo > 0)
        {
            GameObject projectile = Instantiate(barrelObject, muzzle.position, Quaternion.identity);
            projectile.transform.forward = muzzle.forward;
            var barrel = projectile.GetComponent<BarrelPorjectile>();
            barrel.damage = currentDamage;
            // Copies the stun flag and duration before Initialize, so each barrel carries the
            // settings in force at launch.
            UpgradeBullet(barrel);
            barrel.Initialize(target, currentDamage, missChance, turretStats.lifetime, turretStats.speed, this, storedElement, null);
            currentAmmo--;
            base.AttackSingleTarget();
        }
    }

    private void UpgradeBullet(BarrelPorjectile barrel)
    {
        barrel.StunEnemy = StunEnemy;
        barrel.TimeStun = TimeEnemyStun;
    }

    private Vector3 GetCloserDirection(Transform target)
    {
        // Predefined directions: Forward, Back, Left, Right in local tower space
        List<Vector3> directions = new List<Vector3>
        {
            Vector3.forward, // Forward
            Vector3.back,    // Back
            Vector3.left,    // Left
            Vector3.right    // Right
        };

        Vector3 directionToTarget = (target.position - transform.position).normalized;

        float closestAngle = float.MaxValue;
        Vector3 bestDirection = transform.forward;

        // Only a strictly smaller angle replaces the best one, so ties keep the earlier entry. For
        // example, a target exactly between forward and right picks forward.
        foreach (var dir in directions)
        {
            float angle = Vector3.Angle(dir, directionToTarget);

            if (angle < closestAngle)
            {
                closestAngle = angle;
                bestDirection = dir;
            }
        }

        return bestDirection;
    }
    public void shooting()
    {
        // With BarrelShootNumber at 3, the first two calls only count, and the third fires the
        // ShootBarrel trigger and resets the count. At 1, every call fires it.
        _shootBarrel++;
        if (_shootBarrel >= BarrelShootNumber)
        {
            anim.SetTrigger("ShootBarrel");
            _shootBarrel = 0;
        }
    }


    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        base.ApplySpecialUpgrade(upgradeIndex);
        switch (upgradeIndex)
        {
            case 0:
                FirstSpecialUpgrade();
                break;
            case 1:
                SecondSpecialUpgrade();
                break;
            case 2:
                ThirdSpecialUpgrade();
                break;

            default:
                break;
        }
    }

    private void FirstSpecialUpgrade()
    {
        reloadingTime = ReloadTimeUpgrade;
    }

    private void SecondSpecialUpgrade()
    {
        StunEnemy = true;
    }

    private void ThirdSpecialUpgrade()
    {
        // Sets both the reload amount and the number of calls per launch animation to the same
        // upgrade value.
        ReloadAmmo = BarrelShootNumberUpgrade;
        BarrelShootNumber = BarrelShootNumberUpgrade;
        if (!upgradeAmmoGiven)
        {
            currentAmmo = BarrelShootNumberUpgrade;
        }
        upgradeAmmoGiven = true;
    }

    public override void Start()
    {
        // Box casts look at the Enemy and Stealth layers, and the line-of-sight ray adds Obstacle
        // on top of those.
        enemyLayerMask = LayerMask.GetMask("Enemy", "Stealth");
        obstacleLayerMask = LayerMask.GetMask("Obstacle");
        if (muzzle == null)
        {
            Debug.LogError("Muzzle Transform is not assigned on " + gameObject.name);
            // Falling back to the tower's own transform gives the muzzle-based spawning and
            // raycasts a position to use.
            muzzle = transform; // Fallback to the turret's transform
        }
    }

    public override void DetectTarget()
    {
        // Remove null or out-of-range enemies
        enemiesInRange.RemoveAll(enemy =>
            enemy == null || Vector3.Distance(transform.position, enemy.position) > detectionLength);

        HashSet<Transform> detectedEnemies = new HashSet<Transform>();

        float closestDistance = Mathf.Infinity;
        Transform closestEnemy = null;
        // The default half extents are (1, 1.5, 5). The box starts centred on the tower and sweeps
        // detectionLength, so each cast spans about 5 units behind to 15 units ahead along its
        // axis. The list pruning above uses a plain distance of detectionLength instead.
        Vector3 boxHalfExtents = new Vector3(detectionWidth / 2, detectionHeight / 2, detectionLength / 2);

        // Loop through predefined rotations
        foreach (var rotation in DetectionRotations)
        {
            Quaternion combinedRotation = transform.rotation * rotation; // Combine tower rotation with cast rotation
            Vector3 castDirection = combinedRotation * Vector3.forward;

            RaycastHit[] boxCastHits = Physics.BoxCastAll(
                transform.position,
                boxHalfExtents,
                castDirection,
                combinedRotation,
                detectionLength,
                enemyLayerMask
            );

            foreach (RaycastHit hit in boxCastHits)
            {
                // An enemy hit by several casts is handled once. It goes into the set before the
                // flyer and line-of-sight checks, so skipped enemies still end up in
                // enemiesInRange.
                Transform potentialTarget = hit.transform;

                // Prevent duplicate processing
                if (!detectedEnemies.Add(potentialTarget)) continue;

                // A tower that can't hit flyers passes over them to the nearest enemy it can hit.
                EnemyBase enemyEntity = potentialTarget.GetComponent<EnemyBase>();
                if (enemyEntity != null && enemyEntity.canFly() && CanFlyAttack == false) continue;

                // Check for obstructions
                Vector3 directionToEnemy = (potentialTarget.position - muzzle.position).normalized;
                float distanceToEnemy = Vector3.Distance(muzzle.position, potentialTarget.position);

                // The ray checks obstacles and enemies together, so another enemy standing in
                // front also blocks the target. When the ray hits nothing at all, the target is
                // kept.
                if (Physics.Raycast(muzzle.position, directionToEnemy, out RaycastHit obstructionHit, distanceToEnemy,
                        obstacleLayerMask | enemyLayerMask))
                {
                    if (obstructionHit.transform != potentialTarget)
                    {
                        continue; // Skip if the path is obstructed
                    }
                }

                // Nearest is judged from the tower's position, while line of sight is judged from
                // the muzzle.
                float distanceToTarget = Vector3.Distance(transform.position, potentialTarget.position);
                if (distanceToTarget < closestDistance)
                {
                    closestDistance = distanceToTarget;
                    closestEnemy = potentialTarget;
                }
            }
        }

        // Add new valid detections to the persistent list
        foreach (var enemy in detectedEnemies)
        {
            if (!enemiesInRange.Contains(enemy))
            {
                enemiesInRange.Add(enemy);
            }
        }

        // Set the closest valid enemy to target
        if (closestEnemy != null)
        {
            this.target = closestEnemy;
        }
        else
        {
            // Clearing the target when nothing passes the filters stops the rotation in Update and
            // blocks AttackSingleTarget.
            this.target = null;
        }
    }
}
