using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static TurretBase;

/// <summary>
/// Tower that chains lightning from its first enemy in range to the nearest unhit enemies, with an
/// optional overcharge that stuns.
/// </summary>
public class TeslaCoilTower : TurretBase
{
    public GameObject electricTrailPrefab; // Special electric effect
    public int maxChains = 2; // Chains electricity to nearby enemies

    private bool isOvercharged = false;
    private float currentOvercharge = 0f;
    public float overchargeTime = 5f;
    public float overchargeThreshold = 100f;

    // Main attack function: fires electric chains at the target
    public override void AttackAoE()
    {
        if (target != null && currentAmmo > 0 && !isOvercharged)
        {
            FireElectricBolt();
            currentAmmo--;

            // Compares the count of applied upgrades, not one index, so overcharge builds only
            // when exactly three are applied; five shots reach the default threshold of 100.
            if (specialUpgradesApplied.Count == 3)
            {
                currentOvercharge += 20f;
                if (currentOvercharge >= overchargeThreshold)
                {
                    TriggerOvercharge();
                }
            }
        }
    }

    // Spawns an electric bolt that chains between nearby enemies
    private void FireElectricBolt()
    {
        if (enemiesInRange.Count == 0) return;

        FireFromMuzzle(muzzle);

    }

    private void FireFromMuzzle(Transform muzzle)
    {
        // The chain always starts from the first enemy in the list, not from the current target.
        Transform lastHit = enemiesInRange[0];
        List<Transform> targetsHit = new List<Transform>() { lastHit };

        // maxChains counts every enemy hit including the first, so 2 means one jump; the chain
        // ends early when no unhit enemy remains.
        for (int i = 1; i < maxChains; i++)
        {
            // Each jump measures from the last enemy hit, so the chain can wander away from the
            // tower.
            lastHit = FindNearestEnemy(lastHit, targetsHit);
            if (lastHit == null) break;

            targetsHit.Add(lastHit);
        }

        foreach (Transform enemy in targetsHit)
        {
            ApplyDamage(enemy);

            // Create new trail from the muzzle
            GameObject trail = Instantiate(electricTrailPrefab, muzzle.position, Quaternion.identity);

            // Coroutine to show the chain effect
            StartCoroutine(MoveTrail(trail, enemy));
        }
    }

    // Moves the electric trail effect from the muzzle to a targeted enemy
    IEnumerator MoveTrail(GameObject trail, Transform target)
    {
        float time = 0;
        Vector3 startPos = trail.transform.position;

        // The trail moves from the muzzle to the enemy in 0.2 seconds; if the enemy dies it stays
        // where it was, then it is destroyed.
        while (time < 0.2f) // Short trail duration
        {
            if (target != null)
                trail.transform.position = Vector3.Lerp(startPos, target.position, time / 0.2f);
            time += Time.deltaTime;
            yield return null;
        }

        Destroy(trail); // Destroy the effect after use
    }

    // Finds a nearby enemy to chain the electricity to
    private Transform FindNearestEnemy(Transform currentTarget, List<Transform> targetsHit)
    {
        float minDistance = Mathf.Infinity;
        Transform nearestEnemy = null;

        foreach (Transform enemy in enemiesInRange)
        {
            if (!targetsHit.Contains(enemy))
            {
                float dist = Vector3.Distance(currentTarget.position, enemy.position);
                if (dist < minDistance)
                {
                    minDistance = dist;
                    nearestEnemy = enemy;
                }
            }
        }

        return nearestEnemy;
    }

    // Applies direct electric damage to enemies
    private void ApplyDamage(Transform target)
    {
        if (target.TryGetComponent<EnemyBase>(out EnemyBase enemy))
        {
            // No source tower is passed, unlike projectile hits.
            enemy.TakeDamage(currentDamage, 0, transform.position, transform.forward, 5f);
        }
    }

    public void UpgradeDoubleShootingHeads()
    {
    }

    public void UpgradeIncreaseChains()
    {
        maxChains = 4;
    }

    private void StunEnemiesInRange()
    {
        foreach (Transform enemyTransform in enemiesInRange)
        {
            if (enemyTransform.TryGetComponent<EnemyBase>(out EnemyBase enemy))
            {
                enemy.ApplyElectricEffect(2);

            }
        }
    }

    private void TriggerOvercharge()
    {
        isOvercharged = true;
        // Capped at the threshold, then the tower stops firing for overchargeTime seconds and
        // resets to zero.
        currentOvercharge = overchargeThreshold;
        StunEnemiesInRange();
        Invoke(nameof(ResetOvercharge), overchargeTime);
    }

    private void ResetOvercharge()
    {
        isOvercharged = false;
        currentOvercharge = 0;
    }

    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        // Switches on the number of specials bought including this one (Upgrade records it after
        // this call), not on upgradeIndex, so the outcome depends on purchase order.
        switch (specialUpgradesApplied.Count + 1)
        {

            case 1:
                UpgradeIncreaseChains();
                Debug.Log("Special 1");

                break;
            case 2:
                UpgradeDoubleShootingHeads();

                Debug.Log("Special  2");

                break;
            case 3:
                Debug.Log("Special 3");

                break;
        }
    }
}
