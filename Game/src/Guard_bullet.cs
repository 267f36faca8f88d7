/*
 * Moves a guard's projectile and damages an enemy on contact. Initialize must be called right
 * after spawning. It stores the target and the stats, fixes a flat starting heading and schedules
 * self-destruction after the lifetime. Each frame the bullet either keeps that fixed heading or
 * homes on the target; a coin flip in Initialize chooses the mode.
 */
using UnityEngine;

public class Guard_bullet : MonoBehaviour
{
    [Header("Projectile Settings")]
    [SerializeField] private float speed;
    private float lifetime;
    private Transform target;
    [SerializeField] private float damage;
    private Vector3 initialDirection;

    [Header("Hit Effect")]
    [SerializeField] private ParticleSystem projectileCollisionEffect;
    public float explosionForce;
    bool flyStraight;
    public void Initialize(Transform target, float damage, float lifetime, float speed)
    {
        this.target = target;
        this.damage = damage;
        this.lifetime = lifetime;
        this.speed = speed;
        Vector3 dir = target.position - transform.position;
        // Zeroing y keeps the straight-flight heading horizontal even when the target sits higher
        // or lower.
        dir.y = 0;
        initialDirection = dir.normalized;
        // Random.value lies in [0,1], so each flight mode is chosen about half the time.
        if (Random.value > 0.5f)
        {
            flyStraight = true;
        }
        else
        {
            flyStraight = false;
        }

        Destroy(gameObject, this.lifetime);
        if (AudioManager.Instance) AudioManager.Instance.PlaySFX(SoundKey.guardshoot, 0, transform.position);

    }

    void Update()
    {

        // If the target is destroyed, the bullet is removed at once in both flight modes.
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        // Rotation follows the target in both modes. Only the flyStraight == false branch moves along
        // that facing.
        transform.LookAt(target);
        if (flyStraight)
        {
            transform.position += initialDirection * speed * Time.deltaTime;
        }
        else
        {
            transform.position += transform.forward * speed * Time.deltaTime;

        }

    }
    void OnTriggerEnter(Collider other)
    {
        // Any collider tagged Enemy ends the flight; the knockback direction is the bullet's
        // current facing, and the hit point is the contact point nearest to the bullet.
        if (other.transform.CompareTag("Enemy"))
        {
            var enemy = target.GetComponent<EnemyBase>();
            if (enemy != null)
            {
                Vector3 closestPoint = other.ClosestPoint(transform.position);
                enemy.TakeDamage(damage, 0, closestPoint, transform.forward, explosionForce);
                if (enemy.damageEffect != null)
                {
                    Instantiate(enemy.damageEffect, other.ClosestPoint(transform.position), Quaternion.identity);

                    if (projectileCollisionEffect != null) Instantiate(projectileCollisionEffect, other.ClosestPoint(transform.position), Quaternion.identity);
                }
            }


            Destroy(gameObject);
        }
    }

}
