using UnityEngine;

/// <summary>
/// the main script for the projectile shot by the sniper tower
/// it need to decide if explode or not, 
/// </summary>

public class sniperBullet : Projectile
{
 
    private float ExplosiveRadius=5;
    private float zoneDamage=15;

    /// <summary>
    /// Normal bullets pierce up to a set number of enemies; explosive ones deal area damage on the
    /// first enemy hit.
    /// </summary>
    public enum TypeProjectile { Normal, Explosive }

    private TypeProjectile ProjectileType;
    private int EnemyNumberCanDamage;
    private int enemiesHit;

    private float _damage;

    [Space(10)]
    public GameObject ExplosiveEffect;


    /// <summary>
    /// Argument order matters: damage is the area damage and towerDamage is the per-hit damage of a
    /// normal bullet.
    /// </summary>
    public void SetValues (TypeProjectile type, int enemyNumberCanDamage, float ExplosiveZone, float damage, float towerDamage)
    {
        ProjectileType = type;
        EnemyNumberCanDamage = enemyNumberCanDamage;
        zoneDamage = damage;
        ExplosiveRadius = ExplosiveZone;
        _damage = towerDamage;
    }


    public  override void OnTriggerEnter(Collider other)
    {
        EnemyBase enemy = other.gameObject.GetComponent<EnemyBase>();

        if (enemy == null)
            return;

        if(ProjectileType == TypeProjectile.Explosive)
        {
            Explosive(enemy);
        }
        else //ProjectileType == TypeProjectile.Normal
        {
            // enemiesHit counts enemies already touched. With a limit of 2, the first two are
            // damaged and the third contact destroys the bullet without damaging it.
            if (enemiesHit < EnemyNumberCanDamage)
            {
                enemy.TakeDamage(_damage, 0f, other.ClosestPoint(transform.position), transform.forward, explosionForce, myTower);
            }
            else
            {
                Destroy(gameObject);
            }

            enemiesHit++;
        }


    }

    /// <summary>
    /// The blast is centred on the bullet, while the effect spawns at the enemy that set it off.
    /// </summary>
    private void Explosive(EnemyBase enemy)
    {
        ApplyAreaDamage(transform.position, ExplosiveRadius);

        //hit effect work just if the effect is defined
        if (ExplosiveEffect == null)
            return;

        Instantiate(ExplosiveEffect, enemy.transform.position, Quaternion.identity);



    }

    void ApplyAreaDamage(Vector3 center, float radius)
    {
        Collider[] hitColliders = Physics.OverlapSphere(center, radius);
        foreach (var hit in hitColliders)
        {
            EnemyBase enemy = hit.GetComponent<EnemyBase>();
            if (enemy != null)
            {
                // Area hits pass no tower, unlike direct hits, which pass myTower.
                enemy.TakeDamage(zoneDamage, 0, hit.ClosestPoint(transform.position), transform.forward, explosionForce, null);
            }
        }

        // Always destroyed after one blast, so an explosive bullet damages at most once.
        Destroy(gameObject);
    }
}
