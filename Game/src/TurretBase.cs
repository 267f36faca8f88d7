/*
 * A turret building's combat loop. Awake copies base values from its TurretStats asset into
 * per-instance fields, which upgrades and buffs then change. Each Update, unless the turret is
 * stunned or exploded, it finds the nearest visible enemy, turns the wheel toward it and sets the
 * Animator's IsShooting flag. Shots go through DoAttack, which rechecks cooldown and ammo and
 * dispatches on the attack type to virtual methods. Empty ammo starts a timed reload that pauses
 * targeting. Destruction frees the grid cell and fires the recycle and grand-tower callbacks.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using UnityEngine;

public class TurretBase : Building
{
    [Header("Turret Stats")]
    public TurretStats turretStats;
    public Transform muzzle;
    public Transform wheel;
    public GameObject muzzleEffect;

    [Header("Dynamic Stats")]
    public int currentAmmo;
    private int totalAmmoCapacity;
    /// <summary>
    /// While true, Update skips detection, rotation and the shooting flag; Reload sets it and
    /// FinishReload clears it.
    /// </summary>
    private bool isReloading;
    public bool isExploded;
    public int currentDamage;
    public float attackRange;
    public float attackCooldown;
    public float reloadingTime;
    public int ReloadAmmo;
    /// <summary>
    /// Set by Stun and cleared by StunTimer; while true, Update does nothing at all, including the
    /// cooldown countdown.
    /// </summary>
    private bool stun;

    /// <summary>
    /// Counts down by deltaTime on each active frame. DoAttack fires only at or below zero and then
    /// resets it to attackCooldown.
    /// </summary>
    private float attackCooldownTimer;
    /// <summary>
    /// Kept by DetectTarget, which drops entries that were destroyed or moved beyond attackRange.
    /// It adds every collider found, even blocked ones and flyers the tower can't hit.
    /// GetNearestEnemies reads it.
    /// </summary>
    public List<Transform> enemiesInRange = new List<Transform>();

    public Transform target;
    public enum ElementType
    {
        None,
        Poison,
        Electric,
        Explosive
    }
    public ElementType storedElement;

    public Animator anim;
    /// <summary>
    /// When false, flying enemies are skipped as targets and the wheel turns only around the
    /// vertical axis; when true, the wheel looks straight at the target, pitch included.
    /// </summary>
    [SerializeField] public bool CanFlyAttack;

    /// <summary>
    /// OnDestroy passes this turret to both callbacks. The recycle bonus fires only if special
    /// upgrade 0 was applied.
    /// </summary>
    public Action<TurretBase> AddBonusToRecycleTower;
    public Action<TurretBase> FeedGrandTower;

    public int killsThisPhase;

    [Header("Upgrade Info")]
    [SerializeField] public int currentUpgradeLevel;
    [SerializeField] public int maxUpgradeLevel;
    /// <summary>
    /// Indices passed to Upgrade, in order; duplicates are kept, and OnDestroy checks it for index
    /// 0.
    /// </summary>
    [SerializeField] public List<int> specialUpgradesApplied;
    [SerializeField] public int maxSpecialUpgradesApplied;
    /// <summary>
    /// Each of these counters rises by one whenever the matching property setter below stores a new
    /// value.
    /// </summary>
    [SerializeField] public int DamageCurrentLevel;
    [SerializeField] public int AttackRangeCurrentLevel;
    [SerializeField] public int FirerateCurrentLevel;
    [SerializeField] private List<GameObject> buffEffects;
    public TurretUpgradeHandler myUpgradeHandler;

    [SerializeField] private int upgradeSoundEffectIndex;

    [SerializeField] private ParticleSystem particlePrefab; // Particlees for upgrade
    public int explosionSoundEffectIndex;
    public bool noReload;
    public GameObject stunEffect;

    /// <summary>
    /// Copies the asset's base values so that upgrades and buffs change only this instance.
    /// ReloadAmmo starts equal to maxAmmo and is the level every reload fills back to.
    /// </summary>
    public virtual void Awake()
    {
        TowerName = turretStats.turretName;
        currentAmmo = turretStats.maxAmmo;
        currentDamage = turretStats.damage;
        attackRange = turretStats.attackRange;
        attackCooldown = turretStats.attackCooldown;
        reloadingTime = turretStats.reloadTime;
        maxUpgradeLevel = turretStats.maxUpgradeLevel;
        maxSpecialUpgradesApplied = turretStats.maxSpecialUpgradesApplied;
        ReloadAmmo = turretStats.maxAmmo;
        anim = GetComponent<Animator>();
        myUpgradeHandler = GetComponent<TurretUpgradeHandler>();
    }
    public virtual void Start()
    {
        if(TutorialManager.Instance!= null)
        {
            TutorialManager.Instance.OnEventTriggered("BuildTower");
        }
    }
    /// <summary>
    /// Called through Invoke from Update; until this flag is set, the shooting flag stays false.
    /// </summary>
    void IsSpawned()
    {
        anim.SetBool("IsSpawned", true);
    }


    public virtual void Update()
    {
        if (!stun)
        {
            // Schedules this call anew on every unstunned frame, including exploded and reloading
            // ones, so IsSpawned first becomes true about two seconds after the first such frame.
            Invoke("IsSpawned", 2f);
            // An exploded turret still schedules the spawn call but skips the cooldown and
            // everything after.
            if (isExploded)
            {
                return;
            }
            attackCooldownTimer -= Time.deltaTime;
            if (target != null && target.gameObject == null)
            {
                target = null;
            }

            if (!isReloading)
            {
                DetectTarget();
                RotateMuzzleTowardsTarget();
                // Only sets the animation flag. The shot happens when DoAttack is called, which
                // repeats the target, cooldown and ammo checks but not the IsSpawned one.
                if (target != null && attackCooldownTimer <= 0f && currentAmmo > 0 && anim.GetBool("IsSpawned"))
                {
                    anim.SetBool("IsShooting", true);

                }
                else
                {
                    anim.SetBool("IsShooting", false);

                };

                // JunkTower instances never reload here. With noReload, the magazine refills on
                // the same frame with no animation or delay: ReloadAmmo 6 and currentAmmo 0 give
                // missingAmmo 6 and currentAmmo 6.
                if (currentAmmo <= 0 && !(this is JunkTower))
                {
                    if (noReload)
                    {
                        int missingAmmo = ReloadAmmo - currentAmmo;
                        currentAmmo += missingAmmo;
                        isReloading = false;
                        return;
                    }
                    Reload();
                }
            }
        }
    }

    /// <summary>
    /// Targets the closest qualifying enemy, measured from the tower's position rather than the
    /// muzzle. An enemy qualifies if it is within range on the Enemy or Stealth layers, not hidden
    /// behind something else, and not a flyer this tower can't hit. If none qualifies, target
    /// becomes null.
    /// </summary>
    public virtual void DetectTarget()
    {
        // Get all colliders in the attack range
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, attackRange,LayerMask.GetMask("Enemy","Stealth"));

        // Remove all dead enemies from the list
        enemiesInRange.RemoveAll(enemy => enemy == null || Vector3.Distance(transform.position, enemy.position) > attackRange);

        if (hitColliders.Length > 0)
        {
            float minDistance = float.PositiveInfinity;
            Transform closestEnemy = null;

            foreach (var hitCollider in hitColliders)
            {
                Transform enemyTransform = hitCollider.transform;
                if (!enemiesInRange.Contains(enemyTransform))
                {
                    enemiesInRange.Add(enemyTransform); // Add new enemy to the list
                }
                // Check line of sight
                Vector3 directionToEnemy = (enemyTransform.position - muzzle.position).normalized;
                float distanceToEnemy = Vector3.Distance(muzzle.position, enemyTransform.position);

                // The ray stops at the first Obstacle or Enemy collider. If that is another
                // object, even another enemy, this enemy counts as hidden; a ray that hits nothing
                // leaves it visible.
                if (Physics.Raycast(muzzle.position, directionToEnemy, out RaycastHit hit, distanceToEnemy, LayerMask.GetMask("Obstacle", "Enemy")))
                {
                    if (hit.transform != enemyTransform)
                    {
                        continue;
                    }
                }
                // A tower that can't hit flyers passes over them to the nearest enemy it can hit.
                var enemy = enemyTransform.GetComponent<EnemyBase>();
                if (enemy != null && enemy.canFly() && !CanFlyAttack)
                {
                    continue;
                }
                float distance = Vector3.Distance(transform.position, enemyTransform.position);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestEnemy = enemyTransform;
                }
            }
            if (closestEnemy == null)
            {
                target = null;
                return;
            }
            target = closestEnemy;
        }
        else
        {
            target = null;
        }
    }

    /// <summary>
    /// Fires one attack only when a target, an elapsed cooldown and ammo are all present, then
    /// restarts the cooldown. Nothing in this class lowers currentAmmo.
    /// </summary>
    public void DoAttack()
    {
        Debug.LogError("Do attack!");
             if (target != null && attackCooldownTimer <= 0f && currentAmmo > 0)
        {
            Attack();
            attackCooldownTimer = attackCooldown;
        }
    }

    private void Attack()
    {
        // Dispatches on the asset's attack type to the virtual handler; an unlisted type only logs
        // an error.
        switch (turretStats.attackType)
        {
            case AttackType.SingleTarget:
                AttackSingleTarget();
                break;

            case AttackType.AoE:
                AttackAoE();
                break;

            case AttackType.Magic:
                AttackMagic();
                break;
             
            case AttackType.Deployable:
                AttackDeployable(); 
                break;
            default:
                Debug.LogError("ddd");
                break;

        }
    }

    /// <summary>
    /// Freezes Update for timeStun seconds and shows the stun effect, shrunk to a tenth of its
    /// scale, for the same time. Each call starts its own timer, and the first timer to finish
    /// clears the flag even if a later stun is still running.
    /// </summary>
    public void Stun(bool value,float timeStun)
    {
        stun = value;
        StartCoroutine(StunTimer(timeStun));
        if(stunEffect != null)
        {
            GameObject stone = Instantiate(stunEffect, transform.position + Vector3.up, Quaternion.identity);
            stone.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            Destroy(stone, timeStun);
        }
        
    }
    IEnumerator StunTimer(float timeStun)
    {
        yield return new WaitForSeconds(timeStun);
        stun = false;
    }
    /// <summary>
    /// The base version only spawns the muzzle effect, and only when target, muzzle and effect are
    /// all set.
    /// </summary>
    public virtual void AttackSingleTarget()
    {
        if (target != null && muzzle != null && muzzleEffect != null)
        {
            Instantiate(muzzleEffect, muzzle.position, Quaternion.identity);
        }
    }
    
   
    public virtual void AttackAoE()
    {
        
    }
    
    public virtual void AttackMagic()
    {
        if (target != null)
        {
            Debug.Log("Attacking with magic on target");
        }
    }
    public virtual void AttackDeployable()
    {
        if (target != null)
        {
            Debug.Log("Attacking with Debloy on target");
        }
        if (target != null && muzzle != null && muzzleEffect != null)
        {
            Instantiate(muzzleEffect, muzzle.position, Quaternion.identity);
        }
    }

    

    /// <summary>
    /// Does nothing without a wheel or after CanTarget(false), so the wheel then keeps its pose.
    /// </summary>
    public void RotateMuzzleTowardsTarget()
    {
        if (wheel == null)
        {
            return;
        }
        if(!canTarget)
            return;

        Quaternion targetRotation;

        if (target != null)
        {
            // Calculate the target rotation
            targetRotation = Quaternion.LookRotation((target.position - wheel.position).normalized);
            // Ground-only turrets drop the pitch and turn gradually: rotationSpeed 5 at 60 frames
            // per second slerps about 8% of the remaining angle each frame. Fly-attack turrets
            // snap to the target at once.
            if (!CanFlyAttack)
            {
                Vector3 euler = targetRotation.eulerAngles;
                euler.x = 0;
                targetRotation = Quaternion.Euler(euler);
                wheel.rotation = Quaternion.Slerp(wheel.rotation, targetRotation, Time.deltaTime * turretStats.rotationSpeed);

            }
            else
            {
                wheel.transform.LookAt(target);
            }
        }
        else
        {
            // Level the current rotation (straight)
            targetRotation = wheel.rotation;
            Vector3 euler = targetRotation.eulerAngles;
            euler.x = 0;
            targetRotation = Quaternion.Euler(euler);
            wheel.rotation = Quaternion.Slerp(wheel.rotation, targetRotation, Time.deltaTime * turretStats.rotationSpeed);
        }
    }
    /// <summary>
    /// Draws the asset's base range, so buffs and range upgrades are not reflected in the ray.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow; // Color of the ray
        Gizmos.DrawRay(muzzle.position, muzzle.forward * turretStats.attackRange);
    }

    /// <summary>
    /// Unlike DetectTarget, this tests only where the muzzle points now, on the Enemy layer alone,
    /// so obstacles do not block it. Returns true only when the first enemy the ray meets is the
    /// target.
    /// </summary>
    public bool IsTargetInLineOfSight()
    {
        if (muzzle == null|| target == null)
        {
            return false;
        }

        // Cast a ray from the muzzle's position forward
        Ray ray = new Ray(muzzle.position, muzzle.forward);
        Debug.DrawRay(muzzle.position, muzzle.forward * attackRange, Color.red);

        // Check if it hits the intended target
        if (Physics.Raycast(ray, out RaycastHit hit, attackRange, LayerMask.GetMask("Enemy")) && hit.transform == target)
        {
            Debug.DrawRay(muzzle.position, muzzle.forward * hit.distance, Color.green);
            return true; // Target detected and in line of sight
        }
        return false; // Target blocked or not detected
    }
    /// <summary>
    /// Applies one special upgrade unless the level cap is reached. The level rises by one only
    /// after the effects, sound and particles, and the analytics event reports the new level.
    /// </summary>
    public void Upgrade(int upgradeIndex)
    {


        if (currentUpgradeLevel >= maxUpgradeLevel)
        {
            Debug.Log("Max upgrade level reach");
            return;
        }
        if(TutorialManager.Instance != null)
        {
            TutorialManager.Instance.OnEventTriggered("UpgradeTower");
        }
       



        // The upgrade is applied and recorded before the particle check; with no particlePrefab
        // it still counts as a level.
        ApplySpecialUpgrade(upgradeIndex);
        specialUpgradesApplied.Add(upgradeIndex);
        UpgradeUI.Instance.UpdateSpecialUpgradeUI(upgradeIndex,this);

        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(SoundKey.Upgrade_Special_Var, upgradeSoundEffectIndex, transform.position);
        }

        // Instantiate particles at the turret's position
        if (particlePrefab != null)
        {
            
            ParticleSystem tempParticle = Instantiate(particlePrefab, transform.position, Quaternion.identity);

            // The particle object lives for one emission cycle plus the longest particle lifetime:
            // duration 2 and a start lifetime up to 1.5 keep it for 3.5 seconds.
            float duration = tempParticle.main.duration + tempParticle.main.startLifetime.constantMax;


            Destroy(tempParticle.gameObject, duration);
        }
        else
        {
            Debug.LogWarning("Particle prefab not assigned!");
        }

        currentUpgradeLevel++;
        Debug.Log("Turret upgraded to level: " + currentUpgradeLevel);


        AnalyticsEvents.Towers("Upgraded", turretStats.turretName, currentUpgradeLevel, "sale");

    }

    /// <summary>
    /// True only at exactly the cap; Upgrade never raises the level past it.
    /// </summary>
    public bool levelMax()
    {
        if(currentUpgradeLevel == maxUpgradeLevel) { return true; }
        return false;

    }

    /// <summary>
    /// Spawns the matching effect as a child when SpecialUpgradesFX has an entry at this index. It
    /// then plays a coin effect valued 5 at the turret and rechecks build achievements; overrides
    /// that call the base keep these effects.
    /// </summary>
    public virtual void ApplySpecialUpgrade(int upgradeIndex )
    {


        Debug.Log("Special Upgrade applied with " + upgradeIndex);
        if (turretStats.SpecialUpgradesFX.Length > upgradeIndex)
        {
            Instantiate(turretStats.SpecialUpgradesFX[upgradeIndex],transform);
        }

        coinEffects coinEffect = PlayerController.Instance.GetComponent<coinEffects>();
        coinEffect.cost = 5;
        coinEffect.startCoinEffect(transform.position);
        ObjectPlacer.Instance.CheckBuildAchievements();
    }
    #region Da

    /// <summary>
    /// Each of the three properties stores a value only when it differs, then notifies UpgradeUI
    /// and bumps the matching level counter; assigning the same value counts as no upgrade.
    /// </summary>
    public int DamageLevel
    {
        get { return currentDamage; }
        set
        {
            if (currentDamage != value)
            {
                currentDamage = value;
                // Additional logic when damage is changed
                OnDamageLevelChanged();
            }
        }
    }
    public float FirerateLevel
    {
        get { return attackCooldown; }
        set
        {
            if (attackCooldown != value)
            {
                attackCooldown = value;
                // Additional logic when fire rate is changed
                OnFireRateLevelChanged();
            }
        }
    }

    public float attackRangeLevel
    {
        get { return attackRange; }
        set
        {
            if (attackRange != value)
            {
                attackRange = value;
                // Additional logic when range is changed
                OnRangeLevelChanged();
            }
        }
    }

    private void OnDamageLevelChanged()
    {
        UpgradeUI.Instance.UpgradeDamage();
        DamageCurrentLevel ++;

    }

    private void OnRangeLevelChanged()
    {
        UpgradeUI.Instance.UpgradeAttackRange();
        AttackRangeCurrentLevel++;
    }
    private void OnFireRateLevelChanged()
    {
        UpgradeUI.Instance.UpgradeFirerate();
        FirerateCurrentLevel ++;
    }

    /// <summary>
    /// Blocks targeting until FinishReload runs reloadingTime seconds later.
    /// </summary>
    private void Reload()
    {
        isReloading = true;
        Invoke("FinishReload", reloadingTime);
        anim.SetBool("IsReloading", true);

    }

    /// <summary>
    /// Adding the difference sets currentAmmo to ReloadAmmo even from below zero: ReloadAmmo 6 and
    /// currentAmmo -1 give missingAmmo 7.
    /// </summary>
    private void FinishReload()
    {
        // Calculate missing ammo
        int missingAmmo = ReloadAmmo - currentAmmo;

        // Fill current ammo to the ReloadAmmo value
        currentAmmo += missingAmmo;
        isReloading = false;
        anim.SetBool("IsReloading", false);


    }

    /// <summary>
    /// The cell is cleared only when the object recorded at this position is this turret, so
    /// another building registered at the same spot keeps its cell.
    /// </summary>
    public void OnDestroy()
    {
        // A placed tower that goes frees its grid cell for building.
        if (ObjectPlacer.Instance && ObjectPlacer.Instance.placedObjects.TryGetValue(transform.position, out GameObject placed) && placed == gameObject)
        {
            ObjectPlacer.Instance.placedObjects.Remove(transform.position);
            if (GridSystem.Instance) GridSystem.Instance.GetNearestGrid(transform.position).MarkPositionUnOccupied(transform.position);
        }
        if (specialUpgradesApplied.Contains(0))
        {
            AddBonusToRecycleTower?.Invoke(this);
        }

        if(FeedGrandTower!=null)
        FeedGrandTower?.Invoke(this);
    }

    #endregion

    /// <summary>
    /// Gates only the wheel rotation; detection and the shooting flag continue while it is false.
    /// </summary>
    private bool canTarget =true;
    public virtual void OnTriggerEnter(Collider other)
    {

    }
    public bool upgradeStyleShowOne = true;

    /// <summary>
    /// Returns up to count enemies from enemiesInRange that have an EnemyBase and are not dead,
    /// nearest first. A count of zero or less, or an empty list, yields an empty result. Because
    /// the list is kept by DetectTarget, it may include blocked enemies and unhittable flyers.
    /// </summary>
    public List<Transform> GetNearestEnemies(int count)
    {
        List<Transform> nearest =  enemiesInRange
            .Where(enemy => enemy.GetComponent<EnemyBase>() != null && !enemy.GetComponent<EnemyBase>().IsDead())
            .OrderBy(enemy => Vector3.Distance(transform.position, enemy.transform.position))
            .Take(count)
            .Select(enemy => enemy.transform)
            .ToList();

        Debug.LogError("the nearest enemies count: " + nearest.Count  + " with count: " + count) ;
        return nearest;

    }

    /// <summary>
    /// Kill tally for the current phase, raised per kill and zeroed by ResetKillCount.
    /// </summary>
    public void OnEnemyKilled()
    {
        killsThisPhase++;
    }

    public void ResetKillCount()
    {
        killsThisPhase = 0;
    }

    /// <summary>
    /// Adds the buff straight to the stat fields, bypassing the level properties, so the upgrade
    /// counters and UpgradeUI stay unchanged. buffIndex must be a valid index into buffEffects.
    /// Example: cooldown 1.0 with fireRateAmount 0.2 becomes 0.8, and any effect set appears two
    /// units above the turret.
    /// </summary>
    public void TowerBuff(int damageAmount, float rangeAmount, float fireRateAmount, int buffIndex)
    {
        currentDamage += damageAmount;
        attackRange += rangeAmount;
        // A fire-rate buff shortens the time between shots.
        attackCooldown -= fireRateAmount;

        if (buffEffects[buffIndex] != null)
        {
            Instantiate(buffEffects[buffIndex], transform.position +new Vector3(0,2,0), Quaternion.identity);
        }
    }
    public float missChance = 1;

    public void CanTarget(bool value)
    {
        canTarget = value;
    }

}
