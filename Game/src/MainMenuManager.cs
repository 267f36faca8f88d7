/*
 * Sets up the main menu and sends its button clicks to scene loads, the options panel or quitting.
 * Awake reads saved progress to decide whether Continue is offered, makes sure an audio manager
 * exists, and spawns the options panel whose PauseMenuManager the options handlers then drive.
 * Most handlers play a click through the AudioManager singleton, so it has to exist before a
 * button is pressed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    public RectTransform settingsprefab;
    private PauseMenuManager optionsUI;
    [SerializeField] private Transform discordButton;
    [SerializeField] AudioManager audioManagerPref;
    [SerializeField] private GameObject contiuneButton;
    ConteniueLevelNumber levelInfo;
    int playContinueLevel = 0;
    [SerializeField] private Button continurButtno;

    private void Awake()
    {
        continueLevel manager = new continueLevel();
        levelInfo = manager.LoadData();
        // Continue is offered only for a saved index above zero; otherwise playContinueLevel stays
        // 0 and the next block hides the continue button.
        if (levelInfo != null)
        {
            if (levelInfo.Index > 0)
            {
                contiuneButton.SetActive(true);
                playContinueLevel = levelInfo.Index;
            }
        }
        if (levelInfo == null || levelInfo.Index <= 0)
        {
            continurButtno.gameObject.SetActive(false);
        }
        // Spawns the audio prefab only when no AudioManager singleton exists yet.
        if (AudioManager.Instance == null)
        {
            Instantiate(audioManagerPref);
        }
        Time.timeScale = 1.0f;
        var canvas = GameObject.FindWithTag("MainGamePlayCanvas").GetComponent<Canvas>();
        // The panel is parented under the third child of the first child of the tagged canvas, and
        // GetChild throws if that hierarchy is shorter.
        var rect = Instantiate(settingsprefab, canvas.transform.GetChild(0).GetChild(2));
        optionsUI = rect.GetComponent<PauseMenuManager>();
        // Pulses the button up to scale 1.2 over half a second and back again; a loop count of -1
        // with Yoyo repeats this forever.
        discordButton.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    public void OnContinueClicked()
    {
        AudioManager.Instance.PlaySFX(SoundKey.UI_Click);
        SceneLoader.Instance.LoadScene(playContinueLevel);
    }

    public void OnTreeClicked()
    {
        AudioManager.Instance.PlaySFX(SoundKey.UI_Click);
        SceneManager.LoadScene(3);
    }
    public void OnStartClicked()
    {
        AudioManager.Instance.PlaySFX(SoundKey.UI_Click);
        int index = 1;

        // Any stored PlayedTutorial key, whatever its value, skips build index 1 and starts at
        // index 2.
        if (PlayerPrefs.HasKey("PlayedTutorial"))
        {
            index = 2;
        }
        SceneLoader.Instance.LoadScene(index);
    }

    public void OnTutorialClicked()
    {
        AudioManager.Instance.PlaySFX(SoundKey.UI_Click);
        SceneLoader.Instance.LoadScene(1);
    }

    public void OnOptionsClicked()
    {
        if (optionsUI != null)
        {
            optionsUI.ShowOptions();
        }
        AudioManager.Instance.PlaySFX(SoundKey.UI_Click);
    }

    public void OnCloseOptionsClicked()
    {
        if (optionsUI != null)
        {
            optionsUI.CloseOptions();
        }
        AudioManager.Instance.PlaySFX(SoundKey.UI_Click);
    }

    public void OnQuitClicked()
    {
        AudioManager.Instance.PlaySFX(SoundKey.UI_Click, 0, transform.position);
        Application.Quit();
        Debug.Log("Quit Game");
    }

    public void OnDiscordClicked()
    {
        AnalyticsEvents.ButtonClick("DiscordButton", "MainMenu");
        Debug.LogWarning("Steam is not initialized. Opening browser instead...");
        Application.OpenURL("https://discord.com/invite/example");
    }
}
