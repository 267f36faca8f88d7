// Job 10: waves, enemies and towers in combat — a played wave through the start, then the rules it rests on.
using System.Linq;
using System.Text.RegularExpressions;
using GimmeInstancedHealthBars.Runtime;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks waves, enemies and towers in combat in two ways. The first test plays a scripted command
/// list through HostRun.PlayArgs and reads the printed screen, bar and music lines it returns.
/// Every other test starts a fresh scene with InProcess.Load, builds its case by spawning enemies
/// or towers, and steps the game with Host.Wait. It reads private fields and calls private methods
/// through Build.Get, Build.Set and reflection. The shared helpers Spawn and Bars read
/// WaveManager.Instance and the health bar controllers, so each test loads its scene before calling
/// them.
/// </summary>
public class JobCombatTests
{
    // Build a cannon and a dwarf-archer tower in Preparing, fight wave 1 (goblins), mine, then wave 2 (goblins, fast, angry).
    [Fact]
    public void TwoWavesAgainstTwoTowerKinds()
    {
        // The cannon goes down at (-3, 0, 12) with key 2 and the archer at (0, 0, 12) with key 3.
        // The first "look Fill" records full lives before combat, and the last one records them
        // after wave 2.
        var o = HostRun.PlayArgs(HostRun.NewDataDir(), "2", "wait 61", "key Alpha2", "mouse -3 0 12", "click", "key Alpha3", "mouse 0 0 12", "click",
            "wait 1", "look Fill", "click StartCombat(Clone)", "wait 20", "wait 61", "click StartCombat(Clone)", "wait 12", "bars", "wait 18", "look Fill", "wait 2");
        Assert.Contains("[screen] EnemyInfoEntry(Clone)/Name: Enemies/Goblin X3", o);
        Assert.DoesNotContain("Unknown enemy type", o);
        Assert.Contains("[screen] 0/GoldText: 15", o); // 50 - 20 (cannon) - 15 (archer)
        var wave2 = o.After("[screen] EnemyInfoEntry(Clone)/Name: Enemies/FastEnemy X2");
        Assert.Contains("Enemies/AngryEnemy X1", o);
        Assert.Contains("Do attack!", wave2);                          // towers fire from their clip's onAttack event
        Assert.Contains("Attacking with Debloy on target", wave2);     // the cannon's bombs
        // The pattern accepts only a health value of 0 followed by decimals, so at least one enemy
        // was hurt but not yet dead when "bars" printed.
        Assert.Matches(@"\[bar\] \d+ profile 0 health 0\.\d+", wave2);   // hurt enemies' health bars
        // The check only looks at text after wave 2's list, and the pattern accepts 35 to 99.
        // Starting from the 15 left after building, that means at least 20 gold was added by then.
        Assert.Matches(@"\[screen\] 0/GoldText: (3[5-9]|[4-9]\d)", wave2); // kills pay gold
        // The values are parsed with the invariant culture so a "0.8" reads the same under a
        // locale that uses a decimal comma. lives[0] is the reading before combat and lives[1] the
        // one after wave 2.
        var lives = Regex.Matches(o, @"\[screen\] Fill: ([\d.]+)").Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
        Assert.Equal(1f, lives[0]);
        Assert.True(lives[1] < 1f, "an enemy reached the base");
        Assert.Contains("[music] player music: Music_MiningPhase", wave2); // the cleared wave starts Mining again
        Assert.Contains("[screen] 3/PhaseTimerText: 58", wave2);
        Assert.DoesNotContain("[exception]", wave2);
    }

