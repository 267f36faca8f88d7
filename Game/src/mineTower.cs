/*
 * Mine-launching turret: each attack spawns a mine at the muzzle, gives it the target offset,
 * blast radius, fuse time and knockback flag, then spends one ammo. The shooting counter fires the
 * shoot animation trigger only once every ProjectileShootNumber calls. Special upgrades first
 * shorten reloads, then raise magazine size and shots per trigger, and finally turn on explosive
 * force for later mines.
 */
using UnityEngine;

/// <summary>
/// its not a normal turret 
/// it shoots mines and reloads after
/// 
/// 
/// UPGRADES
/// 1 - reload speeds up
/// 2 - the number of projectiles he shoots goes up
/// 3 - the number of projectiles he shoots goes up and the mines get explosive force
/// </summary>
public class MineTower : TurretBase
{
    public GameObject ProjecitleObject;

    [SerializeField] private float offsetTarget = 3;
    [SerializeField] private int ProjectileShootNumber = 1;
    [SerializeField] private float zoneRate = 3;
    [SerializeField] private float timeToExplosive = 1;

    private int _shootBarrel = 0;

    //upgrade
    [Header("Upgrate settings")]
    [SerializeField] private float reloadTimeUpgrade;
    [SerializeField] private int ProjectileShootNumberUpgrade = 3;
    [SerializeField] private bool ExlosiceForce;

    public override void AttackSingleTarget()
    {
        if (PauseMenuManager.GameIsPause)
            return;

        // With no target or zero ammo nothing is spawned and base.AttackSingleTarget is not
        // called.
        if (target != null && currentAmmo>0)
        {
                GameObject projectile = Instantiate(ProjecitleObject, muzzle.position, Quaternion.identity);
                projectile.transform.forward = muzzle.forward;
                MineProjectie mine = projectile.GetComponent<MineProjectie>();
                mine.getTarget(target, this,offsetTarget, zoneRate, ExlosiceForce);
                mine.timeToExplosive=timeToExplosive;
                mine.damage = currentDamage;

                mine.Initialize(target, currentDamage, missChance,
                        turretStats.lifetime, turretStats.speed, this, storedElement, null);
                currentAmmo--;
                base.AttackSingleTarget();
        }
    }

    public void shooting()
    {
        // Counts calls: with ProjectileShootNumber 3, calls one and two do nothing, and the third
        // fires the trigger and resets the count to 0.
        _shootBarrel++;

        if (_shootBarrel >= ProjectileShootNumber)
        {
            anim.SetTrigger("ShootProjectile");
            _shootBarrel = 0;
        }
    }
   

    #region Upgrade

    /// <summary>
    /// Makes the ammo top-up happen once, whichever of the second and third upgrades runs first.
    /// </summary>
    private bool ammoToppedUp = false;
    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        // Always call the base first to release wires/level up correctly
        base.ApplySpecialUpgrade(upgradeIndex);

        // Indexes outside 0 to 2 run only the base upgrade.
        switch (upgradeIndex)
        {
            case 0: FirstSpecialUpgrade();  break;
            case 1: SecondSpecialUpgrade(); break;
            case 2: ThirdSpecialUpgrade();  break;

        }
    }

    private void FirstSpecialUpgrade()
    {
        reloadingTime = reloadTimeUpgrade;
    }

    private void SecondSpecialUpgrade()
    {
        // Magazine size and shots per trigger both become ProjectileShootNumberUpgrade, 3 by
        // default.
        ReloadAmmo = ProjectileShootNumberUpgrade;
        ProjectileShootNumber= ProjectileShootNumberUpgrade;

        if(!ammoToppedUp)
            currentAmmo = ProjectileShootNumberUpgrade;

        ammoToppedUp = true;
    }

    private void ThirdSpecialUpgrade()
    {
        ExlosiceForce = true;
        ReloadAmmo = ProjectileShootNumberUpgrade;
        ProjectileShootNumber = ProjectileShootNumberUpgrade;

        if (!ammoToppedUp)
            currentAmmo = ProjectileShootNumberUpgrade;

        ammoToppedUp = true;
    }
    #endregion








}
