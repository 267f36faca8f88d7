/*
 * Fires acid projectiles and applies this tower's three special upgrades. Each shot copies the
 * current zone settings into a grandTowerBullet, which passes them to an AcidDamage zone when it
 * hits an enemy. The first two upgrades overwrite the zone radius and the slow percentage. The
 * third sets a flag, after which Update rebuilds currentDamage every frame from nearby broken
 * JunkTowers.
 */
using System;
using UnityEngine;

/// <summary>
/// Acid tower: its projectiles leave slowing damage zones, and the third upgrade scales damage by
/// broken junk towers nearby.
/// </summary>
public class GrandTower : TurretBase
{
    [Space(10)]
    public GameObject projectilePrefab;
    [SerializeField] private float damageTimer;
    [SerializeField] private float percentageSpeedAcid;
    [SerializeField] private int acidDamagePerSecond = 10;
    [SerializeField] private float acidDuration = 2;
    [Space(10)]
    [SerializeField] private float acidWidth = 2f;

    [Space(10)]
    [Header("Upgrate Values")]
    [SerializeField]
    private float UpgrateAcidWidth;
    [SerializeField] private float UpgratePercentageSpeedAcid;
    bool hasThirdUpgrade;
    [SerializeField] private int UpgrateDamageWithJunk = 3;



    public static Action<TurretBase> feedGrandTorwe;

    public override void AttackSingleTarget()
    {
        // Returns while paused, before any ammo is spent or any projectile is spawned.
        if (PauseMenuManager.GameIsPause)
        {
            return;
        }

        // No target or zero ammo means no shot, and the base attack is skipped as well.
        if (target != null && currentAmmo > 0)
        {
            GameObject projectile = Instantiate(projectilePrefab, muzzle.position, Quaternion.identity);
            grandTowerBullet bullet = projectile.GetComponent<grandTowerBullet>();
            // Zone settings are copied per shot, so upgrades apply to later shots only.
            bullet.setValues(acidWidth, damageTimer, acidDamagePerSecond, acidDuration, percentageSpeedAcid);
            bullet.Initialize(target, currentDamage, missChance, turretStats.lifetime, turretStats.speed, this, storedElement, null);
            currentAmmo--;
            base.AttackSingleTarget();
        }
    }

    public void FeedMe(TurretBase tower)
    {
        Debug.Log("Grand, tower destroy in the range feed me!");
    }

    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        // The base handling runs for every index, so indexes outside 0 to 2 get only that.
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
        // This replaces the radius rather than adding to it, so applying it twice changes nothing.
        acidWidth = UpgrateAcidWidth;
    }
    void SecondSpecialUpgrade()
    {
        percentageSpeedAcid = UpgratePercentageSpeedAcid;
    }
    void ThirdSpecialUpgrade()
    {
        hasThirdUpgrade = true;
    }


    public override void Update()
    {
        base.Update();
        if (hasThirdUpgrade)
        {
            CheckJunk();
        }
    }

    /// <summary>
    /// Runs every frame once unlocked; each broken JunkTower within attackRange adds
    /// UpgrateDamageWithJunk, e.g. base 20 with 2 junk at 3 gives 26.
    /// </summary>
    public void CheckJunk()
    {
        int junkCount = 0;
        foreach (var hit in Physics.OverlapSphere(transform.position, attackRange))
        {

            JunkTower junk = hit.GetComponent<JunkTower>();
            if (junk == null) { continue; }
            if (junk.isBroke)
            {
                junkCount++;
            }

        }
        // Rebuilt from turretStats.damage on each call, so the bonus never stacks across frames
        // and drops when junk leaves range. Example: base 20 with 3 broken junk at 3 each gives
        // 29.
        currentDamage = turretStats.damage + junkCount * UpgrateDamageWithJunk;

    }
}
