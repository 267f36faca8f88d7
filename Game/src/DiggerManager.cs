using System.Collections.Generic;
using System.Linq;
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

    // The diggers each boost multiplied: only they are divided when it ends.
    List<Digger> speedBoosted = new List<Digger>(), diggingBoosted = new List<Digger>();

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
        // A second boost while one runs ends the first, so each multiplier is divided back out.
        if (isBoosting) ResetDiggersSpeed();
        boostMultiplier = multiplier;
        boostTimer = duration;
        isBoosting = true;
        speedBoosted = new List<Digger>(allDiggers);

        foreach (Digger digger in speedBoosted)
        {
            // Diggers enabled after this call never receive the boost and are not divided on reset.
            digger.speed *= boostMultiplier;
        }

        Debug.Log($"Diggers boosted by x{multiplier} for {duration} seconds");
    }

    // دالة لإعادة السرعة إلى الأصل
    void ResetDiggersSpeed()
    {
        foreach (Digger digger in speedBoosted.Intersect(allDiggers))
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
        if (isDigBoosting) ResetDiggersDiggingSpeed();
        boostDiggingMultiplier = multiplier;
        boostDiggingTimer = duration;
        isDigBoosting = true;
        diggingBoosted = new List<Digger>(allDiggers);

        foreach (Digger digger in diggingBoosted)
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
        foreach (Digger digger in diggingBoosted.Intersect(allDiggers))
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
