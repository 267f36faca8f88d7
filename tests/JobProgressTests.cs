// Job 12: progress between levels — power tree bought with gems (data.json, gems kept), worker upgrades (upgrades.json),
// achievements (achievements.json, Steam when it runs).
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class JobProgressTests
{
    /// <summary>
    /// Reads the gem balance from the scene's TreesManager, cast to int.
    /// </summary>
    static int Gems() => (int)UnityEngine.Object.FindObjectOfType<TreesManager>().gemToken;

    [Fact]
    public void PowersAndUpgradesBoughtInTheTreeSurviveARestartAndAchievementsAreSaved()
    {
        var dir = HostRun.NewDataDir();
        // The run opens the tree, buys powers 0, 1 and 2 in order, then unlocks upgrade 0, waiting
        // a second after each click.
        var first = HostRun.Play(dir, "click Tree", "wait 1", "click PowerItem(Clone) 0", "wait 1", "click PowerItem(Clone) 1", "wait 1",
            "click PowerItem(Clone) 2", "wait 1", "click Unlock 0", "wait 1");
        // After the balance shows 8, it must drop to 4 once the two powers are bought.
        Assert.Contains("GemText: 4", first.After("GemText: 8"));
        Assert.DoesNotContain("GemText: -2", first);            // 6 gems asked, 4 held: refused
        Assert.Contains("Unlock/Text: Unlocked", first.After("Unlocked upgrade:FastDig"));

        // A second run on the same data directory clicks power 2 again.
        var again = HostRun.Play(dir, "click Tree", "wait 1", "click PowerItem(Clone) 2", "wait 1");
        // The balance must still read 4 after the restart, and the repeated click must not raise
        // it to 10.
        Assert.Contains("GemText: 4", again);
        Assert.DoesNotContain("GemText: 10", again);
        Assert.Contains("Unlock/Text: Unlocked", again);
        // Single fails unless data.json holds exactly one tree.
        var saved = JsonUtility.FromJson<AllTrees>(File.ReadAllText(Path.Combine(dir, "data.json"))).trees.Single().Powers;
        // Only the first two powers are saved as unlocked; the refused third is not.
        Assert.Equal(new[] { true, true, false }, saved.Select(p => p.UnlockPower));

        // Level 2 is played on the same data, with worker 1 hired twice.
        var level = HostRun.PlayArgs(dir, "2", "wait 2", "click WorkerButton(Clone) 1", "click WorkerButton(Clone) 1", "wait 8");
        Assert.Contains("get data done", level);
        Assert.Contains("Achievement UnlockedIndustrial Revolution", level);
        // The achievement must be written to achievements.json as well as shown.
        Assert.Contains("Industrial Revolution", File.ReadAllText(Path.Combine(dir, "achievements.json")));
    }

    [Fact]
    public void PowersCostGemsAreBoughtInOrderAndNeedMoreThanThePrice()
    {
        var dir = HostRun.NewDataDir();
        // The callback seeds gemToken = 5 in PlayerPrefs for this load of scene 3.
        InProcess.Load(3, dir, () => PlayerPrefs.SetFloat("gemToken", 5));
        Host.Command("click PowerItem(Clone) 1");                  // second power before the first: refused
        Assert.Equal(5, Gems());
        // A refused purchase must not write data.json.
        Assert.False(File.Exists(Path.Combine(dir, "data.json")));
        Host.Command("click PowerItem(Clone) 0");                  // 2 of 5
        Host.Command("click PowerItem(Clone) 0");                  // already bought: not paid twice
        // 5 - 2 = 3, and the second click on the same power charges nothing.
        Assert.Equal(3, Gems());
        Host.Command("click PowerItem(Clone) 1");                  // 4 of 3: refused
        Assert.Equal(3, Gems());

        // A fresh data directory starts with exactly 2 gems, equal to the first power's price.
        InProcess.Load(3, HostRun.NewDataDir(), () => PlayerPrefs.SetFloat("gemToken", 2));
        Host.Command("click PowerItem(Clone) 0");                  // 2 of 2: a balance equal to the price can't buy
        Assert.Equal(2, Gems());
    }

    // A bought power's item runs its unlock once, not every frame; a tree whose list holds an empty slot still loads its
    // saved unlocks and hides its last item's line.
    [Fact]
    public void AnUnlockRunsOnceAndATreeWithAnEmptySlotLoadsItsSavedUnlocks()
    {
        var dir = HostRun.NewDataDir();
        // Seeds data.json with tree 1 holding power 0 already unlocked.
        InProcess.Load(3, dir, () => new LocalDataManeger().SaveData(new AllTrees { trees = {
            new Tree { Index = 1, Powers = { new PowerItems { TreeIndex = 1, Index = 0, UnlockPower = true } } } } }));
        var tm = UnityEngine.Object.FindObjectOfType<TreesManager>();
        int unlocks = 0;
        // Counts calls to the first item's OnUnlock.
        tm.treesInScene[0].Items[0].OnUnlock.AddListener(() => unlocks++);
        // Half a second spans many frames, so a per-frame unlock would push the count above 1.
        Host.Command("click PowerItem(Clone) 0"); Host.Wait(0.5f);
        Assert.Equal(1, unlocks);

        var info = tm.TreesState[1];                                  // its saved first power, shown again with an empty slot
        // Clears the in-memory unlock and adds a fourth slot with index 3, so reloading from saved
        // data has to restore it.
        info.powers[0].unLock = false; info.powers.Add(new PowerState { index = 3, TreeIndex = 1 }); info.PowersNumber = 4;
        var tree = UnityEngine.Object.Instantiate(tm.treeObject, tm.transform).GetComponent<PowerTree>();
        // Enabling the tree last makes its enable-time code see treeInfo, the prefab and the
        // manager already set.
        tree.treeInfo = info; tree.ItemPrefab = tm.PowerObject; tree.manager = tm; tree.enabled = true;
        // The saved unlock must be read back into the in-memory info.
        Assert.True(info.powers[0].unLock);
        Assert.False(tree.Items[2].line.gameObject.activeSelf);
    }

    [Fact]
    public void SavedPowersAreAppliedToThePlayerAndWorkersMatchingEachPowerOfItsTree()
    {
        var dir = HostRun.NewDataDir();
        // Seeds four trees. DigSpeed is saved locked, and CollectorCapacity sits at index 1 with
        // no index-0 entry, yet it must still apply.
        InProcess.Load(2, dir, () => new LocalDataManeger().SaveData(new AllTrees { trees = {
            new Tree { Index = 0, Powers = { new PowerItems { nameID = "Speed", TreeIndex = 0, Index = 0, UnlockPower = true },
                new PowerItems { nameID = "MiningSpeed", TreeIndex = 0, Index = 1, UnlockPower = true } } },
            new Tree { Index = 1, Powers = {
                new PowerItems { nameID = "WorkerSpeed", TreeIndex = 1, Index = 0, UnlockPower = true },
                new PowerItems { nameID = "DigSpeed", TreeIndex = 1, Index = 1, UnlockPower = false } } },
            new Tree { Index = 2, Powers = { new PowerItems { nameID = "CollectorCapacity", TreeIndex = 2, Index = 1, UnlockPower = true } } },
            new Tree { Index = 3, Powers = { new PowerItems { nameID = "ScoutSpeed", TreeIndex = 3, Index = 0, UnlockPower = true } } } } }));
        var player = PlayerController.Instance;
        // Speed must scale the player prefab's moveSpeed by 1.2.
        Assert.Equal(Prefabs.Player.moveSpeed * 1.2f, player.moveSpeed, 3);
        var anim = player.GetComponent<Animator>();
        Assert.Equal(("Mine", 1.2f), (anim.currentClip.name, anim.GetFloat("miningSpeed")));   // the Mining pose, at the bought speed
        // With no Ammo power saved, the first weapon's maxAmmo must equal the prefab's.
        Assert.Equal(Prefabs.Player.GetComponent<WeaponManager>().availableWeapons[0].maxAmmo,
            player.GetComponent<WeaponManager>().availableWeapons[0].maxAmmo);   // Ammo not bought

        // After 2 seconds, Digger worker 0 is hired and given 4 seconds to appear.
        Host.Wait(2);
        Host.Command("click WorkerButton(Clone) 0");
        Host.Wait(4);
        var digger = UnityEngine.Object.FindObjectOfType<Digger>();
        var prefab = CollectorBase.Instance.workers[0].prefab[0].GetComponent<Digger>();
        // The spawned digger is compared with its prefab, so only the saved powers can cause the
        // difference.
        Assert.Equal(prefab.speed * 1.2f, digger.speed, 3);       // WorkerSpeed, the tree's first power
        Assert.Equal(prefab.diggingSpeed, digger.diggingSpeed);    // DigSpeed not bought

        // Hires workers 1 and 3, the collector and the scout, with 6 seconds for both to appear.
        Host.Command("click WorkerButton(Clone) 1"); Host.Command("click WorkerButton(Clone) 3");
        Host.Wait(6);
        var scout = CollectorBase.Instance.workers[3].prefab[0].GetComponent<Scout>();
        Assert.Equal(1.2f, UnityEngine.Object.FindObjectOfType<Collector>().goldDepositMultiplier, 3);   // CollectorCapacity
        Assert.Equal(scout.speed * 1.2f, UnityEngine.Object.FindObjectOfType<Scout>().speed, 3);           // ScoutSpeed
    }

    [Fact]
    public void WorkerUpgradesLoadByIdAndSteamAchievementsAreSentOnlyWhileItRuns()
    {
        var dir = HostRun.NewDataDir();
        // Writes upgrades.json with an unknown id "Gone" beside StrongPick. Loading has to match
        // entries by id and pass over the unknown one.
        File.WriteAllText(Path.Combine(dir, "upgrades.json"), JsonUtility.ToJson(new UpgradeSaveData { allWorkersUpgrades = new System.Collections.Generic.List<WorkerUpgradeData> {
            new WorkerUpgradeData { workerType = CollectorBase.WorkerType.Digger, upgrades = new System.Collections.Generic.List<Upgrade> {
                new Upgrade { upgradeId = "Gone", isUnlocked = true }, new Upgrade { upgradeId = "StrongPick", isUnlocked = true } } } } }));
        InProcess.Load(3, dir);
        var digger = UpgradeManager.Instance.GetUpgradesForWorker(CollectorBase.WorkerType.Digger);
        // FastDig is absent from the file, so it must keep its locked default.
        Assert.False(digger.Single(u => u.upgradeId == "FastDig").isUnlocked);
        Assert.True(digger.Single(u => u.upgradeId == "StrongPick").isUnlocked);

        // Two towers built earn NEW_ACHIEVEMENT_1_2 (ObjectPlacer -> AchievementsManager): sent only while Steam runs, once.
        InProcess.Load(2);
        Host.Wait(0.5f);
        // The phase is set to Preparing directly before any tower is placed.
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Preparing);
        // Alpha1 selects the first tower, and the click places it at (x, 0, 5).
        void BuildAt(int x) { foreach (var c in new[] { "key Alpha1", "mouse " + x + " 0 5", "click" }) Host.Command(c); }
        // The baseline count of Steam stores is read while Steam is not running.
        int stored = SteamUserStats.StoredCount;
        BuildAt(-4); BuildAt(-2);
        Assert.Equal(2, ObjectPlacer.Instance.placedObjects.Count);
        // The two builds must store nothing without Steam.
        Assert.Equal(stored, SteamUserStats.StoredCount);
        SteamAPI.SetClientRunning(true);
        try
        {
            // Resetting the achievement makes the third build, with Steam running, the one that
            // earns it.
            AchievementsManager.Instance.ResetAchievement("NEW_ACHIEVEMENT_1_2");
            stored = SteamUserStats.StoredCount;
            BuildAt(0);
            SteamUserStats.GetAchievement("NEW_ACHIEVEMENT_1_2", out bool unlocked);
            Assert.True(unlocked);
            BuildAt(2);                                                  // already unlocked: not stored again
            Assert.Equal(4, ObjectPlacer.Instance.placedObjects.Count);
            // Out of builds three and four, exactly one store happened.
            Assert.Equal(stored + 1, SteamUserStats.StoredCount);
        }
        finally { SteamAPI.SetClientRunning(false); }
    }
}
