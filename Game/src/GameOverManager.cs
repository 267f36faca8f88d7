using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end-of-match screen, on the prefab UIManager instantiates into the HUD. A win unlocks this
/// level's towers, saves the level to continue from and offers the next level; a loss offers a
/// retry. Both offer the main menu.
/// </summary>
public class GameOverManager : MonoBehaviour
{
    public static GameOverManager Instance;

    /// <summary>
    /// Raised once, when the match ends, before the panel shows. Static, so listeners must
    /// unsubscribe when they are disabled.
    /// </summary>
    public static event Action OnGameOver;

    [Header("Panels")]
    [SerializeField] private GameObject winPanel;
    [SerializeField] private GameObject losePanel;
    [SerializeField] private uiUnlockTower unlockTowerUI;

    [Header("Buttons")]
    [SerializeField] private Button retryButton;
    [SerializeField] private Button mainMenuButton;
    [SerializeField] private Button nextLevelButton;

    private bool isGameOver;

    private void Awake()
    {
        // Each HUD gets a new copy of the prefab, so the newest copy is the one in use.
        Instance = this;

        if (winPanel != null) winPanel.SetActive(false);
        if (losePanel != null) losePanel.SetActive(false);

        if (retryButton != null)
        {
            retryButton.onClick.RemoveAllListeners();
            retryButton.onClick.AddListener(Retry);
        }
        if (mainMenuButton != null)
        {
            mainMenuButton.onClick.RemoveAllListeners();
            mainMenuButton.onClick.AddListener(GoToMainMenu);
        }
        if (nextLevelButton != null)
        {
            nextLevelButton.onClick.RemoveAllListeners();
            nextLevelButton.onClick.AddListener(LoadNextLevel);
            nextLevelButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the first call counts: later calls (the coal check repeats every frame, the last wave
    /// and the lives can both end the match) are ignored.
    /// </summary>
    public void ShowGameOverUI(bool won)
    {
        if (isGameOver)
            return;
        isGameOver = true;

        OnGameOver?.Invoke();

        if (won)
            SaveProgress();

        if (AudioManager.Instance != null)
            AudioManager.Instance.PlayMusic(won ? SoundKey.Victory_Music : SoundKey.Defeat_Music);

        if (UIManager.Instance != null && UIManager.Instance.IsBuildMode())
            UIManager.Instance.ExitBuildMode();

        var parameters = new Dictionary<string, object>
        {
            { "gameDuration", GameTimer.Instance != null ? GameTimer.Instance.GetElapsedTime() : 0f },
            { "waveNumber", WaveManager.Instance != null ? WaveManager.Instance.currentWaveIndex : 0 },
        };
        AnalyticsEvents.GamePlay(won ? "LevelWin" : "LevelLose", parameters);
        if (GameTimer.Instance != null)
            GameTimer.Instance.StopTimer();

        if (winPanel != null) winPanel.SetActive(won);
        if (losePanel != null) losePanel.SetActive(!won);

        bool hasNextLevel = won && MultiLevelManager.Instance != null && MultiLevelManager.Instance.NextLevelIndex() != 0;
        if (nextLevelButton != null)
            nextLevelButton.gameObject.SetActive(hasNextLevel);
        if (retryButton != null)
            retryButton.gameObject.SetActive(!won);

        // The match stops behind the panel: the player, the weapons and the towers read this flag
        // or the time scale.
        PauseMenuManager.GameIsPause = true;
        Time.timeScale = 0f;

        // Last: it fills the unlock rows from the lists by build index.
        if (unlockTowerUI != null && MultiLevelManager.Instance != null && TowerUnlockSystem.instance != null)
            unlockTowerUI.towerUnlock(won);
    }

    /// <summary>
    /// Unlocks the towers this level grants (saved to player_progress.json by TowerUnlockSystem)
    /// and records the next level for the main menu's continue button.
    /// </summary>
    private void SaveProgress()
    {
        if (MultiLevelManager.Instance == null)
            return;

        int thisLevel = MultiLevelManager.Instance.ThisLevelIndex();
        if (TowerUnlockSystem.instance != null
            && thisLevel >= 0 && thisLevel < TowerUnlockSystem.instance.globalUnlockConfig.levelsUnlock.Count)
        {
            TowerUnlockSystem.instance.UnlockTowersForLevel(thisLevel);
        }

        int nextLevel = MultiLevelManager.Instance.NextLevelIndex();
        if (nextLevel > 0)
        {
            new continueLevel().SaveData(new ConteniueLevelNumber { LevelName = "Level " + nextLevel, Index = nextLevel });
        }
    }

    private void Retry()
    {
        PauseMenuManager.GameIsPause = false;
        UIManager.Instance.RestartGame();
    }

    private void GoToMainMenu()
    {
        PauseMenuManager.GameIsPause = false;
        Time.timeScale = 1f;
        SceneLoader.Instance.LoadScene(0);
    }

    private void LoadNextLevel()
    {
        PauseMenuManager.GameIsPause = false;
        Time.timeScale = 1f;
        SceneLoader.Instance.LoadScene(MultiLevelManager.Instance.NextLevelIndex());
    }
}
