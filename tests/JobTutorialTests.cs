// The tutorial (scene 1) through its whole numbered chain back to the menu, and the story sequence (scene 5) with
// next, back and skip into the tutorial; then the rules they rest on.
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class JobTutorialTests
{
    // Issue 23: the first Start opens the tutorial, which a player takes through its numbered chain, each number's act
    // showing, back to the menu, where Start now opens the level.
    [Fact]
    public void TutorialRunsItsWholeNumberedSequenceBackToTheMenu()
    {
        // Proceed(n) flattens n copies of the pair "click Proceed", "wait 0.5" into one array, so
        // Proceed(2) yields four commands; the half-second after each click lets the prompt settle
        // before the next one.
        string[] Proceed(int n) => Enumerable.Repeat(new[] { "click Proceed", "wait 0.5" }, n).SelectMany(c => c).ToArray();
        // The whole tutorial is one scripted run from a fresh data directory, so the first Start
        // opens the tutorial. The timed holds (S, then D for 1.18 s and W for 2.22 s) walk the
        // player onto each area's mark, so a change in move speed or in these waits can leave the
        // player short of a mark and stall the chain.
        var o = HostRun.Play(HostRun.NewDataDir(), new[] { "click Start", "wait 5" }
            .Concat(Proceed(2)).Concat(new[] { "hold S", "wait 0.5", "release S" }).Concat(Proceed(1))   // 3: moving shows the button
            .Concat(new[] { "hold S", "wait 0.3", "release S", "wait 0.5" })                            // 4: to the mining area's arrow
            .Concat(new[] { "hold D", "wait 1.18", "release D", "hold W", "wait 2.22", "release W", "wait 0.5" }) // 5: onto the combat area's mark
            .Concat(Proceed(10)).Concat(new[] { "click Card0", "wait 0.5" }).Concat(Proceed(1))          // 16: the cards
            .Concat(new[] { "click WorkerButton(Clone) 0", "wait 15", "mouse -1 0.5 -11", "click", "wait 0.5" }) // 18-20: digger, its rock, a rock
            .Concat(new[] { "click WorkerButton(Clone) 1", "wait 3", "hold S", "wait 1", "release S" }).Concat(Proceed(1)) // 21-22: collector
            .Concat(new[] { "wait 11", "hold W", "wait 1", "release W", "wait 4", "look Fill" }).Concat(Proceed(2)) // 23-25: mining, the goblin
            .Concat(new[] { "click TowerButton(Clone)", "mouse -4 0 5", "click", "wait 0.5" }).Concat(Proceed(2)) // 27: the junk tower
            .Concat(new[] { "mouse -4 0 5", "click", "click Special0", "wait 0.5", "click StartCombat(Clone)", "wait 1", "mouse 0 0 10", "button 0" })
            .Concat(new[] { "wait 11", "click Proceed", "wait 7.5", "click Proceed", "wait 8", "click Proceed", "wait 0.5" }) // 33-42: the goblins
            .Concat(new[] { "mouse -12 0.5 4", "button 0", "wait 10", "click Proceed", "wait 5", "click Start", "wait 5" }).ToArray());
        // Everything before the loading text is dropped, so the step checks below only see what
        // the run logged after loading began.
        var rest = o.After("LoadingText: Loading...");
        // Each After keeps only the text following the next step's line, so steps 1 to 45 must be
        // logged in this order; the trailing newline stops "step is: 1" from matching the line for
        // 10 to 19.
        for (int i = 1; i <= 45; i++) rest = rest.After("Tutorial step is: " + i + "\n");
        // Once the last step has been seen, the menu is back, and a Start pressed after that opens
        // the level's match rather than the tutorial again.
        Assert.Contains("[screen] Start/Text: Start", rest);
        Assert.Contains("Match Level_Test_01 Start", rest.After("Start/Text: Start"));
        // Step(n) slices the output from step n's line up to step n+1's line, or to the end when
        // n+1 never appears. For example, Step(23) holds only what was logged while step 23 was
        // current.
        string Step(int n) { var t = o.After("Tutorial step is: " + n + "\n"); int e = t.IndexOf("Tutorial step is: " + (n + 1) + "\n"); return e < 0 ? t : t.Substring(0, e); }
        Assert.Contains("DialogText: Tutorial/Welcome, miner!", Step(1));
        Assert.Contains("Card0/nameText: Stun", Step(16));
        Assert.Contains("PhaseTimerText: 10", Step(23));
        Assert.Contains("action=PhaseCompleted phase=Mining", Step(23));             // the 10 s ran out
        Assert.Contains("Stop time", Step(24));
        Assert.Contains("[screen] Fill: 0.95", Step(25));                            // the angry goblin took a life
        Assert.Contains("GoldText: 43", Step(27));                                   // 3 gold to the 40 left
        Assert.Contains("TechText: 0", Step(30));                                    // the first special upgrade, from the rock's 2
        Assert.Contains("action=PhaseCompleted phase=Preparing", Step(31));
        Assert.Contains("Stop time", Step(41));
        Assert.Contains("action=WaveEnd", Step(44));
        Assert.Contains("Car hit a wall! Boom!", o.After("Tutorial step is: 43"));   // the released car's run
        Assert.DoesNotContain("[exception]", o);
    }

    [Fact]
    public void StoryGoesNextBackAndSkipsIntoTheTutorial()
    {
        // Scene 5 gets Next, Back, Next, then Escape held for a full second, with two-second waits
        // so each page can finish playing before the next input.
        var output = HostRun.PlayArgs(HostRun.NewDataDir(), "5", "wait 2", "click Next", "wait 2", "click Back", "wait 2",
            "click Next", "wait 2", "hold Escape", "wait 1", "release Escape", "wait 2");
        // The first page, the second, the first again and the second again must appear in that
        // order, which shows that Back returned to the first page.
        var rest = output.After("Story/The mine was quiet.").After("Story/Then the goblins came.").After("Story/The mine was quiet.")
            .After("Story/Then the goblins came.");
        // Holding Escape skips the rest of the story: no later page text appears, and the
        // tutorial's first step starts.
        Assert.DoesNotContain("Hold the base", rest);
        Assert.Contains("Tutorial step is: 1", rest);
    }

    /// <summary>
    /// Loads scene 1 in process and waits a second for it to settle, so each rule test below starts
    /// on the tutorial's opening step.
    /// </summary>
    static TutorialManager Tutorial()
    {
        InProcess.Load(1);
        Host.Wait(1);
        return TutorialManager.Instance;
    }

    static void To(int step)
    {
        // Space is pressed with a 0.3 s wait each time until the static step number reaches the
        // target, so each press lands on a step that has settled.
        while (TutorialManager.CurrentStepNumber < step) { Host.Command("key Space"); Host.Wait(0.3f); }
    }

    [Fact]
    public void TargetsAreHighlightedAndOnlyTheArrowsOwnEventMovesTheAreaSteps()
    {
        var tm = Tutorial();
        // At step 4 the mining area is outlined and the game arrow shows, pointing the player
        // there.
        To(4);
        var mining = GameObject.Find("MiningArea").GetComponent<Outline>();
        var combat = GameObject.Find("CombatArea").GetComponent<Outline>();
        var arrow = UIManager.gameArrowIndicator.GetComponent<Image>();
        Assert.True(mining.enabled && arrow.enabled);
        Assert.Equal(new Vector2(1, 1), tm.promptPanel.anchorMin);  // TopRight
        // An event for the other area has to leave step 4 as it is; only the MiningArea event
        // moves it on.
        tm.OnEventTriggered("CombatArea"); Host.Wait(0.5f);
        Assert.Equal(4, TutorialManager.CurrentStepNumber);
        tm.OnEventTriggered("MiningArea"); Host.Wait(0.5f);
        Assert.Equal(5, TutorialManager.CurrentStepNumber);
        Assert.False(mining.enabled);
        Assert.True(combat.enabled && arrow.enabled);
        Assert.Equal(new Vector2(1, 0), tm.promptPanel.anchorMin);  // BottomRight
        // At step 5, a stray MiningArea event and an OnAreaEntered for CombatArea both leave the
        // step at 5; only the player's actual arrival, checked against the arrow, advances it.
        tm.OnEventTriggered("MiningArea"); tm.OnAreaEntered("CombatArea"); Host.Wait(0.5f);
        Assert.Equal(5, TutorialManager.CurrentStepNumber);
        // Placing the player 1.5 units from the combat area's centre counts as arrival.
        PlayerController.Instance.transform.position = GameObject.Find("CombatArea").transform.position + new Vector3(1.5f, 0, 0);
        Host.Wait(0.5f);                                  // within the arrow's 2 of it
        Assert.Equal(6, TutorialManager.CurrentStepNumber);
        Assert.False(combat.enabled);
    }

    // A double click on Proceed within the prompt's fade-out moves one step, not two.
    [Fact]
    public void ADoubleClickOnProceedMovesOneStep()
    {
        Tutorial();
        int step = TutorialManager.CurrentStepNumber;
        // Both clicks come before any wait, so the second lands inside the first one's fade-out.
        Host.Command("click Proceed"); Host.Command("click Proceed"); Host.Wait(0.5f);
        Assert.Equal(step + 1, TutorialManager.CurrentStepNumber);
    }

    [Fact]
    public void StepFortyOnePausesTheGameWithoutTheMenu()
    {
        var tm = Tutorial();
        // Setting the static step number straight to 40 lets Proceed move to step 41 without
        // playing the whole chain first.
        TutorialManager.CurrentStepNumber = 40;
        Host.Command("click Proceed");
        Host.Wait(0.5f);
        Assert.Equal(41, TutorialManager.CurrentStepNumber);
        // The pause comes with a delay: it has not started half a second in, but it has a second
        // later, and the pause menu stays hidden.
        Assert.False(PauseMenuManager.GameIsPause);
        Host.Wait(1);
        Assert.True(PauseMenuManager.GameIsPause);
        Assert.False(PauseMenuManager.Instance.pauseMenuUI.activeSelf);
    }

    [Fact]
    public void TheLastStepEndsOnAnyEventGrantsTheAchievementAndGoesToTheMenu()
    {
        // The Steam client is marked as running so the achievement can be granted and read back;
        // the finally block turns it off again, even when an assertion fails.
        SteamAPI.SetClientRunning(true);
        try
        {
            var tm = Tutorial();
            Host.Wait(1);                                     // the loader's fade-in over
            // The private last step is read through Build.Get and started directly, and starting
            // it already records the PlayedTutorial preference.
            tm.StartTutorial((TutorialStepSO)Build.Get(tm, "lastStep"));
            Assert.Equal("Yea", PlayerPrefs.GetString("PlayedTutorial"));
            // "Shoot" is just one event; the last step ends on any event it is given.
            tm.OnEventTriggered("Shoot");
            Host.Wait(5);
            Assert.True(SteamUserStats.GetAchievement("NEW_ACHIEVEMENT_1_0", out var got) && got);
            // The five-second wait covers the scene change, and build index 0 is the menu scene
            // that the tutorial returns to.
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
        finally { SteamAPI.SetClientRunning(false); }
    }

    [Fact]
    public void StoryStepsPlayTheirMusicAndSoundsFadeInAndTheLastNextLoadsTheTutorial()
    {
        InProcess.Load(5);
        var sm = Object.FindObjectOfType<StorySequenceManager>();
        Host.Wait(0.1f);
        Assert.Equal("Theme1", sm.musicSource.clip.name);
        Assert.True(sm.musicSource.isPlaying && sm.musicSource.loop);
        Assert.False(sm.backButton.interactable);
        Host.Command("click Next");                       // ignored while the step plays
        Host.Wait(1.5f);
        var image = GameObject.Find("StoryImage(Clone)");
        // After 1.5 s the first page's image has faded fully in, with its alpha at 1 to two
        // decimals.
        Assert.Equal(1f, image.GetComponent<CanvasGroup>().alpha, 2);
        Assert.Equal("Mine", image.GetComponent<Image>().sprite.name);
        Assert.Contains("Page", sm.sfxSource.playedClips);
        Assert.Contains("Typing", sm.sfxSource.playedClips);
        Host.Command("click Back");                       // nothing before the first step
        Host.Wait(1);
        Assert.Equal("Theme1", sm.musicSource.clip.name);
        Host.Command("click Next"); Host.Wait(2);
        Assert.Equal("Theme2", sm.musicSource.clip.name);
        Host.Command("click Next"); Host.Wait(2);
        Assert.False(sm.musicSource.isPlaying);           // the last step has no music
        Assert.Null(GameObject.Find("StoryImage(Clone)"));
        // Next on the last step loads the scene named Tutorial.
        Host.Command("click Next"); Host.Wait(1);
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
    }
}
