// The player (issue 11): moving, aiming and shooting the weapons, picking up a dropped weapon, firing a charged trap,
// a queued guard in combat, and a power-up card's timed effect.
using System.Linq;
using UnityEngine;
using Xunit;

public class JobPlayerTests
{
    [Fact]
    public void PlayerPicksACardShootsReloadsAndTheEffectEnds()
    {
        // The run starts level 2 and plays a script. The PowerUps1 cheat comes first, then the
        // Card1 pick and a queued worker. After that come the phase cheat, combat, aimed clicks
        // with an R press between them, and a final 20-second wait so the card's 15-second effect
        // can run out before the run ends.
        var output = HostRun.PlayArgs(HostRun.NewDataDir(), "2", "cheat PowerUps1", "click Card1", "click WorkerButton(Clone) 2", "wait 4",
            "cheat SwitchPhase", "wait 1", "click StartCombat(Clone)", "wait 7", "mouse -4 0.5 12", "button 0", "wait 0.5", "button 0",
            "wait 2", "key R", "button 0", "wait 2", "button 0", "mouse -3 0.5 9", "button 0", "wait 20");
        Assert.Contains("[screen] Card1/nameText: DoubleDamage", output);
        // After keeps only the text that follows the effect's start message. Later checks then
        // can't be satisfied by screen lines printed before combat.
        var combat = output.After("Double damage enabled for 15 seconds");
        // The pistol starts at 12 rounds, so two clicks half a second apart show 11 and then 10.
        Assert.Contains("[screen] Ammo/AmmoText: 10", combat);
        var reload = combat.After("Reloading Pistol");
        // The click sent right after R must not change the ammo display before the reload
        // finishes. If the finish line never appears, IndexOf returns -1 and Substring throws,
        // which also fails the test.
        Assert.DoesNotContain("AmmoText", reload.Substring(0, reload.IndexOf("Pistol reloadedd")));
        // The reload refills the magazine, then the click after the 2-second wait takes it from 12
        // to 11.
        Assert.Contains("[screen] Ammo/AmmoText: 11", reload);
        Assert.Contains("[screen] 0/GoldText: 45", combat);
        // The expiry message must appear inside the captured combat text, so the run has to last
        // past the effect's 15 seconds.
        Assert.Contains("Double Damage effect expired", combat);
    }

    [Fact]
    public void AWeaponCardSwitchesToTheAK47WhichShootsAndKills()
    {
        // One pistol shot is fired before the PowerUps5 cheat and the Card2 pick, then four more
        // clicks follow with the new weapon.
        var output = HostRun.PlayArgs(HostRun.NewDataDir(), "2", "cheat SwitchPhase", "wait 1", "click StartCombat(Clone)", "wait 7",
            "mouse -4 0.5 12", "button 0", "wait 0.5", "cheat PowerUps5", "click Card2", "wait 0.5", "mouse -4 0.5 12",
            "button 0", "wait 0.5", "button 0", "wait 0.5", "button 0", "wait 0.5", "button 0", "wait 2");
        // This is the single pistol shot, 12 to 11, before the weapon card.
        Assert.Contains("[screen] Ammo/AmmoText: 11", output);
        // Chaining After puts the AK47's full 30 rounds after its card name. The 29 checked next
        // can then only come from a shot with that weapon.
        var ak = output.After("[screen] Card2/nameText: AK47").After("[screen] Ammo/AmmoText: 30");
        Assert.Contains("[screen] Ammo/AmmoText: 29", ak);
        // The gold display must reach 55 somewhere after the AK47's full magazine appeared.
        Assert.Contains("[screen] 0/GoldText: 55", ak);
    }

    /// <summary>
    /// Loads level 2 fresh and takes it into combat, returning the front enemy.
    /// </summary>
    static EnemyBase ToCombat()
    {
        InProcess.Load(2);
        return ToCombatKeeping();
    }

