/*
 * Fires a projectile straight toward the spot where its target stood at launch. On touching that
 * same target it damages it, reports a kill to its RecycleTower and spawns the enemy's hit effect.
 * Initialize must run before the first Update, because it sets the target, speed and flight
 * direction. The object is destroyed after its lifetime, once the target is gone, or on impact.
 */
using UnityEngine;

public class AssitProjectile : ProjectileBase
{ 
    private float speed;
    private float lifetime;
    private Transform target;
    private int damage;
    private RecycleTower recycleTower;
    private Vector3 initialDirection;
    public override void Start()
    {
        base.Start();
    }
    public void Initialize(Transform target, int damage, float lifetime, float speed, RecycleTower recycleTower)
    {
        this.target = target;
        this.damage = damage;
        this.lifetime = lifetime;
        this.speed = speed;
        this.recycleTower = recycleTower;
        // The direction is taken only once, so the shot does not home; a target that moves away
        // can be missed, and the shot then expires by lifetime.
        initialDirection = (target.position - transform.position).normalized;
        Destroy(gameObject, this.lifetime);

    }
    void Update()
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        transform.position += initialDirection * speed * Time.deltaTime;
    }
    private void OnTriggerEnter(Collider other)
    {
        // Only the assigned target counts; every other collider is passed through.
        if (other.transform == target)
        {
            EnemyBase enemy = target.GetComponent<EnemyBase>();
            if (enemy != null)
            {
                Debug.Log("test"); 
                Vector3 hitPoint = other.ClosestPoint(transform.position);
                enemy.TakeDamage(damage, 0, hitPoint, transform.forward, explosionForce, null);
                if (enemy.IsDead())
                {
                    recycleTower.OnEnemyKilled(enemy, false);
                }
                if(enemy.damageEffect != null)
                {
                    Instantiate(enemy.damageEffect, other.ClosestPoint(transform.position), Quaternion.identity);
                }
            }
            Destroy(gameObject);
        }
    }
}
