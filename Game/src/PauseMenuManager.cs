/*
 * Toggles a pause menu with Escape and offers pause, resume, options and return-to-menu actions.
 * Pausing runs in a coroutine that can wait in unscaled time, then shows the menu, sets the shared
 * GameIsPause flag and may notify a tutorial. Start schedules a resume 0.2 seconds later, which
 * hides both panels and sets the time scale to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class PauseMenuManager : MonoBehaviour
{
    public static PauseMenuManager Instance;
    /// <summary>
    /// The flag is static, so it keeps its value across scenes; the delayed resume after Start sets
    /// it to false.
    /// </summary>
    public static bool GameIsPause = true;

    public GameObject pauseMenuUI;
    public GameObject optionsMenuUI;
    bool isPaused = false;
    private Coroutine pauseRoutine;
    [SerializeField] private Image backGround;
    void Awake()
    {
        // Each new instance overwrites Instance, so other code reaches the one that woke most
        // recently.
        Instance = this;
    }

    private void Start()
    {
        Invoke(nameof(DelayedStart), 0.2f);
    }

    public void DelayedStart()
    {
        ResumeGame();
    }

    void Update()
    {
        bool keyDown = Input.GetKeyDown(KeyCode.Escape);
        // Escape toggles only while a UIManager instance is present, and the return stops a resume
        // from falling through into PauseGame.
        if (keyDown && UIManager.Instance)
        {
            if (isPaused)
            {
                ResumeGame();
                return;
            }
            PauseGame();
        }
    }

    public void ResumeGame()
    {
        GameIsPause = false;
        backGround.enabled = false;
        if(AudioManager.Instance != null)
        {
        }
        pauseMenuUI.SetActive(false);
        optionsMenuUI.SetActive(false);
        Time.timeScale = 1f;
        isPaused = false;

    }
    public void PauseGame(float delay = 0f, bool noUI = false)
    {
        if (TutorialManager.Instance == null)
        {
            backGround.enabled = true;
        }
        // A second pause call cancels the pending one, so only the latest delay and noUI choice
        // take effect.
        if (pauseRoutine != null)
            StopCoroutine(pauseRoutine);

        pauseRoutine = StartCoroutine(PauseAfterDelay(delay, noUI));
    }

    private IEnumerator PauseAfterDelay(float delay, bool noUI)
    {
        if (delay > 0f)
            yield return new WaitForSecondsRealtime(delay);

        if (AudioManager.Instance != null)
        {
        }

        // With noUI the game is marked paused but the pause panel is not shown.
        if (noUI)
        {
            GameIsPause = true;
        }
        else
        {
            pauseMenuUI.SetActive(true);
            optionsMenuUI.SetActive(false);
            GameIsPause = true;

        }

        isPaused = true;
        pauseRoutine = null;

        if (TutorialManager.Instance != null)
        {
            Debug.Log("Stop time");
            TutorialManager.Instance.OnEventTriggered("stopTime");
        }
    }

    public void ShowOptions()
    {
        optionsMenuUI.SetActive(true);
    }

    public void CloseOptions()
    {
        optionsMenuUI.SetActive(false);
    }

    public void LoadMainMenu()
    {
        // Analytics report a tutorial game with its current step when a TutorialManager exists;
        // GameTimer and WaveManager instances must exist here.
        string type = "NormalGame";
        int tutorialStep = 0;
        if (TutorialManager.Instance)
        {
            type = "TutorialGame";
            tutorialStep = TutorialManager.CurrentStepNumber;
        }
        AnalyticsEvents.GamePlay("ToMainMenu", new Dictionary<string, object> {
        { "type", type },
        { "gameDuration", GameTimer.Instance.GetElapsedTime() },
        { "waveNumber", WaveManager.Instance.currentWaveIndex },
        {"tutorialstep",tutorialStep }
        });
        // The time scale is set back to 1 before build index 0 loads.
        Time.timeScale = 1f;
        SceneLoader.Instance.LoadScene(0);
    }
}
