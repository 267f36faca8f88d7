// Job: main menu, scene loading, pause, settings, audio, language (issue 6).
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class JobMenuTests
{
    // From the start: the menu, Options (a volume and the language), the menu reloaded in that language, kept after a
    // restart of the program; then Start into the level through the loader's key wait, pause, resume, back to the menu, Quit.
    [Fact]
    public void MenuOptionsKeptAfterRestartThenStartPauseAndQuit()
    {
        var dir = HostRun.NewDataDir();
        var first = HostRun.Play(dir, "wait 2", "click Options", "set masterSlider 0.5", "set languageDropdown 5", "wait 4");
        Assert.Contains("[screen] Start/Text: Start", first);
        Assert.Contains("Loading...", first.After("[lang] Update Language for: French"));

        var second = HostRun.Play(dir, "wait 2", "click Options", "look masterSlider", "look languageDropdown", "click CloseOptions",
            "click Tutorial", "wait 4", "key Escape", "click MainMenu", "wait 4", "click Start", "wait 4", "key Space", "wait 2",
            "key Escape", "wait 1", "key Escape", "wait 1", "key Escape", "wait 1", "click MainMenu", "wait 4", "click Quit", "wait 5", "look Start");
        Assert.StartsWith("[lang] Update Language for: French", second.Trim());
        Assert.Contains("[screen] masterSlider: 0.5", second);
        Assert.Contains("[screen] languageDropdown: Français", second);
        var level = second.After("Tutorial step is: 1").After("Press Space to continue...");
        Assert.DoesNotContain("Tutorial step", level);
        var paused = level.After("[screen] Resume/Text: Resume");
        Assert.Contains("[screen] Resume/Text: Resume", paused); // Escape resumed (the menu went), Escape paused again
        Assert.Contains("Application.Quit", paused.After("[screen] Quit/Text: Quit"));
        Assert.DoesNotContain("[screen] Start:", paused); // the run ended at Quit
    }
}

public class JobMenuRuleTests
{
    static void Restart() => InProcess.Load(0, Application.persistentDataPath);

    static float Mixer(string p) { AudioManager.Instance.audioMixer.GetFloat(p, out var v); return v; }

    // Continue shows only once a level was reached: the tutorial won (its third coal) saves the next level, and Continue
    // then opens that level.
    [Fact]
    public void ContinueAppearsAfterAWinAndOpensTheSavedLevel()
    {
        InProcess.Load(0);
        Host.Wait(2);
        Assert.Null(GameObject.Find("Continue"));
        Host.Command("click Tutorial");
        Host.Wait(4);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Leveldata.json")));
        EconomyManager.Instance.AddMineral("Coal", 3);
        Host.Wait(1);
        Assert.Equal(2, new continueLevel().LoadData().Index);

        SceneManager.LoadScene(0);
        Host.Wait(2);
        Assert.NotNull(GameObject.Find("Continue"));
        Host.Command("click Continue");
        Host.Wait(4);
        Assert.Equal("Level_Test_01", SceneManager.GetActiveScene().name);
        Assert.True(SceneLoader.Instance.waitingForSpace);
    }

    // The loader holds "Level_Test_01" behind its screen until a key; a second load asked meanwhile is ignored; other
    // scenes fade in by themselves.
    [Fact]
    public void LoaderWaitsForAKeyOnTheLevelOnlyAndIgnoresCallsWhileLoading()
    {
        InProcess.Load(0);
        PlayerPrefs.SetString("PlayedTutorial", "Yea");
        Host.Wait(2);
        Host.Command("click Start");
        SceneLoader.Instance.LoadScene(3);
        Host.Wait(6);
        Assert.Equal("Level_Test_01", SceneManager.GetActiveScene().name);
        Assert.True(SceneLoader.Instance.loadingScreenGroup.gameObject.activeSelf);
        Assert.True(SceneLoader.Instance.isLoading);
        Host.Command("key Space");
        Host.Wait(1);
        Assert.False(SceneLoader.Instance.loadingScreenGroup.gameObject.activeSelf);
        Assert.False(SceneLoader.Instance.isLoading);
        Assert.False(PauseMenuManager.GameIsPause);

        Host.Command("key Escape");
        Assert.True(PauseMenuManager.GameIsPause);
        Assert.True(PauseMenuManager.Instance.pauseMenuUI.activeInHierarchy);
        Host.Command("click MainMenu");
        Host.Wait(4);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.False(SceneLoader.Instance.isLoading);
    }

