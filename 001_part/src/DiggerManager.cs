using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies timed movement and digging multipliers to every registered digger and divides them back
/// out when the timer ends.
/// </summary>
public class DiggerManager : MonoBehaviour
{
    // قائمة كل الـ Diggers في اللعبة
    public static List<Digger> allDiggers = new List<Digger>();

    // مرجع ثابت للـ Singleton
    public static DiggerManager Instance;

    // متغيرات لإدارة البوست
    private bool isBoosting = false;
    private float boostTimer = 0f;
    private float boostMultiplier = 1f;

    // متغيرات لإدارة دبغ الحفر
    private bool isDigBoosting = false;
    private float boostDiggingTimer = 0f;
    private float boostDiggingMultiplier = 1f;

    void Awake()
    {
        Instance = this;
    }
    void Update()
    {
        if (isBoosting)
        {
            boostTimer -= Time.deltaTime;
            if (boostTimer <= 0)
            {
                ResetDiggersSpeed();
            }
        }
        if (isDigBoosting)
        {
            boostDiggingTimer -= Time.deltaTime;
            if (boostDiggingTimer <= 0)
            {
                ResetDiggersDiggingSpeed();
            }
        }
    }

    // دالة لتطبيق البوست على السرعة
    public void BoostDiggers(float multiplier, float duration)
    {
        // A second boost while one runs overwrites the multiplier, so the reset divides only by
        // the latest multiplier and the first stays applied.
        boostMultiplier = multiplier;
        boostTimer = duration;
        isBoosting = true;

        foreach (Digger digger in allDiggers)
        {
            // Diggers enabled after this call never receive the boost but are still divided on
            // reset, e.g. speed 4 with multiplier 2 ends at 2.
            digger.speed *= boostMultiplier;
        }

        Debug.Log($"Diggers boosted by x{multiplier} for {duration} seconds");
    }

    // دالة لإعادة السرعة إلى الأصل
    void ResetDiggersSpeed()
    {
        foreach (Digger digger in allDiggers)
        {
            // A multiplier of zero would give division by zero here, so the boost expects a
            // non-zero multiplier.
            digger.speed /= boostMultiplier; // العودة للسرعة الأصلية
        }

        isBoosting = false;
        boostTimer = 0f;
        boostMultiplier = 1f;
        Debug.Log("Diggers boost ended.");
    }

    // دالة لتطبيق البوست على سرعة الحفر
    public void BoostDiggersDigging(float multiplier, float duration)
    {
        boostDiggingMultiplier = multiplier;
        boostDiggingTimer = duration;
        isDigBoosting = true;

        foreach (Digger digger in allDiggers)
        {
            // The animator's Dig state plays at diggingSpeed, so the new value is handed to it too.
            digger.diggingSpeed *= boostDiggingMultiplier; // مضاعفة سرعة الحفر
            digger.animator.SetFloat("diggingSpeed", digger.diggingSpeed);
        }

        Debug.Log($"Diggers digging boosted by x{multiplier} for {duration} seconds");
    }

    // دالة لإعادة سرعة الحفر إلى الأصل
    void ResetDiggersDiggingSpeed()
    {
        foreach (Digger digger in allDiggers)
        {
            digger.diggingSpeed /= boostDiggingMultiplier; // العودة لسرعة الحفر الأصلية
            digger.animator.SetFloat("diggingSpeed", digger.diggingSpeed);
        }

        isDigBoosting = false;
        boostDiggingTimer = 0f;
        boostDiggingMultiplier = 1f;
        Debug.Log("Diggers digging boost ended.");
    }
}
