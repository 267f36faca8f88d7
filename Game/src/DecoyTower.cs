/*
 * Lures enemies away from other targets by redirecting each enemy it finds within attackRange to
 * itself through ChangeTarget and remembering it. Update calls DetectTarget every frame until the
 * tower is done. The first frame enemiesInRange is non-empty, it fires the Activate trigger. Later
 * frames count timeToStay down, and at zero it fires Done and stops detecting. ResetMe returns it
 * to idle with the countdown restored from initialTimeToStay, which Start captures and special
 * upgrade 0 doubles.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecoyTower : TurretBase
{
    [SerializeField] private float timeToStay = 0f;
    private float initialTimeToStay = 0f;
    [SerializeField] private ParticleSystem[] myParticleSystem;
    
    public bool isActivated = false;
    public bool isDone = false;
    List<EnemyBase> enemiesAttracted = new List<EnemyBase>();

    
    [SerializeField] private Rigidbody diamondPrefab;
    [SerializeField] private GameObject ProjectileExplosion;

    public override void Start()
    {
        initialTimeToStay = timeToStay;
        base.Start();
    }

    public override void Update()
    {
        // Activation and countdown sit in one if/else, so the countdown starts the frame after
        // activation. enemiesInRange is filled by DetectTarget at the end of Update, so activation
        // also comes one frame after the first detection.
        if(!isActivated && enemiesInRange.Count > 0)
        {
            isActivated = true;
            
            anim.SetTrigger("Activate");
        }
        else if (isActivated && !isDone)
        {
            timeToStay -= Time.deltaTime;

           
            if (timeToStay <= 0)
            {
                isDone = true;
                    
                anim.SetTrigger("Done");
            }
        }
        
        if (!isDone)
        {
            DetectTarget();
        }
    }

    public override void DetectTarget()
    {
        // Only the Enemy and Stealth layers are scanned, so an enemy on any other layer is neither
        // tracked nor attracted.
        Collider[] collidersInRange = Physics.OverlapSphere(transform.position, attackRange, LayerMask.GetMask("Enemy", "Stealth"));
        
        // Remove enemies that are not in the array or are too far
        this.enemiesInRange.RemoveAll(enemy => enemy == null || Vector3.Distance(transform.position, enemy.position) > attackRange);
        
        if (collidersInRange.Length > 0)
        {
            float maxDistance = 0f;
            Transform farthestEnemy = null;
            
            foreach (var enemyCollider in collidersInRange)
            {
                Transform enemy = enemyCollider.transform;
                
                // Add enemy to list if not already tracked
                if (!this.enemiesInRange.Contains(enemy))
                {
                    // An enemy is redirected and recorded only when it first becomes tracked.
                    // Leaving range removes it from enemiesInRange, so re-entering redirects it
                    // again.
                    this.enemiesInRange.Add(enemy);
                    EnemyBase thisEnemy = enemy.GetComponent<EnemyBase>();
                    thisEnemy.ChangeTarget(this.transform);
                    enemiesAttracted.Add(thisEnemy);
                }
                
                // Check line of sight once
                Vector3 directionToEnemy = (enemy.position - muzzle.position).normalized;
                float distanceToEnemy = Vector3.Distance(muzzle.position, enemy.position);

                // A hit on anything other than this enemy means the view is blocked, so it is
                // skipped as a target but stays tracked and attracted. No hit at all within the
                // distance counts as a clear view.
                if (Physics.Raycast(muzzle.position, directionToEnemy, out RaycastHit hit, distanceToEnemy, LayerMask.GetMask("Default", "Obstacle", "Enemy")))
                {
                    if (hit.transform != enemy)
                    {
                        continue;
                    }
                }

                // Calculate enemy distance from the AOE center
                float targetDistance = Vector3.Distance(transform.position, enemy.position);
                
                // The strict comparison keeps the first of equally distant enemies. If every enemy
                // is blocked, farthestEnemy stays null and so does target.
                if (targetDistance > maxDistance)
                {
                    maxDistance = targetDistance;
                    farthestEnemy = enemy;
                }
            }

            target = farthestEnemy;
        }
        else
        {
            target = null;
        }
    }
    
    
    public void TriggerParticleSystem()
    {
        if (myParticleSystem[0] != null)
        {
            myParticleSystem[0].Play();
        }
    }
    
    public void ParticleTriggerSmoke()
    {
        if (myParticleSystem[1] != null)
        {
            myParticleSystem[1].Play();
        }
    }
    
    private void ReleaseAttractedEnemies()
    {
        for (int i = 0; i < enemiesAttracted.Count; i++)
        {
            enemiesAttracted[i].ResetTarget();
        }
    }
    
    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        base.ApplySpecialUpgrade(upgradeIndex);
        // Only index 0 changes decoy values; other indexes get just the base upgrade. Example:
        // with 4 seconds left and an initial 10, upgrade 0 leaves 8 left and ResetMe later
        // restores 20.
        switch (upgradeIndex)
        {
            case 0:
                // Doubles the remaining time, and initialTimeToStay, the value ResetMe restores later.
                timeToStay *= 2;
                initialTimeToStay *= 2;
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }

    private void SpawnDiamond()
    {
        // Instantiate the diamond and shoot upward
        Rigidbody diamond = Instantiate(diamondPrefab, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
        diamond.useGravity = true;

        // Give the diamond an upward burst
        Vector3 upwardDirection = new Vector3(Random.Range(-1f, 1f), 1f, Random.Range(-1f, 1f)).normalized * 3f;
        diamond.AddForce(upwardDirection, ForceMode.Impulse);
    }

    public void ResetMe()
    {
        // Clearing tracked enemies and both flags lets Update activate again the next time
        // DetectTarget finds an enemy.
        enemiesInRange = new List<Transform>();
        anim.Play("Nothing");
        isDone = false;
        isActivated = false;
        timeToStay = initialTimeToStay;
    }
}
