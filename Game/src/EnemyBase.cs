/*
 * Drives one enemy that walks on A* pathfinding toward the object tagged "Base", attacks door
 * objects on the way, and takes damage, damage over time, stuns, slows, buffs and knockback. Awake
 * reads the inspector stats and components, and Start registers a health bar and, if the enemy has
 * armour, an armour bar. Each frame Update handles pausing, knockback, reaching the Base or a
 * door, poison and shock ticks, the virtual Move hook, the stun and buff timers, and the ground
 * check, in that order. Damage always goes TakeDamage, then ApplyDamage, then Die. The speed and
 * stun methods share enemyMovementSpeed, myAIPath.maxSpeed and myAIPath.enabled, and the isStuned
 * and forceStun flags, so a change to one of them affects the others.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using GimmeInstancedHealthBars.Runtime;
using Gameplay.AI;

/// <summary>
/// Unity adds these components with this one, so the GetComponent calls in Awake always find an
/// AIPath and an AIDestinationSetter.
/// </summary>
[RequireComponent(typeof(AIPath))]
[RequireComponent(typeof(AIDestinationSetter))]
public class EnemyBase : MonoBehaviour
{
    public string enemyName;

    /// <summary>
    /// Working speed: set from speed in Awake, scaled by Slow, restored by ResetSpeed, and copied
    /// into myAIPath.maxSpeed only while the enemy is not stunned.
    /// </summary>
    protected float enemyMovementSpeed;

    [Header("Enemy Base Vars")]
    public float maxHealth;       // Max Health of the enemy
    public float armor;
    public float speed;           // Movement speed

    // Combat Variables
    [Header("Combat Settings")]
    public float attackRate = 1f;            // Time between attacks

    // Private
    private float nextAttackTime = 0f;        // Next attack time
    /// <summary>
    /// The ground ray starts 0.25 above the pivot, so a length of 0.4 reaches 0.15 below it.
    /// </summary>
    private float groundCheckDistance = 0.4f;

    // Wall damage
    public LayerMask wallLayer;               // Layer for walls

    // Particle 
    public GameObject damageEffect;
    public GameObject deathEffect;
    public GameObject buffEffect;
    public GameObject stunEffect;

    // Enemy status
    public bool isElite;

    /// <summary>
    /// Starts at maxHealth, falls in ApplyDamage, and rises in ApplyBuff up to maxHealth; at zero
    /// or below the enemy dies.
    /// </summary>
    protected float currentHealth;
    /// <summary>
    /// Absorbs hits before health in TakeDamage and is clamped at zero, but BuffArmor can raise it
    /// above the starting armor.
    /// </summary>
    public float currentArmor;
    public enum EnemyStatus { Normal, Poisoned, Electrocuted }
    /// <summary>
    /// Holds one status at a time, so applying poison ends a shock and applying a shock ends
    /// poison; each Handle method acts only on its own status.
    /// </summary>
    private EnemyStatus enemyStatus = EnemyStatus.Normal; // 初始狀態為 Normal
    protected bool isDie;
    /// <summary>
    /// Set while shocked; Update then returns before Move, the stun and buff timers, and the ground
    /// check.
    /// </summary>
    private bool IsStopMoving;
    [SerializeField]
    protected bool isGrounded;
    public bool isStuned;
    /// <summary>
    /// Marks a timed stun from StunForSeconds; while it is set, ResetSpeed and UnStun leave
    /// isStuned and the zero speed alone.
    /// </summary>
    private bool forceStun;
    private float stunTimer = 0f;                   // 計時器
    private Transform groundCheck;
    private float poisonDamageDuration = 0f;        // 持續時間
    private float poisonDamageElapsed = 0f;         // 已經過的時間
    public float goldToReward;                      // 減少後給予的金錢
    private float electricDamageDuration = 0f;      // 持續時間
    private float electricDamageElapsed = 0f;       // 已經過的時間
    private bool isDamagedByRecycle;                // 是否被回收塔碰過
    protected Animator animator;
    private RecycleTower recycleTowerHitMe;         // hit me
    private bool moneyAccumulated;                  // 金錢是否已累積
    private List<float> hitTimestamps = new List<float>(); // 存儲擊中該敵人的時間戳
    public int doorDamage = 1;
    /// <summary>
    /// Overwritten on every hit, null included, so Die notifies a turret only if the final hit came
    /// from one.
    /// </summary>
    private TurretBase lastAttackingTurret;
    /// <summary>
    /// Used only by FlagEnemy and Goblin, which Die destroys after this delay.
    /// </summary>
    public float disappearAfter = 10f;                  // 死亡後多少秒後消失
    protected AIPath myAIPath;                          // 移動組件
    protected AIDestinationSetter myTargetSetter;       // 動態目的地
    protected HealthbarController controller;           // 血條
    protected HealthbarController healthbarArmorController;
    /// <summary>
    /// The bar data keeps the value last shown, so each update can animate from the old value to
    /// the new one and then store the new one.
    /// </summary>
    protected HealthbarData healthbarData;
    protected HealthbarData healthbarArmorData;
    [HideInInspector]
    public float _speed;
    /// <summary>
    /// Set in Start when the enemy begins with no armour; no armour bar exists then, so every
    /// armour bar call checks this first.
    /// </summary>
    private bool noArmor;
    public Material stealthMaterial;
    private Renderer rend;
    /// <summary>
    /// Material of the first child Renderer only; leaving smoke puts this one material back on
    /// every child renderer.
    /// </summary>
    private Material originalMaterial;
    private bool isInSmoke;
    private bool isBuffed = false;
    private float buffTimer = 0f;
    [SerializeField]
    private float buffDuration = 5f;
    private MeshBlinkEffect blinkEffect;
    [SerializeField]
    private bool IsFly = false;
    
    /// <summary>
    /// Knockback state: AddForce sets a target, and AddForceExplosive moves toward it until close
    /// or until 0.5 s pass.
    /// </summary>
    private Vector3 forceTarget;
    private bool IsForce = false;
    private float timer;

    public virtual void Awake()
    {
        // Runtime stats are copied from the inspector values before anything reads them;
        // UpdateEnemySpeed then pushes the speed into AIPath.
        currentHealth = maxHealth;
        currentArmor = armor;
        enemyMovementSpeed = speed;
        animator = GetComponent<Animator>();
        myAIPath = GetComponent<AIPath>();
        myTargetSetter = GetComponent<AIDestinationSetter>();
        // The ground ray is cast from the enemy's own position.
        groundCheck = this.transform;
        UpdateEnemySpeed();
        // FindWithTag returns null when no object has the tag, so the scene needs a MainCamera and
        // a HealthbarArmorController object, each with a HealthbarController, or these lines
        // throw.
        controller = GameObject.FindWithTag("MainCamera").GetComponent<HealthbarController>();
        healthbarArmorController = GameObject.FindWithTag("HealthbarArmorController").GetComponent<HealthbarController>();

        // looterEnemy keeps its own target; every other enemy starts out heading for the Base.
        if (!(this is looterEnemy))
        {
            myTargetSetter.target = GameObject.FindWithTag("Base").transform;
        }

        rend = GetComponentInChildren<Renderer>();
        if (rend != null)
        {
            originalMaterial = rend.material;
        }

        // Adds a red 0.05 s blink that TakeDamage plays on hits.
        blinkEffect = gameObject.AddComponent<MeshBlinkEffect>();
        blinkEffect.blinkColor = Color.red;
        blinkEffect.blinkDuration = 0.05f;

        // Replaces any name set in the inspector with the runtime class name.
        enemyName = GetType().Name;

        // Auto setup wallLayer if not set
        if (wallLayer == 0 || wallLayer == -1)
        {
            int buildingLayer = LayerMask.NameToLayer("Building");
            if (buildingLayer != -1)
            {
                wallLayer = 1 << buildingLayer;
            }
            else
            {
                wallLayer = LayerMask.GetMask("Default", "Building");
            }
        }
    }
    // 回傳 IsFly 欄位
    public bool canFly()
    {
        return IsFly;
    }
    public void fly(bool value)
    {
        IsFly = value;
    }
    /// <summary>
    /// Runs after Awake, so the health and armour values used for the bars are already set.
    /// </summary>
    protected virtual void Start()
    {
        healthbarData = new HealthbarData
        {
            attachedObject = this.transform,
            currentHealth = currentHealth,
            maxHealth = maxHealth,
            profileID = 0,
            offset = new Vector3(0, 1.2f, 0)
        };
        controller.AddHealthbar(ref healthbarData);

        // Armour at or below zero gets no bar; otherwise its bar sits a little higher and to the
        // side of the health bar.
        if (currentArmor <= 0)
        {
            noArmor = true;
        }
        else
        {
            healthbarArmorData = new HealthbarData
            {
                attachedObject = this.transform,
                currentHealth = currentArmor,
                maxHealth = armor,
                profileID = 0,
                offset = new Vector3(-0.1f, 1.65f, 0)
            };
            healthbarArmorController.AddHealthbar(ref healthbarArmorData);
        }

        // Limits this enemy's Seeker to the graph named "Combat".
        SetGraphByName("Combat");
    }

    public virtual void Update()
    {
        // A dead enemy does nothing per frame, so its poison, shock, stun and buff timers stop
        // too.
        if (isDie)
        {
            return;
        }
        // Pausing disables AIPath and the Animator; both are turned back on once unpaused, so an
        // AIPath turned off by a stun stays off. Without an Animator neither branch runs.
        if (PauseMenuManager.GameIsPause && myAIPath.enabled && animator != null)
        {
            myAIPath.enabled = false;
            animator.enabled = false;
        }

        else if (PauseMenuManager.GameIsPause == false && myAIPath.enabled == false && animator != null && animator.enabled == false)
        {
            myAIPath.enabled = true;
            animator.enabled = true;
        }


        // Knockback moves first, so the checks below see whether it is still running this frame.
        AddForceExplosive();


        // Target checks run only when no path request is waiting.
        if (!myAIPath.pathPending)
        {
            // A target that was destroyed reads as null, and the enemy heads back to the Base.
            if (myTargetSetter.target == null)
            {
                ResetTarget();
            }

            else
            {
                float distanceToTarget = Vector3.Distance(transform.position, myTargetSetter.target.position);

                //Base塔源血
                if (!IsForce)
                {
                    // Within 1.5 units of the Base, and not being knocked back, the enemy damages
                    // the Base, removes its bars, counts as died and is destroyed without Die, so
                    // no gold or death effect is given.
                    if (distanceToTarget < 1.5f && myTargetSetter.target.CompareTag("Base"))
                    {
                        CollectorBase.Instance.DamageBase();     // 撞擊玩家

                        if (!noArmor)
                        {
                            healthbarArmorController.RemoveHealthbar(healthbarArmorData);
                        }
                        controller.RemoveHealthbar(healthbarData);

                        if (WaveManager.Instance != null)
                        {
                            WaveManager.Instance.EnemyDied();
                        }
                        Destroy(this.gameObject);             
                        // The object is only destroyed at the end of the frame, so returning stops
                        // the rest of Update from running on it.
                        return;
                    }
                }
                

                // A door target is dropped once it is destroyed or the player is inside, sending
                // the enemy back to the Base; any other target (a lure) is kept until it lets go.
                if (!myTargetSetter.target.CompareTag("Base"))
                {
                    // 取出目標的 pathDoor 組件
                    pathDoor door = myTargetSetter.target.GetComponent<pathDoor>();
                    if (door != null)
                    {
                        if (door.chickDestroy() || door.playerIn)
                        {
                            ResetTarget();
                        }
                    }
                }
                //近距離處理
                if (distanceToTarget < 1f)
                {
                  
                    if (myTargetSetter.target != null)
                    {
                        pathDoor pd = myTargetSetter.target.GetComponent<pathDoor>();
                        if (pd != null)
                        {
                            if (!pd.playerIn&& IsForce == false)
                            {
                                if (Time.time >= nextAttackTime)
                                {
                                    damageDoor(pd);
                                    
                                }
                            }
                            return;
                        }
                        
                    }
                    
                }
                
                
            }
            
        }
        
        HandlePoisonEffect();
        HandleElectricEffect();

        if (IsStopMoving)
        {
            return;
        }

        Move();

        // A stun counts down only when it has a timer; a Stun() without a timer leaves stunTimer
        // at zero.
        if (isStuned && stunTimer > 0f)
        {
            // A timed stun counts down only after Move, and not while IsStopMoving is set by shock;
            // a Stun() without time holds until UnStun.
            stunTimer -= Time.deltaTime;
            if (stunTimer <= 0f)
            {
                forceStun = false;
                UnStun();
            }
        }

        // Check for Buff
        if (isBuffed)
        {
            // When the buff runs out, ResetSpeed gives back the base speed.
            buffTimer -= Time.deltaTime;
            if (buffTimer <= 0f)
            {
                ResetSpeed();
                isBuffed = false;
            }
        }

        // Check if the enemy is on the ground 
        RaycastHit hit;
        // A hit on a collider not tagged Ground leaves isGrounded as it was; only a miss clears
        // it.
        if (Physics.Raycast(groundCheck.position + new Vector3(0, 0.25f, 0), Vector3.down, out hit, groundCheckDistance))
        {
            if (hit.collider.CompareTag("Ground"))
            {
                isGrounded = true;
            }
        }
        else
        {
            isGrounded = false;
        }
    }

    // Damage wall
    public void damageDoor(pathDoor door)
    {
        nextAttackTime = Time.time + attackRate;

        Vector3 dir = (transform.position - door.transform.position).normalized;

        float stepBackDistance = 5;
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 0.5f, dir, out hit, stepBackDistance, wallLayer))
        {
            stepBackDistance = hit.distance - 0.5f;
            if (stepBackDistance < 0f)
                stepBackDistance = 0f;
        }

        Vector3 adjustedPosition = transform.position + dir * stepBackDistance;
        // The target is lifted 0.1 above the current height.
        adjustedPosition.y = transform.position.y + 0.1f;
        //稍微退回
        AddForce(adjustedPosition);
        //攻擊玩家方塊
        door.damageDoor(doorDamage);

        // 如果是 SmokeEnemy 則自刎
        if (this is SmokeEnemy)
        {
            // Passes no turret, so the hit counts as the player's: weapon upgrades apply, and the
            // enemy dies through the usual path with its reward and wave count.
            TakeDamage(1000, 0, transform.position, Vector3.up, 5f);
        }

    }

    //碰撞閃一下傷害
    public virtual bool TakeDamage(float damage, float ArmorDealPerc, Vector3 hitPoint, Vector3 bulletDir, float explosionForce, TurretBase hitBy = null)
    {
        if (isDie)
        {
            return false;
        }

        if (hitBy == null && WeaponManager.Instance.instaKill)
        {
            damage += 10000;
        }
        if (hitBy == null && WeaponManager.Instance.canDoubleDamage)
        {
            damage *= 2;
        }

        lastAttackingTurret = hitBy;

        // Calculate the damage after armor reduction
        float damageDealt = damage - currentArmor;
        currentArmor -= damage;

        if(currentArmor < 0)
        {
            currentArmor = 0;
        }
        else
        {
            damageDealt = 0;
        }

        if(damageDealt >= currentHealth)
        {
            currentArmor = 0;
        }

        // The armour bar falls with the armour, as BuffArmor raises it.
        if (!noArmor)
        {
            healthbarArmorData.CreateSimpleTransition(healthbarArmorData.currentHealth, currentArmor);
            healthbarArmorController.UpdateHealthbar(healthbarArmorData);
            healthbarArmorData.currentHealth = currentArmor;
        }

        if (damageDealt < 0)
        {
            damageDealt *= -1;
        }
       
        // Blink effect // Exception: StackedEnemy
        if (blinkEffect != null && !(this is StackedEnemy))
        {
            blinkEffect.Blink();
        }

        // Called even when armour took the whole hit, so stun and slow upgrades apply on every
        // hit.
        ApplyDamage(damageDealt, hitPoint, bulletDir, explosionForce, hitBy);
       
        // 當生命值減少後小於0，傳回死亡回報
        if (currentHealth <= 0)
        {
            return true;
        }

        return false;

    }

    /// <summary>
    /// Animates the health bar from its last shown value, then stores the new value for the next
    /// hit.
    /// </summary>
    private void ApplyDamage(float damage, Vector3 hitPoint, Vector3 bulletDir, float explosionForce, TurretBase hitBy)
    {
        currentHealth -= damage;

        healthbarData.CreateSimpleTransition(healthbarData.currentHealth, currentHealth);
        controller.UpdateHealthbar(healthbarData);
        healthbarData.currentHealth = currentHealth;

        //攻擊減速或者暈眩
        if(WeaponManager.Instance.canStun)
        {
            // With these upgrades, every hit, poison and shock ticks included, stuns for 2 s or
            // slows the enemy to 40% of its base speed.
            StunForSeconds(2f, true);
        }

        if (WeaponManager.Instance.canSlow)
        {
            Slow(0.4f);
        }

        // Check for death
        if (currentHealth <= 0 && isDie == false)
        {
            if(hitBy == null && CursorManager.Instance != null)
            {
                CursorManager.Instance.FlashCursorRed();
            }
           
            Die();
            if (WaveManager.Instance != null)
            {
                WaveManager.Instance.EnemyDied(); // 敵人死亡時，通知 WaveManager

            }

            // 嘗試獲取 RagdollActivator 並啟用 Ragdoll
            RagdollActivator ragdollActivator = GetComponent<RagdollActivator>();
            // Enemies with an Animator and a RagdollActivator fall as ragdolls pushed by bulletDir
            // times explosionForce, so a push up with force 5 gives (0, 5, 0); FlagEnemy and
            // Goblin play their death animation in Die instead.
            if (animator != null && ragdollActivator && !(this is FlagEnemy) && !(this is Goblin))
            {
                // 計算施力方向與大小
                Vector3 force = bulletDir * explosionForce;

                // 啟用 Ragdoll
                GetComponent<RagdollActivator>().ActivateRagdoll(force);
            }


        }

    }


    /// <summary>
    /// Sets isDie and disables AIPath through Stun, plays the death sound, removes the bars, pays
    /// goldToReward, spawns the effect, and notifies the last turret and any recycle tower. The
    /// object must have a BoxCollider, because its collider is turned off here. Die schedules
    /// Destroy only for FlagEnemy and Goblin.
    /// </summary>
    public virtual void Die()
    {
        isDie = true;
        Stun();
        // 播放敵人死亡音效
        AudioManager.Instance.PlaySFX(SoundKey.EnemyDeath, position: transform.position);

        // Both bars are removed here, the armour bar when present.
        controller.RemoveHealthbar(healthbarData);
        if (!noArmor) healthbarArmorController.RemoveHealthbar(healthbarArmorData);

        // 死亡時給金錢
        if (EconomyManager.Instance != null)
        {
            EconomyManager.Instance.AddMineral("Gold", goldToReward);
        }


        // Spawn a death effect if it exists
        if (deathEffect != null)
        {
            Instantiate(deathEffect, transform.position, Quaternion.identity);
        }

        // 死亡時通知最後攻擊的塔
        if (lastAttackingTurret != null)
        {
            lastAttackingTurret.OnEnemyKilled();
        }

        // 死亡時通知回收塔
        if(recycleTowerHitMe != null)
        {
            recycleTowerHitMe.OnEnemyKilled(this, true);
        }

        //關掉碰撞
        GetComponent<BoxCollider>().enabled = false;
        //播放動畫
        if (animator != null)
        {
            if (this is FlagEnemy || this is Goblin)
            {
                animator.speed = 1;
                animator.SetBool("IsDead", true);
                Destroy(gameObject, disappearAfter);
            }
        }

        
    }


    // 進行毒素持續傷害

    public void ApplyPoisonEffect(float duration)
    {
        poisonDamageDuration = duration;
        poisonDamageElapsed = 0f;
        // Poison replaces a running shock, so the shock's stop ends with it.
        IsStopMoving = false;
        myAIPath.isStopped = false;
        enemyStatus = EnemyStatus.Poisoned;

    }

    private void HandlePoisonEffect()
    {
        if (enemyStatus == EnemyStatus.Poisoned)
        {
            poisonDamageElapsed += Time.deltaTime;

            // 每秒造成 5 點傷害
            if (poisonDamageElapsed >= 1f)
            {
                // Each full second of poison deals 5 damage with no turret, so instaKill and
                // double damage apply to the ticks too; a 3 s poison gives about three ticks.
                TakeDamage(5, 0, transform.position, transform.forward, 5f); // 每秒造成 5 點毒素傷害
                poisonDamageElapsed = 0f; // 重置已經過的時間
            }

            // 減少剩餘持續時間
            if (poisonDamageDuration <= 0f)
            {
                enemyStatus = EnemyStatus.Normal; // 持續時間結束，恢復正常狀態
            }
            else
            {
                poisonDamageDuration -= Time.deltaTime;
            }

        }
    }

    // 進行電擊持續傷害

    public void ApplyElectricEffect(float duration)
    {
        electricDamageDuration = duration;
        electricDamageElapsed = 0f;
        enemyStatus = EnemyStatus.Electrocuted;
        // Movement stays stopped until HandleElectricEffect ends the shock, or poison replaces it.
        IsStopMoving = true; // 停止移動
        myAIPath.isStopped = true;

    }

    /// <summary>
    /// Runs before Update's IsStopMoving return, so a shocked enemy keeps taking ticks and the
    /// shock can end.
    /// </summary>
    private void HandleElectricEffect()
    {
        if (enemyStatus == EnemyStatus.Electrocuted)
        {
            electricDamageElapsed += Time.deltaTime;

            // 每秒造成 5 點傷害
            if (electricDamageElapsed >= 1f)
            {
                TakeDamage(5, 0, transform.position, transform.forward, 5f); // 每秒造成 5 點電擊傷害
                electricDamageElapsed = 0f; // 重置已經過的時間
            }

            // 減少剩餘持續時間
            if (electricDamageDuration <= 0f)
            {
                enemyStatus = EnemyStatus.Normal; // 持續時間結束，恢復正常狀態
                IsStopMoving = false; // 恢復移動
                myAIPath.isStopped = false;
            }
            else
            {
                electricDamageDuration -= Time.deltaTime;
            }

        }
    }

    /// <summary>
    /// A stunned enemy keeps a speed of zero; it gets the stored speed back in UnStun or
    /// ResetSpeed.
    /// </summary>
    public void UpdateEnemySpeed()
    {
        if(isStuned == false)
        {
            myAIPath.maxSpeed = enemyMovementSpeed;
        }
        
    }

    /// <summary>
    /// An untimed stun: it lasts until UnStun, since the timer in Update counts only when stunTimer
    /// is above zero.
    /// </summary>
    public void Stun()
    {
        myAIPath.enabled = false;
        isStuned = true;
    }

    /// <summary>
    /// Zero or negative durations are ignored. A new call sets the timer to this duration rather
    /// than adding to it, pauses the animator, stops movement and, while the enemy is alive, shows
    /// a 0.1-scale stun effect for the same time.
    /// </summary>
    public void StunForSeconds(float duration, bool disableAnim = true)
    {
        if (duration <= 0f)
            return;

        isStuned = true;
        forceStun = true;
        stunTimer = duration;
        if (disableAnim && animator != null)
        {
            animator.speed = 0;
        }

        myAIPath.maxSpeed = 0; // 停止移動
        if (stunEffect != null && currentHealth > 0)
        {
            GameObject effect = Instantiate(stunEffect, transform.position + Vector3.up, Quaternion.identity);
            effect.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f); // 根據需要調整大小
            Destroy(effect, duration);
        }
    }

    private void triggerWithDoor()
    {
     
    }

    /// <summary>
    /// Scales the base speed, not the current one: with speed 5, Slow(0.4) gives 2 however many
    /// times it is called.
    /// </summary>
    public void Slow(float percentage)
    {
        enemyMovementSpeed = speed * percentage;
        UpdateEnemySpeed();
    }

    /// <summary>
    /// Turns off AIPath so that pathfinding doesn't fight the manual move in AddForceExplosive.
    /// </summary>
    public void AddForce(Vector3 target)
    {
        forceTarget = target;
        IsForce = true;
        timer = 0f;
        if (myAIPath != null)
        {
            myAIPath.enabled = false;
        }
    }

    private void AddForceExplosive()
    {
        if (IsForce)
        {
            if (Vector3.Distance(transform.position, forceTarget) > 0.1f)
            {
                // Moves at 15 units per second for at most 0.5 s, so up to 7.5 units; damageDoor's
                // 5-unit step takes about 0.33 s. Both ways of ending turn AIPath back on.
                transform.position = Vector3.MoveTowards(transform.position, forceTarget, 15f * Time.deltaTime);
                timer += Time.deltaTime;
                if (timer > 0.5f)
                {
                    if (myAIPath != null)
                    {
                        myAIPath.enabled = true;
                    }
                    IsForce = false;
                    timer = 0f;
                }
            }
            else 
            {
                if (myAIPath != null)
                {
                    myAIPath.enabled = true;
                }
                IsForce = false;
                timer = 0f;
            }
        }
    }

    /// <summary>
    /// A running timed stun keeps the enemy stopped; only the stored speed changes until UnStun.
    /// </summary>
    public void ResetSpeed()
    {
        if (!isDie)
        {
            enemyMovementSpeed = speed;
            // A timed stun holds until its timer runs out; UnStun then gives back this speed.
            if (!forceStun)
            {
                myAIPath.maxSpeed = enemyMovementSpeed;
                stunTimer = 0f;
                isStuned = false;
            }
        }

    }

    /// <summary>
    /// Always turns AIPath back on. Speed, flags and animator speed come back only when the enemy
    /// is alive and no timed stun is running; Update clears forceStun before calling this.
    /// RopeEnemy also gets its collider back.
    /// </summary>
    public void UnStun()
    {
        if (myAIPath != null)
        {
            myAIPath.enabled = true;
        }
        if (!isDie && !forceStun)
        {
            if (myAIPath != null)
            {
                myAIPath.maxSpeed = enemyMovementSpeed;
            }
            stunTimer = 0f;
            isStuned = false;
            if (animator != null)
                animator.speed = 1;
        }

        if(this is RopeEnemy)
        {
            SwitchCollider(true);
        }
    }

    // 敵人被判斷與回收塔碰撞過的情況
    public void SetRecycleTower(RecycleTower tower)
    {
        // Die reports the kill to this tower.
        recycleTowerHitMe = tower;
    }


    // 金錢處理
    public void SetMoneyAccumulated()
    {
        moneyAccumulated = true;
    }

    public bool IsMoneyAccumulated()
    {
        return moneyAccumulated;
    }

    public void ChangeTarget(Transform target)
    {
        // Logs an error-level message on every target change.
        Debug.LogError("Target Change!");
        myTargetSetter.target = target;
    }

    public void ResetTarget()
    {
        // Searches by tag on every call, so the scene must contain an object tagged Base.
        myTargetSetter.target = GameObject.FindWithTag("Base").transform;
    }

    // Buff相關
    public void BuffArmor(int amount)
    {
        // Has no cap, so armour can go above the armour bar's maximum.
        currentArmor += amount;

        // An enemy that started with no armour has no armour bar to update.
        if (!noArmor)
        {
            healthbarArmorData.CreateSimpleTransition(healthbarArmorData.currentHealth, currentArmor);
            healthbarArmorData.OverrideScale(new Vector3(0.04f, 0.004f, 0.04f));
            healthbarArmorController.UpdateHealthbar(healthbarArmorData);
            healthbarArmorData.currentHealth = currentArmor;
        }

        if (buffEffect != null)
        {
            Instantiate(buffEffect, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        }

    }

    public void ApplySmokeEffect(bool enterSmoke)
    {
        // Repeated calls with the same state do nothing, so materials are only swapped on entering
        // and leaving.
        if (isInSmoke == enterSmoke)
        {
            return;
        }

        isInSmoke = enterSmoke;

        Renderer[] renderers = GetComponentsInChildren<Renderer>(); // 獲取所有Renderer組件

        if (enterSmoke)
        {
            // The Stealth layer and stealth material apply while in smoke; leaving puts back the
            // Enemy layer and the saved material.
            gameObject.layer = LayerMask.NameToLayer("Stealth");
            foreach (Renderer renderer in renderers)
            {
                if (renderer != null && stealthMaterial != null)
                {
                    renderer.material = stealthMaterial;
                }
            }
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("Enemy");
            foreach (Renderer renderer in renderers)
            {
                if (renderer != null && originalMaterial != null)
                {
                    renderer.material = originalMaterial;
                }
            }
        }
    }


    // 套用Buff
    public void ApplyBuff(float speedPercent, float healthAmountPercent)
    {
        // A destroyed Unity object compares equal to null, so calls on a destroyed enemy are
        // ignored.
        if (this == null || isDie)
            return;

        // 排除不受影響的敵人類型
        if(this is Goblin)
        {
            return;
        }

        // 加速
        if (myAIPath != null)
        {
            // While a buff is running, a positive speedPercent only restarts the timer and returns
            // before the heal.
            if(isBuffed && speedPercent > 0)
            {
                buffTimer = buffDuration; // 重置 Buff 計時器
                return;
            }
            // Multiplies the current maxSpeed, for example 4 × 1.5 = 6; a stunned enemy keeps its
            // zero speed but still heals.
            float enemyBuffSpeed = myAIPath.maxSpeed * speedPercent;
            if (!isStuned)
            {
                myAIPath.maxSpeed = enemyBuffSpeed;
            }

        }

        // 加血
        float healthAmount = maxHealth * healthAmountPercent;
        // The heal is a share of maxHealth, capped at maxHealth: 90 + 100 × 0.2 gives 100, not
        // 110.
        currentHealth = Mathf.Min(currentHealth + healthAmount, maxHealth);

        // 加血條
        if (controller != null && healthbarData.attachedObject != null)
        {
            healthbarData.CreateSimpleTransition(healthbarData.currentHealth, currentHealth);

            controller.UpdateHealthbar(healthbarData);
            healthbarData.currentHealth = currentHealth;
        }

        isBuffed = true;
        buffTimer = buffDuration; // 重置 Buff 計時器
    }


    /// <summary>
    /// An UnderGroundDeath trigger deals 10000 damage with no turret, which kills any enemy whose
    /// health and armour add up to less.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // 檢查是否進入地底死亡區域
        if (other.CompareTag("UnderGroundDeath"))
        {
            // 使敵人死亡
            TakeDamage(10000, 0, transform.position, transform.forward, 1f);
        }
    }

    /// <summary>
    /// Runs on every physics step inside a door's trigger, pointing the enemy at the door unless
    /// the player is inside or knockback is running; Update sends it back to the Base once the door
    /// is destroyed or the player enters.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        //觸發尋路到門上
        pathDoor door = other.GetComponent<pathDoor>();
        if (door != null)
        {
            if (!door.playerIn && IsForce == false)
                myTargetSetter.target = door.transform;
        }
    }

    /// <summary>
    /// Empty hook that Update calls each frame the enemy is not halted by shock or standing at a
    /// door.
    /// </summary>
    protected virtual void Move()
    {
    }

    public float GetCurrentHealth()
    {
        return currentHealth;
    }

    public bool IsDead()
    {
        return isDie;
    }

    public AIPath GetMyAIPath()
    {
        return myAIPath;
    }

    public bool IsDamagedByRecycle()
    {
        return isDamagedByRecycle; 
    }

    public void DamagedByRecycle()
    {
        isDamagedByRecycle = true;
    }

    public void SwitchCollider(bool value)
    {
        // Throws if the object has no BoxCollider.
        GetComponent<BoxCollider>().enabled = value;
    }

    // 切換 Graph
    public void SetGraphByName(string graphName)
    {
        // 確保有一個 AstarPath 的物件
        if (AstarPath.active == null)
        {
            Debug.LogError("No active AstarPath object found in the scene.");
            return;
        }

        // 獲取當前 Enemy 的 Seeker
        Seeker seeker = GetComponent<Seeker>();

        // 找到場景中指定名稱的 Graph
        var targetGraph = AstarPath.active.data.FindGraph(g => g.name == graphName);

        if (targetGraph != null)
        {
            // 設置 Seeker 的 graphMask 只包含指定的 Graph
            seeker.graphMask = GraphMask.FromGraph(targetGraph);
            Debug.Log($"Seeker switched to graph: {graphName}");
        }
        else
        {
            Debug.LogError($"Could not find a graph named '{graphName}'");
        }
    }
}
