/*
 * Lobbed bomb that explodes on ground contact. Launch stores the damage, radius and owning
 * RecycleTower and throws the body along an arc, so it must be called before the projectile can
 * land. Touching a "Ground" trigger damages enemies in the radius with linear falloff, links them
 * to the tower and reports kills to it. It also charges nearby ChargingBombgTower objects, spawns
 * the optional hit effect and slow zone, and destroys itself.
 */
using UnityEngine;
using Unity.VisualScripting;
using TMPro;

public class RecycleProjectile : ProjectileBase
{
    public Rigidbody rb;
    private float damage;
    private Transform target;
    private float explosionRadius;
    private float BombForce;
    private RecycleTower Tower;
    [SerializeField] private GameObject objectToSlow;
    public Vector3 slowScale = new Vector3(1, 1, 1);

    public override void Start()
    {
        base.Start();
    }

    public void Launch(Transform target, Vector3 direction, float arcHeight, float damage, float ProjectileForce, float explosionRadius, RecycleTower Tower)
    {
        this.damage = damage;
        this.target = target;
        this.explosionRadius = explosionRadius;
        this.BombForce = ProjectileForce;
        this.Tower = Tower;

        // Replaces the whole velocity with a straight-up value, then adds the throw as an impulse.
        // With arcHeight 5, direction (1,0,0), force 10 and mass 1, velocity becomes (10,5,0).
        rb.linearVelocity = Vector3.up * arcHeight;
        rb.AddForce(direction * BombForce, ForceMode.Impulse);
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag("Ground"))
        {
            Collider[] hitEnemies = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask("Enemy"));

            foreach (Collider enemyCollider in hitEnemies)
            {
                EnemyBase enemy = enemyCollider.GetComponent<EnemyBase>();
                if (enemy != null)
                {
                    float distance = Vector3.Distance(transform.position, enemyCollider.transform.position);

                    // Damage falloff based on distance
                    float falloff = 1f - Mathf.Clamp01(distance / explosionRadius);
                    // With a radius of 4 and a distance of 1, falloff is 1 - 0.25 = 0.75, so 100
                    // damage becomes 75; at or past the radius it falls to 0.
                    float finalDamage = damage * falloff;
                    // Closest point on the ground collider that triggered the blast, not on the
                    // enemy.
                    Vector3 hitPoint = other.ClosestPoint(transform.position);

                    enemy.TakeDamage(finalDamage, 0f, hitPoint, transform.forward, explosionForce, Tower);
                    Debug.Log($"Enemy: {enemyCollider.name}, Distance: {distance:F2}, Damage: {finalDamage:F1}");
                    // Only the first RecycleTower to hit an enemy is recorded; later hits leave
                    // that link as it is.
                    if (!enemy.IsDamagedByRecycle())
                    {
                        enemy.DamagedByRecycle();
                        enemy.SetRecycleTower(Tower);
                    }

                    // Reports a kill only for enemies that died and are not yet marked as having
                    // accumulated money.
                    if (enemy.IsDead() && !enemy.IsMoneyAccumulated())
                    {
                        Tower.OnEnemyKilled(enemy, false);
                    }
                }
            }

            Collider[] hitBombg = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask("Bombg"));

            foreach (Collider BombgCollider in hitBombg)
            {
                ChargingBombgTower bombg = BombgCollider.GetComponent<ChargingBombgTower>();
                if (bombg != null)
                {
                    // Every bombg tower in the radius gets 5 charge with no element, whatever the
                    // damage falloff.
                    bombg.ChargeBomb(5, TurretBase.ElementType.None);
                }
            }

            // Trigger visual effect if assigned
            if (projectileCollisionEffect != null)
            {
                Instantiate(projectileCollisionEffect, transform.position, Quaternion.identity);
            }

            if (objectToSlow != null)
            {
                GameObject slowObject = Instantiate(objectToSlow,transform.position,Quaternion.identity);
                BoxCollider slowCollider = slowObject.GetComponent<BoxCollider>();
                // The slow prefab must carry a BoxCollider; its size is set from slowScale.
                slowCollider.size = slowScale;
            }

            Destroy(gameObject); // Remove the projectile on hit
        }
    }

    void EnableStunEffect(EnemyBase enemy)
    {
        // Applies the electric effect for 2 seconds.
        enemy.ApplyElectricEffect(2f);
    }
}
