/*
 * Plays a StorySequence on a UI canvas, one step at a time. PlayStep clears the previous step's
 * elements and sets per-step music. A coroutine then spawns image or text prefabs in ascending
 * order, fades each one in with DOTween, optionally waits and fades it out, and finally turns
 * navigation back on. Next and Back fade the visible elements out, move currentStepIndex and call
 * PlayStep again. Stepping past the last step, or holding Escape long enough when allowed, loads
 * the configured next scene. The stepPlaying flag is shared by these paths and blocks Next, Back
 * and Restart while a step or a transition is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using I2.Loc;

public class StorySequenceManager : MonoBehaviour
{
    /// <summary>
    /// Source of the steps and of the next scene. Start logs an error and does nothing else when it
    /// is unassigned; every other method expects it to be set.
    /// </summary>
    [Header("Data")]
    public StorySequence sequence;

    /// <summary>
    /// Instantiated under canvasRect for each element. The image prefab is expected to hold an
    /// ImageElementView, with an Image beside it, in its children; the text prefab a
    /// TextMeshProUGUI. Content setup is skipped when that component is not found.
    /// </summary>
    [Header("UI Prefabs")]
    public GameObject imageElementPrefab;
    public GameObject textElementPrefab;

    /// <summary>
    /// Parent of every spawned element. When left empty, Start takes the RectTransform of a Canvas
    /// found in the scene.
    /// </summary>
    [Header("Canvas")]
    public RectTransform canvasRect;

    [Header("Navigation Buttons")]
    public Button nextButton;      // assign in inspector (still clickable for explicit next)
    /// <summary>
    /// Optional. When set, showing and hiding fades this group; otherwise the button's GameObject
    /// is toggled.
    /// </summary>
    public CanvasGroup nextButtonGroup;
    public Button backButton;      // assign in inspector
    public CanvasGroup backButtonGroup;
    public Button restartButton;      // assign in inspector
    public CanvasGroup restartButtonGroup;

    [Header("Audio")]
    public AudioSource sfxSource;     // one-shot sfx player
    public AudioSource musicSource;   // background music player (looped)

    // internal
    int currentStepIndex = 0;
    /// <summary>
    /// Every element spawned for the current step, in spawn order. FadeOutAllAndProceed fades them
    /// and ClearActiveElements destroys them.
    /// </summary>
    List<GameObject> activeElements = new List<GameObject>();
    /// <summary>
    /// Cleared only when PlayElementsRoutine has run through every element of the step;
    /// RestartSequence does not reset it.
    /// </summary>
    bool stepPlaying = false; // prevents multiple presses while animating (except escape)

    [Header("Options")]
    public bool allowSkipAll = true;
    /// <summary>
    /// Seconds Escape has been held without release; any frame with the key up resets it to zero.
    /// </summary>
    private float escHoldTime = 0f;
    /// <summary>
    /// With 0.8 at 60 fps, about 48 consecutive frames of Escape reach the threshold.
    /// </summary>
    public float escHoldDuration = 0.8f;

    void Start()
    {
        if (sequence == null) { Debug.LogError("[StorySequenceManager] No sequence assigned."); return; }

        // Stops music from AudioManager, so only musicSource plays during the story.
        if (AudioManager.Instance)
        {
            AudioManager.Instance.StopMusic();

        }

        // default canvas
        if (canvasRect == null)
        {
            var c = FindObjectOfType<Canvas>();
            if (c) canvasRect = c.GetComponent<RectTransform>();
        }

        if (nextButton != null)
        {
            // RemoveAllListeners first, so that listeners set in the inspector or by an earlier
            // call are not doubled.
            nextButton.onClick.RemoveAllListeners();
            nextButton.onClick.AddListener(NextPressed);
        }

        if (backButton != null)
        {
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(GoBackPressed);
        }

        if (restartButton != null)
        {
            restartButton.onClick.RemoveAllListeners();
            restartButton.onClick.AddListener(RestartSequence);

            // The restart button is shown at once and no code path hides it again.
            SetNavigationButtonInteractability(restartButton, restartButtonGroup, true, true);
        }

        // start at first step
        PlayStep(currentStepIndex);
    }

    /// <summary>
    /// Skipping needs Escape held continuously for escHoldDuration, and only while allowSkipAll is
    /// true.
    /// </summary>
    void Update()
    {
        if (!allowSkipAll) return;
        if (Input.GetKey(KeyCode.Escape))
        {
            escHoldTime += Time.deltaTime;
            if (escHoldTime >= escHoldDuration)
            {
                SkipAllAndFinish();
            }
        }
        else
        {
            escHoldTime = 0f;
        }

    }
    /// <summary>
    /// An out-of-range index ends the sequence instead of throwing. Otherwise it hides Next and
    /// Back, clears the previous step's elements, sets music and starts the element coroutine,
    /// which brings navigation back when it is done.
    /// </summary>
    void PlayStep(int index)
    {
        if (index < 0 || index >= sequence.steps.Count)
        {
            FinishSequence();
            return;
        }

        currentStepIndex = index;

        // hideWhenOff is true, so buttons without a CanvasGroup are deactivated and buttons with
        // one fade to zero.
        SetNextInteractable(false, true);
        SetBackInteractable(false, true);

        StoryStep step = sequence.steps[currentStepIndex];
        stepPlaying = true;

        ClearActiveElements();

        // Start background music if any (per-step)
        if (musicSource)
        {
            // Music is per step: a step without a clip stops any music left over from the previous
            // step.
            if (step.backgroundMusic != null)
            {
                musicSource.clip = step.backgroundMusic;
                musicSource.loop = true;
                musicSource.Play();
            }
            else
            {

                musicSource.Stop();

            }
        }

        // optional step-start SFX
        if (sfxSource && step.stepStartSFX)
        {
            sfxSource.PlayOneShot(step.stepStartSFX);
        }

        // play all elements in the background
        StartCoroutine(PlayElementsRoutine(step));
    }

    /// <summary>
    /// Elements run strictly one after another. Each element's delay, stay and optional fade-out
    /// finish before the next element begins. The fade-in is not awaited, so it overlaps the stay.
    /// Example: two elements, each with delay 0.5, stay 2, autoDisappear and fadeOut 1, take (0.5 +
    /// 2 + 1) × 2 = 7 s before navigation comes back.
    /// </summary>
    IEnumerator PlayElementsRoutine(StoryStep step)
    {
        // sort elements by order
        List<StoryElement> elements = new List<StoryElement>(step.elements);
        // Sorting a copy leaves the asset's list untouched. List.Sort is not stable, so elements
        // with equal order may come out in either order.
        elements.Sort((a, b) => a.order.CompareTo(b.order));

        int finishedCount = 0;

        foreach (var element in elements)
        {
            if (element.delayBeforeStart > 0f) yield return new WaitForSeconds(element.delayBeforeStart);

            GameObject go = null;
            // instantiate prefab based on type
            if (element.elementType == StoryElementType.Image)
            {
                go = Instantiate(imageElementPrefab, canvasRect);
                var view = go.GetComponentInChildren<ImageElementView>();
                if (view != null)
                {
                    view.SetImage(element.sprite);
                    // set size or native
                    if (element.imageSize != Vector2.zero)
                    {
                        var rt = view.GetComponent<RectTransform>();
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, element.imageSize.x);
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, element.imageSize.y);
                    }
                    else
                    {
                        view.GetComponent<Image>().SetNativeSize();
                    }
                }
            }
            else // Text
            {
                go = Instantiate(textElementPrefab, canvasRect);
                var tmp = go.GetComponentInChildren<TextMeshProUGUI>();
                if (tmp != null)
                {
                    // Read localized text:
                    tmp.text = LocalizationManager.GetTranslation($"Story/{element.text}");
                    tmp.fontSize = element.fontSize;


                }

            }

            // place it at normalized canvas position
            activeElements.Add(go);
            RectTransform rect = go.GetComponent<RectTransform>();
            // With both anchors at the same normalized point the element is pinned to that spot,
            // e.g. (0.5, 0.5) is the canvas centre. anchoredOffset then shifts it from there.
            rect.anchorMin = element.anchorPosition;
            rect.anchorMax = element.anchorPosition;
            rect.anchoredPosition = element.anchoredOffset;

            // ensure we have a canvas group for animations
            CanvasGroup cg = go.GetComponent<CanvasGroup>();
            // Added when missing so every element can be faded; FadeOutAllAndProceed and
            // ClearActiveElements also look up this component.
            if (!cg) cg = go.AddComponent<CanvasGroup>();

            // --- animate in ---
            cg.alpha = 0f;
            // optional small play sound for appear (use appearSFX or textSFX)
            if (sfxSource)
            {
                // appearSFX takes priority. textSFX plays only for text elements that have no
                // appearSFX.
                if (element.appearSFX != null)
                {
                    sfxSource.PlayOneShot(element.appearSFX);
                }
                else if (element.elementType == StoryElementType.Text && element.textSFX != null)
                {
                    sfxSource.PlayOneShot(element.textSFX);
                }
            }

            // Not awaited: the stay timer starts at the same moment as the fade-in.
            cg.DOFade(1f, element.fadeIn).SetEase(Ease.OutQuad);

            // --- stay visible (element-level view time) ---
            if (element.stay > 0f) yield return new WaitForSeconds(element.stay);

            // --- animate out (if requested on element) ---
            if (element.autoDisappear)
            {
                // Awaited, so the next element waits for this fade-out. Without autoDisappear the
                // element stays visible until the step is left.
                yield return cg.DOFade(0f, element.fadeOut).WaitForCompletion();
            }

            finishedCount++;
        }

        // after all elements completed (or their lifetimes expire), allow navigation again:
        stepPlaying = false;

        // enable both Next and Back for the new state
        SetNextInteractable(true, false);
        // Back stays hidden on the first step.
        bool canGoBack = currentStepIndex > 0;
        SetBackInteractable(canGoBack, true);
    }

    // ------------------------
    // Button handlers
    // ------------------------
    public void NextPressed()
    {
        // Ignored while a step is animating. Setting the flag here also blocks a second press
        // during the fade-out, until the next step's routine completes.
        if (stepPlaying) return;
        stepPlaying = true;

        // disable back during current step to avoid conflicting state (restore after step ready)
        SetBackInteractable(false, true);

        StartCoroutine(FadeOutAllAndProceed(goingNext: true));
    }

    public void GoBackPressed()
    {
        if (stepPlaying) return;
        if (currentStepIndex <= 0) return; // nothing to go back to
        stepPlaying = true;

        // disable next while moving back
        SetNextInteractable(false, true);
        SetBackInteractable(false, true);

        StartCoroutine(FadeOutAllAndProceed(goingNext: false));
    }

    /// <summary>
    /// Works only between steps. KillAll stops every DOTween tween, including the navigation button
    /// fades.
    /// </summary>
    public void RestartSequence()
    {
        if (stepPlaying) return;

        // 1) Kill any running tweens to avoid callbacks on destroyed objects
        DG.Tweening.DOTween.KillAll();

        // 2) Remove the currently visible step content
        ClearActiveElements();

        // 3) Stop the music
        if (musicSource) musicSource.Stop();

        // 4) Reset the step index
        currentStepIndex = 0;

        // 5) Play the first step
        PlayStep(currentStepIndex);
    }



    /// <summary>
    /// The fixed 0.45 s wait covers the 0.4 s fades. Elements are not destroyed here;
    /// ClearActiveElements destroys them when PlayStep runs. Elements already at alpha 0.01 or
    /// below are not faded.
    /// </summary>
    IEnumerator FadeOutAllAndProceed(bool goingNext)
    {
        // fade out both/all active elements quickly
        foreach (var go in activeElements)
        {
            if (go == null) continue;
            var cg = go.GetComponent<CanvasGroup>();
            if (cg != null && cg.alpha > 0.01f) cg.DOFade(0f, 0.4f);
        }

        yield return new WaitForSeconds(0.45f); // wait for fade out to finish

        // move index
        if (goingNext) currentStepIndex++;
        else currentStepIndex--;

        // bounds handling
        if (currentStepIndex >= sequence.steps.Count)
        {
            // finished
            FinishSequence();
            yield break;
        }

        // Only Back lowers the index, and GoBackPressed refuses at index 0.
        if (currentStepIndex < 0)
        {
            currentStepIndex = 0; // clamp
        }

        PlayStep(currentStepIndex);
    }

    /// <summary>
    /// With a CanvasGroup the button stays active: it fades over 0.25 s and its group's raycasts
    /// are turned on or off, and hideWhenOff is not used. DOKill first stops an older fade, so a
    /// quick hide then show do not fight. Without a group the GameObject is deactivated only when
    /// turning off with hideWhenOff true; with false it stays visible but not interactable.
    /// </summary>
    void SetNavigationButtonInteractability(Button button, CanvasGroup group, bool interactable, bool hideWhenOff)
    {
        if (!button) return;
        button.interactable = interactable;

        if (group)
        {
            // kill any running fade for this element & start the new one
            group.DOKill(false);
            group.DOFade(interactable ? 1f : 0f, 0.25f);
            group.interactable = interactable;
            group.blocksRaycasts = interactable;
        }
        else
        {
            button.gameObject.SetActive(interactable || !hideWhenOff);
        }
    }

    void SetNextInteractable(bool interactable, bool hideWhenOff)
    {
        SetNavigationButtonInteractability(nextButton, nextButtonGroup, interactable, hideWhenOff);
        // Relabels the button from its first child, which must exist. The last step gets the
        // MainMenu/playButton term and every other step gets Tutorial/next.
        var text = nextButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        if (text != null)
        {
            if (currentStepIndex == sequence.steps.Count - 1)
            {
                text.text = LocalizationManager.GetTranslation("MainMenu/playButton");
            }
            else
            {
                text.text = LocalizationManager.GetTranslation("Tutorial/next");
            }
        }
    }

    void SetBackInteractable(bool interactable, bool hideWhenOff)
    {
        SetNavigationButtonInteractability(backButton, backButtonGroup, interactable, hideWhenOff);
    }

    /// <summary>
    /// Kills each element's CanvasGroup tweens before destroying it, so no fade keeps targeting a
    /// destroyed component. Entries that are already destroyed are skipped.
    /// </summary>
    void ClearActiveElements()
    {
        foreach (var go in activeElements)
        {
            if (go)
            {
                DOTween.Kill(go.GetComponent<CanvasGroup>());
                Destroy(go);
            }
        }
        activeElements.Clear();
    }

    /// <summary>
    /// A scene name takes precedence over a build index. With no name and a negative index the
    /// story only logs and the canvas is left empty.
    /// </summary>
    void FinishSequence()
    {
        // final cleanup: stop music
        ClearActiveElements();
        if (musicSource) musicSource.Stop();

        // load next scene
        if (!string.IsNullOrEmpty(sequence.nextSceneName))
        {
            SceneManager.LoadScene(sequence.nextSceneName);
            return;
        }

        if (sequence.nextSceneBuildIndex >= 0)
        {
            SceneManager.LoadScene(sequence.nextSceneBuildIndex);
            return;
        }

        Debug.Log("Story finished.");
    }
    /// <summary>
    /// Makes the same scene choice as FinishSequence, but first kills all tweens, since it can run
    /// in the middle of a step while fades are active.
    /// </summary>
    public void SkipAllAndFinish()
    {
        // kill tweens and clear
        DG.Tweening.DOTween.KillAll();
        ClearActiveElements();
        if (musicSource != null) musicSource.Stop();
        if (!string.IsNullOrEmpty(sequence.nextSceneName)) { SceneManager.LoadScene(sequence.nextSceneName); return; }
        if (sequence.nextSceneBuildIndex >= 0) { SceneManager.LoadScene(sequence.nextSceneBuildIndex); return; }
        Debug.Log("Story skipped and finished.");
    }
}
