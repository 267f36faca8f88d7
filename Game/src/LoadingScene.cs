/*
 * A persistent scene-transition controller driven by LoadingState. The first LoadSceneBy call
 * additively loads the loading scene with activation held back, then fades a black screen in.
 * Behind the black screen it starts music and unloads the old scene. After TimeToBlackScreenGo
 * seconds, SetBlackFalse releases activation and the screen fades out. A fake progress bar then
 * fills and a second LoadSceneAsync pass loads the target. When that load is ready, OpenScene
 * (from the button or automatically) fades to black again. There the loading UI is hidden and the
 * target activates.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    [SerializeField]
    private string LoadingSceneName = "Loading";
    public bool buttonToOpenNewScene = false;
    [Header("UI")]
    public Slider Bar;
    public Button NextSceneButton;
    public Image blackScreen;
    public float TimeToBlackScreenGo = 1f;
    /// <summary>
    /// LoadSceneBy raises this to 1, the end of the first fade-out raises it to 2, and OpenScene
    /// resets it to 0. BlackScreen and LoadSceneAsync branch on these values.
    /// </summary>
    public int LoadingState = 0;
    private AudioSource source
    {
        get
        {
            // Looked up on every access, so an AudioSource must sit on this same object.
            return GetComponent<AudioSource>();
        }
    }

    [Header("Effects")] public AudioClip loadingMusic;

    private AsyncOperation _op;
    private bool SetBlackScreen = false;
    private bool fadeLocked = false;
    private string nextScene;
    public static LoadingScene instance;
    string activeScene;
    int loadingscreenIndex;

    private void Awake()
    {
        instance = this;
        // Keeps this controller alive while the scene it started in is unloaded during the
        // transition.
        DontDestroyOnLoad(gameObject);
    }

    public void LoadSceneByName(string SceneName)
    {
        nextScene = SceneName;
        LoadingState++;
        NextSceneButton.interactable = false;
        activeScene = SceneManager.GetActiveScene().name;

        StartCoroutine(LoadSceneAsync(SceneName));
    }

    public void LoadSceneByIndex(int index)
    {
        // Resolves the build index to a scene name, because the coroutine, FakeLoading and
        // unloading all work by name.
        string sceneName = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(index));

        nextScene = sceneName;
        LoadingState++;
        NextSceneButton.interactable = false;
        activeScene = SceneManager.GetActiveScene().name;

        StartCoroutine(LoadSceneAsync(sceneName));
    }

    private IEnumerator LoadSceneAsync(string SceneName)
    {
        AsyncOperation op;

        // State 1 loads the loading scene first. Later states load the requested scene itself.
        if (LoadingState > 1)
            op = SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);
        else
            op = SceneManager.LoadSceneAsync(LoadingSceneName, LoadSceneMode.Additive);

        op.priority = -1;
        // Activation stays held until SetBlackFalse releases it once the screen is black.
        op.allowSceneActivation = false;

        while (!op.isDone)
        {
            // Unity stops progress at 0.9 while activation is held, so 0.9 / 0.9 clamps to 1 and
            // means ready.
            if (Mathf.Clamp01(op.progress / 0.9f) >= 1)
            {
                // The fade is armed once per operation, not on every frame it waits to activate.
                if (LoadingState == 1 && _op != op)
                {
                    blackScreen.gameObject.SetActive(true);
                    fadeLocked = false;
                    SetBlackScreen = true;
                    _op = op;
                }
                else if (LoadingState > 1)
                {
                    _op = op;

                    Bar.value = Bar.maxValue;
                    NextSceneButton.interactable = true;

                    if (!buttonToOpenNewScene)
                    {
                        // Reached every frame while waiting. After the first call LoadingState is
                        // 0, so neither branch fires again.
                        OpenScene(); // НОВАЯ СЦЕНА            
                    }
                }
            }

            // The loop ends only after activation is allowed and the scene finishes loading.
            yield return null;
        }
    }

    private void Update()
    {
        BlackScreen();
        FakeLoading();
    }

    float barValue = 0;
    bool isFakeLoad = false;

    void FakeLoading()
    {
        if (!isFakeLoad)
            return;
        // The bar rises 5 units per second. With a maxValue of 10, it passes 9 after about 1.8
        // seconds and the real load starts.
        barValue += Time.deltaTime * 5;
        Bar.value = barValue;

        if (barValue > Bar.maxValue - 1)
        {
            isFakeLoad = false;
            // LoadingState is now 2, so this pass loads nextScene directly.
            StartCoroutine(LoadSceneAsync(nextScene));
        }
    }

    public void BlackScreen()
    {
        if (!fadeLocked == true)
        {
            if (blackScreen == null)
                return;

            // The target is 1.3 so that MoveTowards can pass the 1.1 threshold. From 0 at 4 per
            // second that takes about 0.275 seconds.
            float alpha = SetBlackScreen == true ? 1.3f : 0f;
            float newAlpha = Mathf.MoveTowards(blackScreen.color.a, alpha, 4 * Time.deltaTime);

            blackScreen.color = new Color(blackScreen.color.r, blackScreen.color.g, blackScreen.color.b, newAlpha);

            if (SetBlackScreen == true && newAlpha >= 1.1f)
            {
                Bar.value = 0;   
                SetBlackScreen = false;
                // fadeLocked stops the fade loop until SetBlackFalse re-enables it after
                // TimeToBlackScreenGo seconds.
                fadeLocked = true;
                Invoke("SetBlackFalse", TimeToBlackScreenGo);
                // A nonzero state means the first transition, so the old scene is unloaded behind
                // the black screen. State 0 means the final transition, so the loading UI is
                // hidden instead.
                if (LoadingState != 0)
                {   
                    source.clip = loadingMusic;
                    source.Play();
                    SceneManager.UnloadSceneAsync(activeScene);
                    
                }
                else
                {
                    Bar.gameObject.SetActive(false);
                    source.Stop();
                    NextSceneButton.gameObject.SetActive(false);
                }
            }
            else if (SetBlackScreen == false && newAlpha <= 0f)
            {
                blackScreen.gameObject.SetActive(false);
                fadeLocked = true;

                // The first fade-out ending starts the fake bar, which leads to the real load of
                // the target.
                if (LoadingState == 1)
                {
                    LoadingState++;
                    Bar.gameObject.SetActive(true);
                    isFakeLoad = true;

                    if (buttonToOpenNewScene) 
                        NextSceneButton.gameObject.SetActive(true);  
                }

                if (LoadingState == 0)
                {
                    SceneManager.UnloadSceneAsync(LoadingSceneName);
                }
            }
        }
    }

    void SetBlackFalse()
    {
        fadeLocked = false;

        SceneManager.UnloadSceneAsync(LoadingSceneName);

        if (_op != null)
        {
            // Releases whichever operation _op holds: the loading scene on the first pass and the
            // target on the second.
            if (_op.allowSceneActivation == false)
            {
                _op.allowSceneActivation = true;
            }
        }

    }

    public void OpenScene()
    {
        // Does nothing until a load has reached the ready point and stored _op.
        if (_op != null)
        {
            blackScreen.gameObject.SetActive(true);
            fadeLocked = false;
            SetBlackScreen = true;
            LoadingState = 0;
        }
    }
}
