using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using Xunit;

public class JobTowerTests
{
    // Junk tower 10 gold, canon 20, guard 15; 50 gold at the start; the build grid runs x -8..7, z 3..12.
    [Fact]
    public void PlayerBuildsIsRefusedUpgradesAndGambles()
    {
        var o = HostRun.PlayArgs(HostRun.NewDataDir(), "2", "cheat SwitchPhase",
            "key Alpha1", "mouse -4 0 5", "click",          // junk tower: 50 -> 40
            "key Alpha2", "mouse -2 0 5", "click",          // canon: -> 20
            "mouse -4 0 5", "click",                        // taken tile: nothing
            "key Alpha3", "mouse 0 0 5", "click",           // guard: -> 5
            "key Alpha2", "mouse 2 0 5", "click",           // canon, short of gold: nothing
            "button 1", "cheat Add1000Gold", "cheat Add1000TechPart",
            "mouse -4 0 5", "click", "click Damage", "click Special1",
            "cheat UnLockAllTowers", "click TowerButton(Clone) 4", "mouse -2 0 5", "click", "mouse 0 0 7", "click", "button 1",
            "wait 12");
        var gold = o.After("GoldText: 40").After("GoldText: 20").After("GoldText: 5");
        Assert.StartsWith("\n[screen] 0/GoldText: 1005", gold.Replace("\r", ""));
        var panel = gold.After("ShowUpgrades/normalUpgradeCostText: 10");
        Assert.Contains("damageLevelText: 1", panel);
        var special = panel.After("GoldText: 995").After("Turret upgraded to level: 1");
        Assert.Contains("TechText: 998", special);
        Assert.Contains("Ammo: 40", special);                      // the junk tower's second special doubles its rounds
        var bet = special.After("GoldText: 975").After("set tower to gamble: canonTower(Clone)");
        Assert.Contains("combact phase done check", bet);
        Assert.DoesNotContain("exception", o);
    }

    // Each of the eighteen kinds in a level of its own, next to the first wave's path: built from its button (the gamble
    // tower as a bet on a junk tower), its three specials bought, then in the wave it hurts an enemy (a bar falls or a
    // kill pays gold) or hinders it (the decoy's lure; the charging bomb, charged by a canon's bomb, blasts).
    [Fact]
    public void EveryKindIsBuiltUpgradedAndFights()
    {
        var outputs = new string[18];
        Parallel.For(0, 18, new ParallelOptions { MaxDegreeOfParallelism = 3 }, k =>
        {
            var c = new List<string> { "cheat SwitchPhase", "cheat Add1000Gold", "cheat Add1000TechPart", "cheat UnLockAllTowers" };
            if (k == 4) c.AddRange(new[] { "key Alpha1", "mouse -4 0 8", "click", "button 1", "click TowerButton(Clone) 4", "mouse 6 0 12", "mouse -4 0 8", "click", "mouse -3 0 7", "click", "button 1" });
            else
            {
                if (k == 8) c.AddRange(new[] { "key Alpha2", "mouse -4 0 5", "click", "button 1" });
                c.AddRange(new[] { $"click TowerButton(Clone) {k}", "mouse -3 0 7", "click", "button 1" });
                for (int i = 0; i < 3; i++) c.AddRange(new[] { "mouse 6 0 12", "mouse -3 0 7", "click", "click Special" + i });
            }
            c.AddRange(new[] { "click StartCombat(Clone)", "wait 15", "bars" });
            outputs[k] = HostRun.PlayArgs(HostRun.NewDataDir(), "2", c.ToArray());
        });
        for (int k = 0; k < 18; k++)
        {
            var o = outputs[k];
            Assert.DoesNotContain("[exception]", o);
            if (k != 4) Assert.Contains("Turret upgraded to level: 3", o);
            var combat = o.After("Seeker switched to graph: Combat");
            var effect = k == 4 ? "set tower to gamble: junkTower" : k == 8 ? "Bomb Exploded!" : k == 9 ? "Target Change!"
                : @"health 0\.\d+ transition [\d.]+ of 30|transition 0\.\d+ of 30|GoldText";
            Assert.True(Regex.IsMatch(k == 4 ? o : combat, effect), "tower " + k);
        }
    }

    static void Cmd(params string[] commands) { foreach (var c in commands) Host.Command(c); }

