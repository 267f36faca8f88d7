/*
 * Builds and drives the gameplay HUD. A single instance persists across scene loads and
 * instantiates the health, mineral, phase-timer, start-combat, tower and worker panels under fixed
 * child slots of the tagged gameplay canvas, caching the text, image and toggle references it
 * later writes to. Awake builds most panels. Start adds the worker grid and fills the tower and
 * worker buttons, or in tutorial mode hides the start-combat button and leaves the lists for the
 * tutorial methods. Update turns right-clicks and number keys into build-mode exits, deselection
 * or tower selection through the object placer, while other systems call the public methods to
 * refresh lives, minerals, phase icons and the start-combat button.
 */
using static CollectorBase;
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run. Other code reaches the HUD through it.
    /// </summary>
    public static UIManager Instance;

    private ObjectPlacer objectPlacer;

    [Header("Towers Buttons Settings")]
    [SerializeField] private RectTransform buttonsPrefab;
    [SerializeField] private TowerButton buttonPrefab;
    private Transform buttonContainer;
    
    /// <summary>
    /// Found by tag in Awake. Every panel is parented under fixed child indices of this canvas's
    /// first child, so reordering that hierarchy breaks all the lookups below.
    /// </summary>
    private Canvas GameplayCanvas;
    
    [Header("Health Settings")]
    [SerializeField] private RectTransform healthBarPrefab;
    private Image healthFillImage;
    
    [Header("GameOver Settings")]
    [SerializeField] private GameOverManager gameOverPrefab;
    
    /// <summary>
    /// Changed only through BuildModeSwitch, so every change also raises OnBuildModeChanged.
    /// </summary>
    private bool isBuildMode = false;
    private int currentSelectedTower;

    [Header("Start Combat Button Settings")]
    public Button startCombatPrefab;
    private Button startCombatButton;
    private TextMeshProUGUI combatButtonText1;
    private TextMeshProUGUI combatButtonText2;
    private Toggle startCombatCheck;

    [Header("workers Buttons Settings")]
    [SerializeField] private WorkerButton workerButtonPrefab;
    [SerializeField] private RectTransform workerButtonsGridLayoutPrefab;
    private RectTransform workerButtonsGridLayout;

    [Header("Combat UI Settings")]
    [SerializeField] private RectTransform combatHolderPrefab;
    private RectTransform combatHolder;

    [Header("Mineral Settings")]
    [SerializeField] private RectTransform mineralUIGroupPrefab;
    private TextMeshProUGUI goldText;
    private TextMeshProUGUI techPartsText;
    private TextMeshProUGUI gemText;

    [Header("Phase UI Settings")]
    [SerializeField] private RectTransform phaseTimerPrefab;
    private TextMeshProUGUI phaseTimerText;
    private GameObject miningIcon;
    private GameObject combatIcon;
    private GameObject preparingIcon;
    /// <summary>
    /// Filled in Awake with three images from the phase-timer prefab. Index 0 and 2 come from child
    /// 2's children 1 and 2, and index 1 comes from child 0.
    /// </summary>
    public static Image[] uiToChangeColor;
    
    [SerializeField] private ArrowIndicator arrowIndicatorUIPrefab;
    public static ArrowIndicator gameArrowIndicator;
    public static TextMeshProUGUI waveCounter;
    public static Image timerIndicator;
    public static Image timerIndicatorArrow;
    public static Image startCombatIndicator;

    [Header("Settings Settings")]
    [SerializeField] private RectTransform pauseAndGameOverPrefab;
    
    [Header("Tooltip Settings")]
    [SerializeField] private RectTransform toolTipPrefab;
    
    [Header("PowerUps Settings")]
    [SerializeField] private RectTransform powerUpsUIPrefab;
    
    [Header("Units UIHud Settings")]
    [SerializeField] private RectTransform unitsUIHudPrefab;

    public Dictionary<GameObject, string> towerDescriptions = new ();
    private List<TowerButton> towerButtons = new ();
    /// <summary>
    /// Static and replaced with a new list in Start. PopulateWorkerList and the tutorial card
    /// methods append to it, so GetWorkerButton indices follow creation order.
    /// </summary>
    public static List<WorkerButton> workerButtons = new ();

    /// <summary>
    /// Raised by BuildModeSwitch with the new state, both on entering and on leaving build mode.
    /// </summary>
    public static event Action<bool> OnBuildModeChanged;
    
    void Awake()
    {
        // The first instance is kept across scene loads. A duplicate is destroyed and builds no HUD.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        
        // Both tagged objects must exist when Awake runs. FindWithTag returns null otherwise, and
        // the GetComponent call then throws before any HUD is built.
        objectPlacer = GameObject.FindWithTag("ObjectPlacer").GetComponent<ObjectPlacer>();
        GameplayCanvas = GameObject.FindWithTag("MainGamePlayCanvas").GetComponent<Canvas>();
        
        // Load Arrow Indicator UI
        gameArrowIndicator = Instantiate(arrowIndicatorUIPrefab, GameplayCanvas.transform);
        gameArrowIndicator.canvas = GameplayCanvas;
        
        // 加载设置/暂停/死亡界面 Instantiate Settings UI
        Instantiate(pauseAndGameOverPrefab, GameplayCanvas.transform);
        
        // 加载powerUpsUI Instantiate powerUpsUI
        Instantiate(powerUpsUIPrefab, GameplayCanvas.transform);

        // Slots under canvas child 0/2 are fixed: 0 is status, 2 is phase, 3 is units, 4 is tower
        // buttons and 5 is start combat.
        var statusHolder = GameplayCanvas.transform.GetChild(0).GetChild(2).GetChild(0);
        // 加载血量UI Instantiate Health UI
        RectTransform healthTransform = Instantiate(healthBarPrefab, statusHolder);
        // The fill image sits two levels down in the health bar prefab. UpdateLives writes its
        // fillAmount.
        healthFillImage  = healthTransform.transform.GetChild(0).GetChild(0).GetComponent<Image>();
        // 加载左下角矿物UI Instantiate Mineral UI
        RectTransform mineralTransform = Instantiate(mineralUIGroupPrefab, statusHolder);
        // Mineral prefab children 0, 1 and 2 hold the gold, tech and gem counters, each with its
        // text as first child.
        goldText = mineralTransform.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        techPartsText = mineralTransform.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>();
        gemText = mineralTransform.transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>();
        
        // 加载右上角阶段UI Instantiate Phase UI
        var phaseHolder = GameplayCanvas.transform.GetChild(0).GetChild(2).GetChild(2);
        RectTransform phaseTimerTransform = Instantiate(phaseTimerPrefab, phaseHolder);
        // Child 3 of the phase prefab groups the timer text and the three icons that the
        // Enable*PhaseUI methods switch between.
        phaseTimerText = phaseTimerTransform.transform.GetChild(3).GetChild(0).GetComponent<TextMeshProUGUI>();
        miningIcon = phaseTimerTransform.transform.GetChild(3).GetChild(1).gameObject;
        combatIcon = phaseTimerTransform.transform.GetChild(3).GetChild(2).gameObject;
        preparingIcon = phaseTimerTransform.transform.GetChild(3).GetChild(3).gameObject;
        waveCounter = phaseTimerTransform.transform.GetChild(4).GetComponent<TextMeshProUGUI>();
        timerIndicator = phaseTimerTransform.transform.GetChild(5).GetComponent<Image>();
        timerIndicatorArrow = phaseTimerTransform.transform.GetChild(6).GetComponent<Image>();
        uiToChangeColor = new Image[3];
        uiToChangeColor[0] = phaseTimerTransform.transform.GetChild(2).GetChild(1).GetComponent<Image>();
        uiToChangeColor[1] = phaseTimerTransform.transform.GetChild(0).GetComponent<Image>();
        uiToChangeColor[2] = phaseTimerTransform.transform.GetChild(2).GetChild(2).GetComponent<Image>();
        
        // 加载右下角开始战斗UI Instantiate Start Combat UI
        var startCombatHolder = GameplayCanvas.transform.GetChild(0).GetChild(2).GetChild(5);
        startCombatButton = Instantiate(startCombatPrefab, startCombatHolder);
        combatButtonText1 = startCombatButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        combatButtonText2 = startCombatButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
        // Child 2 is the auto-start toggle read by IsAutoStartChecked. Child 3 is the indicator
        // that DisableStartCombatButton hides.
        startCombatCheck = startCombatButton.transform.GetChild(2).GetComponent<Toggle>();
        startCombatIndicator = startCombatButton.transform.GetChild(3).GetComponent<Image>();
        
        // 加载底部炮塔UIs Instantiate Towers buttons
        var buttonsHolder = GameplayCanvas.transform.GetChild(0).GetChild(2).GetChild(4);
        RectTransform buttonsTransform = Instantiate(buttonsPrefab, buttonsHolder);
        // With the pivot at the bottom-right corner, the bar's right edge is placed 380 units left
        // of its anchor.
        buttonsTransform.pivot = new Vector2(1, 0);
        buttonsTransform.anchoredPosition = new Vector2(-380, 0);
        buttonContainer = buttonsTransform.transform.GetChild(0);

        var commonHolder = GameplayCanvas.transform.GetChild(0).GetChild(2);
        //加载游戏结束UI Instantiate Game over UI
        Instantiate(gameOverPrefab, commonHolder);
        
        // 加载底部NPCUIs Instantiate Units buttons
        Instantiate(unitsUIHudPrefab, commonHolder);
    }
    
    void Start()
    {
        // 加载左下角NPCUIs Instantiate NPC UIs
        var unitsHolder = GameplayCanvas.transform.GetChild(0).GetChild(2).GetChild(3);
        
        // The worker grid is the combat holder's first child, and all worker buttons are
        // instantiated into it.
        combatHolder = Instantiate(combatHolderPrefab, unitsHolder);
        workerButtonsGridLayout = combatHolder.transform.GetChild(0).GetComponent<RectTransform>();
        
        towerButtons = new List<TowerButton>();
        workerButtons = new List<WorkerButton>();

        // Without a tutorial manager, the tower and worker buttons are built at once and a match
        // start is logged; a scene named "Desert" logs "Match Desert Start". In tutorial mode both
        // lists stay empty and the start-combat button is hidden.
        if (TutorialManager.Instance == null)
        {
            PopulateTowerList();
            PopulateWorkerList();
            var sceneName = "Match " + SceneManager.GetActiveScene().name + " Start";
            var parameters = new Dictionary<string, object> {
                {"difficulty", "normal"},
            };
            AnalyticsEvents.GamePlay(sceneName, parameters);
        }
        else
        {
            startCombatButton.gameObject.SetActive(false);
            var parameters = new Dictionary<string, object> {
                {"difficulty","normal"},
            };
            AnalyticsEvents.GamePlay("TutorialStart", parameters);
        }

        // The match always begins unpaused.
        PauseMenuManager.GameIsPause = false;
    }

    void Update()
    {
        // A right-click leaves build mode when it is on. Otherwise it only clears the tower button
        // selection.
        if (Input.GetMouseButtonDown(1) && isBuildMode)
        {
            ExitBuildMode();
        }
        else if (Input.GetMouseButtonDown(1))
        {
            DeselectTowersButton();
        }
        
        // All towers' quick selection via 1-9 keys.
        if (objectPlacer.towerPrefabs != null)
        {
            // Keys 1 to 9 map to the first nine tower prefabs, because Alpha1 + i is the key for
            // index i. Pressing 3 selects towerPrefabs[2], and towers past the ninth have no key.
            var count = Mathf.Min(objectPlacer.towerPrefabs.Count, 9);
            for (var i = 0; i < count; i++)
            {
                if (!Input.GetKeyDown(KeyCode.Alpha1 + i))
                    continue;
                if (TowerUnlockSystem.instance == null)
                    continue;
                
                var tower = objectPlacer.towerPrefabs[i];
                // Missing or locked towers are ignored. A key selection always passes building
                // size 0.
                if (tower != null && TowerUnlockSystem.instance.IsTowerUnlocked(tower.turretStats.turretName))
                    SelectTower(tower, 0);
            }
        }
    }

    public void ExitBuildMode()
    {
        // Turning the flag off first lets listeners react before the preview is destroyed and the
        // buttons are reset.
        BuildModeSwitch(false);
        ObjectPlacer.Instance.DestroyPreview();
        DeselectTowersButton();
    }

    public void BuildModeSwitch(bool tickOn)
    {
        isBuildMode = tickOn;
        OnBuildModeChanged?.Invoke(isBuildMode);
    }

    /// <summary>
    /// unloadEverything shows every tower as unlocked whatever its unlock state. Old children are
    /// destroyed and towerButtons is cleared, so calling this a second time lists only the new
    /// buttons.
    /// </summary>
    public void PopulateTowerList(bool unloadEverything = false)
    {
        foreach (Transform child in buttonContainer)
        {
            // Destroy takes effect at the end of the frame, so removing children here does not
            // disturb the loop.
            Destroy(child.gameObject);
        }
        towerButtons.Clear();

        for (var i = 0; i < objectPlacer.towerPrefabs.Count; i++)
        {
            var towerPrefab = objectPlacer.towerPrefabs[i];
            // Needs TowerUnlockSystem.instance to be set. Button i always stands for
            // towerPrefabs[i].
            var isUnlocked = TowerUnlockSystem.instance.IsTowerUnlocked(towerPrefab.turretStats.turretName);
            var button = Instantiate(buttonPrefab, buttonContainer);
            button.Setup(i, unloadEverything || isUnlocked, towerPrefab.unlockInLevel);
            towerButtons.Add(button);
        }
    }

    private void PopulateWorkerList()
    {
        // One button is made per worker in CollectorBase, each set up with its list index.
        for (var i = 0; i < CollectorBase.Instance.workers.Count; i++)
        {
            var button = Instantiate(workerButtonPrefab, workerButtonsGridLayout);
            button.Setup(i);
            workerButtons.Add(button);
        }
    }
    
    // TUTORIAL:

    public void ShowJunkTowerForTutorial()
    {
        for (var i = 0; i < 1; i++)
        {
            // Adds one unlocked, highlighted button for tower index 0, passing -1 as the unlock
            // level. Existing buttons are not cleared.
            var button = Instantiate(buttonPrefab, buttonContainer);
            button.Setup(i, true, -1);
            button.EnableHighlight();
            towerButtons.Add(button);
        }
    }

    public void SelectTower(TurretBase tower, int buildingSize)
    {
        // Selection is ignored during the Mining and Defending phases, so building can start only
        // in the other phases.
        if (PhaseManager.Instance.currentPhase is PhaseManager.Phase.Mining or PhaseManager.Phase.Defending)
            return;
        
        objectPlacer.SetBuildingTileSize(buildingSize);
        var towerIndex = objectPlacer.towerPrefabs.IndexOf(tower);
        objectPlacer.currentObjectIndex = towerIndex;
        
        // Create preview
        objectPlacer.CreatePreview();

        // The gamble tower gets its preview created and destroyed at once, and it never turns
        // build mode on.
        if (tower && tower.turretStats.turretName == "gambleTower")
        {
            objectPlacer.DestroyPreview();
            return;
        }
        BuildModeSwitch(true);
    }

    public bool IsBuildMode()
    {
        return isBuildMode;
    }

    public void UpdateLives()
    {
        healthFillImage.fillAmount = CollectorBase.Instance.HealthFillAmount();
    }

    public void RestartGame()
    {
        // Restores normal time before the match scene is reloaded.
        Time.timeScale = 1;
        SceneLoader.Instance.LoadScene((int)SceneTable.MatchScene);
    }

    public void ShowStartCombatButton(Action onClick)
    {
        startCombatButton.interactable = true;
        // The red tint marks the button as ready. DisableStartCombatButton turns it grey again.
        startCombatButton.image.color = new Color32(188, 15, 15, 255);
        combatButtonText1.color = new Color32(188, 15, 15, 255);
        combatButtonText2.color = new Color32(188, 15, 15, 255);
        
        // Add animation to highlight start combat button
        startCombatButton.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        
        // Old listeners are removed first, so repeated calls never stack handlers and a click runs
        // only the latest onClick.
        startCombatButton.onClick.RemoveAllListeners();
        startCombatButton.onClick.AddListener(() =>
        {
            onClick?.Invoke();
            
            // Stop highlight animation
            startCombatButton.transform.DOKill();
            startCombatButton.transform.localScale = Vector3.one;
        });
    }

    public TowerButton GetTowerButton(int index)
    {
        return towerButtons[index];
    }

    public void ShowDiggerCard()
    {
        var button = Instantiate(workerButtonPrefab, workerButtonsGridLayout);
        button.Setup((int)WorkerType.Digger);
        button.ShowHighlight();
        workerButtons.Add(button);
    }
    
    public void ShowCollectorCard()
    {
        var button = Instantiate(workerButtonPrefab, workerButtonsGridLayout);
        button.Setup((int)WorkerType.Collector);
        button.ShowHighlight();
        workerButtons.Add(button);
    }
    
    public WorkerButton GetWorkerButton(int index)
    {
        return workerButtons[index];
    }
    
    public bool IsAutoStartChecked()
    {
        return startCombatCheck.isOn;
    }

    public void DisableStartCombatButton()
    {
        startCombatButton.interactable = false;
        startCombatButton.image.color = new Color32(128, 128, 128, 255);
        combatButtonText1.color = new Color32(128, 128, 128, 255);
        combatButtonText2.color = new Color32(128, 128, 128, 255);
        startCombatIndicator.enabled = false;
    }
    
    public void ShowStartCombatButton()
    {
        startCombatButton.gameObject.SetActive(true);
        // A click greys the button out and switches the phase to Defending.
        ShowStartCombatButton(() =>
        {
            DisableStartCombatButton();
            PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Defending);
        });
    }

    #region Mineral UI Text
    
    public void ShakeGoldText()
    {
        // OnKill runs when the shake ends, easing the text back to unit scale.
        goldText.transform.DOShakeScale(0.5f, 0.2f, 15, 90, true)
            .OnKill(() => goldText.transform.DOScale(Vector3.one, 0.2f));
    }
    
    public void ShakeTechpartsText()
    {
        techPartsText.transform.DOShakeScale(0.5f, 0.2f, 15, 90, true)
            .OnKill(() => techPartsText.transform.DOScale(Vector3.one, 0.2f));
    }
    
    public void ShakeGemText()
    {
        gemText.transform.DOShakeScale(0.5f, 0.2f, 15, 90, true)
            .OnKill(() => gemText.transform.DOScale(Vector3.one, 0.2f));
    }

    /// <summary>
    /// Types other than gold, tech and gem change nothing.
    /// </summary>
    public void UpdateMineralText(Mineral.MineralType type, string amount)
    {
        if (type == Mineral.MineralType.Gold)
            goldText.text = amount;
        if (type == Mineral.MineralType.Tech)
            techPartsText.text = amount;
        if (type == Mineral.MineralType.Gem)
            gemText.text = amount;
    }

    public void NotEnoughGold()
    {
        // The text stays red during a stronger shake. When the shake completes, it returns to
        // white and unit scale.
        goldText.color = Color.red;
        goldText.transform.DOShakeScale(0.5f, 0.3f, 10, 90, true).OnComplete(() =>
        {
            goldText.color = Color.white;
            goldText.transform.DOScale(Vector3.one, 0.2f);
        });
    }
    
    public void NotEnoughTech()
    {
        techPartsText.color = Color.red;
        techPartsText.transform.DOShakeScale(0.5f, 0.3f, 10, 90, true).OnComplete(() =>
        {
            techPartsText.color = Color.white;
            techPartsText.transform.DOScale(Vector3.one, 0.2f);
        });
    }

    #endregion
    #region Phase UI Text

    public void UpdatePhaseTimer(string amount)
    {
        phaseTimerText.text = amount;
    }

    public void EnableMiningPhaseUI()
    {
        miningIcon.SetActive(true);
        combatIcon.SetActive(false);
        preparingIcon.SetActive(false);
        // Only the mining phase shows the countdown text.
        phaseTimerText.gameObject.SetActive(true);
    }
    
    public void EnablePreparingPhaseUI()
    {
        miningIcon.SetActive(false);
        combatIcon.SetActive(false);
        preparingIcon.SetActive(true);
        phaseTimerText.gameObject.SetActive(false);
    }
    
    public void EnableDefendingPhaseUI()
    {
        miningIcon.SetActive(false);
        preparingIcon.SetActive(false);
        combatIcon.SetActive(true);
        phaseTimerText.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// The default -1 deselects every button. A valid index keeps that one button selected.
    /// </summary>
    public void DeselectTowersButton(int except = -1)
    {
        for (var i = 0; i < towerButtons.Count; i++)
        {
            // Deselect all except the one we want to keep selected
            if (except >= 0 && i == except)
                continue;

            towerButtons[i].DeSelectTower();
        }
    }

    // Update active icons in the bottom left corner.
    public void UpdateIconsLayout()
    {
        // Rebuilds the units slot (0/2/3) and everything under it, so grids resize after icons
        // change.
        var unitsHolder = GameplayCanvas.transform.GetChild(0).GetChild(2).GetChild(3).GetComponent<RectTransform>();
        ForceRebuildAllLayouts(unitsHolder);
    }
    
    /// <summary>
    /// Walks the tree depth-first and rebuilds each RectTransform that carries a LayoutGroup, a
    /// parent before its children. A null root returns at once.
    /// </summary>
    private static void ForceRebuildAllLayouts(RectTransform root)
    {
        if (root == null)
            return;

        if (root.GetComponent<LayoutGroup>() != null)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(root);
        }

        foreach (Transform child in root)
        {
            if (child is RectTransform childRect)
                ForceRebuildAllLayouts(childRect);
        }
    }
    
}