    // The player's way into combat: the phase cheat to Preparing, then the Start Combat button; the enemy in front.
    static EnemyBase ToCombatKeeping()
    {
        // The phase cheat moves to Preparing and needs a second to take effect before the combat
        // button can be clicked.
        Host.Command("cheat SwitchPhase"); Host.Wait(1);
        Host.Command("click StartCombat(Clone)"); Host.Wait(6);
        // Every caller relies on being in Defending after this, so a failed start stops the test
        // here instead of in a later assert.
        Assert.Equal(PhaseManager.Phase.Defending, PhaseManager.Instance.currentPhase);
        // The enemy with the smallest z is taken. First throws if no enemy has spawned within the
        // 6-second wait.
        return Object.FindObjectsOfType<EnemyBase>().OrderBy(e => e.transform.position.z).First();
    }

    /// <summary>
    /// Lifts the target by half a unit, the same height used by the hand-written commands such as
    /// "mouse -4 0.5 12".
    /// </summary>
    static void Aim(Vector3 p) => Host.Command($"mouse {p.x} {p.y + 0.5f} {p.z}");

    [Fact]
    public void PlayerMovesAimsAtTheMouseAndReloadRefusesShotsUntilDone()
    {
        var enemy = ToCombat();
        var player = PlayerController.Instance.transform;
        float x = player.position.x;
        // Holding D for one second must move the player more than 3 units along +x.
        Host.Command("hold D"); Host.Wait(1); Host.Command("release D");
        Assert.True(player.position.x > x + 3);

        var pistol = WeaponManager.Instance.GetCurrentWeapon();
        float health = enemy.GetCurrentHealth();
        Aim(enemy.transform.position);
        // The mouse point must land the look target within 1.5 units of the enemy, or the shot
        // that follows can't be blamed on the aim.
        Assert.True(Vector3.Distance(PlayerController.lookingPoint.position, enemy.transform.position) < 1.5f);
        // One click plus a 1.5-second wait must spend exactly one round (12 to 11) and reduce the
        // enemy's health.
        Host.Command("button 0"); Host.Wait(1.5f);
        Assert.Equal(11, pistol.GetAmmo());
        Assert.True(enemy.GetCurrentHealth() < health);

        // The click comes right after R, while the reload runs, so the ammo must stay at 11.
        Host.Command("key R"); Host.Command("button 0");
        Assert.Equal(11, pistol.GetAmmo());
        // Within 1.6 seconds the reload has to be complete and the magazine back at 12.
        Host.Wait(1.6f);
        Assert.Equal(12, pistol.GetAmmo());
        // Firing works again once reloading ends.
        Host.Command("button 0");
        Assert.Equal(11, pistol.GetAmmo());
    }

    // A double-ammo card doubles the next weapon equipped in combat; its rounds past the magazine survive a press of R.
    [Fact]
    public void DoubledAmmoIsKeptThroughAReload()
    {
        ToCombat();
        // The order matters: the double-ammo card is picked first, so the AK47 equipped by the
        // second card is the weapon it doubles.
        foreach (var c in new[] { "cheat PowerUps3", "click Card0", "cheat PowerUps5", "click Card2" }) Host.Command(c); // DoubleAmmo, AK47
        var ak = WeaponManager.Instance.GetCurrentWeapon();
        // For example, a 30-round magazine must hold 60 here.
        Assert.Equal(2 * ak.maxAmmo, ak.GetAmmo());
        // Waiting the weapon's own reload time plus half a second lets any reload started by R run
        // to its end.
        Host.Command("key R"); Host.Wait(ak.reloadTime + 0.5f);
        // The doubled count must survive, so the reload must not cut the rounds above maxAmmo back
        // to the magazine size.
        Assert.Equal(2 * ak.maxAmmo, ak.GetAmmo());
    }

