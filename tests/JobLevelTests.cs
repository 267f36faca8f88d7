// Job 7: a level runs (Mining → Preparing → Defending and back), the HUD follows it, the base's lives end it in a loss,
// clearing the last wave ends it in a win that unlocks and saves towers and offers the next level; the scene pieces act.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobLevelTests
{
    // One wave: the mining countdown runs out, the player starts the combat, the wave walks into the base.
    static readonly string[] Wave = { "wait 61", "click StartCombat(Clone)", "wait 30" };

    [Fact]
    public void ALevelRunsItsPhasesToAWinThatUnlocksTowersAndLoadsTheNextLevel()
    {
        var dir = HostRun.NewDataDir();
        var output = HostRun.PlayArgs(dir, "2", Wave.Concat(Wave).Concat(Wave).Concat(new[] { "look Fill", "click NextLevel", "wait 5" }).ToArray());

        // Mining: the wallet and the countdown; Preparing: the incoming wave; Defending: the wave counter; then Mining again.
        Assert.Contains("[screen] 0/GoldText: 50", output);
        var preparing = output.After("[screen] 3/PhaseTimerText: 1\n");
        var defending = preparing.After("[screen] EnemyInfoEntry(Clone)/Name: Enemies/Goblin X3");
        var mining = defending.After("[screen] PhaseTimer(Clone)/WaveCounter: GamePlay/wave: 1/3");
        Assert.Contains("[screen] 3/PhaseTimerText: 58", mining);
        var won = mining.After("GamePlay/wave: 3/3");

        // 16 goblins reached the 20-life base: the last wave is cleared and the level is won.
        Assert.Contains("[screen] WinPanel/Title: GamePlay/victory", won);
        Assert.DoesNotContain("LosePanel", output);
        Assert.Contains("[screen] UnlockCard(Clone)/Name: Towers/sniperTower GamePlay/tower", won);
        Assert.Contains("[screen] Fill: 0.2", won);
        Assert.Contains("\"sniperTower\"", File.ReadAllText(Path.Combine(dir, "player_progress.json")));
        Assert.Contains("\"Index\": 4", File.ReadAllText(Path.Combine(dir, "Leveldata.json")));

        // The next level (build index 4) starts with a fresh HUD and its own countdown.
        var next = won.After("[screen] NextLevel/Text: GamePlay/nextLevel").After("LoadingText: Loading...");
        Assert.Contains("[screen] 0/GoldText: 50", next);
        Assert.Contains("[screen] 3/PhaseTimerText: 58", next);
        Assert.DoesNotContain("[exception]", next);

        // After a restart the menu offers Continue, which opens the level reached.
        var again = HostRun.Play(dir, "wait 2", "click Continue", "wait 6");
        Assert.Contains("[screen] Continue/Text: Continue", again);
        Assert.Contains("action=Match Level_Test_02 Start", again.After("LoadingText: Loading..."));
    }

    // The scene pieces (issue 24): the menu buttons' hover and click, the loading screen's tips; the grid's tiles drop in
    // and light up, and again in build mode; an object shown in the Defending phase; a platform raised at wave 3's Preparing.
    [Fact]
    public void ScenePiecesActTheirPartsInTheMenuTheLoaderAndTheLevel()
    {
        var menu = HostRun.Play(HostRun.NewDataDir(), "wait 2", "point Options", "wait 0.5", "look Options", "look 3D_SFX_UI_Hover",
            "click Options", "look 3D_SFX_UI_Click", "wait 0.5", "look Options", "click CloseOptions", "click Start", "wait 6");
        var clicked = menu.After("[screen] Options: 1 scale 1.2").After("3D_SFX_UI_Hover: shown").After("3D_SFX_UI_Click: shown");
        Assert.StartsWith(" at (0, 0, 0) scale (1, 1, 1) sound UI_Click\n[screen] Options: 1\n", clicked.Replace("\r", ""));
        Assert.Contains("[screen] LoadingScreen/Tip: Tip 2", clicked.After("LoadingText: Loading..."));
        Assert.DoesNotContain("[exception]", menu);

        const string tile = "[look] Tile: 7, 12", here = tile + "/BuildHere: ";
        var o = HostRun.PlayArgs(HostRun.NewDataDir(), "2", "look Tile: 7, 12", "look Tile: 7, 12/BuildHere", "wait 0.1", "look Tile: 0, 3",
            "look Tile: 7, 12", "wait 0.9", "look Tile: 7, 12", "look Tile: 7, 12/BuildHere", "wait 1.5", "look Tile: 7, 12/BuildHere", "look Barricade",
            "cheat SwitchPhase", "cheat UnLockAllTowers", "key Alpha1", "wait 0.5", "look Tile: 7, 12/BuildHere", "button 1", "wait 1", "look Tile: 7, 12/BuildHere",
            "look Barricade", "click StartCombat(Clone)", "look Barricade", "wait 40", "look Barricade", "cheat SwitchPhase", "look Platform",
            "click StartCombat(Clone)", "wait 40", "cheat SwitchPhase", "wait 1.5", "look Platform");
        // The tiles drop in a wave from the origin: the near one falls while the far one still waits.
        var intro = o.After(tile + ": shown at (7, 5, 12)").After(here + "hidden").After("[look] Tile: 0, 3: shown at (0, 3.")
            .After(tile + ": shown at (7, 4.8").After(tile + ": shown at (7, 0, 12) scale (1, 1, 1)");
        var build = intro.After(here + "shown").After(here + "hidden").After(here + "shown").After(here + "hidden");
        var phases = build.After("Barricade: hidden").After("Barricade: shown").After("Barricade: hidden");
        Assert.Contains("[look] Platform: shown at (16, 10, 0)", phases.After("[look] Platform: shown at (16, 0, 0)"));
        Assert.DoesNotContain("[exception]", o);
        Assert.DoesNotContain("target failed", o); // the tower buttons the cheat replaced are no longer deselected

        // A toggle that hides its own object shows it again at Defending; a text set later gets its language's font.
        InProcess.Load(2);
        var sign = new GameObject("Sign", typeof(PhaseObjectToggle));
        Build.Set(sign.GetComponent<PhaseObjectToggle>(), "affectChildren", false);
        var label = new GameObject("Label", typeof(TMPro.TextMeshProUGUI), typeof(WatchLocalizedText)).GetComponent<TMPro.TextMeshProUGUI>();
        Host.Wait(0.1f);
        Host.Command("cheat SwitchPhase");
        Assert.False(sign.activeSelf);
        Host.Command("click StartCombat(Clone)");
        Assert.True(sign.activeSelf);
        try
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Japanese";
            label.text = "GamePlay/wave";
            Host.Wait(0.1f);
            Assert.Equal("japaneseFont", label.font.name);
        }
        finally { I2.Loc.LocalizationManager.CurrentLanguage = "English"; }

        // Each phase countdown, shown again, switches the animator again when it runs out.
        foreach (var (timer, after) in new[] { (typeof(CountdownTimer_Mine), "Combat"), (typeof(CountdownTimer_Combat), "Minning") })
        {
            var clock = new GameObject(timer.Name, typeof(TMPro.TextMeshProUGUI));
            clock.SetActive(false);
            Build.Anim(clock, ("Idle", 60, null, 0), ("Minning", 60, null, 0), ("Combat", 60, null, 0));
            var c = clock.AddComponent(timer);
            Build.Set(c, "animator", clock.GetComponent<Animator>());
            Build.Set(Build.Set(c, "countdownText", clock.GetComponent<TMPro.TextMeshProUGUI>()), "initialCountdownTime", 1f);
            for (int i = 0; i < 2; i++)
            {
                clock.SetActive(false);
                clock.SetActive(true);
                Host.Wait(1.5f);
                Assert.Equal(after, clock.GetComponent<Animator>().currentClip.name);
            }
        }
    }

    // A second level or HUD manager spawns and builds nothing; the end screen's unlock rows read a list as long as the
    // levels, and a level past it shows no cards, not the last call's.
    [Fact]
    public void ASecondManagerBuildsNothingAndTheUnlockRowsReadOnlyListedLevels()
    {
        InProcess.Load(4);
        var player = PlayerController.Instance;
        var counter = UIManager.waveCounter;
        var twin = new GameObject("LevelManager");
        twin.SetActive(false);
        var level = twin.AddComponent<LevelManager>();
        foreach (var f in new[] { "collectorBasePrefab", "playerCharacterPrefab" }) Build.Set(level, f, Build.Get(LevelManager.Instance, f));
        Build.Fill(twin, true).SetActive(true);
        Object.Instantiate(UIManager.Instance);
        Host.Wait(0.1f);
        Assert.Same(player, PlayerController.Instance);
        Assert.Same(counter, UIManager.waveCounter);

        var rows = TowerUnlockSystem.instance.globalUnlockConfig.levelsUnlock;
        var ui = (uiUnlockTower)Build.Get(GameOverManager.Instance, "unlockTowerUI");
        Transform unlocked = (Transform)Build.Get(ui, "unlockedPerint"), next = (Transform)Build.Get(ui, "NextLevelUnlockedPerint");
        rows.RemoveAt(5); // level 4 is the list's last entry
        GameOverManager.Instance.ShowGameOverUI(false);
        Assert.Equal((1, 0), (unlocked.childCount, next.childCount));
        rows.RemoveAt(4);
        ui.towerUnlock(false);
        Assert.Equal((1, 0), (unlocked.childCount, next.childCount));
    }

    [Fact]
    public void TheBaseRunningOutOfLivesLosesTheLevelAndUnlocksNothing()
    {
        // Level 2 (build index 4) gives the base 3 lives: the first wave's three enemies take them all.
        var dir = HostRun.NewDataDir();
        var output = HostRun.PlayArgs(dir, "4", new[] { "look Fill" }.Concat(Wave).Concat(new[] { "look Fill" }).ToArray());
        var lost = output.After("[screen] Fill: 1").After("GamePlay/wave: 1/3");
        Assert.Contains("[music] player music: Defeat_Music", lost);
        Assert.Contains("[screen] LosePanel/Title: GamePlay/defeat", lost);
        Assert.Contains("[screen] Retry/Text: GamePlay/retry", lost);
        Assert.Contains("[screen] Fill: 0", lost);
        Assert.DoesNotContain("WinPanel", output);
        Assert.DoesNotContain("gambleTower", File.ReadAllText(Path.Combine(dir, "player_progress.json")));
        Assert.False(File.Exists(Path.Combine(dir, "Leveldata.json")));
    }

    // The second wave spawns past a portal point without a path preview, and its last death leaves the last wave playing.
    [Fact]
    public void TheLastWaveStillPlaysAfterTheSecondToLastWavesLastDeath()
    {
        InProcess.Load(2);
        var log = new System.Text.StringBuilder();
        Host.Out = s => log.AppendLine(s);
        var wm = WaveManager.Instance;
        var point = new GameObject("SpawnPoint").transform;
        point.position = wm.spawnPointGroups[0].spawnPoints[0].position;
        wm.spawnPointGroups[0].spawnPoints = wm.spawnPointGroups[0].spawnPoints.Append(point).ToArray();
        wm.currentWaveIndex = 1;
        Host.Command("cheat SwitchPhase");
        Host.Command("click StartCombat(Clone)");
        Host.Wait(17.5f);
        var enemies = Object.FindObjectsOfType<EnemyBase>().Where(e => !e.IsDead()).ToArray();
        Assert.NotEmpty(enemies);
        foreach (var e in enemies) e.TakeDamage(1000, 0, e.transform.position, Vector3.forward, 0, null);
        Host.Wait(0.05f);
        Assert.Equal(PhaseManager.Phase.Mining, PhaseManager.Instance.currentPhase);
        Host.Command("cheat SwitchPhase"); // the last wave starts within the half second of the death check
        Host.Command("click StartCombat(Clone)");
        Host.Wait(1f);
        Assert.Equal(PhaseManager.Phase.Defending, PhaseManager.Instance.currentPhase);
        Assert.DoesNotContain("WinPanel", log.ToString());
        Assert.DoesNotContain("[exception]", log.ToString());
    }

    [Fact]
    public void MiningCountsDownToPreparingWhichWaitsForThePlayerToStartDefending()
    {
        InProcess.Load(2);
        var phases = PhaseManager.Instance;
        Assert.Equal(PhaseManager.Phase.Mining, phases.currentPhase);
        Host.Wait(30);
        Assert.InRange(phases.phaseTimer, 28.5f, 29.5f);
        Host.Wait(30);
        Assert.Equal(PhaseManager.Phase.Preparing, phases.currentPhase);
        Host.Wait(5);
        Assert.Equal(PhaseManager.Phase.Preparing, phases.currentPhase);
        Host.Command("click StartCombat(Clone)");
        Assert.Equal(PhaseManager.Phase.Defending, phases.currentPhase);
        Assert.True(WaveManager.Instance.IsWave);
    }

    [Fact]
    public void TheGameEndsOnceOnTheLastLifeAndOnlyAWinWithANextLevelSavesProgress()
    {
        InProcess.Load(4);
        int raised = 0;
        System.Action count = () => raised++;
        GameOverManager.OnGameOver += count;
        try
        {
            var b = CollectorBase.Instance;
            for (int i = 0; i < b.maxLives - 1; i++) b.DamageBase();
            Host.Wait(1);
            Assert.Equal(0, raised);
            b.DamageBase();
            Host.Wait(1);
            GameOverManager.Instance.ShowGameOverUI(true); // a later win is ignored
            Assert.Equal(1, raised);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(GameObject.Find("LosePanel").activeSelf);
            Assert.False(TowerUnlockSystem.instance.IsTowerUnlocked("gambleTower"));
        }
        finally { GameOverManager.OnGameOver -= count; }

        // A win in the last level (4) unlocks its towers but offers no next level and saves none.
        InProcess.Load(4);
        GameOverManager.Instance.ShowGameOverUI(true);
        Assert.True(TowerUnlockSystem.instance.IsTowerUnlocked("gambleTower"));
        Assert.False(GameObject.Find("WinPanel").transform.Find("NextLevel").gameObject.activeSelf);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Leveldata.json")));
    }

    [Fact]
    public void UnlockedTowersAreSavedAndReadBackByTheNextLevel()
    {
        InProcess.Load(2);
        Assert.False(TowerUnlockSystem.instance.IsTowerUnlocked("sniperTower"));
        Assert.Equal(2, ObjectPlacer.Instance.towerPrefabs.Find(t => t.TowerName == "sniperTower").unlockInLevel);
        Assert.Equal(4, ObjectPlacer.Instance.towerPrefabs.Find(t => t.TowerName == "gambleTower").unlockInLevel);
        TowerUnlockSystem.instance.UnlockTowersForLevel(2);

        Engine.Reset();
        Host.Start(4);
        Assert.True(TowerUnlockSystem.instance.IsTowerUnlocked("sniperTower"));
        Assert.True(TowerUnlockSystem.instance.IsTowerUnlocked("junkTower"));
        Assert.False(TowerUnlockSystem.instance.IsTowerUnlocked("gambleTower"));
    }
}