    // A language picked in Options is saved, reloads the menu and reaches the logo (Japanese has its own); the reload's
    // own dropdown setting does not save or reload again.
    [Fact]
    public void LanguageChangeReloadsTheMenuAndSwapsTheLogo()
    {
        InProcess.Load(0);
        Host.Wait(2);
        var logo = GameObject.Find("Logo").GetComponent<Image>();
        Assert.Equal("Logo", logo.sprite.name);
        Host.Command("click Options");
        Host.Command("set languageDropdown 7");
        Host.Wait(5);
        Assert.Equal(7, PlayerPrefs.GetInt("Language"));
        Assert.Equal("Japanese", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.Equal("Logo_JP", GameObject.Find("Logo").GetComponent<Image>().sprite.name);
        Assert.False(SceneLoader.Instance.isLoading);
        Assert.Equal(7, SettingsManager.instance.languageDropdown.value);
        I2.Loc.LocalizationManager.CurrentLanguage = "English"; // as a new process starts
        Restart();
        Host.Wait(1);
        Assert.Equal("Japanese", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.Equal("Logo_JP", GameObject.Find("Logo").GetComponent<Image>().sprite.name);
    }

    // Volumes go to the mixer in decibels and come back from PlayerPrefs at the next start; a volume of zero starts muted.
    [Fact]
    public void VolumesReachTheMixerAndAreAppliedAtTheNextStart()
    {
        InProcess.Load(0);
        Host.Wait(1);
        Host.Command("click Options");
        Host.Command("set musicSlider 0.5");
        Host.Command("set sfxSlider 0");
        Assert.Equal(-6.02f, Mixer("MusicVolume"), 2);
        Restart();
        Host.Wait(1);
        Assert.Equal(0.5f, SettingsManager.instance.musicSlider.value);
        Assert.Equal(-6.02f, Mixer("MusicVolume"), 2);
        Assert.Equal(-80f, Mixer("SFXVolume"));
        Assert.Equal(0f, Mixer("MasterVolume"));
    }
}

public class JobMenuPartsTests
{
    // The menu's helper parts act when a scene holds them: the panel show fades its panels in and gives the music volume
    // back when closed, the loading tips cycle, Arabic text is shaped, the text font follows the language, the menu
    // animator gets both flags, OpenScene loads by index and Quit quits on Escape.
    [Fact]
    public void MenuHelperPartsActWhenASceneHoldsThem()
    {
        InProcess.Load(0);
        Host.Wait(1);
        var root = new GameObject("Parts", typeof(RectTransform));
        var panel = new GameObject("Panel", typeof(RectTransform), typeof(CanvasGroup));
        panel.transform.SetParent(root.transform);
        root.SetActive(false);
        var show = root.AddComponent<ShowUIObjects>();
        show.elements = new[] { panel.GetComponent<CanvasGroup>() };
        show.EditSound = false;
        AudioManager.Instance.musicSource.volume = 0.7f;
        root.SetActive(true);
        Host.Wait(1.5f);
        Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
        root.SetActive(false);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("MusicVolume"), 3);

        var tips = new GameObject("Tips", typeof(BagroundImages), typeof(TextMeshProUGUI));
        var bg = tips.GetComponent<BagroundImages>();
        bg.text = tips.GetComponent<TextMeshProUGUI>();
        bg.texts.AddRange(new[] { "Tip A", "Tip B" });
        Host.Wait(0.35f);
        Assert.Equal("Tip B", bg.text.text);
        Host.Wait(0.35f);
        Assert.Equal("Tip A", bg.text.text);

        I2.Loc.LocalizationManager.CurrentLanguage = "SCH";
        var label = new GameObject("Label", typeof(TextMeshProUGUI));
        label.GetComponent<TextMeshProUGUI>().text = "سلام";
        label.AddComponent<FixArabicTextMeshPro>();
        label.AddComponent<WatchLocalizedText>();
        Host.Wait(0.1f);
        Assert.NotEqual("سلام", label.GetComponent<TextMeshProUGUI>().text);
        Assert.Same(AudioManager.Instance.scFont, label.GetComponent<TextMeshProUGUI>().font);
        I2.Loc.LocalizationManager.CurrentLanguage = "English";

        var anim = new GameObject("MenuAnim", typeof(Animator), typeof(IN_Done_MMS));
        anim.GetComponent<IN_Done_MMS>().animator = anim.GetComponent<Animator>();
        anim.GetComponent<IN_Done_MMS>().IN_Done_MM();
        Assert.True(anim.GetComponent<Animator>().GetBool("Triggered IN") && anim.GetComponent<Animator>().GetBool("Normal"));

        new GameObject("Open", typeof(OpenScene)).GetComponent<OpenScene>().LoadSceneByIndex(3);
        Host.Wait(0.5f);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        new GameObject("Quit", typeof(Quit));
        Host.Command("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    // In a scene without the audio manager (the power tree opened by itself) a panel show leaves the music alone; the
    // two-pass loader darkens once: its loading music plays on and its loading scene opens and stays.
    [Fact]
    public void APanelWithoutAudioAndTheTwoPassLoaderActOnce()
    {
        InProcess.Load(3);
        var errors = 0;
        Application.LogCallback count = (m, s, t) => { if (t == LogType.Exception) errors++; };
        Application.logMessageReceived += count;
        try
        {
            var panel = new GameObject("Panel", typeof(RectTransform), typeof(ShowUIObjects));
            Host.Wait(0.5f);
            panel.SetActive(false);
            Assert.Equal(0, errors);
        }
        finally { Application.logMessageReceived -= count; }

        var loader = Build.Fill(new GameObject("Loader", typeof(AudioSource), typeof(LoadingScene)), true).GetComponent<LoadingScene>();
        Build.Set(loader, "LoadingSceneName", "Story");
        loader.LoadSceneByName("MainMenu");
        Host.Wait(0.8f);
        Assert.True(loader.GetComponent<AudioSource>().time > 0.4f);
        Host.Wait(0.6f);
        Assert.True(SceneManager.GetSceneByName("Story").isLoaded);
    }
}
