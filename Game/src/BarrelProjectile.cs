/*
 * A physics barrel launched by BarrelTower. Initialize gives it one impulse and a lifetime. The
 * first collision with an Enemy-tagged object damages that enemy, applies the barrel's stored
 * element and then hides the barrel. Each element path except None charges ChargingBombgTower
 * objects within explosionRadius by 5. Kills are reported to BarrelTower only while that tower has
 * exactly two special upgrades.
 */
using UnityEngine;

public class BarrelProjectile : ProjectileBase
{ 
    private int damage;
    private float explosionRadius; 
    public bool isKillTriggerd = false;
    private TurretBase.ElementType storedElement;
    public Rigidbody rb;
    private BarrelTower barrelTower;
    private TurretBase myTower;
    public override void Start()
    {
        base.Start();
    }
    public void Initialize(Vector3 muzzleDirection, int damage, float lifetime, float speed, TurretBase myTower, TurretBase.ElementType element, float explosionRadius, BarrelTower barrelTower)
    {
        this.damage = damage;
        this.storedElement = element;
        this.explosionRadius = explosionRadius;
        this.barrelTower = barrelTower;

        this.myTower = myTower;
        if(rb != null)
        {
            // Speed is applied as a single impulse, so later motion is left to the physics engine;
            // with no rb assigned the barrel gets no push.
            rb.AddForce(muzzleDirection.normalized * speed, ForceMode.Impulse);
        } 
        Destroy(gameObject, lifetime);
    }

     
    private void OnCollisionEnter(Collision collision)
    {
        // Collisions with anything not tagged Enemy are ignored, so the barrel keeps moving until
        // it meets an enemy or its lifetime ends.
        if (collision.gameObject.CompareTag("Enemy"))
        {
            EnemyBase enemy = collision.gameObject.GetComponent<EnemyBase>();
            if (enemy != null)
            {
                // The first contact point is used as the hit position.
                Vector3 contactPoint = collision.contacts[0].point;
                enemy.TakeDamage(damage, 0, contactPoint, transform.forward, explosionForce, myTower);
                // The same enemy can be reported again after the element effect runs;
                // BarrelTower's cooldown flag keeps repeated reports to one bonus barrel per five
                // seconds.
                if (enemy.IsDead() && barrelTower.specialUpgradesApplied.Count == 2)
                {
                    barrelTower.OnEnemyKilled();
                } 
                ApplyEffect(enemy);
            }

            // Deactivating stops this barrel from handling further collisions.
            gameObject.SetActive(false);
        }
        

    }
    private void ApplyEffect(EnemyBase enemy)
    {
        // Poison and Electric affect only the enemy that was hit, while Explosive damages every
        // enemy in the radius.
        switch (storedElement)
        {
            case TurretBase.ElementType.None:
                break;
            case TurretBase.ElementType.Poison:
                Debug.Log("Poison effect");
                ApplyPoisonEffect(enemy);  
                break;
            case TurretBase.ElementType.Explosive:
                Debug.Log("Explosion!");
                ApplyExplosionEffect();
                break;
            case TurretBase.ElementType.Electric:
                Debug.Log("Electric effect");
                ApplyElectricEffect(enemy);
                break; 
        }
    }

    private void ApplyPoisonEffect(EnemyBase enemy)
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask("Bombg"));
        foreach (Collider col in hitColliders)
        {
            ChargingBombgTower bomb = col.GetComponent<ChargingBombgTower>();
            if (bomb != null)
            {
                bomb.ChargeBomb(5f, TurretBase.ElementType.Poison);
            }
        }
        // Checked again after the effect, in case the effect left the enemy dead.
        enemy.ApplyPoisonEffect(5f);
        if (enemy.IsDead() && barrelTower.specialUpgradesApplied.Count == 2)
        {
            barrelTower.OnEnemyKilled();
        }
    }
    private void ApplyExplosionEffect()
    {
        Collider[] bombgColliders = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask("Bombg"));
        foreach (Collider col in bombgColliders)
        {
            ChargingBombgTower bomb = col.GetComponent<ChargingBombgTower>();
            if (bomb != null)
            {
                // Explosive hits charge bombs with None, so an element-absorbing bomb keeps
                // whatever element it already holds.
                bomb.ChargeBomb(5f, TurretBase.ElementType.None);
            }
        }

        // The directly hit enemy is also inside this sphere, so it takes the base hit and then
        // double damage; for example, damage 10 gives 10 and then 20.
        Collider[] enemyColliders = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask("Enemy"));
        foreach (Collider col in enemyColliders)
        {
            EnemyBase enemy = col.GetComponent<EnemyBase>();
            if (enemy != null)
            {
                Vector3 contactPoint = col.ClosestPoint(transform.position);
                enemy.TakeDamage(damage * 2, 0, contactPoint , transform.forward, explosionForce, myTower);
                if (enemy.IsDead() && barrelTower.specialUpgradesApplied.Count == 2)
                {
                    barrelTower.OnEnemyKilled();
                }
            }
        }
    }
    private void ApplyElectricEffect(EnemyBase enemy)
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask("Bombg"));
        foreach (Collider col in hitColliders)
        {
            ChargingBombgTower bomb = col.GetComponent<ChargingBombgTower>();
            if (bomb != null)
            {
                bomb.ChargeBomb(5f, TurretBase.ElementType.Electric);
            }
        }
        enemy.ApplyElectricEffect(5f);
        if (enemy.IsDead() && barrelTower.specialUpgradesApplied.Count == 2)
        {
            barrelTower.OnEnemyKilled();
        }
    }
}
