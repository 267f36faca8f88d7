using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The Common Behavior For The Traps
/// </summary>

public class TrapBase : MonoBehaviour
{
    [Header("Charging Settings")]
    public float TimeToReset = 1f;           // Time to reset after trigger
    public float chargeTime = 5f;            // Time to fully charge the trap
    /// <summary>
    /// Counts up in seconds from zero; the trap reports ready once it reaches chargeTime.
    /// </summary>
    [SerializeField] private float currentCharge;           // Current charge time
    [SerializeField] private bool isCharged;                // Whether trap is ready to activate
    public float transparencyBar = 0.2f;    // Transparency of the trap's UI while it is charging
    [SerializeField] private float enemyDamage = 5f; // Damage of the trap
    public List<TutorialHighlighter> myHighlight;

    [Header("UI Elements")]
    [SerializeField] private TrapCarUIFollower trapUIPrefab;
    private TrapCarUIFollower trapUI;        // UI follower above the trap
    public Image chargingBar;               // Fill bar showing charge progress
    public Image readyImage;                // Image shown when trap is fully charged

    [Header("Hover Feedback")]
    [Tooltip("Check this box to enable the mouse hover wiggle/jump effect.")]
    [SerializeField] private bool enableHoverEffect = true;
    [Tooltip("How much the trap shakes rotationally.")]
    [Range(0f, 90f)]
    [SerializeField] private float wiggleStrength = 15f;
    [Tooltip("How much the trap jumps in scale.")]
    [Range(0f, 2f)]
    [SerializeField] private float popStrength = 0.1f;
    [SerializeField] private float wiggleDuration = 0.3f;

    /// <summary>
    /// Damage is dealt only while both this and isCharged are true, so the window lasts TimeToReset
    /// seconds after action().
    /// </summary>
    public bool onAction;                   // Whether trap is currently in its cooldown after trigger
    /// <summary>
    /// Ratio of currentCharge to chargeTime clamped to 0..1, e.g. 2.5 of 5 seconds gives 0.5.
    /// </summary>
    private float percent;                  // Current percentage of charge

    [Header(" Effects")]
    public SpikeEffects effects;
    public Animator[] anim;

    private Vector3 initialScale;
    private Quaternion initialRotation;
    private Tween hoverTween;
    
    [SerializeField] private int releaseAudioIndex;
    [SerializeField] private int resetAudioIndex;


    // Initialize the trap, UI, and highlight
    public virtual void Start()
    {
        // Captured once so hover tweens can always snap back to the placed pose instead of a
        // mid-tween pose.
        initialScale = transform.localScale;
        initialRotation = transform.localRotation;

        foreach (var item in myHighlight)
        {
            item.ClearHighlight();
        }

        // Create UI instance and bind it to this trap
        trapUI = Instantiate(trapUIPrefab, GameObject.FindWithTag("MainGamePlayCanvas").transform);
        trapUI.SetTarget(transform);

        // Set initial visual states for charge bar and ready image
        if (trapUI.transform.childCount > 0)
        {
            // First child is presumed to be the charging bar
            if (trapUI.transform.GetChild(0).childCount>0)
            {
                // Overwrites any chargingBar assigned in the inspector with the bar found on the
                // spawned UI.
                chargingBar = trapUI.transform.GetChild(0).GetChild(0).GetComponent<Image>();
                if (chargingBar != null)
                    chargingBar.fillAmount = 0f;
            }
            
        }
        if (trapUI.transform.childCount > 1)
        {
            // Second child is presumed to be the "ready" image (e.g., a check mark or icon)
            readyImage = trapUI.transform.GetChild(1).GetComponent<Image>();
            if (readyImage != null)
            {
                // Add floating tween to ready image
                readyImage.rectTransform.DOAnchorPosY(20f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
                readyImage.enabled = false; // Hide it initially
            }
        }

        // Replaces any inspector-assigned animators with every Animator under this object,
        // including inactive-free children found at start.
        anim = GetComponentsInChildren<Animator>();
    }

    // Expose enemy damage to outside systems (e.g., projectiles or score systems)
    public float Damage()
    {
        return enemyDamage;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // While charged nothing here runs, so the trap stays ready until action() and ResetSpike()
        // clear isCharged.
        if (!isCharged)
        {
            // Charge continuously until charge time is complete
            currentCharge += Time.deltaTime;

            // Update alpha of background UI bars to show activation availability
            if (trapUI != null && trapUI.transform.childCount > 0)
            {
                // Transparent background + bar when not charged
                Color bgColor = trapUI.transform.GetChild(0).GetComponent<Image>().color;
                // Assumes the first UI child itself has a child with an Image; Start only guards
                // the grandchild case, so a shorter prefab throws here every frame.
                Color barColor = trapUI.transform.GetChild(0).GetChild(0).GetComponent<Image>().color;

                bgColor = new Color(bgColor.r, bgColor.g, bgColor.b, transparencyBar);
                barColor = new Color(barColor.r, barColor.g, barColor.b, transparencyBar);

                trapUI.transform.GetChild(0).GetComponent<Image>().color = bgColor;
                trapUI.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = barColor;
            }

            // A chargeTime of zero gives a division result of infinity or NaN; infinity clamps to
            // 1 and fires at once, NaN never reaches 1.
            percent = Mathf.Clamp01(currentCharge / chargeTime);

            if (chargingBar != null)
            {
                chargingBar.fillAmount = percent;
            }

            if (readyImage != null)
            {
                readyImage.enabled = false; // Hide the "ready" sign unless charged
            }

            // Fires exactly once per charge because Percent() sets isCharged and stops this
            // branch.
            if (percent >= 1f)
            {
                Percent(); // Trigger full charge event
            }
        }
    }

    // Called when 100% charged
    public virtual void Percent()
    {
        // Cleared so the next charge cycle starts its fill from empty.
        percent = 0f;
        isCharged = true;

        if (trapUI != null && trapUI.transform.childCount > 0)
        {
            // Solid background and bar when fully charged
            Color bgColor = trapUI.transform.GetChild(0).GetComponent<Image>().color;
            Color barColor = trapUI.transform.GetChild(0).GetChild(0).GetComponent<Image>().color;

            bgColor = new Color(bgColor.r, bgColor.g, bgColor.b, 1f);
            barColor = new Color(barColor.r, barColor.g, barColor.b, 1f);

            trapUI.transform.GetChild(0).GetComponent<Image>().color = bgColor;
            trapUI.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = barColor;

        }

        foreach(var item in myHighlight)
        {
            item.Highlight();
        }

        if (chargingBar != null)
        {
            // Hides the bar and its parent background so only the ready image shows while charged.
            chargingBar.gameObject.SetActive(false);
        }
        if (readyImage != null)
        {
            readyImage.enabled = true;
        }
        if (chargingBar!=null&& chargingBar.transform.parent!=null)
        {
            chargingBar.transform.parent.gameObject.SetActive(false);

        }
    }

    // Called when the trap is triggered manually or by script
    public virtual void action()
    {
        // Does not check isCharged, so calling this on an uncharged trap only plays sound and
        // schedules a reset without dealing damage.
        onAction = true;

        foreach (var item in myHighlight)
        {
            item.ClearHighlight();
        }

        // AUDIO: Play trap release SFX
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(SoundKey.Traps, releaseAudioIndex, transform.position);
        }

        // The string must match the ResetSpike method name exactly, since Invoke looks the method
        // up by name.
        Invoke("ResetSpike", TimeToReset); // Reset after delay
    }

