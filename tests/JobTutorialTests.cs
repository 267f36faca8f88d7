// The tutorial (scene 1) through each kind of step trigger back to the menu, and the story sequence (scene 5) with
// next, back and skip into the tutorial; then the rules they rest on.
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class JobTutorialTests
{
    static readonly string[] Texts = { "Welcome, miner!", "Turn the camera with Q.", "Move with W A S D.", "Walk to the mining area.",
        "Walk to the combat area.", "Look around.", "Well done!" };

    [Fact]
    public void TutorialGoesThroughEveryTriggerBackToTheMenu()
    {
        var dir = HostRun.NewDataDir();
        var output = HostRun.Play(dir, "click Start", "wait 5", "click Proceed", "wait 1", "key Q", "wait 1",
            "hold S", "wait 0.5", "release S", "wait 1", "click Proceed", "wait 1",       // moving shows the button
            "hold S", "wait 2", "release S", "wait 1",                                     // the arrow's mining area
            "hold D", "wait 1.2", "release D", "hold W", "wait 3", "release W",            // into the combat area
            "wait 3", "click Proceed", "wait 5");
        var rest = output.After("LoadingText: Loading...");
        foreach (var t in Texts) rest = rest.After("[screen] Box/DialogText: Tutorial/" + t);
        Assert.Contains("Tutorial step is: 7", output);
        Assert.Contains("[screen] Start/Text: Start", rest);
        // PlayedTutorial is kept: Start now opens the level, not the tutorial.
        var again = HostRun.Play(dir, "click Start", "wait 5");
        Assert.DoesNotContain("Tutorial step is", again);
        Assert.Contains("Match Level_Test_01 Start", again);
    }

    [Fact]
    public void StoryGoesNextBackAndSkipsIntoTheTutorial()
    {
        var output = HostRun.PlayArgs(HostRun.NewDataDir(), "5", "wait 2", "click Next", "wait 2", "click Back", "wait 2",
            "click Next", "wait 2", "hold Escape", "wait 1", "release Escape", "wait 2");
        var rest = output.After("Story/The mine was quiet.").After("Story/Then the goblins came.").After("Story/The mine was quiet.")
            .After("Story/Then the goblins came.");
        Assert.DoesNotContain("Hold the base", rest);
        Assert.Contains("Tutorial step is: 1", rest);
    }

    static TutorialManager Tutorial()
    {
        InProcess.Load(1);
        Host.Wait(1);
        return TutorialManager.Instance;
    }

    static void To(int step)
    {
        while (TutorialManager.CurrentStepNumber < step) { Host.Command("key Space"); Host.Wait(0.3f); }
    }

    static bool Shown(string name) => GameObject.Find(name) != null;

    [Fact]
    public void KeyTimerAndButtonStepsWaitForTheirOwnTrigger()
    {
        var tm = Tutorial();
        Host.Command("key Q");                           // a key a later step wants does nothing at the button step
        Host.Wait(1);
        Assert.Equal(1, TutorialManager.CurrentStepNumber);
        Host.Command("click Proceed"); Host.Wait(0.5f);
        Host.Command("key E"); Host.Wait(0.5f);           // another key than the step's
        Assert.Equal(2, TutorialManager.CurrentStepNumber);
        Assert.False(Shown("Proceed"));
        Host.Command("key Q"); Host.Wait(0.5f);
        Assert.Equal(3, TutorialManager.CurrentStepNumber);
        Assert.False(Shown("Proceed"));                   // the button waits for the player to move
        Host.Command("hold S"); Host.Wait(0.3f); Host.Command("release S");
        Assert.True(Shown("Proceed"));
        Assert.Equal(3, TutorialManager.CurrentStepNumber);
        Host.Command("click Proceed"); Host.Wait(0.5f);
        Assert.Equal(4, TutorialManager.CurrentStepNumber);
        To(6);
        Host.Wait(1.5f);                                  // the timer step holds for its 2 s
        Assert.Equal(6, TutorialManager.CurrentStepNumber);
        Host.Wait(1);
        Assert.Equal(7, TutorialManager.CurrentStepNumber);
        Host.Wait(3);                                     // the last step waits for its button
        Assert.Equal(7, TutorialManager.CurrentStepNumber);
    }

    [Fact]
    public void TargetsAreHighlightedAndOnlyTheirAreaMovesTheAreaStep()
    {
        var tm = Tutorial();
        To(4);
        var mining = GameObject.Find("MiningArea").GetComponent<Outline>();
        var combat = GameObject.Find("CombatArea").GetComponent<Outline>();
        var arrow = UIManager.gameArrowIndicator.GetComponent<Image>();
        Assert.True(mining.enabled && arrow.enabled);
        Assert.Equal(new Vector2(1, 1), tm.promptPanel.anchorMin);  // TopRight
        tm.OnEventTriggered("CombatArea"); Host.Wait(0.5f);
        Assert.Equal(4, TutorialManager.CurrentStepNumber);
        tm.OnEventTriggered("MiningArea"); Host.Wait(0.5f);
        Assert.Equal(5, TutorialManager.CurrentStepNumber);
        Assert.False(mining.enabled);
        Assert.True(combat.enabled && arrow.enabled);
        Assert.Equal(new Vector2(1, 0), tm.promptPanel.anchorMin);  // BottomRight
        tm.OnEventTriggered("CombatArea"); tm.OnAreaEntered("MiningArea"); Host.Wait(0.5f);
        Assert.Equal(5, TutorialManager.CurrentStepNumber);
        PlayerController.Instance.transform.position = GameObject.Find("CombatArea").transform.position;
        Host.Wait(0.5f);                                  // the area's trigger
        Assert.Equal(6, TutorialManager.CurrentStepNumber);
        Assert.False(combat.enabled);
    }

    [Fact]
    public void StepFortyOnePausesTheGameWithoutTheMenu()
    {
        var tm = Tutorial();
        TutorialManager.CurrentStepNumber = 40;
        Host.Command("click Proceed");
        Host.Wait(0.5f);
        Assert.Equal(41, TutorialManager.CurrentStepNumber);
        Assert.False(PauseMenuManager.GameIsPause);
        Host.Wait(1);
        Assert.True(PauseMenuManager.GameIsPause);
        Assert.False(PauseMenuManager.Instance.pauseMenuUI.activeSelf);
    }

    [Fact]
    public void TheLastStepEndsOnAnyEventGrantsTheAchievementAndGoesToTheMenu()
    {
        SteamAPI.SetClientRunning(true);
        try
        {
            var tm = Tutorial();
            To(7);
            Assert.Equal("Yea", PlayerPrefs.GetString("PlayedTutorial"));
            tm.OnEventTriggered("Shoot");
            Host.Wait(5);
            Assert.True(SteamUserStats.GetAchievement("NEW_ACHIEVEMENT_1_0", out var got) && got);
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
        Host.Command("click Next"); Host.Wait(1);
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
    }
}
