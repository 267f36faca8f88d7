/*
 * Offers power-up choices and applies the chosen one. OpenPowerUpUI pauses the game and hands a
 * selection of PowerUpData assets to PowerUpUI. ApplyPowerUp takes the chosen asset, unpauses,
 * notifies OnApplyPowerUp and logs analytics. It then arms static WeaponManager flags that
 * PhaseManager consumes at the next combat start, extends mining time or boosts workers. Every
 * applied power-up also gets a timed icon under a tagged container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;


public class PowerUpManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance in Awake; later copies log an error and destroy themselves.
    /// </summary>
    public static PowerUpManager Instance;

    //Power-Up DataBase
    public List<PowerUpData> allPowerUps = new();

    /// <summary>
    /// Found by tag on first use and cached afterwards.
    /// </summary>
    [Header("UI Stuff")]
    private Transform uiContainer;
    [Serializable]
    public class PowerUpsType
    {
        public PowerUpCategory powerUpCategory;
        public Sprite powerUpTypeIcon;
        public Color powerUpTypeColor;
    }
    public List<PowerUpsType> powerUpsTypes = new();

    [SerializeField] private PowerUpUIItem powerUpUIPrefab;

    public Action OnApplyPowerUp;

    /// <summary>
    /// The icon created most recently by EquipPowerUpIcon.
    /// </summary>
    public PowerUpUIItem lastItem;
    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
        {
            Debug.LogError("WTF");
            Destroy(gameObject);
        }
    }

    public void OpenPowerUpUI(int[] targetPowerUps=null)
    {
        // The game stays paused until ApplyPowerUp clears the flag.
        PauseMenuManager.GameIsPause = true;
        List<PowerUpData> selectedPowerUps = new();
        if (targetPowerUps==null)
        {
            // Sorting by a random key shuffles the list, so three distinct assets come back, or
            // all of them if fewer exist.
            selectedPowerUps = allPowerUps.OrderBy(x => UnityEngine.Random.value).Take(3).ToList();
        }
        else
        {
            // Explicit indices pick assets directly; an index outside allPowerUps throws.
            selectedPowerUps = targetPowerUps.Select(index => allPowerUps[index]).ToList();
        }
        
        // The tutorial always offers entries 2, 6 and 12, overwriting the first three slots, which
        // therefore must exist.
        if (TutorialManager.Instance != null)
        {
            selectedPowerUps[0] = allPowerUps[2];
            selectedPowerUps[1] = allPowerUps[6];
            selectedPowerUps[2] = allPowerUps[12];
        }
        PowerUpUI.Instance.Show(selectedPowerUps);
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(SoundKey.CardShow, -1);
        }
    }
    
    public void ApplyPowerUp(PowerUpData powerUp)
    {
        PauseMenuManager.GameIsPause = false;
        OnApplyPowerUp?.Invoke();
        // The analytics label joins category and name with a comma, tagged with source chest.
        AnalyticsEvents.PowerUps(powerUp.category+", "+powerUp.powerUpName,"chest");
        switch (powerUp.category)
        {
            case PowerUpCategory.Weapon:
                // Weapon flags are static and only armed here; EnableDefendingPhase turns them on
                // and clears them, while duration lands in the matching WeaponManager field.
                if (powerUp.weaponIndex >= 0)
                {
                    WeaponManager.Instance.EquipWeapon(powerUp.weaponIndex);
                }
                if (powerUp.enableInstaKill)
                {
                    WeaponManager.hasInstaKill = true;
                    WeaponManager.Instance.instaDuration = powerUp.duration;
                }

                if (powerUp.enableStun)
                {
                    WeaponManager.hasStunEffect = true;
                    WeaponManager.Instance.stunDuration = powerUp.duration;
                }
                
                if (powerUp.enableSlow)
                {
                    WeaponManager.hasSlowEffect = true;
                    WeaponManager.Instance.slowDuration = powerUp.duration;
                }
                
                if (powerUp.enableDoubleAmmo)
                {
                    WeaponManager.hasDoubleAmmoEffect = true;
                }

                if (powerUp.enableDoubleDamage)
                {
                    WeaponManager.hasDoubleDamageEffect = true;
                    WeaponManager.Instance.doubleDamageDuration = powerUp.duration;
                }

                if (powerUp.enablePenetrating)
                {
                    WeaponManager.hasPenetratingEffect = true;
                    WeaponManager.Instance.penetratingDuration = powerUp.duration;
                }
                break;
            case PowerUpCategory.MainCharacter:
                if (powerUp.enableMaincharacterInstaDig)
                {
                    // multiplayier is truncated to an int, so 5.7 passes 5.
                    PlayerAnimationController.Instance.ActivateInstaDig((int)powerUp.multiplayier);
                }

                // Extends both base duration and running timer: with duration 15 and 30 seconds
                // left, the timer jumps to 45 and every later Mining phase is 15 seconds longer.
                if (powerUp.increaseMiningtime)
                {
                    PhaseManager.Instance.miningPhaseDuration += powerUp.duration ;
                    PhaseManager.Instance.phaseTimer += powerUp.duration;
                    // Unlike Update, this shows the timer unformatted, decimals included.
                    UIManager.Instance.UpdatePhaseTimer(PhaseManager.Instance.phaseTimer.ToString());
                    Debug.LogError("Increase the mining duration by "+  powerUp.duration +" and timer: "+PhaseManager.Instance.miningPhaseDuration);
                }

                break;
            case PowerUpCategory.Worker:
                if (powerUp.enableDiggerDiscount)
                {
                    CollectorBase.hasDiggerDiscount = 2;
                }

                if (powerUp.enableCollectorDiscount)
                {
                    CollectorBase.hasCollectorDiscount = 2;
                }

                if (powerUp.enableDiggerSpeedBoost)
                {
                    // Speed and deposit boosts share workerSpeedBoostMultiplier and duration, so
                    // one asset with several flags applies several boosts.
                    DiggerManager.Instance.BoostDiggers(powerUp.workerSpeedBoostMultiplier,powerUp.duration);
                }
                
                if (powerUp.enableCollectorSpeedBoost)
                {
                    CollectorManager.Instance.BoostCollectors(powerUp.workerSpeedBoostMultiplier,powerUp.duration);
                }
                if (powerUp.enableDiggerDiggingSpeedBoost)
                {
                    DiggerManager.Instance.BoostDiggersDigging(powerUp.workerSpeedBoostMultiplier,powerUp.duration);
                }

                if (powerUp.enableCollectorDepositMultiplier)
                {
                    CollectorManager.Instance.BoostCollectorDeposit(powerUp.workerSpeedBoostMultiplier,powerUp.duration);
                }
                
                break;
            default:
                break;
        }

        // Every category, default included, still gets an icon.
        EquipPowerUpIcon(powerUp);
    }
    
    /// <summary>
    /// Instantiates the icon under the cached container, passes the asset's icon, numbers, combat
    /// wait and description key, then relayouts the icons.
    /// </summary>
    private void EquipPowerUpIcon(PowerUpData powerUpData)
    {
        if (uiContainer == null )
        {
            uiContainer = GameObject.FindGameObjectWithTag("PowerUpsUIContainor").transform;
        }

        lastItem=Instantiate(powerUpUIPrefab,uiContainer.transform);
        lastItem.Setup(powerUpData.equippedIcon, powerUpData.multiplayier,powerUpData.duration,powerUpData.startWithCombat,powerUpData.description);
        UIManager.Instance.UpdateIconsLayout();
    }
}
