// Job 14: analytics, remote config and the cheats panel — services start-up and sign-in, events through UnityAnalyticsManager
// into the Analytics stand-in, each SROptions cheat invoked as the panel does.
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class JobServicesTests
{
    // The log lines the Analytics stand-in writes for recorded events, while `act` runs.
    static List<string> Events(Action act)
    {
        var lines = new List<string>();
        // Keeps only log messages that start with the event prefix.
        Application.LogCallback h = (m, s, t) => { if (m.StartsWith("[Analytics] event ")) lines.Add(m); };
        Application.logMessageReceived += h;
        // The handler is removed in a finally, so an exception from act still unsubscribes it.
        try { act(); } finally { Application.logMessageReceived -= h; }
        return lines;
    }

    [Fact]
    public void ServicesSignInAndGameplayAndCheatsSendTheirEvents()
    {
        var dir = HostRun.NewDataDir();
        // The first run plays the tutorial, so the second run starts past it.
        HostRun.Play(dir, "click Start", "wait 6");             // the tutorial first
        var output = HostRun.Play(dir, "click Discord", "click Start", "wait 6", "key Space", "wait 2",
            "click WorkerButton(Clone) 0", "mouse -5 1 -11", "button 0", "wait 10", "cheat Add1000Gold", "cheat SwitchPhase", "wait 1",
            "key Alpha1", "mouse -4 0 5", "click", "cheat WinLevel", "wait 1");
        // Chained After enforces the order: connecting, anonymous sign-in, then data collection.
        // Later checks only read text after all three.
        var signedIn = output.After("[App Steps] UGS connecting...").After("[UGS] Signed in anonymously").After("[Analytics] data collection started");
        Assert.Contains("[RemoteConfig] fetch answered", signedIn);
        // The format gives every event line its name, sessionId=2 (the second run) and the
        // playerId used without Steam.
        var tagged = "[Analytics] event '{0}' sessionId=2 playerId=nonSteamUser";
        Assert.Contains("action=DiscordButton context=MainMenu", signedIn.After(string.Format(tagged, "Buttons")));
        var level = signedIn.After("action=Match Level_Test_01 Start");
        Assert.Contains("action=Queue Digger context=InGameHUD", level);
        Assert.Contains("action=BlocksMined", level.After("action=WorkerActivity type=BlockQueued"));
        // Building the tower must be logged after the mining phase completed.
        Assert.Contains("action=built type=junkTower upgradeLevel=0", level.After("action=PhaseCompleted phase=Mining"));
        // The Add1000Gold cheat, on top of the level's gold, must show 1035.
        Assert.Contains("GoldText: 1035", level);
        Assert.Contains("action=LevelWin", level.After("action=PhaseCompleted phase=Mining"));
        // No output anywhere may contain "dropped".
        Assert.DoesNotContain("dropped", output);
    }

    [Fact]
    public void EventPayloadsCarryTheSessionAndPlayerAndOnlyTheirOwnFields()
    {
        InProcess.Load(0);
        // The first load on fresh data counts session 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Analytics_SessionCounter"));
        var e = Events(() =>
        {
            AnalyticsEvents.Towers("built", "junkTower", 0);
            AnalyticsEvents.Towers("destroyed", "junkTower", 2, "enemy");
            // The extras overwrite the action, and the null-valued "skip" entry must not appear.
            AnalyticsEvents.GamePlay("Start", new Dictionary<string, object> { { "action", "Restart" }, { "skip", null } });
            AnalyticsEvents.PowerUps("Worker, Speed", "chest");
            AnalyticsEvents.MineralCollected("Gold", 3);
        });
        // Every event line carries session 1, the player id used without Steam, and a game
        // timestamp.
        Assert.All(e, l => Assert.Contains(" sessionId=1 playerId=nonSteamUser gameTimeStamp=", l));
        Assert.EndsWith("action=built type=junkTower upgradeLevel=0", e[0]);                 // a reason only when destroyed
        Assert.EndsWith("action=destroyed type=junkTower upgradeLevel=2 reason=enemy", e[1]);
        Assert.StartsWith("[Analytics] event 'GamePlay'", e[2]);
        Assert.EndsWith("action=Restart", e[2]);                                              // extras overwrite, nulls left out
        Assert.EndsWith("action=chosen type=Worker, Speed", e[3]);
        Assert.StartsWith("[Analytics] event 'Mining'", e[4]);
        Assert.EndsWith("action=MineralCollected type=Gold amount=3 mineralSource=mined", e[4]);

        // With Steam running, the next load must tag events with the Steam user's id.
        SteamAPI.SetClientRunning(true);                                                     // with Steam: its id, next session
        try
        {
            InProcess.Load(0);
            var after = Events(() => AnalyticsEvents.ButtonClick("Play"));
            // Single fails unless the button click logs exactly one event.
            Assert.Contains(" playerId=" + SteamUser.GetSteamID().m_SteamID + " ", after.Single());
        }
        finally { SteamAPI.SetClientRunning(false); }
    }

    [Fact]
    public void EachCheatDoesWhatItSays()
    {
        InProcess.Load(2);
        Host.Wait(1);
        var eco = EconomyManager.Instance;
        float gold = eco.GetMineralAmount("Gold"), tech = eco.GetMineralAmount("Tech");
        Host.Command("cheat Add1000Gold");
        Host.Command("cheat Add1000TechPart");
        // Each cheat must add exactly 1000 to its mineral.
        Assert.Equal(gold + 1000, eco.GetMineralAmount("Gold"));
        Assert.Equal(tech + 1000, eco.GetMineralAmount("Tech"));

        Host.Command("cheat DoubleSpeed");
        Assert.Equal(2f, Time.timeScale);
        Host.Command("cheat NormalSpeed");
        Assert.Equal(1f, Time.timeScale);

        // At least one tower button starts locked; otherwise the unlock check below proves
        // nothing.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<TowerButton>(), b => !(bool)Build.Get(b, "isUnlock"));
        Host.Command("cheat UnLockAllTowers");
        // A short wait gives the unlock time to reach every button.
        Host.Wait(0.1f);
        Assert.All(UnityEngine.Object.FindObjectsOfType<TowerButton>(), b => Assert.True((bool)Build.Get(b, "isUnlock")));

        Host.Command("cheat SwitchPhase");
        Assert.Equal(PhaseManager.Phase.Preparing, PhaseManager.Instance.currentPhase);
        // A second SwitchPhase goes from Preparing back to Mining.
        Host.Command("cheat SwitchPhase");
        Assert.Equal(PhaseManager.Phase.Mining, PhaseManager.Instance.currentPhase);

        var all = PowerUpManager.Instance.allPowerUps;
        // Cheat PowerUpsN must offer three cards in order, indices 3(N-1) to 3(N-1)+2. PowerUps6
        // offers card 15 three times.
        var offered = new[] { new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 }, new[] { 9, 10, 11 }, new[] { 12, 13, 14 }, new[] { 15, 15, 15 } };
        for (int i = 0; i < offered.Length; i++)
        {
            Host.Command("cheat PowerUps" + (i + 1));
            Assert.True(PauseMenuManager.GameIsPause);
            // The shown card names are compared in order with the expected entries from
            // allPowerUps.
            Assert.Equal(offered[i].Select(c => all[c].powerUpName), PowerUpUI.Instance.GetComponentsInChildren<TMPro.TMP_Text>().Where(t => t.name == "nameText").Select(t => t.text));
        }

        Host.Command("cheat WinLevel");
        // WinLevel must set the private game-over flag and show the win panel.
        Assert.True((bool)Build.Get(GameOverManager.Instance, "isGameOver"));
        Assert.True(((GameObject)Build.Get(GameOverManager.Instance, "winPanel")).activeSelf);
    }
}
