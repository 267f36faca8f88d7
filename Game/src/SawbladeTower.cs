/*
 * Tower that fires chaining saws. Each shot needs a target and one ammo, and it does nothing while
 * the game is paused. The shot gets the nearest enemies, as many as jumps, so jumps sets how far a
 * saw chains. Special upgrade 0 raises jumps to 3; SawProjectile reads indices 1 and 2 from
 * specialUpgradesApplied itself.
 */
using UnityEngine;
using Unity.VisualScripting;

public class SawbladeTower : TurretBase
{
    public GameObject projectilePrefab;
    [SerializeField] private int jumps = 1;
    private int lastMaxAmmo = 0;
    public float explosionForce;    

    public override void Awake()
    {
        base.Awake();

        // Captured once after base setup, so lastMaxAmmo keeps the first ammo value.
        if (lastMaxAmmo == 0)
            lastMaxAmmo = currentAmmo;
    }

    public override void AttackSingleTarget()
    {
        if (PauseMenuManager.GameIsPause)
        {
            return; 
        }

        if (target != null && currentAmmo > 0)
        {
            GameObject bulletGo = Instantiate(projectilePrefab, muzzle.position, Quaternion.identity);
            SawProjectile bulletScript = bulletGo.GetComponent<SawProjectile>();
            // The number of enemies returned becomes the saw's maxHits.
            bulletScript.Initialize(GetNearestEnemies(jumps), currentDamage, turretStats.lifetime, turretStats.speed,this,storedElement);

            currentAmmo -= 1;

            // Runs the base attack only after a saw was spawned and ammo spent.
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
                break;
            case 2:
                break;
        }
    }
    void FirstSpecialUpgrade()
    {
        jumps = 3;
        Debug.LogError("SawBlade upgrade the Jumps: " + jumps);
    }

}
