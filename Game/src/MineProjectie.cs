/*
 * Flies a mine from the tower's muzzle in an arc to a randomly offset point near its target, over
 * 1.1 seconds. It then waits out a fuse and damages every enemy within its zone radius before
 * destroying itself. getTarget has to run first, because it sets the tower reference and start
 * distance that Update reads and switches flight on. Touching any trigger explodes the mine at
 * once.
 */
using UnityEngine;

public class MineProjectie :Projectile
{

     MineTower tower;
   
    public float timeToExplosive;

    public float Height =1.5f;

    private float zoneRate =3;
    public float ExplosiveForce =  6;

    private float offsetTarget = 3; 

    public float damage;
    public GameObject explosiveEffect;
    private float time;
    private float StartDis;

    Vector3 startPosition;
    Vector3 TargetPosition;

    bool StartFly;
    bool applyForce;




    Vector3 RandomTargetPosition()
    {
        // A random direction on the unit circle is scaled by a length between 0 and offsetTarget,
        // giving a flat offset of up to that radius around the target.
        Vector2 randomOffset = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(0f, offsetTarget);
        return TargetPosition + new Vector3(randomOffset.x, 0f, randomOffset.y);
    }


    public void getTarget(Transform target ,MineTower _tower ,float offset, float _zoneRate  = 3, bool Force = false)
    {
        applyForce = Force;
        offsetTarget = offset;
        TargetPosition = target.position;
        zoneRate = _zoneRate;
        tower = _tower;
        startPosition = transform.position;
        TargetPosition = RandomTargetPosition();
        // Measured from the tower root rather than the muzzle to the landing point, this distance
        // is the reference for the arc height.
        StartDis = Vector3.Distance(TargetPosition, tower.gameObject.transform.position);
        StartFly = true;
    }

    public void Update()
    {
        if (!StartFly) { return;}
        time += Time.deltaTime;
        // Flight takes 1.1 seconds whatever the distance. After that t stays at 1, and the start
        // point is the muzzle's current position each frame.
        float t = Mathf.Clamp01(time / 1.1f);

        //Position
        Vector3 NewPos = Vector3.Lerp(tower.muzzle.position, TargetPosition , t );
        float distanceTillTarget = Vector3.Distance(TargetPosition, tower.muzzle.position);
        float grenadeDistanceToTarget = Vector3.Distance(TargetPosition, transform.position);


        float normalizeDistance = (StartDis - distanceTillTarget )/ StartDis * 100;

        // Works out to Height times muzzle distance over start distance. StartDis 10 and a muzzle
        // distance of 9 give normalizeDistance 10 and a rateHeight of 0.9 x 1.5 = 1.35.
        float rateHeight = Height * (1 - normalizeDistance/ 100 );

        // The sine peaks at t = 0.5 and returns to zero at t = 1, so the mine ends at the landing
        // point's height.
        float heightOffset = Mathf.Sin(t * Mathf.PI) * rateHeight;

        transform.position = new Vector3(NewPos.x, NewPos.y + heightOffset , NewPos.z);


        transform.Rotate(4, 0, 0);

        // Within 1 unit of the landing point, the fuse timeToExplosive counts down each frame, and
        // the explosion effect spawns at the landing point.
        if (grenadeDistanceToTarget <= 1)
        {
            timeToExplosive -= Time.deltaTime;
            
            if (timeToExplosive <= 0)
            {
                EnemyExplosiveForce();
                if (explosiveEffect != null)
                {
                    Instantiate(explosiveEffect, TargetPosition, Quaternion.identity);
                }
                Destroy(gameObject);
            }
        }
    }



    private void EnemyExplosiveForce()
    {
        foreach (var hitCollider in Physics.OverlapSphere(transform.position, zoneRate))
        {
            EnemyBase enemyBase = hitCollider.GetComponent<EnemyBase>();
            // Damage is dealt to every enemy in the zone; the push only when the force flag is set.
            if (enemyBase != null)
            {
                Vector3 direction = (enemyBase.transform.position - transform.position).normalized;

                // Point at the edge of the explosion radius in the direction away from the mine
                Vector3 forcePoint = transform.position + direction * zoneRate;

                forcePoint.y = 0;

                // Damage and push the enemy away from the mine
                enemyBase.TakeDamage(damage, 0, enemyBase.transform.position, direction, applyForce ? ExplosiveForce : 0, null);
            }
        }
    }

    /// <summary>
    /// Any trigger contact explodes the mine immediately, before the fuse, and then hands off to
    /// base projectile handling.
    /// </summary>
    public  override void OnTriggerEnter(Collider other)
    {
        EnemyExplosiveForce();
        if (explosiveEffect != null)
        {
            Instantiate(explosiveEffect, TargetPosition, Quaternion.identity);
        }
        base.OnTriggerEnter(other);
    }
}