    // A worker stunned twice shows one stun effect; fire or poison replacing a stun ends it; a unit that dies stunned
    // takes its effect along.
    [Fact]
    public void AStunRepeatedOrReplacedEndsCleanlyAndLeavesNoEffectBehind()
    {
        InProcess.Load(2);
        // Worker button 0 queues the worker, and the 4-second wait gives it time to appear as a
        // Digger.
        Host.Command("click WorkerButton(Clone) 0"); Host.Wait(4);
        var digger = Object.FindObjectOfType<Digger>();
        // FindObjectsOfType returns only active objects, so only live stun effects are counted.
        int Effects() => Object.FindObjectsOfType<Transform>().Count(t => t.name == "StunVFX(Clone)");
        // Two stuns in a row must share one effect, not stack two.
        digger.ApplyElectricEffect(5); digger.ApplyElectricEffect(5); Host.Wait(0.2f);
        Assert.Equal(1, Effects());
        digger.ApplyFireEffect(2); Host.Wait(0.2f);
        // The tuple checks in one assert that fire both frees the worker and removes the stun
        // effect.
        Assert.Equal((false, 0), (digger.IsStopMoving, Effects()));
        // Poison replacing a fresh stun must clean up the same way as fire.
        digger.ApplyElectricEffect(5); digger.ApplyPoisonEffect(2, 0); Host.Wait(0.2f);
        Assert.Equal((false, 0), (digger.IsStopMoving, Effects()));
        // Lethal damage while stunned, followed by 2.5 seconds for the unit's removal, must leave
        // no stun effect behind.
        digger.ApplyElectricEffect(5); digger.TakeDamage(1000); Host.Wait(2.5f);
        Assert.Equal(0, Effects());
    }

    [Fact]
    public void APickedUpWeaponShootsAndWhenEmptyThePistolTakesOver()
    {
        var enemy = ToCombat();
        var manager = WeaponManager.Instance;
        // Takes the drop prefab for weapon slot 1, which the later asserts identify as the AK47.
        var drop = WeaponDiscoveryManager.Instance.weaponDropPrefabs.First(d => d.GetComponent<WeaponPickupDrop>().weaponIndexInManager == 1);
        // A worker walking over a drop leaves it lying: only the player (MainCharacter) picks it up.
        var errors = 0;
        // Counts only exceptions logged while the worker stands on the drop.
        Application.LogCallback count = (m, s, t) => { if (t == LogType.Exception) errors++; };
        Application.logMessageReceived += count;
        // The worker is spawned at (8, 0, -8) and the drop is placed on it, away from the player.
        var worker = Object.Instantiate(CollectorBase.Instance.workers[0].prefab[0], new Vector3(8, 0, -8), Quaternion.identity);
        var left = Object.Instantiate(drop, worker.transform.position, Quaternion.identity);
        Host.Wait(0.2f);
        // The handler is removed before the asserts so later log lines aren't counted.
        Application.logMessageReceived -= count;
        Assert.Equal(0, errors);
        // Unity's == treats a destroyed object as null, so left != null means the drop still
        // exists.
        Assert.True(left != null);
        Assert.Equal("Pistol", manager.GetCurrentWeapon().weaponName);
        // A drop spawned on the player must be consumed within 0.2 seconds and switch the weapon.
        var picked = Object.Instantiate(drop, PlayerController.Instance.transform.position, Quaternion.identity);
        Host.Wait(0.2f);
        Assert.True(picked == null);
        var ak = manager.GetCurrentWeapon();
        Assert.Equal("AK47", ak.weaponName);
        Assert.Equal(30, ak.GetAmmo());

        float health = enemy.GetCurrentHealth();
        Aim(enemy.transform.position);
        Host.Command("button 0"); Host.Wait(1);
        Assert.True(enemy.GetCurrentHealth() < health);
        // The aim is moved to (12, 0, -3) before the long burst.
        Host.Command("mouse 12 0 -3");
        // Holding the button for 3.3 seconds must fire all 30 rounds. The 0.1-second wait lets the
        // switch on empty happen.
        Input.SetMouseButton(0, true); Host.Wait(3.3f); Input.SetMouseButton(0, false); Host.Wait(0.1f);
        Assert.Equal(0, ak.GetAmmo());
        Assert.Equal("Pistol", manager.GetCurrentWeapon().weaponName);
    }

