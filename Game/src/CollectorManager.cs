/*
 * Runs two independent timed boosts over the registered collectors: one scales speed, the other
 * scales goldDepositMultiplier. Each Boost call snapshots allCollectors, multiplies every
 * collector in that snapshot and stores the factor. Update counts the timer down, and the matching
 * reset divides the factor back out of collectors that are still both in the snapshot and
 * registered. Collector adds itself to the static list in OnEnable and removes itself in
 * OnDisable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectorManager : MonoBehaviour
{
    public static CollectorManager Instance;
    /// <summary>
    /// Static, so it is shared by every instance and lives on without one; Instance holds whichever
    /// Awake ran last.
    /// </summary>
    public static List<Collector> allCollectors = new List<Collector>();

    float boostMultiplier = 1;
    float depositMultiplier = 1;
    private bool isBoosting;
    private float boostTimer;

    private bool isDoubleDepositActive;
    private float doubleDepositTimer;

    // The collectors each boost multiplied: only they are divided when it ends.
    List<Collector> speedBoosted = new List<Collector>(), depositBoosted = new List<Collector>();


    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (isBoosting)
        {
            // Time.deltaTime is scaled, so the timer follows Time.timeScale.
            boostTimer -= Time.deltaTime;
            if (boostTimer <= 0)
            {
                ResetCollectorsSpeed();
            }
        }

        if (isDoubleDepositActive)
        {
            doubleDepositTimer -= Time.deltaTime;
            if (doubleDepositTimer <= 0)
            {
                ResetCollectorDeposit();
            }
        }
    }

    public void BoostCollectors(float multiplier, float duration)
    {
        // A second boost while one is active ends the first, so each factor is divided back out.
        if (isBoosting) ResetCollectorsSpeed();
        boostMultiplier = multiplier;
        boostTimer = duration;
        isBoosting = true;
        speedBoosted = new List<Collector>(allCollectors);

        foreach (Collector collector in speedBoosted)
        {
            // Collectors that register after this call never get the boost, and are not divided
            // when it resets.
            collector.speed *= boostMultiplier;
        }

        Debug.Log($"Collectors boosted by x{multiplier} for {duration} seconds");
    }

    private void ResetCollectorsSpeed()
    {
        // Intersect skips collectors that have since been disabled: after an x2 boost on three
        // units, if one disables, only the remaining two are halved.
        foreach (Collector collector in speedBoosted.Intersect(allCollectors))
        {
            collector.speed /= boostMultiplier; // Restore speed
        }

        isBoosting = false;
        boostTimer = 0;
        boostMultiplier = 1;
        Debug.Log("Collectors boost ended.");
    }

    public void BoostCollectorDeposit(float multiplier, float duration)
    {
        // Same rule as the speed boost: an active deposit boost is divided out before the new
        // factor is applied.
        if (isDoubleDepositActive) ResetCollectorDeposit();
        depositMultiplier = multiplier;
        doubleDepositTimer = duration;
        isDoubleDepositActive = true;
        depositBoosted = new List<Collector>(allCollectors);

        foreach (Collector collector in depositBoosted)
        {
            // Only the gold multiplier is boosted, so other mineral types keep their amounts.
            collector.goldDepositMultiplier *= multiplier;
        }

        Debug.Log($"Collectors deposit boosted x{multiplier} for {duration} seconds");
    }

    private void ResetCollectorDeposit()
    {
        foreach (Collector collector in depositBoosted.Intersect(allCollectors))
        {
            collector.goldDepositMultiplier /= depositMultiplier;
        }

        isDoubleDepositActive = false;
        doubleDepositTimer = 0;
        depositMultiplier = 1;
        Debug.Log("Collectors deposit boost ended.");
    }

}
