/*
 * Moves a projectile and applies damage when it touches something. Initialize aims it at a target
 * or at a given transform and decides at random whether it flies straight or homes in.
 * InitializeDirection sets it up for straight flight with no target. Each frame Update turns it
 * toward the target when FolowTarget is set, then moves it along initialDirection if it flies
 * straight, or along its own forward if it homes. On contact it handles three cases: the intended
 * target, any other Enemy-tagged collider (with optional piercing), and an Obstacle. Each enemy
 * hit can also receive an elemental effect.
 */
using UnityEngine;
using static TurretBase;

public class Projectile : ProjectileBase
{
    [Header("Projectile Settings")]
    public float missChance = .4f;
    float speed;
    float lifetime;
    Transform target;
    [SerializeField]
    int damage;
    /// <summary>
    /// Set once the intended target has been hit. After that both enemy branches are ignored.
    /// </summary>
    bool doesDamage = false;
    /// <summary>
    /// Piercing only happens on the non-target branch, and only while
    /// WeaponManager.Instance.canPenetrating is true. Starting from 3, a shot passes through three
    /// enemies and is destroyed on the fourth.
    /// </summary>
    public int penetratingTime = 3;
    public bool FolowTarget = true;
    /// <summary>
    /// When false, there is no destroy after lifetime and no destroy on any hit.
    /// </summary>
    public bool IsDestory = true;
    public TurretBase myTower;
    Vector3 initialDirection;
    TurretBase.ElementType storedElement;
    /// <summary>
    /// Set to false after hitting the target or an obstacle, which stops all movement in Update.
    /// </summary>
    bool keepMoving = true;
    public bool penetrating;
    public bool isExplosive;
    bool flyStraight = false;
    public void Initialize(Transform target, int damage, float missChange, float lifetime, float speed, TurretBase myTower, TurretBase.ElementType element, Transform toDirection = null)
    {
        this.target = target;
        this.damage = damage;
        this.lifetime = lifetime;
        this.speed = speed;
        storedElement = element;
        this.myTower = myTower;
        missChance = missChange;

        Vector3 direction = Vector3.zero;
        if (this.target != null)
        {
            direction = target.position - transform.position;
        }

        // A given transform overrides the direction worked out from the target and also turns the
        // projectile to face it.
        if (toDirection != null)
        {
            direction = toDirection.position - transform.position;
            transform.LookAt(toDirection);
        }

        initialDirection = direction.normalized;

        // Shots at an enemy on the Stealth layer get a miss chance of 0.8 no matter which value
        // was passed in.
        if (target != null && target.gameObject.layer == LayerMask.NameToLayer("Stealth"))
        {
            missChance = .8f;
        } 
        // flyStraight true means a straight flight along the first direction; false means it turns to
        // face the target every frame, so a "miss" here still homes. A given direction always
        // flies straight.
        if(toDirection == null && Random.value > missChance)
        {
            flyStraight = true;
        }
        else if(toDirection == null)
        {
            flyStraight = false;
        }
        else { flyStraight = true; }
        if (IsDestory)
        {
            // The lifetime passed in becomes a timed destroy, so the projectile is removed even if
            // it never hits anything.
            Destroy(gameObject, this.lifetime);
        }

    }
    public void InitializeDirection(Vector3 direction, int damage, float missChance, float lifetime, float speed, TurretBase myTower, TurretBase.ElementType element)
    {
        this.damage = damage;
        this.lifetime = lifetime;
        this.speed = speed;
        this.myTower = myTower;
        this.missChance = missChance;
        storedElement = element;
        initialDirection = direction.normalized;
        transform.rotation = Quaternion.LookRotation(initialDirection);
        // Turns off LookAt in Update, so the rotation set above stays fixed.
        FolowTarget = false;
        flyStraight = true;
        if (IsDestory)
        {
            Destroy(gameObject, lifetime);
        }
    }

