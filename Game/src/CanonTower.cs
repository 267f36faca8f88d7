/*
 * Artillery tower that aims at the farthest visible enemy in range and fires BombProjectile
 * shells. DetectTarget keeps enemiesInRange up to date and chooses the target, and
 * AttackDeployable fires toward it. Damage per shell depends on the upgrades present at the moment
 * of firing. The shells read specialUpgradesApplied for their own upgrade effect.
 */
using UnityEngine;

public class CanonTower : TurretBase
{
    public GameObject projectilePrefab;
    [SerializeField] private float doubleDamageUpgrade3 = 2f; 

     

    public override void AttackDeployable()
    {
        base.AttackDeployable();
        if (target != null && currentAmmo > 0)
        {
            // Direction is measured from the tower's position, not the muzzle, to the target.
            Vector3 direction = (target.transform.position - transform.position).normalized;
            FireCannon(direction, currentDamage); 
        }


    }
    private void FireCannon(Vector3 direction, float baseDamage)
    {
        // While the game is paused nothing is fired and no ammo is spent.
        if (PauseMenuManager.GameIsPause)
            return;
        bool hasTripleCannon = specialUpgradesApplied.Contains(1);
        bool hasDoubleDamage = specialUpgradesApplied.Contains(2);

        // Example: base 10 with both upgrades becomes 20 after doubling, then 10 per shell because
        // the extra shell splits the damage; with only the extra-shell upgrade, each shell gets 5.
        float upgradedDamage = hasDoubleDamage ? baseDamage * doubleDamageUpgrade3 : baseDamage;
        float normalBombDamage = hasTripleCannon ? upgradedDamage / 2 : upgradedDamage;
        

        if (hasTripleCannon)
        {
            GameObject extraProjectile = Instantiate(projectilePrefab, muzzle.position, Quaternion.identity);
            // The extra shell gets 0.5 more upward speed than the main shell, and both together
            // cost one ammo.
            extraProjectile.GetComponent<BombProjectile>().Launch(target, direction, turretStats.arcHeight + 0.5f, normalBombDamage, turretStats.ProjectileForce, turretStats.explosionRadius, this); 
        }
        GameObject shootProjectile = Instantiate(projectilePrefab, muzzle.position, Quaternion.identity);
        shootProjectile.GetComponent<BombProjectile>().Launch(target, direction, turretStats.arcHeight, normalBombDamage, turretStats.ProjectileForce, turretStats.explosionRadius, this);
        currentAmmo--;
    }

     

    public override void DetectTarget()
    {
        Collider[] enemiesDetected = Physics.OverlapSphere(transform.position, attackRange, LayerMask.GetMask("Enemy", "Stealth"));
        // Drops destroyed enemies and those now out of range before new detections are added.
        enemiesInRange.RemoveAll(enemy => enemy == null || Vector3.Distance(transform.position, enemy.position) > attackRange);
        if (enemiesDetected.Length > 0)
        {
            float furthestDistance = 0f;
            Transform newTarget = null;
            foreach (Collider enemy in enemiesDetected)
            {
                Transform enemyTransform = enemy.transform;
                if (!enemiesInRange.Contains(enemyTransform))
                {
                    enemiesInRange.Add(enemyTransform);
                }
                Vector3 dirToEnemy = (enemyTransform.position - muzzle.position).normalized;
                 
                float distanceToEnemy = Vector3.Distance(muzzle.position, enemyTransform.position);
                // If the ray hits nothing, the enemy counts as visible; if something else is hit
                // first, it is skipped. When every detected enemy is blocked, target becomes null.
                if (Physics.Raycast(muzzle.position, dirToEnemy, out RaycastHit hit, distanceToEnemy, LayerMask.GetMask("Default", "Obstacle", "Enemy")))
                {
                    if (hit.transform != enemyTransform)
                    {
                        continue; // Skip this enemy since it's blocked
                    }
                }

                // Distance is measured from the tower, while visibility used the muzzle; the
                // farthest visible enemy wins.
                float distance = Vector3.Distance(transform.position, enemyTransform.position);
                if (distance > furthestDistance)
                {
                    furthestDistance = distance;
                    newTarget = enemyTransform;
                }
            }
            target = newTarget;
        }
        else
        {
            target = null;
        }
    }
    /// <summary>
    /// Upgrades have no immediate effect here; their indices are checked when firing (1 for the
    /// extra shell, 2 for the damage multiplier) and by BombProjectile (0 for the damage area).
    /// </summary>
    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        base.ApplySpecialUpgrade(upgradeIndex);

        switch (upgradeIndex)
        { 
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }

}
