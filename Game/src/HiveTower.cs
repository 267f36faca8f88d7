using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static TurretBase;

/// <summary>
/// Tower that keeps a fixed set of drones firing on a shared timer and, once enough hive towers are
/// counted, sends a single Hive Mother across the map.
/// </summary>
public class HiveTower : TurretBase
{
    public GameObject dronePrefab; // Drone prefab to spawn inside the tower
    public GameObject hiveMotherPrefab; // Large drone that spawns for challenging areas
    public int maxDrones = 3; // Max number of drones the hive can support
    public float droneRechargeTime = 5f; // Time required for a drone to recharge
    public int rechargeCost = 10; // Gold/Energy cost to recharge a drone
    public float fireRate = 1f; // Shoot rate of the drones

    public List<Drone> activeDrones = new List<Drone>(); // List of active drones

    private float nextFireTime = 0;
    private int currentGold = 2500; // Simulated player currency

    private float timeUntilNextMotherSpawn = 0f; // Timer to track when the next Hive Mother should spawn

    public int hiveTowerCount = 0;

    // Hive Mother Movement
    private Vector3 targetPosition;
    private float moveSpeed = 5f;
    private float explosionDelay = 1f; // Delay before returning to start
    private bool isHiveMotherActive = false;
    private bool hasExploded = false;

    private GameObject hiveMotherObject; // Reference to active Hive Mother

    // Start is called before the first frame update
    void Start()
    {
        SpawnDrones();
    }

    public override void Update()
    {
        base.Update();

        // fireRate is a delay in seconds between volleys, not shots per second: 1 means one volley
        // each second, 2 means one every two seconds.
        if (Time.time >= nextFireTime)
        {
            Attack();
            nextFireTime = Time.time + fireRate;
        }

        HandleHiveMotherSpawn(); // Check for spawning the Hive Mother
    }

    /// <summary>
    /// Spawns the initial drones when the tower is built.
    /// </summary>
    private void SpawnDrones()
    {
        // Drones are created once at startup; the list never grows past maxDrones because recharge
        // reuses the same drone objects.
        for (int i = 0; i < maxDrones; i++)
        {
            GameObject droneObj = Instantiate(dronePrefab, muzzle.position, Quaternion.identity);
            Drone drone = droneObj.GetComponent<Drone>();
            drone.Initialize(this);
            drone.AssignElement(GetElementFromNearbyTowers()); // Set drone element from nearby towers
            activeDrones.Add(drone);
        }
    }

    private void HandleHiveMotherSpawn()
    {
        hiveTowerCount = FindObjectsOfType<HiveTower>().Length;
        if (hiveTowerCount > 4) // Only spawn if more than 4 Hive Towers exist
        {
            float spawnInterval = GetHiveMotherSpawnInterval();

            // The timer keeps counting while a Hive Mother is out, so the next one can spawn on
            // the first frame after the active one is destroyed.
            timeUntilNextMotherSpawn += Time.deltaTime; // Increment timer

            if (timeUntilNextMotherSpawn >= spawnInterval && !isHiveMotherActive)
            {
                // Spawns at a fixed world point 10 units up; the detonation check below subtracts
                // those 10 units to test at ground level.
                hiveMotherObject = Instantiate(hiveMotherPrefab, new Vector3(-50, 10, 0), Quaternion.identity);

                StartHiveMotherMovement();
                timeUntilNextMotherSpawn = 0f; // Reset timer after spawning
            }

            if (isHiveMotherActive)
            {
                UpdateHiveMotherMovement(hiveMotherObject);
            }
        }
    }

    private float GetHiveMotherSpawnInterval()
    {
        // 5 to 10 towers give one Hive Mother a minute; 11 or more give one every 10 seconds.
        if (hiveTowerCount > 10) return 10f; // Faster spawn with more Hive Towers
        return 60f; // Default: one minute
    }

