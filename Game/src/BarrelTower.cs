/*
 * Tower that fires BarrelProjectile barrels from its muzzle and snaps its facing to one of four
 * directions toward the target. The count in specialUpgradesApplied drives its behaviour. Exactly
 * two upgrades allow a bonus barrel after kills reported by its barrels. Three make each attack
 * release three barrels.
 */
using UnityEngine;

public class BarrelTower : TurretBase
{
    [Header("Tower Settings")]
    public GameObject barrelPrefab;
    public bool canSpawnBarrelAfterKill = true;
    public override void AttackSingleTarget()
    {
        if (PauseMenuManager.GameIsPause)
            return;
        // Only one round is required here, yet the three-barrel release spends three, one for each
        // FireSingleBarrel call.
        if (target != null && currentAmmo > 0)
        {
            if (specialUpgradesApplied.Count == 3)
            {
                ReleaseThreeBarrels();
            }
            else
            {
                FireSingleBarrel();
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (target == null)
            return;

        Vector3 direction = (target.position - transform.position).normalized;
         
        // Picks the dominant horizontal axis; for example, direction (0.8, 0, -0.6) gives 90
        // degrees, and ties fall to the z branch.
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.z))
        {
             
            transform.rotation = Quaternion.Euler(0f, direction.x > 0 ? 90 : -90, 0);
        }

        else
        {
             
            transform.rotation = Quaternion.Euler(0f, direction.z > 0 ? 0 : 180, 0);
        }
    }

    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        base.ApplySpecialUpgrade(upgradeIndex);

        // Switches on the count read after the base call; only a count of zero has an effect here,
        // adding 2 to explosionRadius.
        switch (specialUpgradesApplied.Count)
        { 
            case 0:
                IncreaseAreaOfDamage();
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }
    private void IncreaseAreaOfDamage()
    {
        turretStats.explosionRadius += 2f;
    }
    public void OnEnemyKilled()
    {
        // The flag and the five-second Invoke act as a cooldown, so several kills reported at once
        // spawn one barrel; Invoke calls CanSpawnBarrel by name, so renaming that method breaks
        // the reset.
        if (canSpawnBarrelAfterKill && specialUpgradesApplied.Count == 2)
        {
            canSpawnBarrelAfterKill = false;
            GameObject newBarrel = Instantiate(barrelPrefab, muzzle.position, Quaternion.identity);
            // Bonus barrels get a fixed lifetime of 20 and use no ammo.
            newBarrel.GetComponent<BarrelProjectile>().Initialize(muzzle.forward, currentDamage, 20, turretStats.speed, this, storedElement, turretStats.explosionRadius, this);
            Invoke("CanSpawnBarrel", 5f);
        }
    }
    private void CanSpawnBarrel()
    {
        canSpawnBarrelAfterKill = true;
    }

    private void FireSingleBarrel()
    {
        GameObject newBarrel = Instantiate(barrelPrefab, muzzle.position, Quaternion.identity);
        newBarrel.GetComponent<BarrelProjectile>().Initialize(muzzle.forward, currentDamage, turretStats.lifetime, turretStats.speed, this, storedElement, turretStats.explosionRadius, this);
        currentAmmo--;
    }
    private void ReleaseThreeBarrels()
    {
        for (int i = 0; i < 3; i++)
        {
            FireSingleBarrel();
        }
    }
}