    void Update()
    {

        if (!keepMoving)
        {
            return;
        }

        // When homing, this turn changes the forward vector used for movement. When flying
        // straight, it only changes how the projectile looks.
        if (target != null && FolowTarget)
        {
            transform.LookAt(target);
        }

        if (flyStraight)
        {
            // Move based on whether we have a target or not
            transform.position += initialDirection * speed * Time.deltaTime;
        }
        else
        {
            transform.position += transform.forward * speed * Time.deltaTime;
        }
        
    }

    public virtual void OnTriggerEnter(Collider other)
    {

        // Only the target assigned in Initialize or ChangeTarget counts here, and colliders tagged
        // Magnet are skipped.
        if (target != null && other.transform == target && !doesDamage && !other.CompareTag("Magnet"))
        {

            // Apply damage if it hits the intended target
            EnemyBase enemy = target.GetComponent<EnemyBase>();
            if (enemy != null)
            {
                Vector3 origin = other.ClosestPoint(transform.position);
                enemy.TakeDamage(damage, 0f, origin, transform.forward, explosionForce, myTower);

                if (enemy.damageEffect != null)
                {
                    Quaternion damageEffectRotation = Quaternion.LookRotation(transform.forward);
                    Instantiate(enemy.damageEffect, origin, damageEffectRotation);

                    // In this branch the collision effect only spawns when the enemy has a damage
                    // effect.
                    if (projectileCollisionEffect != null)
                    {
                        Instantiate(projectileCollisionEffect, other.ClosestPoint(transform.position), Quaternion.identity);
                    }
                }

                ApplyEffect(enemy);
            }
            // Stopping here matters when IsDestory is false. The projectile then stays in place
            // and no longer damages enemies, though the Obstacle branch can still run.
            doesDamage = true;
            keepMoving = false;
            penetratingTime--;
            if(IsDestory)
                Destroy(gameObject); // Destroy the projectile
        }
        else if (!doesDamage && !other.CompareTag("Magnet") && other.CompareTag("Enemy"))
        {
            EnemyBase enemy = other.GetComponent<EnemyBase>();
            if (enemy != null)
            {
                Vector3 origin = other.ClosestPoint(transform.position);
                enemy.TakeDamage(damage, 0f, origin, transform.forward, explosionForce, myTower);
                if (enemy.damageEffect != null)
                {
                    Quaternion damageEffectRotation = Quaternion.LookRotation(transform.forward);
                    Instantiate(enemy.damageEffect, origin, damageEffectRotation);
                }    
                ApplyEffect(enemy);
            }


            if (IsDestory)
            {
                if (WeaponManager.Instance.canPenetrating && penetratingTime > 0)
                {
                    penetratingTime--;
                }
                else
                {
                    Destroy(gameObject); // Destroy the projectile
                }
            }
        }
        else if (other.CompareTag("Obstacle"))
        {
            if (projectileCollisionEffect != null)
            {
                Instantiate(projectileCollisionEffect, other.ClosestPoint(transform.position), Quaternion.identity);
            }
            // An obstacle stops the projectile even after it has already damaged its target.
            keepMoving = false;
            if (IsDestory)
            {
                Destroy(gameObject);
            }
        }


    }

    public void ApplyEffect(EnemyBase enemy)
    {
        // Poison and Electric call their effect with an argument of 3. Any other element adds no
        // extra effect.
        switch (storedElement)
        {
            case TurretBase.ElementType.Poison:
                enemy.ApplyPoisonEffect(3f);
                break;
            case TurretBase.ElementType.Electric:
                enemy.ApplyElectricEffect(3f);
                break;
        }
    }

    public override void ChangeTarget(EnemyBase newTarget)
    {
        base.ChangeTarget(newTarget);
        // newTarget must not be null. The new direction is made flat (y = 0), and it is only used
        // while flyStraight is true.
        target = newTarget.transform;
        Vector3 newDirection = target.position - transform.position;
        newDirection.y = 0; // Keep movement horizontal
        initialDirection = newDirection.normalized;
    }

    public void Stop()
    {
        // Only speed is set to zero; keepMoving stays true, so Update keeps turning toward the
        // target.
        speed = 0;
    }
}
