/*
 * Arcing cannon shell fired by CanonTower. Launch sets an upward velocity and then adds a
 * directional impulse. The first trigger contact with an Enemy, Obstacle or Ground-tagged collider
 * detonates it. The blast damages enemies on the Enemy and Stealth layers within explosionRadius
 * with distance falloff, charges nearby ChargingBombgTower objects, plays effects and sound, and
 * destroys the shell. Launch must run before impact, since the tower reference is read on
 * detonation.
 */
using UnityEngine; 

public class BombProjectile : ProjectileBase
{
    public Rigidbody rb;
    public float damage;
    [SerializeField] private Transform target;
    private float explosionRadius;
    private float BombForce;
    private CanonTower Tower;
    public bool shootToRight;
    [SerializeField] private AreaToDamage areaToDamagePrefab;
    [SerializeField] private SoundKey explosionKey;

    public void Launch(Transform target, Vector3 direction, float arcHeight, float damage, float ProjectileForce, float explosionRadius, CanonTower Tower)
    {
        this.damage = damage;
        this.target = target;
        this.explosionRadius = explosionRadius;
        this.BombForce = ProjectileForce;
        this.Tower = Tower;

        // Setting velocity first replaces any existing motion, and the impulse then adds the aim;
        // arcHeight acts as the initial upward speed.
        rb.linearVelocity = Vector3.up * arcHeight;

        rb.AddForce(direction * BombForce, ForceMode.Impulse);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy") || other.CompareTag("Obstacle") || other.transform.CompareTag("Ground"))
        {
            int totalKilled = 0;
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask("Enemy", "Stealth"));
            foreach (Collider col in hitColliders)
            {
                EnemyBase enemy = col.GetComponent<EnemyBase>();
                if (enemy != null)
                {
                    // Damage falls linearly from full at the centre to half at the edge; with
                    // radius 4, an enemy 2 away gives ratio 0.5 and falloff 0.75, so 20 damage
                    // becomes 15.
                    float distance = Mathf.Clamp01(Vector3.Distance(transform.position, col.transform.position) / explosionRadius);
                    float falloff = Mathf.Lerp(1.0f, 0.5f, distance);
                    float finalDamage = damage * falloff;
                    // The hit point is taken on the collider that set off the shell, not on each
                    // damaged enemy.
                    Vector3 contactPoint = other.ClosestPoint(transform.position);
                    bool killed = enemy.TakeDamage(finalDamage, 0, contactPoint, transform.forward, explosionForce, Tower);
                    if (killed)
                        totalKilled++;
                }
            }
            if (totalKilled > 0)
            {
                Debug.Log($"BOOM! This bomb killed {totalKilled} enemies.");

                // An achievement unlocks when a single shell kills at least five enemies.
                if (AchievementsManager.Instance && totalKilled >= 5)
                {
                    AchievementsManager.Instance.UnlockSteamAchievement("NEW_ACHIEVEMENT_1_4");
                }
            }
            Collider[] bombgColliders = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask("Bombg"));
            foreach (Collider col in bombgColliders)
            {
                ChargingBombgTower bomb = col.GetComponent<ChargingBombgTower>();
                if (bomb != null)
                {
                    bomb.ChargeBomb(5f, TurretBase.ElementType.None);
                }
            }
            if (projectileCollisionEffect != null)
            {
                Instantiate(projectileCollisionEffect, other.ClosestPoint(transform.position), Quaternion.identity);
            }
            // Special upgrade index 0 on the tower leaves an AreaToDamage object at the impact
            // point.
            if (Tower.specialUpgradesApplied.Contains(0))
            {
                Instantiate(areaToDamagePrefab, other.ClosestPoint(transform.position), Quaternion.identity);
            }
            if(AudioManager.Instance)
            {
                AudioManager.Instance.PlaySFX(explosionKey, -1, transform.position);
            }
            Destroy(gameObject); // Destroy after use
        }
    }
}
