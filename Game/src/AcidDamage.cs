/*
 * Creates a timed zone that slows enemies while they are inside its sphere trigger. Enemies that
 * stay in the zone take damage whenever a shared timer reaches the damage interval. Speed comes
 * back when an enemy leaves, or for enemies still inside when the lifetime runs out, and then the
 * object destroys itself. setValues has to run before Start for the width to reach the collider
 * radius.
 */
using UnityEngine;

public class AcidDamage : MonoBehaviour
{
    private float percentageSpeed;
    private float lifeTime;
    private float timeToDamage;
    private float Damage;
    private float zoneRate = 5f;

    public GameObject damageEffect, fxOnEnemyEnterZone;


    /// <summary>
    /// One timer serves all enemies. The first enemy whose stay callback finds it full takes the
    /// damage and resets it, so others inside wait for a later interval.
    /// </summary>
    private float _timer;

    public void setValues(float _acidWidth, float _damageTimer, int _acidDamagePerSecond, float _acidDuration, float _percentageSpeedAcid)
    {
        zoneRate = _acidWidth;
        Damage = _acidDamagePerSecond;
        lifeTime = _acidDuration;
        percentageSpeed = _percentageSpeedAcid;
        timeToDamage = _damageTimer;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.GetComponent<SphereCollider>().radius = zoneRate;
    }
    public void OnTriggerEnter(Collider other)
    {
        EnemyBase enemyBase = other.GetComponent<EnemyBase>();
        if (enemyBase != null)
        {
            // Store the exact original speed when entering
            enemyBase._speed = enemyBase.GetMyAIPath().maxSpeed;


            // With a stored speed of 4 and a percentage of 25, the slowed speed is 4 - 1 = 3.
            float slowedSpeed = ReduceByPercent(enemyBase._speed, percentageSpeed);

            enemyBase.GetMyAIPath().maxSpeed = slowedSpeed;

            // The slowed value goes to both the path speed and the enemy's own speed field, but
            // only maxSpeed is restored later.
            enemyBase.speed = slowedSpeed;

            // The slow is already applied when a missing effect returns early.
            if (fxOnEnemyEnterZone == null) { return; }
            Instantiate(fxOnEnemyEnterZone, enemyBase.transform.position, Quaternion.identity);
        }
    }


    private void OnTriggerStay(Collider other)
    {
        EnemyBase enemyBase = other.GetComponent<EnemyBase>();
        if (enemyBase != null)
        {
            if (_timer >= timeToDamage )
            {
                enemyBase.TakeDamage(Damage,0, enemyBase.transform.position, enemyBase.transform.forward, 0, null);
                if (damageEffect != null)
                {
                    Instantiate(damageEffect, enemyBase.transform.position, Quaternion.identity);
                }
                _timer = 0;
            }
        }
    }
    void Update()
    {
        _timer += Time.deltaTime;

        // Reduce the lifetime of this effect
        lifeTime -= Time.deltaTime;

        // On expiry, enemies found by an overlap sphere of the zone radius get their stored speed
        // back before the zone is destroyed.
        if (lifeTime <= 0)
        {

            // Optionally, restore speed for all enemies in range when the effect expires
            Collider[] objectsInRange = Physics.OverlapSphere(transform.position, zoneRate);
            foreach (Collider obj in objectsInRange)
            {
                EnemyBase enemyBase = obj.GetComponent<EnemyBase>();
                if (enemyBase != null)
                {
                    if (enemyBase != null)
                    {
                        enemyBase.GetMyAIPath().maxSpeed = enemyBase._speed;
                    }
                }
            }
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        EnemyBase enemyBase = other.GetComponent<EnemyBase>();
        if (enemyBase != null)
        {
            enemyBase.GetMyAIPath().maxSpeed = enemyBase._speed;
        }
    }
    /// <summary>
    /// Takes the given percent off the speed and clamps at zero, so 150 percent of 4 gives 0 rather
    /// than -2, while a negative percentage raises the speed.
    /// </summary>
    private float ReduceByPercent(float speed, float percentage)
    {
        float percentageOfSpeed = speed * (percentage / 100f);
        return Mathf.Max(speed - percentageOfSpeed, 0f);
    }

    // Optional: Visualize the effect range in the editor
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, zoneRate);
        // Drawing gizmos also writes the radius, which keeps the collider matching zoneRate in the
        // editor.
        gameObject.GetComponent<SphereCollider>().radius = zoneRate;
    }
}