    // A mining looter: it goes for a mineral that frees up while it waits, and hands its loot over at the portal once.
    [Fact]
    public void ALooterTakesAMineralThatFreesUpAndHandsItOverOnce()
    {
        InProcess.Load(2);
        // The looter's portal is cloned from the prefab that BlockGenerator holds and placed in
        // the open at (0, 0.5, -8).
        var portal = Object.Instantiate(Object.FindObjectOfType<BlockGenerator>()._portalTrapLotter, new Vector3(0, 0.5f, -8), Quaternion.identity);
        portal.GetComponent<LotterPortal>().OpenPortal();
        looterEnemy looter = null;
        // This polls for up to 100 steps of 0.05 s, about 5 s. It looks the looter up again on
        // each pass, because the portal spawns it later and its private portal field is set only
        // after that.
        for (int i = 0; i < 100 && (looter == null || Build.Get(looter, "portal") == null); i++) { Host.Wait(0.05f); looter = Object.FindObjectOfType<looterEnemy>(); }
        Host.Wait(0.2f); // out, with its portal, and no mineral free
        // The gold pickup is placed 3 units along x from the portal and handed to
        // CollectorBase.AddMineral only after the looter has been waiting with nothing free.
        var gold = Object.Instantiate(CollectorBase.Instance.pickupsPrefab[0], portal.transform.position + new Vector3(3, 0, 0), Quaternion.identity);
        CollectorBase.Instance.AddMineral(gold);
        // The wallet is read after the mineral is registered, so the final check counts only what
        // the handover pays.
        float wallet = EconomyManager.Instance.GetMineralAmount("Gold");
        Host.Wait(1.5f);
        Assert.False(looter.IsDead(), "finished by its wait for a mineral");
        Host.Wait(8f);
        Assert.True(gold == null, "stolen");
        // Equality rather than "at least" catches a second handover: two handovers would give
        // wallet + 10.
        Assert.Equal(wallet + 5, EconomyManager.Instance.GetMineralAmount("Gold"));
        // Unity's == reports a destroyed object as null, so this holds once the looter has been
        // removed.
        Assert.True(looter == null, "gone through its portal");
    }

    // A path's footprints: its corners kept, a step on each point to the base, a second toggle and the combat clearing the old ones.
    [Fact]
    public void FootprintsStepOnEachCornerOfThePathAndGoWithTheirToggle()
    {
        InProcess.Load(2);
        var log = new System.Text.StringBuilder();
        Host.Out = s => log.AppendLine(s);
        var paths = CustomPathManager.Instance;
        // SimplifyGridPath is private, so it is fetched by reflection and invoked on the live
        // manager.
        var simplify = typeof(CustomPathManager).GetMethod("SimplifyGridPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var run = new System.Collections.Generic.List<Vector3> { new(0, 0, 0), new(1, 0, 0), new(2, 0, 0), new(2, 0, 1) };
        // Worked case: (1,0,0) lies on the straight run from (0,0,0) to (2,0,0), so only the
        // start, the corner (2,0,0) and the end (2,0,1) are kept.
        Assert.Equal(new[] { run[0], run[2], run[3] }, (System.Collections.Generic.List<Vector3>)simplify.Invoke(paths, new object[] { run }));
        // Seekers are collected from the spawners, and the base is set as the target, so the
        // toggle has paths to draw.
        paths.seekers = paths.spawners.Select(t => t.GetComponent<Pathfinding.Seeker>()).ToList();
        paths.baseTarget = CollectorBase.Instance.transform;
        // The lookup runs again on each call and includes inactive objects, so hidden footprints
        // are still counted.
        GameObject[] Prints() => Object.FindObjectsOfType<GameObject>(true).Where(g => g.name.StartsWith("footprint for path")).ToArray();
        Host.Command("key I");
        Host.Wait(0.4f); // the second step stands on the base
        // The footprint on the base sits 0.05 above its position; the 0.01 tolerance allows float
        // drift only.
        Assert.Contains(Prints(), f => f.activeSelf && Vector3.Distance(f.transform.position, paths.baseTarget.position + Vector3.up * 0.05f) < 0.01f);
        Host.Wait(3f);
        int made = Prints().Length;
        Host.Command("key I");
        Host.Wait(3f);
        // The count is the same 3 s after the second press as just before it, so no footprints
        // were added after the toggle went off.
        Assert.Equal(made, Prints().Length);
        // The first SwitchPhase leaves Mining for Preparing, where the StartCombat button can
        // start Defending.
        Host.Command("cheat SwitchPhase");
        Host.Command("click StartCombat(Clone)");
        Host.Wait(1f);
        Assert.Empty(Prints());
        Assert.DoesNotContain("[exception]", log.ToString());
    }

    // The player stands in the open door as Defending starts: walking out closes it.
    [Fact]
    public void APlayerLeavingTheOpenDoorInDefendingClosesIt()
    {
        InProcess.Load(2);
        var door = Object.FindObjectOfType<pathDoor>();
        var player = Object.FindObjectOfType<PlayerController>().transform;
        // One unit along z from the door places the player inside its trigger. The 0.5 s wait lets
        // the physics step set playerIn.
        player.position = door.transform.position + new Vector3(0, 0, 1);
        Host.Wait(0.5f);
        Assert.True(door.playerIn);
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Defending);
        // Six units out puts the player past the trigger, so its exit is raised after Defending
        // has already started.
        player.position = door.transform.position + new Vector3(0, 0, 6);
        Host.Wait(0.5f);
        Assert.False(door.playerIn);
        // The check reads the door's first BoxCollider being enabled again as the door being
        // closed.
        Assert.True(door.GetComponents<BoxCollider>()[0].enabled);
    }

