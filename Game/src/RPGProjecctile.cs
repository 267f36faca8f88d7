/*
 * Moves a projectile and resolves its area hit. Initialize sets the target, speed, lifetime and a
 * level launch direction, then picks between straight flight along that direction and flight along
 * the transform's forward, which Update turns toward the target each frame. Until Initialize runs,
 * speed is 0, so Update leaves it in place. Only a trigger with an Enemy, Ground or Obstacle tag
 * stops it: it damages enemies within the falloff radius, charges bomb towers in that radius,
 * spawns the collision effect and destroys itself.
 */
using UnityEngine;

public class RPGProjecctile : ProjectileBase
{
    [Header("Projectile Settings")]
    private float speed;
    private float lifetime;
    private Transform target;
    private int damage;
    private bool doesDamage;


    private TurretBase myTower;
    private Vector3 initialDirection;
    private TurretBase.ElementType storedElement;
    private float _falloffRad;
    private bool flyStraight;
    /// <summary>
    /// Threshold for the straight-or-follow choice in Initialize; as a public field, a value set
    /// elsewhere stays unless a stealth target raises it.
    /// </summary>
    public float missChance = 0.4f;

	public override void Start()
	{
        base.Start();
	}

	public void Initialize(Transform target, int damage, float lifetime, float speed, 
        TurretBase myTower, TurretBase.ElementType element, float falloffRad = 0.0f, Transform toDirection = null)
    {
        this.target = target;
        this.damage = damage;
        this.lifetime = lifetime;
        this.speed = speed;
        this.storedElement = element;
        this.myTower = myTower;
        this._falloffRad = falloffRad;

        Vector3 direction = Vector3.zero;

        if (this.target != null)
        {
            direction = target.position - transform.position;
        }

        if(toDirection != null)
        {
            direction = toDirection.position - transform.position;
            transform.LookAt(toDirection);
        }

        // Flattening keeps straight flight level; with neither target nor toDirection the
        // direction stays zero, so a straight-flying projectile would not move.
        direction.y = 0f;
        initialDirection = direction.normalized;

        // At 0.8, straight flight happens only when Random.value exceeds 0.8, about 20% of shots.
        if (target != null && target.gameObject.layer == LayerMask.NameToLayer("Stealth"))
        {
            missChance = 0.8f; // More likely to miss
        }

        // flyStraight true means straight flight along initialDirection; with the 0.4 default this
        // happens when Random.value exceeds 0.4, about 60% of shots.
        if (toDirection == null && Random.value > missChance)
        {
            flyStraight = true;
        }
        else if (toDirection == null)
        {
            flyStraight = false;
        } else if (toDirection != null)
        {
            // A toDirection launch flies straight whatever missChance is.
            flyStraight = true;
        }

        // Auto-destroy after lifetime
        Destroy(gameObject, this.lifetime);
    }

    private void Update()
    {

        // Facing the target every frame is what makes the non-straight mode follow it; in straight
        // mode the rotation only changes facing.
        if (target != null)
        {
            transform.LookAt(target);
        }

        if (flyStraight)
        {
            transform.position += initialDirection * speed * Time.deltaTime;
        } else
        {
            transform.position += transform.forward * speed * Time.deltaTime;
        }
        

    }

    private void OnTriggerEnter(Collider other)
    {
        int enemiesHit = 0;
        if (other.CompareTag("Enemy") || other.transform.CompareTag("Ground") || other.transform.CompareTag("Obstacle"))
        {

            Collider[] hitColliders = Physics.OverlapSphere(transform.position, this._falloffRad, LayerMask.GetMask("Enemy"));

            foreach (var hitCollider in hitColliders)
            {
                EnemyBase enemy = hitCollider.GetComponent<EnemyBase>();
                if (enemy != null)
                {
                    // Calculate distance and falloff
                    float distanceToCenter = Vector3.Distance(transform.position, hitCollider.transform.position);
                    // Damage falls linearly to zero at the radius edge: with radius 4, an enemy 1
                    // away gets 1 - 0.25 = 0.75, so 100 damage becomes 75. With the default radius
                    // 0, an enemy off the exact centre gets 0.
                    float falloff = 1f - Mathf.Clamp01(distanceToCenter / _falloffRad);
                    float finalDamage = damage * falloff;

                    

                    // Calculate knockback direction
                    Vector3 hitPoint = other.ClosestPoint(transform.position);

                    // Apply damage with knockback
                    if (enemy.TakeDamage(finalDamage, 0f, hitPoint, transform.forward, explosionForce))
                    {
                        // Counts hits where TakeDamage returns true; the log and the achievement
                        // treat these as kills.
                        enemiesHit++;
                    }

                    Debug.Log($"Enemy: {hitCollider.name}, Distance: {distanceToCenter:F2}, Damage: {finalDamage:F1}");
                }
            }

       
            Collider[] hitChargingBoms = Physics.OverlapSphere(transform.position, this._falloffRad, LayerMask.GetMask("Bombg"));

            foreach (var hitChargingBom in hitChargingBoms)
            {
                ChargingBombgTower bombTower = hitChargingBom.GetComponent<ChargingBombgTower>();
                if (bombTower != null)
                {
                    // Each tower in the radius gets a fixed charge of 5 with no element, whatever
                    // this projectile's damage or element.
                    bombTower.ChargeBomb(5.0f, TurretBase.ElementType.None );
                }
            }

            // Play a particle effect
            if (projectileCollisionEffect != null)
            {
                Instantiate(projectileCollisionEffect, other.ClosestPoint(transform.position), Quaternion.identity);
            }

            if (enemiesHit > 0)
            {
                Debug.Log($"BOOM! This bomb killed {enemiesHit} enemies.");
                if (AchievementsManager.Instance)
                {
                    // Needs five or more counted hits from this one explosion.
                    if (enemiesHit >= 5)
                    {
                        AchievementsManager.Instance?.UnlockSteamAchievement("NEW_ACHIEVEMENT_1_4");
                    }
                }

            }

            // Destroy the projectile after hitting
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Maps the stored element to an effect on the enemy, passing 3 to the poison or electric call;
    /// None only logs.
    /// </summary>
    private void ApplyEffect(EnemyBase enemy)
    {
        switch (storedElement)
        {
            case TurretBase.ElementType.None:
                Debug.Log("Nromal");
                break;
            case TurretBase.ElementType.Poison:
                Debug.Log("Poison");
                enemy.ApplyPoisonEffect(3f);
                break;
            case TurretBase.ElementType.Electric:
                Debug.Log("Electric effect");
                enemy.ApplyElectricEffect(3f);
                break;
        }
    }

    public override void ChangeTarget(EnemyBase newTarget)
    {
        base.ChangeTarget(newTarget);
        // The straight-flight direction is recomputed and flattened as in Initialize so straight
        // flight heads for the new target; flyStraight is left unchanged.
        this.target = newTarget.transform;

        Vector3 direction = this.target.position - transform.position;
        direction.y = 0f;

        initialDirection = direction.normalized;
    }

    
}
