/*
 * Orbiting drone owned by a HiveTower. It idles around the hive, locks onto the nearest
 * Enemy-tagged collider within detectionRadius and circles above it, firing Projectile objects
 * when asked. It cycles through three states: active, returning to the hive after ReturnToHive,
 * and recharging for rechargeTime once it arrives, after which its shots refill. Initialize must
 * be called before Update, since idle orbiting and firing read parentTower.
 */
using UnityEngine;

public class Drone: MonoBehaviour
{
    [Header("Drone Settings")]  
    public float fireRate = 1.5f;
    public int maxShots = 5; 
    public float speed = 5f;   
    public float rotationSpeed = 5f;
    public float detectionRadius = 10f; 
    public float orbitRadius = 2f;
    public float orbitSpeed = 2f; 
    public float separationRadius = 1.5f;
    public float rechargeTime = 3f;
    public float missChance = 1f;
    [Header("Status")]
    private int shotsRemaining;  
    private bool isReturningToHive = false;
    private bool hasTarget = false;
    private bool isRecharging = false; 
    private TurretBase.ElementType storedElement;
    [Header("References")]
    public GameObject projectilePrefab;  
    public Transform muzzle; 
    private HiveTower parentTower; 
    private float nextFireTime;
    private Transform target;
    private float orbitAngle = 0f;

    public void AssignElement(TurretBase.ElementType element)
    {
        storedElement = element;
    }
    void Update()
    {
        if (isReturningToHive)
        {
            MoveTowardsHive();
            return;
        }
        if (!isRecharging)
        {
            // A lost or too-distant target triggers a new search and an idle orbit step; on a
            // frame where the search succeeds, the target orbit also runs.
            if (target == null || Vector3.Distance(transform.position, target.position) > detectionRadius)
            {
                FindTarget();
                IdleOrbit();
            }
            if (target != null)
            {
                OrbitAroundTarget();
                AvoidOtherDrones();
            }
        }
    }
    public void Initialize(HiveTower tower)
    {
        parentTower = tower;
        shotsRemaining = maxShots;  
        FindTarget();
    }
    public bool CanAttack()
    {
        // FireProjectile does not check the cooldown itself, so callers check this first.
        return !isReturningToHive && Time.time >= nextFireTime;
    }
    public void FireProjectile()
    {
        if (target != null)  
        {
            if (shotsRemaining > 0)  
            {
                GameObject newProjectile = Instantiate(projectilePrefab, muzzle.position, Quaternion.identity); 
                // Damage, lifetime and speed are read from the parent tower at fire time, so tower
                // upgrades apply to later shots.
                newProjectile.GetComponent<Projectile>().Initialize(target, parentTower.currentDamage, missChance, parentTower.turretStats.lifetime, parentTower.turretStats.speed, parentTower, storedElement, null);
                shotsRemaining--;  
                nextFireTime = Time.time + fireRate;  
            }
            // Once the drone is empty, every fire attempt with a target asks the tower for a
            // recharge again.
            if (shotsRemaining <= 0)
            {
                parentTower.RequestRecharge(this);
            } 
        }
    }
    public void ReturnToHive()
    {
        isReturningToHive = true;
    }
    private void MoveTowardsHive()
    {
           
        transform.position = Vector3.MoveTowards(transform.position, parentTower.transform.position, speed * Time.deltaTime);
          
        // Arriving within 0.5 units starts recharging; Recharge is invoked by name, so renaming it
        // breaks the refill.
        if (Vector3.Distance(transform.position, parentTower.transform.position) < 0.5f)
        {
            isReturningToHive = false;
            isRecharging = true;
            Invoke("Recharge", rechargeTime);
        }
    }
    public void Recharge()
    {
        shotsRemaining = maxShots;
        isRecharging = false;
        Debug.Log("Drone recharged!");
    }
    private void FindTarget()
    {
        // Keeps the current target while it stays in range, even if a nearer enemy appears.
        if (target != null && Vector3.Distance(transform.position, target.position) <= detectionRadius)
        {
            return;  
        }

        // Queries all layers; the Enemy tag check below does the filtering.
        Collider[] enemiesInRange = Physics.OverlapSphere(transform.position, detectionRadius);
        // Starting from detectionRadius means only enemies strictly inside it qualify.
        float closestDistance = detectionRadius;
        Transform newTarget = null;

        foreach (Collider col in enemiesInRange)
        {
            if (col.CompareTag("Enemy"))
            {
                float distance = Vector3.Distance(transform.position, col.transform.position);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    newTarget = col.transform;
                }
            }
        }

        if (newTarget != null)
        {
            target = newTarget;
            hasTarget = true;
        }
        else
        {
            target = null;
            hasTarget = false;
        }
    }
    private void OrbitAroundTarget()
    {
        if (target == null)
            return; 
        orbitAngle += orbitSpeed * Time.deltaTime; 
        float verticalOffset = Mathf.Sin(Time.time * 1.5f) * 0.5f;  
        // The vertical part is also scaled by orbitRadius; with radius 2 it swings between -1 and
        // 1, and the extra 2 units up keep the drone 1 to 3 units above the target.
        Vector3 orbitOffset = new Vector3(Mathf.Cos(orbitAngle), verticalOffset, Mathf.Sin(orbitAngle)) * orbitRadius;
        Vector3 targetOrbit = target.position + orbitOffset + Vector3.up * 2;
         
        transform.position = Vector3.MoveTowards(transform.position, targetOrbit, speed * Time.deltaTime);
          
        Vector3 direction = (target.position - transform.position).normalized;
        // A normalized vector has length 1 or 0, so this only skips the case where the drone sits
        // exactly on the target.
        if (direction.magnitude > 0.1f)
        {
            Quaternion targetRotation = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }
    }
    private void AvoidOtherDrones()
    {
        Collider[] nearbyDrones = Physics.OverlapSphere(transform.position, separationRadius);
        foreach (Collider col in nearbyDrones)
        {
            if (col != null && col.gameObject != this.gameObject && col.CompareTag("Drone"))
            {
                Vector3 awayDirection = transform.position - col.transform.position;
                // Each nearby drone adds its own push, so crowded drones spread faster, with push
                // strength scaled by speed.
                transform.position += awayDirection.normalized * Time.deltaTime * speed;
            }
        }
    }
    private void IdleOrbit()
    {
        orbitAngle += orbitSpeed * Time.deltaTime; 
        float minHeight = 1f; 
        float maxHeight = 3f; 
        // PingPong gives 1 to 3 and the radius swings 2 either side of orbitRadius; both multiply
        // the offset, so with orbitRadius 2 the height ranges from 0 to 12 above the hive.
        float verticalOffset = Mathf.PingPong(Time.time * 1.5f, maxHeight - minHeight) + minHeight;  
        float dynamicOrbitRadius = orbitRadius + Mathf.Sin(Time.time * 0.5f) * 2f; 
        Vector3 orbitOffset = new Vector3(Mathf.Cos(orbitAngle), verticalOffset, Mathf.Sin(orbitAngle)) * dynamicOrbitRadius; 
        Vector3 targetPosition = parentTower.transform.position + orbitOffset; 
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * speed); 
        Vector3 direction = (parentTower.transform.position - transform.position).normalized;
        // Flattened so the drone turns only around the vertical axis toward the hive.
        direction.y = 0;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * rotationSpeed);
        AvoidOtherDrones();
    }
}
