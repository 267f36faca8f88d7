/*
 * Fires one projectile per attack while ammo lasts and has three special upgrades. They give a
 * longer attack range, a shorter reload that also clears the attack cooldown at 1 or less, and a
 * new base damage plus a separate damage for elite targets.
 */
using UnityEngine;

public class bowTower : TurretBase
{
    [Header("Upgrade Values")]
    [SerializeField] private float AttackRange = 10f;
    [SerializeField] private float reloadTime = 2f;

    [SerializeField] private int EnemyDamage = 60;
    [SerializeField] private int damageElie = 70;

    public GameObject projectoleObject;

    private bool elite;



    public override void AttackSingleTarget()
    {
        if (PauseMenuManager.GameIsPause)
        {
            return;
        }

        if (target != null && currentAmmo > 0)
        {
            GameObject projectile = Instantiate(projectoleObject, muzzle.position, Quaternion.identity);
            Projectile bullet = projectile.GetComponent<Projectile>();
            int damage = 0;
            // Elite damage applies only after the third upgrade. With the defaults, an elite
            // target takes 70 and any other target takes currentDamage, which that upgrade sets to
            // 60.
            if (target.GetComponent<EnemyBase>().isElite && elite)
            {
                damage = damageElie;
            }
            else
            {
                damage = currentDamage;
            }
            bullet.Initialize(target, damage, missChance, turretStats.lifetime, turretStats.speed, this, storedElement, null);
            currentAmmo--;
            base.AttackSingleTarget();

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
        attackRange = AttackRange;
    }
    void SecondSpecialUpgrade()
    {
        reloadingTime = reloadTime;
        // With the default of 2, this branch does not run.
        if(reloadTime <= 1)
        {
            attackCooldown = 0;
        }
    }
    void ThirdSpecialUpgrade()
    {
        currentDamage = EnemyDamage;
        elite = true;
    }


}
