/*
 * Runs the game's phase cycle as a scene singleton. Mining counts down and moves itself to
 * Preparing. Preparing moves to Defending at once with auto-start, or through the start-combat
 * button. Any other change comes through the public SwitchPhase. SwitchPhase logs analytics for
 * the phase being left, stores the new phase, raises the static OnPhaseChanged event, then runs
 * the matching Enable method, which reaches many other singletons for music, cursor, weapons, UI
 * tints and towers. Weapon power-up flags set by PowerUpManager are read and cleared when
 * Defending begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class PhaseManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its whole GameObject.
    /// </summary>
    public static PhaseManager Instance { get; private set; }
    /// <summary>
    /// Static, so subscribers need no reference; raised after currentPhase changes but before that
    /// phase's Enable method runs.
    /// </summary>
    public static Action<Phase> OnPhaseChanged;
    
    public enum Phase { Mining, Preparing, Defending }
    public Phase currentPhase;
    public float miningPhaseDuration = 59;  
    public float defendingPhaseDuration = 20;
    /// <summary>
    /// Counted down only in Update during Mining; it is reset from miningPhaseDuration or
    /// defendingPhaseDuration on entering those phases.
    /// </summary>
    public float phaseTimer;
    float oneSecondTimer = 1;
    [SerializeField]
    Color miningPhaseColor;
    [SerializeField]
    Color combatPhaseColor;
    

    [SerializeField]
    private Transform combatArea;
    [SerializeField]
    private Transform miningArea;
    float phaseStartTime;
    /// <summary>
    /// While true the Mining countdown halts; Start clears it when the target environment is
    /// production.
    /// </summary>
    [SerializeField]
    bool stopMiningTimer;
    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // If currentPhase already holds Mining, as its default enum value does, no analytics fire,
        // but the timer, UI and event are still set up.
        SwitchPhase(Phase.Mining); // Start with Mining
         if(AudioManager.Instance != null) AudioManager.Instance.PlayAmbientLoop(SoundKey.ambientMusic);
         if (TutorialManager.Instance!=null)
         {
             // In the tutorial the start-combat indicator pulses endlessly, scaling to 1.2 over
             // half a second and back.
             UIManager.startCombatIndicator.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
         }
         if (EconomyServices.targetEnviroment == "production") stopMiningTimer = false;
    }

    private void Update()
    {
        // The countdown needs Mining, time left, no pause and no stop flag; the else branch
        // catches Mining once the timer has reached zero.
        if (currentPhase == Phase.Mining && phaseTimer > 0 && !PauseMenuManager.GameIsPause&&!stopMiningTimer)
        {
            // Below tutorial step 23 the timer is frozen and the UI is not updated.
            if (TutorialManager.Instance != null && TutorialManager.CurrentStepNumber < 23) return;
            phaseTimer -= Time.deltaTime;
            // The "0" format rounds to whole seconds, so 12.6 shows as 13.
            UIManager.Instance.UpdatePhaseTimer(phaseTimer.ToString("0"));
            // Under five seconds, oneSecondTimer drains and plays a tick whenever it reaches zero,
            // then refills to one second, giving one tick per second.
            if (phaseTimer < 5)
            {
                oneSecondTimer -= Time.deltaTime;
                if (oneSecondTimer <= 0)
                {
                    if(AudioManager.Instance!=null)AudioManager.Instance.PlaySFX(SoundKey.Phase_Tick, 0);
                    oneSecondTimer = 1;
                }
            }
        }
        else if (currentPhase == Phase.Mining && phaseTimer <=0 && !PauseMenuManager.GameIsPause)
        {
            // In this branch currentPhase is Mining, so the cast yields value 1, Preparing.
            int targetPhase = currentPhase==Phase.Mining? 1: 0;  
            SwitchPhase((Phase)targetPhase); // Auto-progress from Mining to Preparing
        }
    }

    public void SwitchPhase(Phase newPhase)
    {
        // Analytics go out only on a real change with time elapsed since phaseStartTime; leaving
        // Defending also sends WaveEnd with the wave index.
        if (currentPhase!=newPhase)
        {
            float gameDuration =Time.time-phaseStartTime;
            if (gameDuration>0)
            {
                
                AnalyticsEvents.GamePlay("PhaseCompleted", new Dictionary<string, object>()
                {
                    {"phase",currentPhase.ToString()},
                    {"gameDuration",gameDuration}
                });
                if (currentPhase==Phase.Defending)
                {
                    AnalyticsEvents.GamePlay("WaveEnd", new Dictionary<string, object>()
                    {
                        {"waveNumber",WaveManager.Instance.currentWaveIndex},
                        {"gameDuration",gameDuration}
                    });
                }
                
            }
        }
        // Phase and start time are stored before listeners run, so handlers reading currentPhase
        // see the new value.
        currentPhase = newPhase;
        phaseStartTime = Time.time;
        // The gamepad's build mode: the base's workers while mining, the towers in the combat area.
        if (JoystickAimingCursor.instance) { JoystickAimingCursor.instance.baseArea = newPhase == Phase.Mining; JoystickAimingCursor.instance.buildArea = newPhase != Phase.Mining; }
        OnPhaseChanged?.Invoke(newPhase); // Notify all listeners
        UIManager.Instance.UpdateIconsLayout();
        switch (newPhase)
        {
            case Phase.Mining:
                // Mining restarts from miningPhaseDuration each time, so extensions added to that
                // field last for every later Mining phase.
                phaseTimer = miningPhaseDuration;
                // The arrow to the relevant area appears only outside the tutorial.
                if (TutorialManager.Instance == null)
                    UIManager.gameArrowIndicator.EnableTheIndicator(miningArea, true);
                EnableMiningPhase();
                break;
            case Phase.Preparing:
                if (TutorialManager.Instance == null)
                    UIManager.gameArrowIndicator.EnableTheIndicator(combatArea, true);
                EnablePreparingPhase();
                break;
            case Phase.Defending:
                phaseTimer = defendingPhaseDuration;
                if (TutorialManager.Instance == null)
                    UIManager.gameArrowIndicator.EnableTheIndicator(combatArea, true);
                EnableDefendingPhase();
                break;
        }
    }

    /// <summary>
    /// Puts the world in mining mode: junk tower ammo is disabled, the path line and wave text go,
    /// the player holds the pickaxe without weapons, and UI tints fade to miningPhaseColor over
    /// half a second.
    /// </summary>
    public void EnableMiningPhase()
    {
        if (ObjectPlacer.Instance)
        {
            for (int i = 0; i < ObjectPlacer.Instance.junkTowers.Count; i++)
            {
                ObjectPlacer.Instance.junkTowers[i].DisableAmmo();
            }
        }
        
        if(AudioManager.Instance!=null)AudioManager.Instance.PlayMusic(SoundKey.Music_MiningPhase, 0);
        WaveManager.instance.removePathLine();
        WaveManager.Instance.HideWaveText();
        PlayerAnimationController.Instance.SetPhase(Phase.Mining);
        PlayerAnimationController.Instance.PickAxe(true);
        WeaponManager.Instance.UnEquipWeapons();
        CursorManager.Instance.SetCursor(0);
        for(int i = 0; i < UIManager.uiToChangeColor.Length; i++)
        {
            UIManager.uiToChangeColor[i].DOColor(miningPhaseColor, 0.5f).SetEase(Ease.InSine);
        }
        UIManager.Instance.EnableMiningPhaseUI();
        WeaponManager.Instance.UnEquipWeapons();
        // At each Mining start, every recycle tower whose specialUpgradesApplied contains 0 adds
        // its techPartToGive as Tech.
        for (int i = 0; i < ObjectPlacer.Instance.recycleTowers.Count; i++)
        {
            RecycleTower recycleTower = ObjectPlacer.Instance.recycleTowers[i];
            if(recycleTower.specialUpgradesApplied.Contains(0))
                EconomyManager.Instance.AddMineral("Tech",recycleTower.techPartToGive);
        }
    }

    void EnablePreparingPhase()
    {
        for (int i = 0; i < UIManager.uiToChangeColor.Length; i++)
        {
            UIManager.uiToChangeColor[i].DOColor(Color.green, 0.5f).SetEase(Ease.InSine);
        }
        
        WaveManager.Instance.StartDrawLine();
        UIManager.Instance.EnablePreparingPhaseUI();
        
        // With auto-start, SwitchPhase(Defending) runs inside the ongoing SwitchPhase(Preparing),
        // so Preparing listeners fire just before Defending ones.
        if (UIManager.Instance.IsAutoStartChecked())
        {
            SwitchPhase(Phase.Defending);
        }
        else
        {
            // In the tutorial no button is offered here, so Defending must be reached through
            // another SwitchPhase call.
            if (TutorialManager.Instance == null)
            {
                UIManager.Instance.ShowStartCombatButton(() =>
                {
                    UIManager.Instance.DisableStartCombatButton();
                    SwitchPhase(Phase.Defending);
                });
            }
        }
    }

    /// <summary>
    /// Turns on junk tower ammo, resets decoys, starts the next wave and gives the player weapons,
    /// cursor 1 and combatPhaseColor.
    /// </summary>
    void EnableDefendingPhase()
    {
        if (ObjectPlacer.Instance)
        {
            for (int i = 0; i < ObjectPlacer.Instance.junkTowers.Count; i++)
            {
                ObjectPlacer.Instance.junkTowers[i].EnableAmmo();
            }

            for(int i = 0; i < ObjectPlacer.Instance.decoyTowers.Count; i++)
            {
                ObjectPlacer.Instance.decoyTowers[i].ResetMe();
            }
        }

        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.OnEventTriggered("CombatStart");
        }
        if(WaveManager.Instance) WaveManager.Instance.StartNextWave();
        if(AudioManager.Instance!=null)AudioManager.Instance.PlayMusic(SoundKey.Music_MiningPhase,1);
        WaveManager.Instance.ShowWaveText();
        PlayerAnimationController.Instance.SetPhase(Phase.Defending);
        PlayerAnimationController.Instance.PickAxe(false);
        WeaponManager.Instance.EquipCurrentWeapon();
        CustomPathManager.Instance.ToggleFootprints(false);
        CursorManager.Instance.SetCursor(1);
        for(int i = 0; i < UIManager.uiToChangeColor.Length; i++)
        {
            UIManager.uiToChangeColor[i].DOColor(combatPhaseColor, 0.5f).SetEase(Ease.InSine);
        }
        UIManager.Instance.EnableDefendingPhaseUI();
        // Each weapon flag armed by ApplyPowerUp is turned on once here and then cleared, so later
        // Defending phases don't repeat it unless the power-up is picked again.
        if (WeaponManager.hasInstaKill)
        {
            WeaponManager.Instance.EnableInstaKill();
            WeaponManager.hasInstaKill = false;
        }
        if (WeaponManager.hasStunEffect)
        {
            WeaponManager.Instance.EnableStun();
            WeaponManager.hasStunEffect = false;
        }
        if (WeaponManager.hasSlowEffect)
        {
            WeaponManager.Instance.EnableSlow();
            WeaponManager.hasSlowEffect = false;
        }
        if (WeaponManager.hasDoubleDamageEffect)
        {
            WeaponManager.hasDoubleDamageEffect = false;
            WeaponManager.Instance.EnableDoubleDamage();
        }
        if (WeaponManager.hasPenetratingEffect)
        {
            WeaponManager.hasPenetratingEffect = false;
            WeaponManager.Instance.EnablePenetrating();
        }
    }

    /// <summary>
    /// Waits phaseTimer seconds and switches Mining to Preparing; after the switch currentPhase is
    /// no longer Mining, so the loop ends after one pass.
    /// </summary>
    IEnumerator PhaseCycle()
    {
        while (currentPhase == Phase.Mining && TutorialManager.Instance==null)
        {
            yield return new WaitForSeconds(phaseTimer);
            int targetPhase = currentPhase==Phase.Mining? 1: 0;  
            SwitchPhase((Phase)targetPhase); // Auto-progress from Mining to Preparing
        }
    }
    
    /// <summary>
    /// Shows the timer indicator and its arrow together; DisableTimerIndicator hides both.
    /// </summary>
    public void EnableTimerIndicator()
    {
        UIManager.timerIndicator.enabled = true;
        UIManager.timerIndicatorArrow.enabled = true;
    }

    public void DisableTimerIndicator()
    {
        UIManager.timerIndicator.enabled = false;
        UIManager.timerIndicatorArrow.enabled = false;
    }
}
