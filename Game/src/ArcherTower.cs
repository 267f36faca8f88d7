/*
 * Fires one projectile from the muzzle at the current target while ammo remains, uses one round,
 * then runs the base turret's attack step.
 */
using UnityEngine;

public class ArcherTower : TurretBase
{
    public GameObject projectilePrefab;

    public override void AttackSingleTarget()
    {
        // No shot is fired and no ammo is spent while paused.
        if (PauseMenuManager.GameIsPause)
            return;

        if (target != null && currentAmmo > 0)
        {
            GameObject proj = Instantiate(projectilePrefab, muzzle.position, Quaternion.identity);
            proj.GetComponent<Projectile>().Initialize(target, currentDamage,missChance, turretStats.lifetime, turretStats.speed,this,storedElement, null);
            currentAmmo--;
            base.AttackSingleTarget();
        }
    }
}