    // Returns whether the trap is ready to activate
    public bool IsCharged()
    {
        return isCharged;
    }

    // Trigger effect when enemy is inside and trap is charged
    public virtual void OnTriggerStay(Collider other)
    {
        // Runs every physics step while an enemy stays inside, so the same enemy can be hit
        // repeatedly during the action window.
        if (isCharged && onAction && other.gameObject.CompareTag("Enemy"))
        {
            EnemyBase enemyBase = other.gameObject.GetComponent<EnemyBase>();
            if (enemyBase != null)
            {
                // Elite enemies take no damage but still spawn the damage effect below.
                if (!enemyBase.isElite)
                    enemyBase.TakeDamage(1000, 0, transform.position, Vector3.forward, enemyDamage);
            }
            
            // effects itself must be assigned, otherwise this throws for every enemy inside the
            // trigger.
            if (effects.OnDamageEnemy != null)
            {
                Instantiate(effects.OnDamageEnemy, transform.position, Quaternion.identity);
            }
        }
    }

    // Reset trap states and visuals
    public virtual void ResetSpike()
    {
        // Clearing isCharged restarts charging in Update from zero on the next frame.
        onAction = false;
        isCharged = false;
        currentCharge = 0f;

        // Show UI again
        if (chargingBar != null)
        {
            chargingBar.gameObject.SetActive(true);
            if (chargingBar.transform.parent!=null)
            {
                chargingBar.transform.parent.gameObject.SetActive(true);
            }

        }

        if (effects.OnReset != null)
        {
            Instantiate(effects.OnReset, transform.position, Quaternion.identity);
        }

        // AUDIO: Play trap reset SFX
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(SoundKey.Traps, resetAudioIndex, transform.position);
        }
    }

    public void UpdateTargetUI(Transform target)
    {
        if (trapUI != null)
        {
            trapUI.SetTarget(target);
        }
    }

    protected virtual void OnMouseEnter()
    {
        // Skipped while paused so tweens do not queue up against a frozen time scale.
        if (!enableHoverEffect || Time.timeScale == 0) return;

        // A second hover before the first finishes would otherwise stack punches and drift from
        // the start pose.
        if (hoverTween != null && hoverTween.IsActive())
        {
            hoverTween.Kill();
        }

        // Reset state before animating to ensure clean start
        transform.localScale = initialScale;
        transform.localRotation = initialRotation;

        Sequence hoverSequence = DOTween.Sequence();
        
        // "Jump in a pretty position" -> Punch scale up
        hoverSequence.Join(transform.DOPunchScale(Vector3.one * popStrength, wiggleDuration, 2, 0.5f));
        
        // "Wiggle" -> Shake rotation
        hoverSequence.Join(transform.DOShakeRotation(wiggleDuration, new Vector3(0, wiggleStrength, 0), 10, 90, true));

        // Final cleanup to ensure we are exactly back to normal
        hoverSequence.OnComplete(() => {
            transform.localScale = initialScale;
            transform.localRotation = initialRotation;
        });

        hoverTween = hoverSequence;
    }

    // Hide trap UI after game ends
    private void DisActivateUI()
    {
        // Throws if the game ends before Start has created trapUI.
        trapUI.gameObject.SetActive(false);
    }

    // Subscribe to game over event
    private void OnEnable()
    {
        // The static event holds a reference to this trap, so the matching removal in OnDisable
        // keeps destroyed traps from being called.
        GameOverManager.OnGameOver += DisActivateUI;
    }

    // Unsubscribe to game over event
    private void OnDisable()
    {
        GameOverManager.OnGameOver -= DisActivateUI;
    }
}
