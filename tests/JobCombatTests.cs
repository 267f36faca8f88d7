// Job 10: waves, enemies and towers in combat — a played wave through the start, then the rules it rests on.
using System.Linq;
using System.Text.RegularExpressions;
using GimmeInstancedHealthBars.Runtime;
using UnityEngine;
using Xunit;

public class JobCombatTests
{
    // Build a cannon and a dwarf-archer tower in Preparing, fight wave 1 (goblins), mine, then wave 2 (goblins, fast, angry).
    [Fact]
    public void TwoWavesAgainstTwoTowerKinds()
    {
        var o = HostRun.PlayArgs(HostRun.NewDataDir(), "2", "wait 61", "key Alpha2", "mouse -3 0 12", "click", "key Alpha3", "mouse 0 0 12", "click",
            "wait 1", "look Fill", "click StartCombat(Clone)", "wait 20", "wait 61", "click StartCombat(Clone)", "wait 12", "bars", "wait 18", "look Fill", "wait 2");
        Assert.Contains("[screen] EnemyInfoEntry(Clone)/Name: Enemies/Goblin X3", o);
        Assert.DoesNotContain("Unknown enemy type", o);
        Assert.Contains("[screen] 0/GoldText: 15", o); // 50 - 20 (cannon) - 15 (archer)
        var wave2 = o.After("[screen] EnemyInfoEntry(Clone)/Name: Enemies/FastEnemy X2");
        Assert.Contains("Enemies/AngryEnemy X1", o);
        Assert.Contains("Do attack!", wave2);                          // towers fire from their clip's onAttack event
        Assert.Contains("Attacking with Debloy on target", wave2);     // the cannon's bombs
        Assert.Matches(@"\[bar\] \d+ profile 0 health 0\.\d+", wave2);   // hurt enemies' health bars
        Assert.Matches(@"\[screen\] 0/GoldText: (3[5-9]|[4-9]\d)", wave2); // kills pay gold
        var lives = Regex.Matches(o, @"\[screen\] Fill: ([\d.]+)").Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
        Assert.Equal(1f, lives[0]);
        Assert.True(lives[1] < 1f, "an enemy reached the base");
        Assert.Contains("[music] player music: Music_MiningPhase", wave2); // the cleared wave starts Mining again
        Assert.Contains("[screen] 3/PhaseTimerText: 58", wave2);
        Assert.DoesNotContain("[exception]", wave2);
    }

    static T Spawn<T>(Vector3 at) where T : EnemyBase
    {
        var prefab = WaveManager.Instance.Waves.SelectMany(w => w.enemies).First(e => e.enemyPrefab is T).enemyPrefab;
        var e = (T)Object.Instantiate(prefab, at, Quaternion.identity);
        Host.Wait(0.1f);
        return e;
    }

    static int Bars(string tag) => (int)Build.Get(GameObject.FindWithTag(tag).GetComponent<HealthbarController>(), "count");

    [Fact]
    public void ArmourTakesDamageFirstAndDeathPaysGoldAndDropsBothBars()
    {
        InProcess.Load(2);
        int bars = Bars("MainCamera"), armourBars = Bars("HealthbarArmorController");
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
        Assert.Equal(bars, Bars("MainCamera"));
        Assert.Equal(armourBars, Bars("HealthbarArmorController"));
    }

    [Fact]
    public void ABlacksmithRepairsTheArmourOfOthersInItsRadiusOnly()
    {
        InProcess.Load(4);
        var smith = Spawn<BlacksmithGoblin>(new Vector3(0, 0, 15)); // repairs 10 within 5 every 5 seconds
        var near = Spawn<AngryEnemy>(new Vector3(2, 0, 15));
        var far = Spawn<AngryEnemy>(new Vector3(-6, 0, 18));
        foreach (var e in new EnemyBase[] { smith, near, far }) e.GetMyAIPath().canMove = false;
        Host.Wait(4.5f);
        Assert.Equal(10, near.currentArmor);
        Host.Wait(0.5f);
        Assert.Equal(20, near.currentArmor);
        Assert.Equal(10, far.currentArmor);
        Assert.Equal(10, smith.currentArmor);
    }

    [Fact]
    public void SlowStunAndPoison()
    {
        InProcess.Load(2);
        var e = Spawn<Goblin>(new Vector3(0, 0, 15)); // speed 2, 30 health
        var path = e.GetMyAIPath();
        e.Slow(0.4f);
        Assert.Equal(0.8f, path.maxSpeed, 3);
        e.StunForSeconds(1f);
        Assert.Equal(0, path.maxSpeed);
        var at = e.transform.position;
        Host.Wait(0.5f);
        Assert.Equal(at, e.transform.position);
        Host.Wait(1f);
        Assert.Equal(0.8f, path.maxSpeed, 3);
        e.ApplyPoisonEffect(3f);
        Host.Wait(2.1f);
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
        var map = wm.Waves[1].GetPortalEnemiesCountMapByIndex();
        Assert.Equal(3, map[0][EnemyTypeIndexMap.Map["Goblin"]]);
        Assert.Equal(1, map[0][EnemyTypeIndexMap.Map["AngryEnemy"]]);
        Assert.Equal(2, map[1][EnemyTypeIndexMap.Map["FastEnemy"]]);
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Defending);
        Host.Wait(12f);
        var enemies = Object.FindObjectsOfType<Goblin>();
        Assert.Equal(3, enemies.Length);
        Assert.Equal(3, wm.activeEnemies);
        foreach (var g in enemies) g.TakeDamage(1000, 0, g.transform.position, Vector3.forward, 0, null);
        Host.Wait(1f);
        Assert.Equal(PhaseManager.Phase.Mining, PhaseManager.Instance.currentPhase);
        Assert.Equal(1, wm.currentWaveIndex);
        Assert.Equal(3, wm.totalEnemiesKilled);
    }

    [Fact]
    public void AnEnemyWithoutAFixedPortalTakesThePortalByItsWeight()
    {
        InProcess.Load(2);
        var wm = WaveManager.Instance;
        wm.spawnPointGroups[0].spawnPercentage = 0; wm.spawnPointGroups[1].spawnPercentage = 100;
        var spawn = typeof(WaveManager).GetMethod("SpawnEnemy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var goblin = wm.Waves[0].enemies[0].enemyPrefab;
        for (int i = 0; i < 10; i++) spawn.Invoke(wm, new object[] { goblin, -1 });
        Host.Wait(0.1f);
        Assert.All(Object.FindObjectsOfType<Goblin>(), g => Assert.True(g.transform.position.x > 0, "spawned at portal 0"));
    }

    [Fact]
    public void EnemiesBreakADoorOnTheirPathThenGoOnToTheBase()
    {
        InProcess.Load(2);
        var door = Object.FindObjectOfType<pathDoor>();
        var e = Spawn<Goblin>(new Vector3(4.5f, 0, 13.5f));
        Host.Wait(2f);
        Assert.Equal(door.transform, e.GetComponent<Pathfinding.AIDestinationSetter>().target);
        Host.Wait(25f);
        Assert.True(door == null, "door broken");
        Assert.Equal("Base", e.GetComponent<Pathfinding.AIDestinationSetter>().target.tag);
    }
}