    // Level 2's waves, played through typed commands against fifteen towers: every enemy kind (but HagEnemy, which has no
    // class, and the mining looter) spawns, does its own act, dies or reaches the base, leaves the scene, and each wave ends.
    [Fact]
    public void EveryEnemyKindWalksInLevel2sWavesActsAndLeaves()
    {
        // Scene 4 carries the waves of level 2 that are listed in the test's comment.
        InProcess.Load(4);
        var log = new System.Text.StringBuilder();
        Host.Out = s => log.AppendLine(s);
        // The extra gold pays for all fifteen towers, so no placement fails for lack of money.
        Host.Command("cheat Add1000Gold");
        Host.Command("cheat SwitchPhase"); // to Preparing, where towers are built
        // Each entry is "key x z": t[0] picks the number key, and the rest becomes the mouse's
        // world point with y set to 0. For example, "3 -5 12" becomes "key Alpha3", "mouse -5 0
        // 12", "click". Only one digit is read, so keys 1 to 9 can be used.
        foreach (var t in new[] { "3 -5 12", "3 -1 12", "3 2 12", "3 5 12", "2 -3 9", "3 -5 7", "3 0 8", "2 2 8", "3 4 5", "3 -3 4", "2 1 4", "3 -1 6",
            "2 4 10", "2 3 6", "3 6 8" })
            foreach (var c in new[] { "key Alpha" + t[0], "mouse " + t.Substring(2).Replace(" ", " 0 "), "click" }) Host.Command(c);
        // Made matches the exact name of a spawned copy, such as "DrumBuff(Clone)", and only among
        // active objects.
        GameObject Made(string name) => Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name + "(Clone)");
        // Each projectile's target is recorded as it was last seen. The magnet check wants a
        // projectile recorded on another transform that now targets the magnet, which shows it
        // pulled the shot.
        var targets = new System.Collections.Generic.Dictionary<Projectile, Transform>();
        // Each predicate is polled every 0.1 s on living enemies of its exact type. One true
        // result marks that kind as having acted, and it cannot be unmarked.
        var acts = new System.Collections.Generic.Dictionary<System.Type, System.Func<EnemyBase, bool>>
        {
            [typeof(BarrelEnemy)] = e => e.GetMyAIPath().maxSpeed == ((BarrelEnemy)e).speedAfterCrashBarrel,   // opened, then UnstunEnemy
            [typeof(ChefEnemy)] = e => Object.FindObjectsOfType<cheken>().Any(c => c.chef == e),
            [typeof(DrumEnemy)] = e => Made("DrumBuff") != null,
            [typeof(FlagEnemy)] = e => Made("FlagBuff") != null,
            [typeof(KingEnemy)] = e => Made("KingBuff") != null,
            [typeof(MagEnemy)] = e => e.GetComponent<Animator>().GetBool("ShieldWalk"),                           // GrabShieldDone
            [typeof(MagnetEnemy)] = e => targets.Any(p => p.Key != null && p.Value != e.transform && (Transform)Build.Get(p.Key, "target") == e.transform),
            [typeof(PogoEnemy)] = e => (int)Build.Get(e, "jumpCounter") > 0,
            [typeof(PoliceEnemy)] = e => ((System.Collections.IList)Build.Get(e, "frozenEnemies")).Count > 0,
            [typeof(RopeEnemy)] = e => ((GameObject)Build.Get(e, "DropEffect")).transform.parent == e.transform,
            [typeof(StackedEnemy)] = e => ((StackedEnemy)e).goblinStack.Count < 3,
            [typeof(bossBarrelEnemy)] = e => Object.FindObjectsOfType<TurretBase>().Any(t => (bool)Build.Get(t, "stun")),
        };
        // seen keeps the references of destroyed enemies as well, which the final null check
        // relies on.
        var seen = new System.Collections.Generic.HashSet<EnemyBase>();
        var acted = new System.Collections.Generic.HashSet<string>();
        void Play(float seconds)
        {
            // The loop takes steps of 0.1 s until t reaches the time asked, so Play(1) is about
            // ten steps, each one sampling before the wait.
            for (float t = 0; t < seconds; t += 0.1f)
            {
                foreach (var e in Object.FindObjectsOfType<EnemyBase>())
                {
                    seen.Add(e);
                    // Dead enemies are skipped so a predicate is never read from a body that is
                    // being torn down.
                    if (!e.IsDead() && acts.TryGetValue(e.GetType(), out var act) && act(e)) acted.Add(e.GetType().Name);
                }
                // The target is taken before the wait, so the magnet check compares it with a
                // later reading.
                foreach (var p in Object.FindObjectsOfType<Projectile>()) targets[p] = (Transform)Build.Get(p, "target");
                Host.Wait(0.1f);
            }
        }
        for (int wave = 1; wave <= 3; wave++)
        {
            // Wave 1 already left Mining through the switch before the towers were built. Later
            // waves start in Mining and need one switch to reach Preparing.
            if (wave > 1) Host.Command("cheat SwitchPhase");
            Host.Command("click StartCombat(Clone)");
            Play(1);
            Assert.Contains("GamePlay/wave: " + wave + "/3", log.ToString());
            // This allows each wave up to 90 rounds of Play(1), about 90 s, to get back to Mining,
            // then one more second for the change to settle.
            for (int i = 0; i < 90 && PhaseManager.Instance.currentPhase != PhaseManager.Phase.Mining; i++) Play(1);
            Play(1);
        }
        Assert.Contains("[screen] WinPanel/Title: GamePlay/victory", log.ToString());
        Host.Command("cheat NormalSpeed"); // the win stops the game's time: let the last bodies go
        // Eleven seconds of play lets bodies that are still dying be destroyed, so the null check
        // below can pass.
        Play(11);
        var kinds = seen.Select(e => e.GetType().Name).Distinct().OrderBy(n => n);
        // The map's keys are the names of the enemy classes. The two excluded kinds are the ones
        // the level's waves do not bring.
        Assert.Equal(EnemyTypeIndexMap.Map.Keys.Except(new[] { "HagEnemy", "looterEnemy" }).OrderBy(n => n), kinds);
        Assert.Equal(acts.Keys.Select(t => t.Name).OrderBy(n => n), acted.OrderBy(n => n));
        // A destroyed enemy compares equal to null, so any enemy still in the scene fails here
        // with its name.
        Assert.All(seen, e => Assert.True(e == null, e?.name + " left in the scene"));
        Assert.DoesNotContain("[exception]", log.ToString());
    }

    /// <summary>
    /// Spawn takes the first prefab of type T found across all waves of the loaded scene. First
    /// throws if no wave holds T, so the scene picked by Load must include that kind.
    /// </summary>
    static T Spawn<T>(Vector3 at, Transform parent = null) where T : EnemyBase
    {
        var prefab = WaveManager.Instance.Waves.SelectMany(w => w.enemies).First(e => e.enemyPrefab is T).enemyPrefab;
        var e = (T)Object.Instantiate(prefab, at, Quaternion.identity, parent);
        // The 0.1 s wait lets the new enemy's start-up run, so its health bars are registered
        // before the caller checks them.
        Host.Wait(0.1f);
        return e;
    }

    /// <summary>
    /// Reads the private count of bars on the HealthbarController of the object with the given tag.
    /// </summary>
    static int Bars(string tag) => (int)Build.Get(GameObject.FindWithTag(tag).GetComponent<HealthbarController>(), "count");

    [Fact]
    public void ArmourTakesDamageFirstAndDeathPaysGoldAndDropsBothBars()
    {
        InProcess.Load(2);
        int bars = Bars("MainCamera"), armourBars = Bars("HealthbarArmorController");
        // Worked damage trace: 6 takes armour from 10 to 4. Then 14 takes the last 4 armour and 10
        // health (80 to 70). Then 40 leaves 30, and the final 30 kills, so TakeDamage returns
        // true.
        var e = Spawn<AngryEnemy>(new Vector3(0, 0, 15)); // 80 health, 10 armour, 8 gold
        Assert.Equal(bars + 1, Bars("MainCamera"));
        Assert.Equal(armourBars + 1, Bars("HealthbarArmorController"));
        Assert.False(e.TakeDamage(6, 0, e.transform.position, Vector3.forward, 0, null));
        Assert.Equal(4, e.currentArmor); Assert.Equal(80, e.GetCurrentHealth());
        Assert.False(e.TakeDamage(14, 0, e.transform.position, Vector3.forward, 0, null));
        Assert.Equal(0, e.currentArmor); Assert.Equal(70, e.GetCurrentHealth());
        Assert.False(e.TakeDamage(40, 0, e.transform.position, Vector3.forward, 0, null)); // 30 left: not a kill
        float gold = EconomyManager.Instance.GetMineralAmount("Gold");
        Assert.True(e.TakeDamage(30, 0, e.transform.position, Vector3.forward, 0, null));
        Assert.True(e.IsDead());
        Assert.Equal(gold + 8, EconomyManager.Instance.GetMineralAmount("Gold"));
        // Both bar counts fall back to their values before the spawn, so death removes the enemy's
        // health bar and its armour bar.
        Assert.Equal(bars, Bars("MainCamera"));
        Assert.Equal(armourBars, Bars("HealthbarArmorController"));
    }

    [Fact]
    public void ABlacksmithRepairsTheArmourOfOthersInItsRadiusOnly()
    {
        InProcess.Load(4);
        // The spawns come 0.1 s apart, and none of the three moves, so the distances stay fixed.
        var smith = Spawn<BlacksmithGoblin>(new Vector3(0, 0, 15)); // repairs 10 within 5 every 5 seconds
        var near = Spawn<AngryEnemy>(new Vector3(2, 0, 15));
        // The far enemy is about 6.7 units from the smith, which is outside the 5 radius, so its
        // armour stays at 10.
        var far = Spawn<AngryEnemy>(new Vector3(-6, 0, 18));
        foreach (var e in new EnemyBase[] { smith, near, far }) e.GetMyAIPath().canMove = false;
        Host.Wait(4.5f);
        Assert.Equal(10, near.currentArmor);
        Host.Wait(0.5f);
        // Still 10 at 4.5 s and 20 at 5 s: one repair of 10, on the 5-second beat.
        Assert.Equal(20, near.currentArmor);
        Assert.Equal(10, far.currentArmor);
        // The smith's own armour stays at 10, so its repair reaches only others.
        Assert.Equal(10, smith.currentArmor);
    }

    // Level 2's kinds do what their code says: the king's armour, the drum's and police's stops again, each chicken's
    // own stat, the fallen balloon on the ground, the armour bar, a shock, an untimed stun, the decoy's lure.
    [Fact]
    public void EnemyActsDoWhatTheirCodeSays()
    {
        InProcess.Load(4);
        // The ally and the unarmoured enemy both stand 1 unit from the king, inside its 3 radius.
        var king = Spawn<KingEnemy>(new Vector3(-6, 0, 15)); // gives 10 armour within 3 every 3 seconds
        var ally = Spawn<AngryEnemy>(new Vector3(-5, 0, 15));
        var bare = Spawn<FastEnemy>(new Vector3(-6, 0, 16)); // no armour, no armour bar
        var drum = Spawn<DrumEnemy>(new Vector3(6, 0, 15)); // stops at 3 s for 4 s, then every 7 s
        var police = Spawn<PoliceEnemy>(new Vector3(6, 0, 25)); // stops 0.9 s after every 3 s for 3 s
        foreach (var e in new EnemyBase[] { king, ally, bare, drum, police }) e.GetMyAIPath().canMove = false;
        var thrown = new System.Collections.Generic.List<string>();
        System.Action<LogType, string> log = (t, m) => { if (t == LogType.Exception) thrown.Add(m); };
        // Exceptions logged during the first 4 s are collected, so a failing act fails here rather
        // than passing unseen.
        Engine.LogMessage += log;
        Host.Wait(4f);
        Engine.LogMessage -= log;
        Assert.Empty(thrown);
        Assert.Equal(20, ally.currentArmor);
        Assert.Equal(1.8f, ally.GetMyAIPath().maxSpeed, 3);
        // The enemy with no armour gets the king's 10 as well.
        Assert.Equal(10, bare.currentArmor);
        Host.Wait(6.8f);
        // After about 10.8 s more, both the drum and the police enemy stand in one of their
        // repeated stops.
        Assert.Equal(0, drum.GetMyAIPath().maxSpeed);
        Assert.Equal(0, police.GetMyAIPath().maxSpeed);
        foreach (var e in new EnemyBase[] { king, ally, bare, drum, police }) Object.Destroy(e.gameObject);

        // The chicken prefab comes from the first ChefEnemy prefab among the scene's waves.
        var chicken = WaveManager.Instance.Waves.SelectMany(w => w.enemies).Select(s => s.enemyPrefab).OfType<ChefEnemy>().First().Chiken[0];
        foreach (var type in new[] { ChefEnemy.ChekenType.SpeedBuff, ChefEnemy.ChekenType.HealthBuff })
        {
            var e = Spawn<FastEnemy>(new Vector3(0, 0, 15)); // speed 3.5, 30 health
            e.TakeDamage(10, 0, e.transform.position, Vector3.forward, 0, null);
            var c = Object.Instantiate(chicken, new Vector3(0, 5, 15), Quaternion.identity).GetComponent<cheken>();
            c.Type = type; c.speedBuff = 1.2f; c.HealthBuff = 0.2f;
            // OnTriggerEnter is private and invoked directly with the enemy's collider, so no
            // physics contact is needed.
            typeof(cheken).GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(c, new object[] { e.GetComponent<Collider>() });
            // Worked: the speed buff gives 3.5 × 1.2 = 4.2. The health buff gives 20 + 0.2 × 30 =
            // 26. Each chicken changes only its own stat.
            Assert.Equal(type == ChefEnemy.ChekenType.SpeedBuff ? 4.2f : 3.5f, e.GetMyAIPath().maxSpeed, 3);
            Assert.Equal(type == ChefEnemy.ChekenType.SpeedBuff ? 20 : 26, e.GetCurrentHealth(), 3);
            Object.Destroy(e.gameObject);
        }

        var balloon = Spawn<BalloonEnemy>(new Vector3(0, 0, 15));
        // Twenty-five damage brings the balloon down; 0.1 s later it no longer flies.
        balloon.TakeDamage(25, 0, balloon.transform.position, Vector3.forward, 0, null);
        Host.Wait(0.1f);
        Assert.False(balloon.canFly());
        Object.Destroy(balloon.gameObject);

        var armoured = Spawn<AngryEnemy>(new Vector3(0, 0, 15)); // 10 armour
        armoured.TakeDamage(6, 0, armoured.transform.position, Vector3.forward, 0, null);
        // The armour bar's data follows the armour: 10 − 6 = 4.
        Assert.Equal(4, ((HealthbarData)Build.Get(armoured, "healthbarArmorData")).currentHealth);
        Object.Destroy(armoured.gameObject);

        var shocked = Spawn<Goblin>(new Vector3(-3, 0, 15));
        var stunned = Spawn<Goblin>(new Vector3(3, 0, 15));
        shocked.ApplyElectricEffect(2);
        stunned.Stun();
        Vector3 at1 = shocked.transform.position, at2 = stunned.transform.position;
        Host.Wait(1.5f);
        // After 1.5 s both goblins are held: the shock lasts 2 s, and the stun has no end time.
        Assert.Equal(at1, shocked.transform.position);
        Assert.Equal(at2, stunned.transform.position);
        stunned.UnStun();
        Host.Wait(1.5f);
        // By 3 s the shock has run out and the stun has been lifted, so both have moved.
        Assert.NotEqual(at1, shocked.transform.position);
        Assert.NotEqual(at2, stunned.transform.position);
        Object.Destroy(shocked.gameObject); Object.Destroy(stunned.gameObject);

        var decoy = Object.Instantiate(ObjectPlacer.Instance.towerPrefabs.First(t => t is DecoyTower), new Vector3(3, 0, 12), Quaternion.identity);
        var lured = Spawn<Goblin>(new Vector3(0, 0, 15));
        float nearest = float.MaxValue;
        // The closest distance to the decoy is tracked over 3 s in 0.1 s steps, so passing by it
        // is enough.
        for (int i = 0; i < 30; i++) { Host.Wait(0.1f); nearest = Mathf.Min(nearest, Vector3.Distance(lured.transform.position, decoy.transform.position)); }
        Assert.True(nearest < 0.5f, "nearest to the decoy: " + nearest);
    }

    // Statuses end as they should and hits find their enemy: poison ends a shock's stop, a speed buff running out keeps a
    // timed stun, the stun power on an enemy without an Animator, a chicken on a child collider (the magnet's trigger, a
    // chef's part), a slowed chef after its throw, a ragdoll's Animator set on a child.
    [Fact]
    public void StatusesEndAsMeantAndHitsFindTheirEnemy()
    {
        InProcess.Load(4);
        var g = Spawn<Goblin>(new Vector3(-3, 0, 15));
        g.ApplyElectricEffect(2);
        g.ApplyPoisonEffect(1);
        var at = g.transform.position;
        Host.Wait(1f);
        // The goblin moved within 1 s, before the 2 s shock would have ended, so the poison ended
        // the shock's stop.
        Assert.NotEqual(at, g.transform.position);
        Object.Destroy(g.gameObject);

        var f = Spawn<FastEnemy>(new Vector3(3, 0, 15)); // speed 3.5, a buff lasts 5 s
        f.GetMyAIPath().canMove = false;
        // The buff starts at about 0 and runs out at about 5 s, which falls inside the stun from 4
        // s to 6 s.
        f.ApplyBuff(1.2f, 0);
        Host.Wait(4f);
        f.StunForSeconds(2f);
        Host.Wait(1.5f);
        Assert.Equal(0, f.GetMyAIPath().maxSpeed);
        Host.Wait(1f);
        // At about 6.5 s the speed is back to the base 3.5, not the buffed 4.2, and the Animator
        // runs at full speed again.
        Assert.Equal(3.5f, f.GetMyAIPath().maxSpeed, 3);
        Assert.Equal(1, f.GetComponent<Animator>().speed);
        Object.Destroy(f.gameObject);

        var chef = Spawn<ChefEnemy>(new Vector3(-3, 0, 20)); // 80 health
        var chicken = Object.Instantiate(chef.Chiken[0], new Vector3(0, 5, 15), Quaternion.identity).GetComponent<cheken>();
        chicken.Type = ChefEnemy.ChekenType.HealthBuff; chicken.HealthBuff = 0.5f;
        var hit = typeof(cheken).GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var part = new GameObject("Arm", typeof(BoxCollider));
        part.transform.SetParent(chef.transform, false);
        // Chef: 80 − 20 = 60. A health chicken hitting a child collider of the chef leaves it at
        // 60.
        chef.TakeDamage(20, 0, chef.transform.position, Vector3.forward, 0, null);
        hit.Invoke(chicken, new object[] { part.GetComponent<Collider>() });
        Assert.Equal(60, chef.GetCurrentHealth());
        var magnet = Spawn<MagnetEnemy>(new Vector3(3, 0, 20)); // 60 health
        magnet.TakeDamage(40, 0, magnet.transform.position, Vector3.forward, 0, null);
        hit.Invoke(chicken, new object[] { magnet.transform.Find("Magnet").GetComponent<Collider>() });
        // Magnet: 60 − 40 = 20, then + 0.5 × 60 = 50. The hit on its "Magnet" child collider is
        // counted against the enemy.
        Assert.Equal(50, magnet.GetCurrentHealth());
        chef.Slow(0.4f);
        Host.Wait(4f); // it has thrown
        // Four seconds after the slow, with the throw done, the chef's speed still holds at the
        // slowed 0.6.
        Assert.Equal(0.6f, chef.GetMyAIPath().maxSpeed, 3);

        var holder = new GameObject("Dummy");
        // The holder stays inactive while the component is added and its animator field is set, so
        // Unity's Awake runs only once the field is filled.
        holder.SetActive(false);
        var body = new GameObject("Body", typeof(Animator));
        body.transform.SetParent(holder.transform, false);
        var ragdoll = holder.AddComponent<RagdollActivator>();
        Build.Set(ragdoll, "animator", body.GetComponent<Animator>());
        holder.SetActive(true);
        ragdoll.ActivateRagdoll(Vector3.zero);
        Assert.False(body.GetComponent<Animator>().enabled);

        var bareHolder = new GameObject("Holder");
        bareHolder.SetActive(false);
        // The enemy is spawned under an inactive holder, and its Animator is removed before
        // activation, so its start-up runs without one.
        var bare = Spawn<FastEnemy>(new Vector3(0, 0, 20), bareHolder.transform);
        Object.DestroyImmediate(bare.GetComponent<Animator>());
        bareHolder.SetActive(true);
        Host.Wait(0.1f);
        WeaponManager.Instance.EnableStun();
        // With the stun power on, a 5-damage hit does not kill the enemy but still stops it, so
        // maxSpeed is 0.
        Assert.False(bare.TakeDamage(5, 0, bare.transform.position, Vector3.forward, 0, null));
        Assert.Equal(0, bare.GetMyAIPath().maxSpeed);
    }

    [Fact]
    public void SlowStunAndPoison()
    {
        InProcess.Load(2);
        var e = Spawn<Goblin>(new Vector3(0, 0, 15)); // speed 2, 30 health
        var path = e.GetMyAIPath();
        e.Slow(0.4f);
        // Worked: Slow(0.4) on speed 2 gives 0.8.
        Assert.Equal(0.8f, path.maxSpeed, 3);
        e.StunForSeconds(1f);
        Assert.Equal(0, path.maxSpeed);
        var at = e.transform.position;
        Host.Wait(0.5f);
        Assert.Equal(at, e.transform.position);
        Host.Wait(1f);
        // At 1.5 s the 1 s stun is over, and the slowed 0.8 comes back rather than the base 2.
        Assert.Equal(0.8f, path.maxSpeed, 3);
        e.ApplyPoisonEffect(3f);
        Host.Wait(2.1f);
        // After 2.1 s the poison has dealt two ticks of 5: 30 − 10 = 20.
        Assert.Equal(20, e.GetCurrentHealth()); // 5 a second
        Host.Wait(2f);
        float h = e.GetCurrentHealth();
        Host.Wait(2f);
        Assert.Equal(h, e.GetCurrentHealth()); // worn off after its 3 seconds
    }

    [Fact]
    public void ATowerInRangeShootsFromItsAttackClipAndHurts()
    {
        InProcess.Load(2);
        // An archer is placed 4 units from an enemy that cannot move. Armour absorbs first, so a
        // hit shows as either value dropping.
        var archer = ObjectPlacer.Instance.towerPrefabs.First(t => t is ArcherTower);
        Object.Instantiate(archer, new Vector3(0, 0, 12), Quaternion.identity);
        var e = Spawn<AngryEnemy>(new Vector3(0, 0, 16));
        e.GetMyAIPath().canMove = false;
        Host.Wait(5f);
        Assert.True(e.currentArmor < 10 || e.GetCurrentHealth() < 80);
    }

    [Fact]
    public void WaveSpawnsItsCountsAtItsPortalsAndItsEndStartsMining()
    {
        InProcess.Load(2);
        var wm = WaveManager.Instance;
        // The map is indexed by portal, then by enemy type index. Wave 1 sends 3 goblins and 1
        // angry enemy through portal 0, and 2 fast enemies through portal 1.
        var map = wm.Waves[1].GetPortalEnemiesCountMapByIndex();
        Assert.Equal(3, map[0][EnemyTypeIndexMap.Map["Goblin"]]);
        Assert.Equal(1, map[0][EnemyTypeIndexMap.Map["AngryEnemy"]]);
        Assert.Equal(2, map[1][EnemyTypeIndexMap.Map["FastEnemy"]]);
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Defending);
        // After 12 s only the first wave's three goblins are out, and WaveManager counts the same
        // three as active.
        Host.Wait(12f);
        var enemies = Object.FindObjectsOfType<Goblin>();
        Assert.Equal(3, enemies.Length);
        Assert.Equal(3, wm.activeEnemies);
        foreach (var g in enemies) g.TakeDamage(1000, 0, g.transform.position, Vector3.forward, 0, null);
        Host.Wait(1f);
        Assert.Equal(PhaseManager.Phase.Mining, PhaseManager.Instance.currentPhase);
        // Killing the whole wave brings Mining back, with the wave index moved on to 1 and three
        // kills counted.
        Assert.Equal(1, wm.currentWaveIndex);
        Assert.Equal(3, wm.totalEnemiesKilled);
    }

    [Fact]
    public void AnEnemyWithoutAFixedPortalTakesThePortalByItsWeight()
    {
        InProcess.Load(2);
        var wm = WaveManager.Instance;
        // Weights of 0 and 100 make every weighted pick land on group 1, and -1 asks SpawnEnemy
        // for no fixed portal.
        wm.spawnPointGroups[0].spawnPercentage = 0; wm.spawnPointGroups[1].spawnPercentage = 100;
        var spawn = typeof(WaveManager).GetMethod("SpawnEnemy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var goblin = wm.Waves[0].enemies[0].enemyPrefab;
        // Ten private SpawnEnemy calls make a wrong weighted pick likely to show.
        for (int i = 0; i < 10; i++) spawn.Invoke(wm, new object[] { goblin, -1 });
        Host.Wait(0.1f);
        // Any goblin at x ≤ 0 is counted as spawned at portal 0, which fails the check.
        Assert.All(Object.FindObjectsOfType<Goblin>(), g => Assert.True(g.transform.position.x > 0, "spawned at portal 0"));
    }

    [Fact]
    public void EnemiesBreakADoorOnTheirPathThenGoOnToTheBase()
    {
        InProcess.Load(2);
        var door = Object.FindObjectOfType<pathDoor>();
        // From (4.5, 0, 13.5), within 2 s, the goblin's destination is the door.
        var e = Spawn<Goblin>(new Vector3(4.5f, 0, 13.5f));
        Host.Wait(2f);
        Assert.Equal(door.transform, e.GetComponent<Pathfinding.AIDestinationSetter>().target);
        Host.Wait(25f);
        Assert.True(door == null, "door broken");
        // Once the door is gone, the destination switches to the object tagged "Base".
        Assert.Equal("Base", e.GetComponent<Pathfinding.AIDestinationSetter>().target.tag);
    }
}
