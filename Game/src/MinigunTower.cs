/*
 * Fires single projectiles that can home on the target. Whether a shot homes depends on a miss
 * chance that is passed to Projectile. Upgrade index 0 speeds up the fire animation, index 1 sets
 * noReload, and index 2 raises the miss chance.
 */
using UnityEngine;

public class MinigunTower : TurretBase
{
    public GameObject projectilePrefab;
    [Header("fire rate upgrade 1 is the same -> 2 is double")]
    public float fireRateUpgrade = 1.5f;
    /// <summary>
    /// Projectile flies straight only when Random.value is above this value. At 0.6 about 40% of
    /// shots fly straight and the rest home in.
    /// </summary>
    public float fireMissChance = 0.6f;

    public float upgradeFireMissChange = 0.9f;
  

   public override void Update()
    {
        base.Update();
   
    }

    public override void AttackSingleTarget()
    {
        if (PauseMenuManager.GameIsPause) return;

        // Only ammo is checked here, not the target.
        if (currentAmmo > 0)
        {
           
            GameObject projectile = Instantiate(projectilePrefab, muzzle.position, Quaternion.identity);

            projectile.GetComponent<Projectile>().Initialize(target, currentDamage, fireMissChance, turretStats.lifetime, turretStats.speed, this, storedElement);

            currentAmmo--;
            base.AttackSingleTarget();
        }
    }

    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        base.ApplySpecialUpgrade(upgradeIndex);
        Debug.LogError("Upgrade: " + upgradeIndex);
        switch (upgradeIndex)
        {
            case 0:
                FireRateUpgrade();
                break;
            case 1:
                NoReloadUpgrade();
                break;
            case 2:
                MissChanceUpgrade();
                break;
            default:
                Debug.LogWarning("Unknown upgrade index");
                break;
        }
    }

    void FireRateUpgrade()
    {
        // The value goes to the animator parameter fireRate. The header above says 2 gives double
        // speed.
        anim.SetFloat("fireRate", fireRateUpgrade);
    }

    void NoReloadUpgrade()
    {
        noReload = true;
    }

    void MissChanceUpgrade()
    {
        // This raises the miss chance from 0.6 to 0.9, so roughly 90% of later shots home in on
        // the target.
        fireMissChance = upgradeFireMissChange;
    }
  
   

}