    void StartHiveMotherMovement()
    {
        isHiveMotherActive = true;
        // The target is stored but movement below only translates along local right, so the Hive
        // Mother never steers toward it.
        targetPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        hasExploded = false;
        explosionDelay = 1f;
    }


    void UpdateHiveMotherMovement(GameObject hive)
    {
        if (isHiveMotherActive)
        {
            // Flies right each frame until any collider on the Enemy layer that is also tagged
            // Enemy is within 5 units of its ground point.
            if (!hasExploded) // Moving towards the target
            {
                hive.transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);

                // Check if Hive Mother is close to the target (for detonation)
                Vector3 hivePosition = hive.transform.position - new Vector3(0, 10, 0);
                float detonationRange = 5f; // Range within which Hive Mother detonates

                // Get all colliders within range
                Collider[] hitColliders = Physics.OverlapSphere(hivePosition, detonationRange, LayerMask.GetMask("Enemy"));

                foreach (Collider col in hitColliders)
                {
                    if (col.CompareTag("Enemy"))
                    {
                        TriggerExplosion();
                        break;
                    }
                }

            }
            else // After explosion, wait before returning
            {
                explosionDelay -= Time.deltaTime;
                if (explosionDelay <= 0f)
                {
                    ReturnHiveMotherToStart(hive);
                }
            }
        }
    }

    void TriggerExplosion()
    {
        Debug.Log("Hive Mother Explosion");
        hasExploded = true;
    }
    void ReturnHiveMotherToStart(GameObject hive)
    {
        // The object is destroyed in the same call, so this move has no visible effect.
        hive.transform.Translate(Vector3.forward * Time.deltaTime * moveSpeed);

        //Destroyed the Hive Mother
        Destroy(hive);
        isHiveMotherActive = false;
    }
    /// <summary>
    /// Assigns targets and attacks for active drones.
    /// </summary>
    private void Attack()
    {
        // Every drone that can attack fires on each tick, and its element is refreshed first so it
        // follows towers built or removed since the last volley.
        foreach (Drone drone in activeDrones)
        {
            if (drone.CanAttack())
            {
                drone.AssignElement(GetElementFromNearbyTowers()); // Apply elemental effect to drone
                drone.FireProjectile();
            }
        }
    }

    /// <summary>
    /// Gets the elemental type of the closest nearby tower to grant buffs to the drones.
    /// </summary>
    private ElementType GetElementFromNearbyTowers()
    {
        float range = turretStats.attackRange;
        Collider[] towers = Physics.OverlapSphere(transform.position, range, LayerMask.GetMask("Tower"));
        ElementType closestElement = ElementType.None;
        float closestDistance = Mathf.Infinity;

        foreach (Collider towerCollider in towers)
        {
            TurretBase otherTower = towerCollider.GetComponent<TurretBase>();
            if (otherTower != null && otherTower != this && otherTower.storedElement != ElementType.None)
            {
                float distance = Vector3.Distance(transform.position, otherTower.transform.position);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestElement = otherTower.storedElement;
                }
            }
        }

        return closestElement;
    }

    /// <summary>
    /// Allows players to manually recharge drones by paying a cost.
    /// </summary>
    public void RequestRecharge(Drone drone)
    {
        // Requests are ignored when gold is short; gold comes from a local counter, not from the
        // player's wallet.
        if (currentGold >= rechargeCost)
        {
            currentGold -= rechargeCost;
            drone.ReturnToHive();
            StartCoroutine(RechargeDroneAfterDelay(drone));
        }
    }

    /// <summary>
    /// The drone is back in the hive for droneRechargeTime seconds before it is recharged; more
    /// requests for the same drone start more coroutines.
    /// </summary>
    private IEnumerator RechargeDroneAfterDelay(Drone drone)
    {
        yield return new WaitForSeconds(droneRechargeTime);
        RechargeDrone(drone);
    }

    private void RechargeDrone(Drone drone)
    {
        drone.Recharge();
    }
}
