/*
 * Drives a level's tutorial as a chain of TutorialStepSO assets. Each step is cloned at runtime
 * and its localized dialog is shown in a prompt panel placed by promptPosition. A TutorialTarget
 * with a matching targetID is highlighted, and the manager then waits for the step's trigger.
 * Triggers come from a key press, an Invoke timer, the proceed button, or the public
 * OnEventTriggered, OnAreaEntered and OnSkipPressed calls. Each advance goes through GoToStep,
 * which scales the panel out and then shows the next or alternate step. The static
 * CurrentStepNumber counts the steps shown and selects hard-coded scene actions for particular
 * numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using I2.Loc;
using DG.Tweening;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the last instance to wake wins.
    /// </summary>
    public static TutorialManager Instance;
    /// <summary>
    /// Static, so it outlives this instance. Awake resets it to forceStepNumber and every ShowStep
    /// increments it before using it, so forceStepNumber 0 makes the first step number 1.
    /// </summary>
    public static int CurrentStepNumber;
    public int forceStepNumber;
    [SerializeField] private TutorialStepSO lastStep;
    public TutorialStepSO startingStep;     // First step asset
    /// <summary>
    /// Clone of the active asset. The code writes objectToHighlight, triggerType and
    /// alternateCondition on it, and those writes stay off the project asset.
    /// </summary>
    private TutorialStepSO currentStep;     // Runtime copy
    private TutorialHighlighter currentHighlighter;
    /// <summary>
    /// Gates only the key check in Update; the timer and event paths check currentStep directly.
    /// </summary>
    private bool waitingForTrigger = false;

    public TextMeshProUGUI dialogText;
    public RectTransform promptPanel;
    [SerializeField] private Button proceedButton;
    [SerializeField] private List<Block> blocksInTutorial;
    public Digger diggerForTutorial;
    [SerializeField] private EnemyBase angryEnemy;
    private void Awake()
    {
        Instance = this;

        CurrentStepNumber = forceStepNumber;
        // Pulsing scale of proceed button
        proceedButton.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    void Start()
    {
        // Sets the PlayedTutorial key as soon as the scene starts, not when the tutorial ends.
        PlayerPrefs.SetString("PlayedTutorial", "Yea");
        proceedButton.onClick.AddListener(OnProceedButtonClick);
        StartTutorial(startingStep);
    }

    public void StartTutorial(TutorialStepSO firstStep)
    {
        currentStep = Instantiate(firstStep);
        ShowStep(currentStep);
    }

    /// <summary>
    /// Receives the fresh clone already stored in currentStep, so step and currentStep are the same
    /// object here.
    /// </summary>
    void ShowStep(TutorialStepSO step)
    {
        CurrentStepNumber++;
        Debug.Log("Tutorial step is: " + CurrentStepNumber);
        VerticalLayoutGroup vertGroup = dialogText.transform.parent
        .GetComponent<VerticalLayoutGroup>();
        ArrowIndicator.Instance.DisableTheIndicator();

        // The proceed button is visible only for ProceedButton steps; OnEventTriggered can show it
        // later for EventShowButton steps.
        if (currentStep.triggerType != TriggerType.ProceedButton) proceedButton.gameObject.SetActive(false);
        else proceedButton.gameObject.SetActive(true);

        dialogText.text = LocalizationManager.GetTranslation("Tutorial/" + step.dialogText);
        // The first child is scaled to zero almost at once, then grows to one over 0.15 s. The
        // layout rebuild sizes the vertical group to the new text in the same frame.
        promptPanel.transform.GetChild(0).DOScale(Vector3.zero, 0.01f);
        promptPanel.gameObject.SetActive(true);
        promptPanel.transform.GetChild(0).DOScale(Vector3.one, 0.15f)
            .SetEase(Ease.InSine);
        LayoutRebuilder.ForceRebuildLayoutImmediate(vertGroup.GetComponent<RectTransform>());

        // The pivot matches the anchor, so the offset is measured from the panel's own corner. For
        // example, TopRight puts the panel's top-right corner 120 units left of and 300 units
        // below the canvas top-right.
        switch (step.promptPosition)
        {
            case PromptPosition.TopRight:
                promptPanel.anchorMin = promptPanel.anchorMax = new Vector2(1f, 1f);
                promptPanel.pivot = new Vector2(1f, 1f);
                promptPanel.anchoredPosition = new Vector2(-120, -300);
                break;

            case PromptPosition.TopLeft:
                promptPanel.anchorMin = promptPanel.anchorMax = new Vector2(0f, 1f);
                promptPanel.pivot = new Vector2(0f, 1f);
                promptPanel.anchoredPosition = new Vector2(160, -180);
                break;

            case PromptPosition.BottomRight:
                promptPanel.anchorMin = promptPanel.anchorMax = new Vector2(1f, 0f);
                promptPanel.pivot = new Vector2(1f, 0f);
                promptPanel.anchoredPosition = new Vector2(-20, 20);
                break;

            case PromptPosition.BottomLeft:
                promptPanel.anchorMin = promptPanel.anchorMax = new Vector2(0f, 0f);
                promptPanel.pivot = new Vector2(0f, 0f);
                promptPanel.anchoredPosition = new Vector2(20, 20);
                break;

            case PromptPosition.Center:
                promptPanel.anchorMin = promptPanel.anchorMax = new Vector2(0.5f, 0.5f);
                promptPanel.pivot = new Vector2(0.5f, 0.5f);
                promptPanel.anchoredPosition = new Vector2(0, 0);
                break;
        }

        // These actions are keyed to the count of steps shown, not to the step asset, so adding or
        // removing a step earlier in the chain changes which step runs them.
        if (CurrentStepNumber == 16)
        {
            PowerUpManager.Instance.OpenPowerUpUI();
            PowerUpUI.Instance.buttons[0].EnableCard();
            PowerUpUI.Instance.buttons[0].HighlightCard();
        }
        else if (CurrentStepNumber == 17) // Benefits Text
        {
            PowerUpManager.Instance.lastItem.ShowHighlight(true);
        }
        else if (CurrentStepNumber == 18) // Select The Powerup
        {
            PowerUpManager.Instance.lastItem.ShowHighlight(false);
            UIManager.Instance.ShowDiggerCard();
            UIManager.Instance.UpdateIconsLayout();
        }
        else if (CurrentStepNumber == 19) // Move Your Digger
        {
            diggerForTutorial.CurrentBlock = blocksInTutorial[0]; // Add the highlight effect
        }
        else if (CurrentStepNumber == 21) // Mine four blocks with selected party
        {
            UIManager.Instance.ShowCollectorCard();
            UIManager.Instance.UpdateIconsLayout();
        }
        else if (CurrentStepNumber == 24)
        {
            PhaseManager.Instance.DisableTimerIndicator();
            PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Preparing);
            angryEnemy.gameObject.SetActive(true);
            HealthbarUIController.Instance.ShowHighlight(true);
            PauseMenuManager.Instance.PauseGame(delay: 3, true);
        }
        else if (CurrentStepNumber == 26)
        {
            HealthbarUIController.Instance.ShowHighlight(false);
            FindObjectOfType<WaveIconFollower>().ShowHighlight(true);

        }
        else if (CurrentStepNumber == 27)
        {
            EconomyManager.Instance.AddMineral("Gold", 3);
            UIManager.Instance.ShowJunkTowerForTutorial();
            FindObjectOfType<WaveIconFollower>().ShowHighlight(false);

        }
        else if (CurrentStepNumber == 29)
        {
            UIManager.Instance.ExitBuildMode();
            UIManager.Instance.GetTowerButton(0).DisableHighlight();
        }
        else if (CurrentStepNumber == 31)
        {
            UIManager.Instance.ShowStartCombatButton();
            UIManager.startCombatIndicator.enabled = true;
        }
        else if (CurrentStepNumber == 41)
        {
            PauseMenuManager.Instance.PauseGame(delay: 1, true);
        }

        // Clears the previous step's highlight before searching for a new target.
        if (currentHighlighter != null)
        {
            currentHighlighter.ClearHighlight();
            currentHighlighter = null;
        }

        if (!string.IsNullOrEmpty(step.targetID))
        {
            // The first TutorialTarget found with a matching targetID becomes objectToHighlight.
            // Only that target's highlighter is used, and the search stops there.
            var targets = FindObjectsOfType<TutorialTarget>();
            foreach (var target in targets)
            {
                if (target.targetID == step.targetID)
                {
                    step.objectToHighlight = target.gameObject;

                    var highlighter = target.GetComponent<TutorialHighlighter>();
                    if (highlighter != null)
                    {
                        highlighter.Highlight();
                        currentHighlighter = highlighter;
                    }

                    break;
                }
            }
            if (step.objectToHighlight != null)
            {
                // Arrow placement per step number. Steps without a case keep the arrow off, since
                // ShowStep disabled it at the start. Step 23 also starts a 10 s mining phase, but
                // only when objectToHighlight is set.
                if (CurrentStepNumber == 4)
                {
                    ArrowIndicator.Instance.EnableTheIndicator(step.objectToHighlight.transform);
                }
                if (CurrentStepNumber == 5)
                {
                    ArrowIndicator.Instance.EnableTheIndicator(step.objectToHighlight.transform, bounce: true, offSet: 2);
                }
                if (CurrentStepNumber == 7)
                {
                    ArrowIndicator.Instance.EnableTheIndicator(step.objectToHighlight.transform, bounce: false);
                }
                if (CurrentStepNumber == 9)
                {
                    ArrowIndicator.Instance.EnableTheIndicator(step.objectToHighlight.transform, bounce: false);
                }

                if (CurrentStepNumber == 11)
                {
                    ArrowIndicator.Instance.EnableTheIndicator(step.objectToHighlight.transform, bounce: false);
                }
                if (CurrentStepNumber == 12)
                {
                    ArrowIndicator.Instance.EnableTheIndicator(step.objectToHighlight.transform, bounce: false);
                }
                if (CurrentStepNumber == 13)
                {
                    ArrowIndicator.Instance.EnableTheIndicator(step.objectToHighlight.transform, bounce: false);
                }
                if (CurrentStepNumber == 23)
                {
                    PhaseManager.Instance.phaseTimer = 10;
                    PhaseManager.Instance.EnableMiningPhase();
                    PhaseManager.Instance.EnableTimerIndicator();
                    ArrowIndicator.Instance.EnableTheIndicator(step.objectToHighlight.transform);
                }
                if (CurrentStepNumber == 20)
                {
                    ArrowIndicator.Instance.EnableTheIndicator(step.objectToHighlight.transform, bounce: false, offSet: 0.2f);
                }
            }


        }
        // Reset here, then armed again only for key and timer triggers; the other trigger types
        // advance from outside calls.
        waitingForTrigger = false;

        if (step.triggerType == TriggerType.InputKey)
        {
            waitingForTrigger = true;
        }
        else if (step.triggerType == TriggerType.Timer)
        {
            waitingForTrigger = true;
            // Timer in seconds through Invoke. GoToStep cancels it, so an early advance does not
            // leave a timer running for the next step.
            Invoke(nameof(OnTimerTrigger), step.timer);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)) GoToNextStep(); // Debug

        if (!waitingForTrigger || currentStep == null) return;

        // GetKeyDown fires once per press, so holding the key advances only one step.
        if (currentStep.triggerType == TriggerType.InputKey && Input.GetKeyDown(currentStep.requiredKey))
            GoToNextStep();
    }

    void OnTimerTrigger()
    {
        if (currentStep != null && currentStep.triggerType == TriggerType.Timer)
            GoToNextStep();
    }

    // --------- Externally Triggered Events ---------

    public void OnEventTriggered(string eventName)
    {
        // Checks run in this order. An EndLevel target ends the tutorial on any event. A matching
        // alternateCondition branches to alternateStep, or for EventShowButton steps turns the
        // step into a proceed-button step and shows the button. Otherwise an Event step advances
        // only on its requiredEvent.
        if (currentStep == null) return;
        if (currentStep.targetID == "EndLevel") { EndTutorial(); return; }

        if (currentStep.alternateStep != null && eventName == currentStep.alternateCondition
        && currentStep.triggerType != TriggerType.EventShowButton)
        {
            GoToStep(currentStep.alternateStep);
        }
        else if (currentStep.alternateStep != null && eventName == currentStep.alternateCondition
        && currentStep.triggerType == TriggerType.EventShowButton)
        {
            proceedButton.gameObject.SetActive(true);
            // Rewriting the clone makes the next ProceedButton event, sent by
            // OnProceedButtonClick, match alternateCondition on a non-EventShowButton step, so it
            // branches to alternateStep.
            currentStep.alternateCondition = "ProceedButton";
            currentStep.triggerType = TriggerType.ProceedButton;
        }
        else if (currentStep.triggerType == TriggerType.Event && currentStep.requiredEvent == eventName)
            GoToNextStep();

    }

    public void OnAreaEntered(string areaTag)
    {
        if (currentStep != null && currentStep.triggerType == TriggerType.Area && currentStep.areaTag == areaTag)
            GoToNextStep();
    }

    public void OnSkipPressed()
    {
        Debug.Log("Skip Presssedd");
        // Branches only when alternateCondition is the literal Skip; otherwise the press is only
        // logged.
        if (currentStep != null && currentStep.alternateStep != null && currentStep.alternateCondition == "Skip")
        {
            Debug.Log("Branching to alternateStep: " + currentStep.alternateStep.name);
            GoToStep(currentStep.alternateStep);
        }
        else
        {
            Debug.Log("No alternate step found or alternateConditn");
        }
    }

    void GoToNextStep()
    {
        // A null nextStep ends the chain: GoToStep then clears the dialog text and leaves no
        // current step, so all triggers are ignored afterwards.
        GoToStep(currentStep.nextStep);
    }

    void GoToStep(TutorialStepSO next)
    {
        // The step switch happens in the scale-out callback, 0.15 s later; a trigger arriving
        // meanwhile replaces the pending switch instead of queueing a second one.
        promptPanel.transform.GetChild(0).DOKill();
        promptPanel.transform.GetChild(0).DOScale(Vector3.zero, 0.15f)
        .SetEase(Ease.InSine)
        .OnComplete(() =>
        {
            // Hide current step
            promptPanel.gameObject.SetActive(false);
            // Cleared before ShowStep runs; ShowStep arms it again for key and timer steps.
            waitingForTrigger = false;
            CancelInvoke(nameof(OnTimerTrigger));

            if (currentHighlighter != null)
            {
                currentHighlighter.ClearHighlight();
                currentHighlighter = null;
            }

            // 🔥 Spawn new runtime copy of the step so Inspector stays unchanged
            currentStep = next != null ? Instantiate(next) : null;

            if (currentStep != null)
                ShowStep(currentStep);
            else
                dialogText.text = "";
        });

    }

    /// <summary>
    /// Besides the ProceedButton event, it clears the static pause flag and resumes AudioManager
    /// music, whatever the current step is.
    /// </summary>
    private void OnProceedButtonClick()
    {
        OnEventTriggered("ProceedButton");
        PauseMenuManager.GameIsPause = false;
        if (AudioManager.Instance)
        {
            AudioManager.Instance.ResumeMusic();

        }
    }

    private void EndTutorial()
    {
        // Unlocks an achievement when the manager exists, then resumes the game before loading
        // build index 0 through SceneLoader.
        if (AchievementsManager.Instance) { AchievementsManager.Instance.UnlockSteamAchievement("NEW_ACHIEVEMENT_1_0"); }

        PauseMenuManager.Instance.ResumeGame();
        SceneLoader.Instance.LoadScene(0);
    }
}
