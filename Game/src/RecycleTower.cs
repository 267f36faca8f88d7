/*
 * Lobs RecycleProjectile bombs and collects gold from kills. OnEnemyKilled adds gold for kills or
 * assists on enemies this tower has damaged. OnTriggerEnter subscribes RefundNearbyExplodingTowers
 * to the AddBonusToRecycleTower event of each tower that enters its trigger; through that handler,
 * part of an exploding tower's cost is also added. Once the collected gold reaches goldCost times
 * explosionThresholdMultiplier, the Collect animation trigger fires. Special upgrade index 1 sets
 * a new cooldown and makes elite kills drop a tech pickup. Index 2 raises the threshold multiplier
 * and enlarges the bomb's slow area.
 */
using System.Collections.Generic;
using UnityEngine;
using static TurretBase;

public class RecycleTower : TurretBase
{
    public GameObject projectilePrefab;

    [SerializeField]
    private float accumulatedGold = 0f;
    public float bonusGoldPerKill = 10f;
    public float bonusGoldPerAssist = 5f;
    public float towerKillGoldBonus = 5f; // Gold given to nearby towers when killed by this tower

    /// <summary>
    /// For example, with goldCost 100 the threshold is 400. After upgrade index 2 the multiplier is
    /// 5 and the threshold is 500.
    /// </summary>
    public float explosionThresholdMultiplier = 4f; // Explodes at 4x gold cost
    public float interestMultiplier = 1f;

    private static int towerCount = 0;

    /// <summary>
    /// For example, a nearby tower that cost 200 adds 60 when it explodes.
    /// </summary>
    public float refundPercentage = 0.3f; // % gold returned to Recycle Towers when nearby tower explodes
    [SerializeField]
    List<TurretBase> towersInRange;
    public float techPartDropChance = 0.5f;
    public float techPartToGive = 0.5f;

    public float upgradeCoolDown = 2f;
    public float slowUpgradedAreaScale = 2f;

    public override void Update()
    {
        base.Update();
        


    }

 
    public override void AttackDeployable()
    {
        if (PauseMenuManager.GameIsPause) return;

        // The base attack runs first, before this tower's own ammo and target checks.
        base.AttackDeployable();

        if (target != null && currentAmmo > 0)
        {
            Vector3 direction = (target.transform.position - transform.position).normalized;
            GameObject projectile = Instantiate(projectilePrefab, muzzle.position, Quaternion.identity);
            RecycleProjectile bomb = projectile.GetComponent<RecycleProjectile>();
            // With upgrade index 2 and the default scale of 2, the slow area is doubled on every
            // axis.
            if (specialUpgradesApplied.Contains(2))
            {
                bomb.slowScale = Vector3.one * slowUpgradedAreaScale;
            }
            else
            {
                bomb.slowScale = Vector3.one;
            }
            bomb.Launch(target, direction, turretStats.arcHeight, currentDamage, turretStats.ProjectileForce, turretStats.explosionRadius, this);
            currentAmmo--;
        }
    }


    public void OnEnemyKilled(EnemyBase enemy, bool isAssist)
    {
        if (isAssist)
        {
            Debug.Log("Recycle Tower Assisted killed enemy: " + enemy.IsDamagedByRecycle());
        }
        else
        {
            Debug.Log("Recycle Tower killed enemy: " + enemy.IsDamagedByRecycle());
        }

        if (enemy.isElite && specialUpgradesApplied.Contains(1))
        {
            // Requires pickupsPrefab to have at least two entries. The pickup appears at this
            // tower's position.
            var pickup = Instantiate(CollectorBase.Instance.pickupsPrefab[1], transform.position, Quaternion.identity);
            pickup.Type = Mineral.MineralType.Tech;
        }

        // Called for every kill reported here, whether or not this tower damaged the enemy.
        enemy.SetMoneyAccumulated();
        // If this enemy was damaged by the Recycle Tower
        if (enemy.IsDamagedByRecycle())
        {
            // With the defaults, a kill adds 10 gold and an assist adds 5.
            float goldGained = isAssist ? bonusGoldPerAssist : bonusGoldPerKill;
            accumulatedGold += goldGained;
            GrantNearbyTowersGold(towerKillGoldBonus);
            Debug.Log($"Enemy killed and the Gold added: {goldGained}, accumulated gold iss: {accumulatedGold}");
        }

        // Elite enemy kill part boost chance
        if (enemy.isElite && Random.value < techPartDropChance)
        {
            Debug.Log("Elite enemy killeddd tech part awarded");
        }

        // Explode when threshold is met
        if (accumulatedGold >= goldCost * explosionThresholdMultiplier && !isExploded)
        {

            Debug.LogError("CCCCCC the goldCose: " + goldCost + " and the accumulatedGold: " + accumulatedGold + " and the number is: " + (goldCost * explosionThresholdMultiplier));
            // This check runs on every reported kill, so the trigger fires again on each later
            // kill while the gold stays at or above the threshold and isExploded is false.
            anim.SetTrigger("Collect");
        }
    }

    private void GrantNearbyTowersGold(float goldAmount)
    {
        foreach (TurretBase tower in GetTowersInRange())
        {
            Debug.Log($"Nearby tower granted {goldAmount} gold.");
        }
    }

    private List<TurretBase> GetTowersInRange()
    {

        Debug.LogError("Get the towers around!");
        List<TurretBase> towers = new List<TurretBase>();
        // For example, an attack range of 10 gives a search radius of 15.
        float range = turretStats.attackRange * 1.5f; // Detect nearby towers

        Collider[] hitTowers = Physics.OverlapSphere(transform.position, range, LayerMask.GetMask("Building"));
        foreach (Collider col in hitTowers)
        {
            // A tower is only counted if its collider is on the Building layer and also tagged
            // Tower. This tower itself is left out.
            if (col.CompareTag("Tower"))
            {
                TurretBase tower = col.GetComponent<TurretBase>();
                if (tower != null && tower != this) towers.Add(tower);
            }
        }
        Debug.Log($"Found {towers.Count} near tower");

        // The cached list is replaced on every call.
        towersInRange = towers;
        return towers;
    }

 

    /// <summary>
    /// Handler for a nearby tower's AddBonusToRecycleTower event. The refund is based on that
    /// tower's goldCost.
    /// </summary>
    public void RefundNearbyExplodingTowers(TurretBase tower)
    {
        Debug.LogError("Tower in Range explose we need to add more gold to this !!!!");
        accumulatedGold += tower.goldCost * refundPercentage;
    }

    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
  
        // Index 0 has no case here. Indices 1 and 2 also take effect through the
        // specialUpgradesApplied checks in AttackDeployable and OnEnemyKilled.
        switch (upgradeIndex)
        {
           
            case 2:
                explosionThresholdMultiplier++;
            break;
            case 1:
                attackCooldown = upgradeCoolDown;
            break;
           
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (other.CompareTag("Tower"))
        {
            Debug.LogError("New Tower Builded in my range!");
            // Each += adds one more handler, so a tower that enters the trigger twice gets two
            // subscriptions and refunds twice when it explodes.
            other.GetComponent<TurretBase>().AddBonusToRecycleTower += RefundNearbyExplodingTowers;
        }

    }


}