    static EconomyManager Preparing()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Preparing);
        return EconomyManager.Instance;
    }

    [Fact]
    public void BuildPaysTakenTileAndShortWalletRefuse()
    {
        var eco = Preparing();
        var placed = ObjectPlacer.Instance.placedObjects;
        Cmd("key Alpha2", "mouse -4 0 5", "wait 0.5");
        Assert.Equal(6f, GameObject.Find("RadiusVisualRoot").transform.localScale.x, 2);   // the preview's ring: the canon's range
        Cmd("click");
        Assert.Equal(30, eco.GetMineralAmount("Gold"));
        Assert.True(GridSystem.Instance.MainGrid.IsPositionOccupied(new Vector3(-4, 0, 5)));
        Cmd("click");
        Assert.Equal(30, eco.GetMineralAmount("Gold"));
        Assert.Single(placed);
        Cmd("mouse -2 0 5", "click", "mouse 0 0 5", "click");
        Assert.Equal(10, eco.GetMineralAmount("Gold"));
        Assert.Equal(2, placed.Count);
        Assert.Contains("UI_CantAfford", AudioManager.Instance.sfxSource.playedClips);
        Assert.Equal(Color.red, ((TextMeshProUGUI)Build.Get(UIManager.Instance, "goldText")).color);
    }

    [Fact]
    public void DestroyedTowerFreesItsCell()
    {
        var eco = Preparing();
        Cmd("key Alpha1", "mouse -4 0 5", "click");
        var tower = ObjectPlacer.Instance.placedObjects[new Vector3(-4, 0, 5)];
        Object.Destroy(tower);
        Host.Wait(0.1f);
        Assert.Empty(ObjectPlacer.Instance.placedObjects);
        Assert.False(GridSystem.Instance.MainGrid.IsPositionOccupied(new Vector3(-4, 0, 5)));
        Cmd("click");
        Assert.Equal(30, eco.GetMineralAmount("Gold"));
        Assert.Single(ObjectPlacer.Instance.placedObjects);
    }

    [Fact]
    public void UpgradesArePaidLevelledAndCapped()
    {
        var eco = Preparing();
        eco.AddMineral("Gold", 50); eco.AddMineral("Tech", 2);
        Cmd("key Alpha1", "mouse -4 0 5", "click", "button 1", "mouse 4 0 8", "mouse -4 0 5", "click");
        Assert.True(UpgradeUI.Instance.ShowUpgrades.activeSelf);
        var junk = (JunkTower)TurretUpgradeHandler.selectedObject.GetComponent<TurretBase>();
        Cmd("click Damage", "click Damage", "click Damage", "click Damage");
        Assert.Equal(5 + 2 + 3 + 4, junk.currentDamage);            // three levels from the stats' steps, no fourth
        Assert.Equal(3, junk.DamageCurrentLevel);
        Assert.Equal(60, eco.GetMineralAmount("Gold"));            // 100 - 10 build - 3 x 10
        Cmd("click Special1");
        Assert.Equal(0, eco.GetMineralAmount("Tech"));
        Assert.Equal(new List<int> { 1 }, junk.specialUpgradesApplied);
        Assert.Equal(1, junk.currentUpgradeLevel);
        Assert.Equal(40, junk.currentAmmo);
        Assert.False(UpgradeUI.Instance.ShowUpgrades.activeSelf);
        Cmd("mouse 4 0 8", "mouse -4 0 5", "click");                // reopened: the bought one can't be bought again, nor others without tech
        Assert.False(UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable);
        Cmd("click Special0");
        Assert.Single(junk.specialUpgradesApplied);
    }

    // The special-upgrade tier is each tower's own count of bought specials, not a value on the shared stats asset; a tower
    // without upgrade particles still levels up to its cap, and a fire-rate buff shortens its cooldown.
    [Fact]
    public void SpecialTierIsCountedPerTower()
    {
        Preparing();
        var prefab = Build.Prefab("Charger", typeof(ChargingBombgTower));
        var c = prefab.GetComponent<ChargingBombgTower>();
        c.turretStats = ObjectPlacer.Instance.towerPrefabs[0].turretStats;
        c.specialUpgradesApplied = new List<int>();
        var a = Object.Instantiate(c);
        var b = Object.Instantiate(c);
        a.Upgrade(0); a.Upgrade(1);
        b.Upgrade(2);
        Assert.True(a.absorbsElements);
        Assert.Equal(7.5f, a.chargingRange);
        Assert.False(b.absorbsElements);
        Assert.Equal(7.5f, b.chargingRange);
        Assert.Equal(2, a.currentUpgradeLevel);
        a.Upgrade(2); a.Upgrade(0);
        Assert.Equal(3, a.currentUpgradeLevel);
        Assert.Equal(3, a.specialUpgradesApplied.Count);
        Build.Set(b, "buffEffects", new List<GameObject> { null });
        b.TowerBuff(0, 0, 0.5f, 0);
        Assert.Equal(c.turretStats.attackCooldown - 0.5f, b.attackCooldown, 3);
    }

    // A tower kind or a level-2 enemy kind (scene 4) from the level's own prefabs.
    static T Make<T>(Vector3 at) where T : Object
    {
        Object prefab = typeof(EnemyBase).IsAssignableFrom(typeof(T)) ? WaveManager.Instance.Waves.SelectMany(w => w.enemies).First(e => e.enemyPrefab is T).enemyPrefab
            : ObjectPlacer.Instance.towerPrefabs.First(t => t is T);
        return (T)Object.Instantiate(prefab, at, Quaternion.identity);
    }

    static Goblin Still(Vector3 at) { var g = Make<Goblin>(at); g.GetMyAIPath().canMove = false; return g; }

    // The kinds' own acts in level 2 (scene 4): the acid zone hurts and slows an enemy standing in it, the decoy's time
    // special outlasts a wave's start, five hive towers send a Hive Mother, the Tesla's first special adds a chain, a new dot
    // tower has no special until bought, and a ground-only tower shoots a goblin behind a nearer balloon.
    [Fact]
    public void KindsActAsTheirOwnCodeMeans()
    {
        InProcess.Load(4);
        Host.Wait(0.5f);
        var grand = Make<GrandTower>(new Vector3(30, 0, 30));
        var goblin = Make<Goblin>(new Vector3(-20, 0, 20));
        goblin.GetMyAIPath().canMove = false;
        var acid = Object.Instantiate(grand.projectilePrefab.GetComponent<grandTowerBullet>().AcidObject, goblin.transform.position, Quaternion.identity);
        acid.GetComponent<AcidDamage>().setValues(2, 1, 10, 9, 40);
        var tesla = Make<TeslaCoilTower>(new Vector3(30, 0, 40));
        tesla.Upgrade(0);
        var dot = Make<dotTower>(new Vector3(30, 0, 50));
        Make<ArcherTower>(new Vector3(0, 0, 12));
        var behind = Make<Goblin>(new Vector3(0, 0, 16));
        behind.GetMyAIPath().canMove = false;
        var balloon = Make<BalloonEnemy>(new Vector3(2, 1, 13));
        balloon.flySpeed = 0; balloon.GetMyAIPath().canMove = false;
        Host.Wait(2.5f);
        Assert.Equal(10, goblin.GetCurrentHealth());                       // 10 a second from 30
        Assert.Equal(1.2f, goblin.GetMyAIPath().maxSpeed, 3);               // 40 percent off speed 2 while inside
        Host.Wait(2.5f);
        Assert.Equal(4, tesla.maxChains);
        Assert.Equal(6, (int)Build.Get(dot, "Numberbullets"));
        Assert.True(behind.GetCurrentHealth() < 30, "the goblin behind the balloon is shot");
        for (int i = 0; i < 5; i++) Build.Set(Make<HiveTower>(new Vector3(40, 0, 10 * i)), "timeUntilNextMotherSpawn", 59.5f);   // a minute on
        Host.Wait(1f);
        Assert.NotNull(Object.FindObjectOfType<HiveMother>());
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Preparing);
        Cmd("cheat Add1000Gold", "cheat Add1000TechPart", "cheat UnLockAllTowers", "click TowerButton(Clone) 9", "mouse -3 0 7", "click", "button 1",
            "mouse 6 0 12", "mouse -3 0 7", "click", "click Special0");
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Defending);
        Assert.Equal(6f, (float)Build.Get(ObjectPlacer.Instance.decoyTowers.Single(), "timeToStay"));   // its 3 seconds doubled
    }

    // The shots in level 2 (scene 4) reach what they are sent at: a canon's bomb hurts a goblin hidden in smoke, a mine's
    // blast (without its force special) hurts the goblin beside its target, a ground-only barrel tower shoots a goblin
    // behind a nearer balloon, a saw blade a magnet turns after its first hit cuts the magnet goblin, and a grand tower
    // that goes leaves no handler on the tower beside it.
    [Fact]
    public void ShotsReachWhatTheyAreSentAt()
    {
        InProcess.Load(4);
        Host.Wait(0.5f);
        Make<CanonTower>(new Vector3(30, 0, 30));
        var hidden = Still(new Vector3(30, 0, 34));
        hidden.ApplySmokeEffect(true);
        Build.Set(Make<MineTower>(new Vector3(30, 0, 50)), "offsetTarget", 0f);
        Still(new Vector3(30, 0, 54));
        var beside = Still(new Vector3(31.5f, 0, 54));
        Make<BarrelTuwer>(new Vector3(50, 0, 10)).CanFlyAttack = false;
        var balloon = Make<BalloonEnemy>(new Vector3(50.9f, 1, 12));
        balloon.flySpeed = 0; balloon.GetMyAIPath().canMove = false;
        var ground = Still(new Vector3(50, 0, 16));
        var grand = Make<GrandTower>(new Vector3(70, 0, 70));
        var next = Make<ArcherTower>(new Vector3(71, 0, 70));
        Host.Wait(5);
        Assert.True(hidden.GetCurrentHealth() < 30, "the hidden goblin is bombed");
        Assert.True(beside.GetCurrentHealth() < 30, "the mine's blast reaches past its target");
        Assert.True(ground.GetCurrentHealth() < 30, "the goblin behind the balloon is shot");
        Assert.NotNull(next.FeedGrandTower);
        Object.Destroy(grand.gameObject);
        Host.Wait(0.1f);
        Assert.Null(next.FeedGrandTower);
        var saw = Make<SawbladeTower>(new Vector3(90, 0, 60));
        var blade = Object.Instantiate(saw.projectilePrefab, new Vector3(90, 0.2f, 80), Quaternion.identity).GetComponent<SawProjectile>();
        blade.Initialize(new List<Transform> { Still(new Vector3(90, 0, 82)).transform, Still(new Vector3(90, 0, 90)).transform }, 10, 10, 10, saw, TurretBase.ElementType.None);
        for (int i = 0; i < 40 && blade.hitCount == 0; i++) Host.Wait(0.05f);
        var magnet = Make<MagnetEnemy>(blade.transform.position + new Vector3(3, -0.2f, 0));
        magnet.GetMyAIPath().canMove = false;
        Host.Wait(1);
        Assert.True(magnet.GetCurrentHealth() < 60, "the turned blade cuts the magnet goblin");
    }

    // The upgrade panel in level 1 (scene 2) and the tutorial (scene 1): a one-style tower shows all three specials after a
    // three-style tower hid the one it bought, a tower costing gold and tech shows both prices, and a tower clicked before
    // the tutorial's upgrade step leaves the player walking.
    [Fact]
    public void PanelShowsEachTowersChoicesAndPrices()
    {
        var eco = Preparing();
        eco.AddMineral("Tech", 4);
        Cmd("key Alpha1", "mouse -4 0 5", "click", "key Alpha2", "mouse -2 0 5", "click", "button 1");
        ObjectPlacer.Instance.placedObjects[new Vector3(-4, 0, 5)].GetComponent<TurretBase>().upgradeStyleShowOne = false;
        var first = UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(0).gameObject;
        Cmd("mouse 4 0 8", "mouse -4 0 5", "click", "click Special0", "mouse 4 0 8", "mouse -4 0 5", "click");
        Assert.False(first.activeSelf);                             // bought, so hidden on the three-button tower
        Cmd("mouse 4 0 8", "mouse -2 0 5", "click");
        Assert.True(first.activeSelf);
        var button = Object.FindObjectOfType<TowerButton>();
        var gold = (TextMeshProUGUI)Build.Get(button, "towerGoldPriceText");
        gold.gameObject.SetActive(false);
        button.Setup(ObjectPlacer.Instance.towerPrefabs.FindIndex(t => t is GrandTower));
        Assert.True(gold.gameObject.activeSelf);
        Assert.Equal("30", gold.text);

        InProcess.Load(1);
        Host.Wait(1);
        TutorialManager.CurrentStepNumber = 28;
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Preparing);
        Object.Instantiate(ObjectPlacer.Instance.towerPrefabs[0], new Vector3(-4, 0, 8), Quaternion.identity);
        var speed = PlayerController.Instance.moveSpeed;
        Cmd("mouse 4 0 8", "mouse -4 0 8", "click");
        Assert.Null(TurretUpgradeHandler.selectedObject);
        Assert.Equal(speed, PlayerController.Instance.moveSpeed);
    }
}