    [Fact]
    public void AClickFiresATrapOnlyOnceItIsCharged()
    {
        var enemy = ToCombat();
        var trap = Object.FindObjectOfType<TrapBase>();
        // Every trap is reset so none starts charged.
        Object.FindObjectsOfType<TrapBase>().ToList().ForEach(t => t.ResetSpike());
        // Clicks the trap's spot at (-3, 0.5, 9). An uncharged trap must not act.
        Host.Command("mouse -3 0.5 9"); Host.Command("button 0");
        Assert.False(trap.onAction);

        // Waiting the trap's own chargeTime plus 0.2 seconds must leave it charged.
        Host.Wait(trap.chargeTime + 0.2f);
        Assert.True(trap.IsCharged());
        // The enemy is placed on the trap so the firing can hit it.
        enemy.transform.position = trap.transform.position;
        float health = enemy.GetCurrentHealth();
        Host.Command("mouse -3 0.5 9"); Host.Command("button 0");
        Assert.True(trap.onAction);
        // Dead or hurt both count, since the hit may kill the enemy outright.
        Assert.True(enemy.IsDead() || enemy.GetCurrentHealth() < health);
        // Four seconds after firing, the trap must have reset to uncharged.
        Host.Wait(4);
        Assert.False(trap.IsCharged());
    }

    // Issue 22: each trap kind in the level, charged, fires at a click on it, hurts the enemy standing in its reach and
    // resets; the trap car charges in a level (issue 30: its step gate holds only in the tutorial), its fill shown while
    // it charges; a car without a highlighter is released all the same.
    [Fact]
    public void EveryTrapFiresOnAnEnemyAndResets()
    {
        InProcess.Load(2);
        // Build.Set writes null into the car's myHighlight member, so the car runs without a
        // highlighter.
        Build.Set(Object.FindObjectOfType<TrapCar>(), "myHighlight", null);
        Host.Wait(1);
        // After one second in the level, the car's charging bar must already be visible.
        Assert.True(Object.FindObjectOfType<TrapCar>().chargingBar.gameObject.activeInHierarchy);
        ToCombatKeeping();
        // Polls every half second, up to 10 seconds, until at least three enemies exist.
        for (int i = 0; i < 20 && Object.FindObjectsOfType<EnemyBase>().Length < 3; i++) Host.Wait(0.5f);
        // Pathing is stopped and all enemies are parked at (0, 0, 14) so none walks into a trap
        // early.
        foreach (var e in Object.FindObjectsOfType<EnemyBase>()) { e.GetComponent<Pathfinding.AIPath>().canMove = false; e.transform.position = new Vector3(0, 0, 14); }
        var exceptions = new System.Collections.Generic.List<string>();
        // Collects exception messages from Engine.LogMessage for the final empty check.
        System.Action<LogType, string> log = (t, m) => { if (t == LogType.Exception) exceptions.Add(m); };
        Engine.LogMessage += log;
        WeaponManager.Instance.canShoot = false; // the clicks fire the traps alone, not the pistol too
        try
        {
            // Each entry names a trap type and the spot where the target enemy is placed within
            // its reach.
            foreach (var (kind, x, z) in new (System.Type, float, float)[] { (typeof(ExplosiveTrap), 4, 14), (typeof(Octopus), 5, 15),
                (typeof(shipTrap), -4, 12), (typeof(SwingTrap), 2, 6), (typeof(spikeTrap), -3, 9), (typeof(TrapCar), -2, 4) })
            {
                var trap = (MonoBehaviour)Object.FindObjectOfType(kind);
                // The first living enemy is used, so a trap that killed its target hands the next
                // trap a fresh one. First throws if none is alive.
                var enemy = Object.FindObjectsOfType<EnemyBase>().First(e => !e.IsDead());
                enemy.transform.position = new Vector3(x, 0, z);
                float health = enemy.GetCurrentHealth();
                var car = trap as TrapCar;
                // Every trap except the car must already be charged. The car is only released by
                // the click.
                Assert.True(car != null || ((TrapBase)trap).IsCharged(), kind.Name);
                Aim(trap.transform.position); Host.Command("button 0");
                // The car's released state is isMoving. The other traps report onAction.
                Assert.True(car != null ? car.isMoving : ((TrapBase)trap).onAction, kind.Name);
                // The car gets 6 seconds for its run and the others 3.5 seconds to hit and reset.
                Host.Wait(car != null ? 6 : 3.5f);
                // enemy == null covers an enemy that Unity has already destroyed.
                Assert.True(enemy == null || enemy.IsDead() || enemy.GetCurrentHealth() < health, kind.Name);
                // The car must have stopped back at x = -12. Every other trap must no longer be
                // charged.
                Assert.True(car != null ? !car.isMoving && car.transform.position.x == -12 : !((TrapBase)trap).IsCharged(), kind.Name);
                // The car's charging bar must show again once it is back and recharging.
                Assert.True(car == null || car.chargingBar.gameObject.activeInHierarchy);
            }
            // Runs inside the try, so the finally removes the log handler whether this passes or
            // not.
            Assert.Empty(exceptions);
        }
        finally { Engine.LogMessage -= log; }
    }

