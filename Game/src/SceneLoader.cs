/*
 * Singleton that lives across scenes: it fades to black, shows a loading screen with a progress
 * bar, loads a scene asynchronously and fades back in. LoadScene starts the sequence, Update
 * drives the progress display and activates the scene, and the sceneLoaded handler finishes it.
 * For one named level it waits for any key and resumes the pause manager before fading in.
 * isLoading blocks overlapping loads until the final fade completes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using DG.Tweening;

public class SceneLoader : MonoBehaviour
{
    [Header("Fade Settings")]
    public Image fadeImage;
    public float fadeDuration = 0.8f;
    public CanvasGroup loadingScreenGroup;
    public Slider progressBar;
    public TextMeshProUGUI loadingText; 
    public static SceneLoader Instance;

    private AsyncOperation loadingOperation;
    public bool isLoading;
    public bool waitingForSpace;
    private float blinkSpeed = 2f;

    private void Awake()
    {
        // Later copies destroy themselves, so one loader survives scene changes.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // The first scene starts opaque black and fades in.
            fadeImage.color = new Color(0, 0, 0, 1);
            loadingScreenGroup.alpha = 0;
            loadingScreenGroup.gameObject.SetActive(false);
            fadeImage.DOFade(0, fadeDuration);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        //doing when loading
        if (isLoading && loadingOperation != null)
        {
            // Unity reports load progress only up to 0.9 while activation is held back, so
            // dividing by 0.9 maps it to 0–1; progress 0.45 shows 50%.
            float realProgress = Mathf.Clamp01(loadingOperation.progress / 0.9f);
            progressBar.value = realProgress;

            //Normal updating %
            if (!waitingForSpace && loadingText != null)
            {
                loadingText.text = $"Loading... {Mathf.RoundToInt(realProgress * 100)}%";
            }

            //automatically allow during 90%
            if (loadingOperation.progress >= 0.9f && !loadingOperation.allowSceneActivation)
            {
                // Activation is allowed as soon as loading reaches 0.9, so the scene switches
                // without input; any wait for a key happens after the switch.
                loadingOperation.allowSceneActivation = true;
            }

            //blinking + waiting for user input
            if (waitingForSpace && loadingText != null)
            {
                // PingPong on unscaled time keeps blinking while timeScale is 0; at speed 2 the
                // alpha goes 0 to 1 and back once per second.
                float alpha = Mathf.PingPong(Time.unscaledTime * blinkSpeed, 1f);
                Color c = loadingText.color;
                c.a = alpha;
                loadingText.color = c;

                // Any key, not only Space, ends the wait.
                if (Input.anyKeyDown)
                {
                    // Looked up in whichever scene is now loaded; it may be absent, so each use is
                    // null-checked.
                    var pauseManager = FindObjectOfType<PauseMenuManager>();

                    waitingForSpace = false;
                    loadingScreenGroup.gameObject.SetActive(false);

                    // Reset alpha to full
                    c.a = 1f;
                    loadingText.color = c;

                    // Resume game immediately BEFORE fade/animations
                    if (pauseManager != null)
                    {
                        pauseManager.ResumeGame();
                    }

                    fadeImage.DOFade(0, fadeDuration).OnComplete(() =>
                    {
                        // isLoading stays true until this fade ends, so LoadScene calls made
                        // during the fade are ignored.
                        isLoading = false;
                        if (pauseManager != null)
                        {
                            pauseManager.DelayedStart();
                        }
                        EnablePlayerInput();
                    });
                }
            }
        }
    }

    /// <summary>
    /// Ignored while a load runs. The async load only starts after the fade to black completes, so
    /// the old scene is hidden first.
    /// </summary>
    public void LoadScene(int sceneID)
    {
        if (isLoading) return;

        isLoading = true;
        DisablePlayerInput();

        fadeImage.DOFade(1, fadeDuration).OnComplete(() =>
        {
            loadingScreenGroup.gameObject.SetActive(true);
            loadingScreenGroup.alpha = 0;
            loadingScreenGroup.DOFade(1, fadeDuration);

            progressBar.value = 0;
            if (loadingText != null)
                loadingText.text = "Loading...";

            loadingOperation = SceneManager.LoadSceneAsync(sceneID);
            // Holds the scene at 0.9 until Update allows activation.
            loadingOperation.allowSceneActivation = false;

        });
    }

    private void OnSceneLoadedHandler(Scene scene, LoadSceneMode mode)
    {
        // Only this scene name waits for a key press; every other scene fades out on its own.
        if (scene.name == "Level_Test_01") 
        {
            loadingText.text = "Press Space to continue...";
            waitingForSpace = true;

            var pauseManager = FindObjectOfType<PauseMenuManager>();
            if (pauseManager != null)
            {
                // DelayedStart is called here and again after the final fade on the key-press
                // path.
                pauseManager.DelayedStart();
            }
            
        }
        else
        {
            
            loadingScreenGroup.DOFade(0, fadeDuration).OnComplete(() =>
            {
                loadingScreenGroup.gameObject.SetActive(false);

                fadeImage.DOFade(0, fadeDuration).OnComplete(() =>
                {
                    isLoading = false;
                    EnablePlayerInput();
                });
            });
        }
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled or destroyed loader stops receiving
        // load events.
        SceneManager.sceneLoaded += OnSceneLoadedHandler;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoadedHandler;
    }

    private void DisablePlayerInput()
    {
    }

    private void EnablePlayerInput()
    {
    }

    /// <summary>
    /// Maps a scene file name, with no folder or extension, to its build index by scanning Build
    /// Settings in order. Returns the first match, or -1 with an error log.
    /// </summary>
    public int GetSceneIndexByName(string sceneName)
    {
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            string path = SceneUtility.GetScenePathByBuildIndex(i);
            string name = Path.GetFileNameWithoutExtension(path);
            if (name == sceneName)
            {
                return i;
            }
        }
        Debug.LogError($"Scene '{sceneName}' not found in Build Settings!");
        return -1;
    }
}
