/*
 * When flagged as the main projectile, Start spawns extra pellets fanned horizontally around the
 * owning turret's muzzle direction, each sharing the explosive flag. On trigger contact the
 * projectile damages enemies with the owner's current damage and may explode for area damage.
 * Whether it is destroyed depends on the collider type and the base destroy rule. getvalues has to
 * run before Start because the fan needs the owner turret.
 */
using UnityEngine;

public class shootgun : Projectile
{
    public bool MainProjectile;
    [SerializeField] private int extraBullets = 4;
    public GameObject bulletPrefab; // Prefab for the extra bullets
    [SerializeField] private float Angle = 30f;
    public GameObject explosiveEffect;
    public float ExplosiveRadius;
    private TurretBase ownerTurret;
    private bool explosive;

    public override void Start()
    {
        base.Start();
        if (!MainProjectile) { return; }

        SpawnExtraBullets();
    }

    private void SpawnExtraBullets()
    {

        // With Angle 30 and 4 extras, the step is 7.5 and pellets go at -15, -7.5, 0 and 7.5
        // degrees. With 0 extras the loop never runs, so the division result is unused.
        float angleStep = Angle / extraBullets; // Evenly divide the arc
        float startAngle = -Angle * 0.5f;       // Start at half the arc to the left of the forward direction

        for (int i = 0; i < extraBullets; i++)
        {
            // Calculate the angle for this bullet
            float currentAngle = startAngle + angleStep * i;
            Vector3 direction = Quaternion.Euler(0, currentAngle, 0) * ownerTurret.muzzle.forward;

            // Instantiate the bullet
            GameObject bulletInstance = Instantiate(bulletPrefab, transform.position, Quaternion.LookRotation(direction));

            // Initialize the bullet
            shootgun bulletProjectile = bulletInstance.GetComponent<shootgun>();
            // Each pellet gets zero extras and zero angle, so it has nothing to fan out.
            bulletProjectile.getvalues(this.ownerTurret, 0, 0, explosive);
            // Pellets take the owner's damage and stats at spawn time and are launched along their
            // fan direction rather than given a target.
            bulletInstance.GetComponent<Projectile>().InitializeDirection(direction, this.ownerTurret.currentDamage, missChance, ownerTurret.turretStats.lifetime, ownerTurret.turretStats.speed, ownerTurret, ownerTurret.storedElement);
        }
    }

    public void getvalues(TurretBase turretBase, int extraBulletCount, float angle, bool isExplosive)
    {
        ownerTurret = turretBase;
        extraBullets = extraBulletCount;
        Angle = angle;
        explosive = isExplosive;
    }

    public override void OnTriggerEnter(Collider other)
    {
        // Base projectile handling runs before any of the branches below.
        base.OnTriggerEnter(other);
        // The bool cast on the component is Unity's object existence check. Enemies with the
        // Magnet tag fall through to the later branches.
        if (!other.CompareTag("Magnet") && (bool)other.GetComponent<EnemyBase>())
        {
            EnemyBase enemyBase = other.GetComponent<EnemyBase>();
            if (enemyBase != null)
            {
                // Find the point on the enemy's collider where the shot hits
                Vector3 hitPoint = other.ClosestPoint(transform.position);

                // Damage reads ownerTurret.currentDamage at hit time, so an upgrade between firing
                // and impact changes the amount.
                enemyBase.TakeDamage(ownerTurret.currentDamage, 0, hitPoint, transform.forward, explosionForce, this.ownerTurret);
                if (enemyBase.damageEffect != null)
                {
                    Quaternion towardsShotRotation = Quaternion.LookRotation(transform.forward);
                    Instantiate(enemyBase.damageEffect, hitPoint, towardsShotRotation);
                    if (projectileCollisionEffect != null)
                    {
                        // This collision effect is created only when the enemy also has a
                        // damageEffect.
                        Instantiate(projectileCollisionEffect, other.ClosestPoint(transform.position), Quaternion.identity);
                    }
                }
                ApplyEffect(enemyBase);
            }
            if(explosive)
            {
                // The area damage includes the enemy just hit, so an explosive direct hit deals
                // currentDamage to it twice.
                Explosive();
            }
            // The penetration count drops on every enemy hit in this branch, and IsDestory decides
            // whether the projectile is destroyed.
            penetratingTime--;
            if (IsDestory)
            {
                Destroy(gameObject);
            }
        }

        else if ((bool)other.GetComponent<EnemyBase>() && !other.CompareTag("Magnet") && other.CompareTag("Enemy"))
        {
            EnemyBase enemyBase = other.GetComponent<EnemyBase>();
            if (enemyBase != null)
            {
                Vector3 hitPoint = other.ClosestPoint(transform.position);

                enemyBase.TakeDamage(ownerTurret.currentDamage, 0, hitPoint, transform.forward, explosionForce, this.ownerTurret);
                if (explosive)
                {
                    Explosive();
                }
                if (enemyBase.damageEffect != null)
                {
                    Quaternion towardsShotRotation = Quaternion.LookRotation(transform.forward);
                    Instantiate(enemyBase.damageEffect, hitPoint, towardsShotRotation);
                }
                ApplyEffect(enemyBase);
            }
            if (IsDestory)
            {
                if (explosive)
                {
                    Explosive();
                }
                if (WeaponManager.Instance.canPenetrating && penetratingTime > 0)
                {
                    penetratingTime--;

                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
        else if (other.CompareTag("Obstacle"))
        {
            // Obstacles show the collision effect and may explode, with destruction again decided
            // by IsDestory.
            if (projectileCollisionEffect != null)
            {
                Instantiate(projectileCollisionEffect, other.ClosestPoint(transform.position), Quaternion.identity);
            }
            if (explosive)
            {
                Explosive();
            }
            if (IsDestory)
            {
                Destroy(gameObject);
            }

        }
        else if (other.tag == "Ground")
        {
            if (explosive)
            {
                Explosive();
            }
            // Ground contact always destroys the projectile.
            Destroy(gameObject);
        }
    }

    private void Explosive()
    {
        ApplyAreaDamage(transform.position, ExplosiveRadius);
        // A missing effect skips only the visual, since the area damage has already been applied.
        if (explosiveEffect == null)        {return;}
        Instantiate(explosiveEffect, transform.position, Quaternion.identity);
    }
    private void ApplyAreaDamage(Vector3 center, float radius)
    {
        Collider[] hitColliders = Physics.OverlapSphere(center, radius);
        foreach (var hitCollider in hitColliders)
        {
            EnemyBase enemyBase = hitCollider.GetComponent<EnemyBase>();
            if (enemyBase != null)
            {
                // Every EnemyBase found in the radius takes the owner's current damage, with no
                // source turret passed.
                enemyBase.TakeDamage(this.ownerTurret.currentDamage, 0, enemyBase.transform.position, enemyBase.transform.forward, explosionForce, null);
            }
        }
    }
}