    // Issue 30: the options show the saved window mode and quality at the next start; the stick highlights and selects one
    // worker both ways (Submit hires that one); sniper and RPG fire nothing while paused; the mining-speed power adds its
    // percentage.
    [Fact]
    public void OptionsKeepTheirChoiceTheStickSelectsOneWorkerPausedWeaponsHoldAndMiningSpeedGrows()
    {
        InProcess.Load(0);
        // The window-mode and quality dropdowns are both set to option 1 on the options screen.
        Host.Command("click Options"); Host.Command("set fullScreenDropdown 1"); Host.Command("set graphicsDropdown 1");
        InProcess.Load(0, Application.persistentDataPath);                        // the next start, on the same saved data
        // Both values must come back from the saved data after the reload.
        Assert.Equal(1, SettingsManager.instance.fullScreenDropdown.value);
        Assert.Equal(1, SettingsManager.instance.graphicsDropdown.value);

        InProcess.Load(2);
        Host.Wait(0.5f);
        var eco = EconomyManager.Instance;
        try
        {
            // The stick moves, the East pad button and the second stick move are sent in this
            // order to reach the collector's button.
            foreach (var c in new[] { "stick 0 0.3", "stick 0 0", "pad buttonEast", "stick 1 0", "stick 0 0" }) Host.Command(c);
            float gold = eco.GetMineralAmount("Gold");
            UnityEngine.EventSystems.EventSystem.Submit();                       // the collector, painted yellow
            // Hiring through Submit must cost exactly 5 gold.
            Assert.Equal(gold - 5, eco.GetMineralAmount("Gold"));
            // Moving the stick left must bring the highlight back to worker button 0, both colored
            // yellow and selected in the EventSystem.
            foreach (var c in new[] { "wait 0.3", "stick -1 0", "stick 0 0" }) Host.Command(c);
            Assert.Equal(Color.yellow, UIManager.workerButtons[0].MainButton().colors.normalColor);
            Assert.Same(UIManager.workerButtons[0].gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
        }
        finally { UnityEngine.InputSystem.Gamepad.Disconnect(); }

        var enemy = ToCombatKeeping();
        // Escape pauses the game, and the weapons are tried while the pause holds.
        Host.Command("key Escape");
        Assert.True(PauseMenuManager.GameIsPause);
        foreach (int w in new[] { 2, 3 })                                        // sniper, RPG
        {
            // Weapons 2 and 3 are equipped directly, without their cards.
            WeaponManager.Instance.EquipWeapon(w);
            // Holds the fire button for 0.3 seconds at the enemy.
            Aim(enemy.transform.position); Host.Command("hold Mouse0"); Host.Wait(0.3f); Host.Command("release Mouse0");
            // The real-time sleep covers the 350 ms delay in the existing comment even if game
            // time stands still during the pause.
            System.Threading.Thread.Sleep(400); Host.Wait(0.1f);                 // the sniper's shot comes 350 ms late
            // No projectile of any kind may exist afterwards.
            Assert.Null(Object.FindObjectOfType<ProjectileBase>());
        }

        var anim = PlayerController.Instance.GetComponent<Animator>();
        PlayerController.Instance.DiggingSpeedPower(1);                          // a 20 % power
        // A 20 % power must bring the animator's miningSpeed from 1 to 1.2, checked to 3 decimals.
        Assert.Equal(1.2f, anim.GetFloat("miningSpeed"), 3);
    }

    // The swing trap's blade finds its trap above it, not at the scene root (the level spawns its traps under LevelManager).
    [Fact]
    public void TheSwingBladeHitsUnderTheLevelManager()
    {
        var enemy = ToCombat();
        // The enemy is frozen so it stays where the blade is.
        enemy.GetComponent<Pathfinding.AIPath>().canMove = false;
        var blade = Object.FindObjectOfType<swingingAction>();
        // The blade must sit somewhere under a LevelManager in the hierarchy.
        Assert.NotNull(blade.GetComponentInParent<LevelManager>());
        enemy.transform.position = blade.transform.position;
        Host.Wait(0.1f);
        // Within 0.1 seconds on the blade, the enemy must be destroyed or dead.
        Assert.True(enemy == null || enemy.IsDead());
    }

    [Fact]
    public void AQueuedGuardShootsAnEnemyAndAClickSelectsItForPatrol()
    {
        InProcess.Load(2);
        // Worker button 2 queues the guard, with 4 seconds to appear.
        Host.Command("click WorkerButton(Clone) 2"); Host.Wait(4);
        var guard = Object.FindObjectOfType<GuardUnit>();
        guard.transform.position = new Vector3(5, 0, -6);
        // Clicking the guard selects it, and the selection must show four patrol points.
        Aim(guard.transform.position); Host.Command("button 0");
        Assert.Equal(4, Object.FindObjectsOfType<Transform>().Count(t => t.name == "PatrolPoint(Clone)"));

        var enemy = ToCombatKeeping();
        // The enemy is frozen 4 units along -x from the guard, inside the range the guard shoots
        // at.
        enemy.transform.position = guard.transform.position + new Vector3(-4, 0, 0);
        enemy.GetComponent<Pathfinding.AIPath>().canMove = false;
        float health = enemy.GetCurrentHealth();
        bool shot = false;
        // Polls every 0.1 seconds, up to 4 seconds, for a guard bullet to appear.
        for (int i = 0; i < 40 && !shot; i++) { Host.Wait(0.1f); shot = Object.FindObjectOfType<Guard_bullet>() != null; }
        Assert.True(shot);
        // Waits up to one second, in 0.05-second steps, for the bullets to be gone before reading
        // health.
        for (int i = 0; i < 20 && Object.FindObjectOfType<Guard_bullet>() != null; i++) Host.Wait(0.05f);
        Assert.Equal(health - 5, enemy.GetCurrentHealth());                      // the guard's own damage per bullet
    }

    [Fact]
    public void APickedCardUnpausesAndItsEffectLastsItsTime()
    {
        InProcess.Load(2);
        // The card cheat pauses the game while the cards are shown.
        Host.Command("cheat PowerUps1");
        Assert.True(PauseMenuManager.GameIsPause);
        // Picking a card must unpause and show the effect's item in the UI.
        Host.Command("click Card1");
        Assert.False(PauseMenuManager.GameIsPause);
        Assert.NotNull(Object.FindObjectOfType<PowerUpUIItem>());
        // Straight after the pick in the mining phase, double damage is not on yet.
        Assert.False(WeaponManager.Instance.canDoubleDamage);
        Host.Wait(5);

        var enemy = ToCombatKeeping();
        enemy.GetComponent<Pathfinding.AIPath>().canMove = false;
        // Entering combat switches double damage on.
        Assert.True(WeaponManager.Instance.canDoubleDamage);
        float health = enemy.GetCurrentHealth();
        // A hit of 5 must remove 10 while the effect lasts.
        enemy.TakeDamage(5, 0, enemy.transform.position, Vector3.forward, 0);
        Assert.Equal(health - 10, enemy.GetCurrentHealth());
        // The two later waits place the expiry between these checks: still on after 5 more
        // seconds, off after a further 10.
        Host.Wait(5);
        Assert.True(WeaponManager.Instance.canDoubleDamage);
        Assert.NotNull(Object.FindObjectOfType<PowerUpUIItem>());
        Host.Wait(10);
        Assert.False(WeaponManager.Instance.canDoubleDamage);
        Assert.Null(Object.FindObjectOfType<PowerUpUIItem>());
        health = enemy.GetCurrentHealth();
        // Once the effect has expired, the same 5-damage hit removes only 5.
        enemy.TakeDamage(5, 0, enemy.transform.position, Vector3.forward, 0);
        Assert.Equal(health - 5, enemy.GetCurrentHealth());
    }
}
