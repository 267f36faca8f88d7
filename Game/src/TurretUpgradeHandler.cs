/*
 * Lets the player pick a tower by clicking it and buy upgrades for it through a shared upgrade
 * panel. Hovering, reported by HoverAction events, turns on the outline in hoverColor. A left
 * click on a hovered tower either hands it to the gamble tower as its bet or, in the Preparing
 * phase, selects it, which freezes the player and wires the panel's special-upgrade buttons to
 * SpecialUpgradeTurret. One static selectedObject is shared by every instance, so selecting a
 * tower first deselects the previous one. Buying an upgrade, or a right click away from the tower,
 * calls Deselect, which restores movement and hides the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(HoverAction))]
[RequireComponent(typeof(Outline))]
public class TurretUpgradeHandler : MonoBehaviour
{
    /// <summary>
    /// Outline colour while the cursor hovers; Update also treats this colour as the sign that the
    /// tower is hovered and may be clicked.
    /// </summary>
    public Color hoverColor = Color.white;
    /// <summary>
    /// Outline colour while selected; once set, the hover check in Update fails, so clicking an
    /// already selected tower does nothing.
    /// </summary>
    public Color selectColor = Color.red;

    /// <summary>
    /// Shared by all towers: at most one is selected at a time, and Deselect only acts on the
    /// instance stored here.
    /// </summary>
    public static TurretUpgradeHandler selectedObject;
    Outline myOutline;
    TurretBase turretBase;
    /// <summary>
    /// Indices (0, 1, 2) of special upgrades already bought on this tower; Select uses them to mark
    /// or hide those buttons so they can't be bought twice.
    /// </summary>
    System.Collections.Generic.List<int> selectedSpecialUpgrades;
    /// <summary>
    /// Set only after Select gets past the tutorial gate; it keeps DisableOutline from hiding the
    /// outline and lets right clicks deselect.
    /// </summary>
    private bool isSelected = false;

    LayerMask targetLayer;

    public EventSystem eventSystem;
 /// <summary>
 /// Visuals turned on by index when the matching special upgrade is bought.
 /// </summary>
 [SerializeField] private System.Collections.Generic.List<UnityEngine.GameObject> upgradeMeshes;


    void Start()
    {
        turretBase = GetComponent<TurretBase>();
        myOutline = GetComponent<Outline>();
        selectedSpecialUpgrades = new System.Collections.Generic.List<int>();

        var hover = GetComponent<HoverAction>();
        if (hover != null)
        {
            // Hover events drive the outline, and the outline colour in turn gates left clicks in
            // Update.
            hover.OnHoverEnter += EnableOutline;
            hover.OnHoverExit += DisableOutline;
        }

        targetLayer = LayerMask.GetMask("Building");
    }

    private void Update()
    {
        Vector3 rayOrigin = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(rayOrigin);

        // All three conditions must hold: outline on, outline in hover colour (hovered but not
        // selected), and the pointer not over UI, so clicks on the upgrade panel don't reselect.
        if (Input.GetMouseButtonDown(0)) // Left click
        {
            // Simple visual check
            if (myOutline.enabled && myOutline.OutlineColor == hoverColor && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                // Clears the other tower's outline and panel state before this one takes over the
                // shared panel.
                if (selectedObject != null && selectedObject != this)
                    selectedObject.Deselect();

                // With the gamble tower picked on the build bar, the clicked tower becomes its bet.
                if (turretBase != null && !UIManager.Instance.IsBuildMode() && ObjectPlacer.Instance.towerPrefabs[ObjectPlacer.Instance.currentObjectIndex] is GambleTower && !(turretBase is GambleTower))
                    SelectForGamble();
                else if (turretBase != null && turretBase.turretStats.turretName != "gambleTower" && PhaseManager.Instance.currentPhase == PhaseManager.Phase.Preparing)
                {
                    // Select can return early during the tutorial, so isSelected is checked before
                    // the player is frozen.
                    this.Select();
                    // Stop the player while the tower is selected
                    if (isSelected)
                        PlayerController.Instance.moveSpeed = 0f;
                }
            }
        }

        if (Input.GetMouseButtonDown(1))
        {
            RaycastHit hit;
            // A ray that hits nothing counts as a click on empty space and deselects. A hit on any
            // other collider also deselects, but a hit on this tower keeps it selected.
            if (Physics.Raycast(ray, out hit))
            {
                // --- SUCCESS: We clicked/Interacted with something ---

                // Logic: Only deselect if we clicked something OTHER than this tower
                // (Clicking "through" the UI finds the Upgrade Panel, not the tower, so we stay selected)
                if (hit.collider.gameObject != this.gameObject)
                {
                    if (isSelected)
                    {
                        this.Deselect();
                    }
                }
            }
            else
            {
                // --- FAIL: We clicked empty space ---
                if (isSelected)
                {
                    this.Deselect();
                }
            }
        }
    }

    void Select()
    {

        // Restores every special button to white, interactable, child 1 shown and wired to its own
        // index. Without this, grey or green states and listeners left by the previously selected
        // tower would carry over.
        ButtonsReset();
        // If tutorial is running, you can only upgrade if step is 30+ (e.g., "MoveToTurret")
        if (TutorialManager.Instance != null)
        {
            // Until tutorial step 30, clicks on towers are ignored. The reset above has already
            // run, but nothing is selected.
            if (TutorialManager.CurrentStepNumber < 30)
                return; // Block the click entirely!

            TutorialManager.Instance.OnEventTriggered("SelectTower");
        }

        selectedObject = this;
        UpgradeUI.Instance.ShowUpgrades.SetActive(true);
        // Fills the panel with this tower's damage, range and fire-rate levels plus the count of
        // special upgrades bought.
        UpgradeUI.Instance.GetAllUpgradesLevels(turretBase.DamageCurrentLevel, turretBase.AttackRangeCurrentLevel, turretBase.FirerateCurrentLevel, selectedSpecialUpgrades.Count, GetComponent<TurretBase>());
        isSelected = true;
        bool focusSet = false;
        myOutline.OutlineColor = selectColor;
        myOutline.enabled = true;
        // Gives the panel the tower's transform to work from.
        UpgradeUI.Instance.worldObject = this.transform;


        string testText = I2.Loc.LocalizationManager.GetTranslation("Upgrades/" + turretBase.turretStats.turretName + "Upgrade" + "01");

        // special upgrade button upgrade style
        if (turretBase.upgradeStyleShowOne)
        {
            // Captured by the three delegates below, so the buttons pass 0, 1 and 2 to
            // SpecialUpgradeTurret.
            int upgradeIndex = 0;

            // show the specific three upgrades,
            UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(0).gameObject.SetActive(true);
            UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(1).gameObject.SetActive(true);
            UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(2).gameObject.SetActive(true);

            // click listener
            UnityEngine.UI.Button firstBtn = UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(0).GetComponent<UnityEngine.UI.Button>();
            // Listeners are cleared first because the buttons are shared by all towers; otherwise
            // one click would upgrade every tower that was ever selected.
            firstBtn.onClick.RemoveAllListeners();
            firstBtn.onClick.AddListener(delegate { SpecialUpgradeTurret(upgradeIndex); });

            UnityEngine.UI.Button secondBtn = UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>();
            secondBtn.onClick.RemoveAllListeners();
            secondBtn.onClick.AddListener(delegate { SpecialUpgradeTurret(upgradeIndex + 1); });

            UnityEngine.UI.Button lastBtn = UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(2).GetComponent<UnityEngine.UI.Button>();
            lastBtn.onClick.RemoveAllListeners();
            lastBtn.onClick.AddListener(delegate { SpecialUpgradeTurret(upgradeIndex + 2); });

            // if insufficient icon found
            if (!EconomyManager.Instance.CanAffordMineral(0, 2))
            {
                // Greyed when 2 tech can't be afforded; buttons already bought are turned green
                // further down, so bought ones show green even when tech is short.
                firstBtn.GetComponent<UnityEngine.UI.Image>().color = Color.gray;
                firstBtn.interactable = false;

                secondBtn.GetComponent<UnityEngine.UI.Image>().color = Color.gray;
                secondBtn.interactable = false;

                lastBtn.GetComponent<UnityEngine.UI.Image>().color = Color.gray;
                lastBtn.interactable = false;
            }

            // btn text
            // first
            firstBtn.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = I2.Loc.LocalizationManager.GetTranslation("Upgrades/" + turretBase.turretStats.turretName + "Upgrade" + "0" + (upgradeIndex + 1));
            // The key is "Upgrades/" + turretName + "Upgrade0" + n. For a turret named Foo, this
            // first button reads "Upgrades/FooUpgrade01", and its tooltip reads
            // "Upgrades/FooUpgradeDes01".
            firstBtn.transform.GetComponent<TooltipTrigger>().body = I2.Loc.LocalizationManager.GetTranslation("Upgrades/" + turretBase.turretStats.turretName + "UpgradeDes" + "0" + (upgradeIndex + 1));
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(firstBtn.gameObject);

            // second
            secondBtn.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = I2.Loc.LocalizationManager.GetTranslation("Upgrades/" + turretBase.turretStats.turretName + "Upgrade" + "0" + (upgradeIndex + 2));
            secondBtn.transform.GetComponent<TooltipTrigger>().body = I2.Loc.LocalizationManager.GetTranslation("Upgrades/" + turretBase.turretStats.turretName + "UpgradeDes" + "0" + (upgradeIndex + 2));
            // Each SetSelectedGameObject call replaces the previous one, so focus ends on the last
            // button.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(secondBtn.gameObject);

            // last
            lastBtn.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = I2.Loc.LocalizationManager.GetTranslation("Upgrades/" + turretBase.turretStats.turretName + "Upgrade" + "0" + (upgradeIndex + 3));
            lastBtn.transform.GetComponent<TooltipTrigger>().body = I2.Loc.LocalizationManager.GetTranslation("Upgrades/" + turretBase.turretStats.turretName + "UpgradeDes" + "0" + (upgradeIndex + 3));
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(lastBtn.gameObject);

            if (selectedSpecialUpgrades.Contains(0))
            {
                firstBtn.GetComponent<UnityEngine.UI.Image>().color = Color.green;
                firstBtn.interactable = false;
                // Child 1 of a bought button is hidden along with turning it green and
                // non-interactable.
                firstBtn.transform.GetChild(1).gameObject.SetActive(false);
            }
            if (selectedSpecialUpgrades.Contains(1))
            {
                secondBtn.GetComponent<UnityEngine.UI.Image>().color = Color.green;
                secondBtn.interactable = false;
                secondBtn.transform.GetChild(1).gameObject.SetActive(false);
            }
            if (selectedSpecialUpgrades.Contains(2))
            {
                lastBtn.GetComponent<UnityEngine.UI.Image>().color = Color.green;
                lastBtn.interactable = false;
                lastBtn.transform.GetChild(1).gameObject.SetActive(false);
            }

            // DISABLE UPGRADE SELECTION TO PROCEED TO NEXT TUTORIAL
            focusSet = true;
            if (TutorialManager.Instance != null)
            {
                // At tutorial step 30, only the first special upgrade can be used.
                if (TutorialManager.CurrentStepNumber == 30)
                {
                    secondBtn.GetComponent<UnityEngine.UI.Image>().color = Color.gray;
                    secondBtn.interactable = false;

                    lastBtn.GetComponent<UnityEngine.UI.Image>().color = Color.gray;
                    lastBtn.interactable = false;
                }
            }
        }
        else // usual all three special upgrade btn upgrade style
        {
            // Every child of specialUpgradeBtns is handled, not just three; bought upgrades are
            // hidden here rather than turned green.
            for (int i = 0; i < UpgradeUI.Instance.specialUpgradeBtns.transform.childCount; i++)
            {
                // A copy is needed because a C# for-loop variable is shared across iterations.
                // Without it, every delegate would see i after the loop ends, which is childCount.
                int upgradeIndex = i;

                if (selectedSpecialUpgrades.Contains(upgradeIndex))
                {
                    // if found current upgrade stage, disable the upgraded btn and skip
                    UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(i).gameObject.SetActive(false);
                }
                else
                {
                    // activate all
                    UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(i).gameObject.SetActive(true);

                    // click listener
                    UnityEngine.UI.Button btn = UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(i).GetComponent<UnityEngine.UI.Button>();
                    btn.onClick.RemoveAllListeners();

                    btn.onClick.AddListener(delegate { SpecialUpgradeTurret(upgradeIndex); });

                    // if insufficient icon found
                    if (!EconomyManager.Instance.CanAffordMineral(0, turretBase.turretStats.techPartToSpecialUpgrade))
                    {
                        btn.GetComponent<UnityEngine.UI.Image>().color = EconomyManager.Instance.notAffordableSpecialUpgrageColor;
                    }
                    else
                    {
                        // affordable
                        btn.GetComponent<UnityEngine.UI.Image>().color = EconomyManager.Instance.affordableSpecialUpgrageColor;
                    }

                    // btn text
                    btn.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = I2.Loc.LocalizationManager.GetTranslation("Upgrades/" + turretBase.turretStats.turretName + "Upgrade" + "0" + (i + 1));
                    btn.transform.GetComponent<TooltipTrigger>().body = I2.Loc.LocalizationManager.GetTranslation("Upgrades/" + turretBase.turretStats.turretName + "UpgradeDes" + "0" + (i + 1));

                    // Focus goes to the first button that isn't bought yet; e.g. with upgrade 0
                    // bought, button 1 gets focus.
                    if (!focusSet)
                    {
                        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(btn.gameObject);
                        focusSet = true;
                        print(btn + "2");
                    }
                }
            }
        }

        UpgradeUI.Instance.specialUpgradeBtns.SetActive(true);
    }

    void SelectForGamble()
    {
        // This turret becomes the bet, and build mode is switched on; the outline stays in
        // whatever colour hover left.
        ObjectPlacer.Instance.towerToGamble = turretBase;
        selectedObject = this;
        myOutline.enabled = true;
        UIManager.Instance.BuildModeSwitch(true);
    }

    public void Deselect()
    {
        // Calls on a tower that isn't the current selection do nothing, so any tower can call this
        // freely.
        if (selectedObject == this)
        {
            // Return to normal movement speed
            PlayerController.Instance.moveSpeed = 2.5f;

            EventSystem.current.SetSelectedGameObject(null);
            isSelected = false;
            myOutline.enabled = false;
            selectedObject = null;

            UpgradeUI.Instance.specialUpgradeBtns.SetActive(false);
            // Reset and hidden, because the panel is shared and the next Select fills it again.
            UpgradeUI.Instance.ResetAllUpgrades();
            UpgradeUI.Instance.ShowUpgrades.SetActive(false);
        }
    }

    public void UpgradeTurret(int upgradeIndex)
    {
        // A normal upgrade costs goldToNormalUpgrade gold and no tech; e.g. with a cost of 50, it
        // needs 50 gold. A failed check only plays the can't-afford sound.
        if (EconomyManager.Instance.CanAffordMineral(turretBase.turretStats.goldToNormalUpgrade, 0))
        {
            EconomyManager.Instance.SpendMineral("Gold", turretBase.turretStats.goldToNormalUpgrade);
            turretBase.Upgrade(upgradeIndex);

            // The panel closes after each purchase; the player clicks the tower again to see the
            // new levels.
            Deselect();
            return;
        }

        AudioManager.Instance.PlaySFX(SoundKey.UI_CantAfford, 0, transform.position);
    }

    public void SpecialUpgradeTurret(int upgradeIndex)
    {
        // A special upgrade always costs 2 tech here, whatever cost the button colours were based
        // on.
        if (EconomyManager.Instance.CanAffordMineral(0, 2))
        {
            EconomyManager.Instance.SpendMineral("Tech", 2);
            turretBase.Upgrade(upgradeIndex);

            Deselect();
            // Recorded after Deselect, which leaves this list alone; the next Select uses it to
            // show this upgrade as bought.
            selectedSpecialUpgrades.Add(upgradeIndex);

            // Ensure the mesh array is big enough for this upgrade
            if (upgradeMeshes != null && upgradeMeshes.Count >= 3)
            {
                // Turn on the visual permanently
                upgradeMeshes[upgradeIndex].SetActive(true);
            }

            if (TooltipManager.Instance)
                TooltipManager.Instance.Hide(0.12f);
        }
        else
        {

            AudioManager.Instance.PlaySFX(SoundKey.UI_CantAfford, 0, transform.position);
        }
    }

    public void EnableOutline()
    {
        // Overrides the select colour too, so hovering a selected tower sets the colour back to
        // the hover colour.
        myOutline.OutlineColor = hoverColor;
        myOutline.enabled = true;
    }

    public void DisableOutline()
    {
        // A selected tower keeps its outline when the cursor leaves.
        if (isSelected) return;
        // The colour is reset as well as hidden, so a later Update check can't see a stale hover
        // colour before the next hover.
        myOutline.OutlineColor = selectColor;
        myOutline.enabled = false;
    }

    private void OnDrawGizmos()
    {
        // Editor-only drawing of the cursor ray. It uses the joystick cursor position when the
        // stick is in use, and the mouse otherwise.
        if (Camera.main == null) return;

        // CHECK: Do we have the Cursor System to ask?
        if (JoystickAimingCursor.instance == null) return;

        Vector3 rayOrigin;

        // DELEGATE: Ask the system if we are using the stick
        if (JoystickAimingCursor.instance.IsUsingJoystick())
        {
            rayOrigin = JoystickAimingCursor.instance.GetCursorPosition();
        }
        else
        {
            rayOrigin = Input.mousePosition;
        }

        Ray ray = Camera.main.ScreenPointToRay(rayOrigin);
        float maxDistance = 1000f;

        Gizmos.color = Color.red;
        Gizmos.DrawRay(ray.origin, ray.direction * maxDistance);
    }

    private void ButtonsReset()
    {
        // Exactly three buttons are reset, at children 0 to 2, each bound to its own fixed index.
        UnityEngine.UI.Button firstBtn = UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(0).GetComponent<UnityEngine.UI.Button>();
        firstBtn.onClick.RemoveAllListeners();
        firstBtn.onClick.AddListener(delegate { SpecialUpgradeTurret(0); });
        firstBtn.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        firstBtn.interactable = true;
        firstBtn.transform.GetChild(1).gameObject.SetActive(true);
        UnityEngine.UI.Button secondBtn = UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>();
        secondBtn.onClick.RemoveAllListeners();
        secondBtn.onClick.AddListener(delegate { SpecialUpgradeTurret(1); });
        secondBtn.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        secondBtn.interactable = true;
        secondBtn.transform.GetChild(1).gameObject.SetActive(true);
        UnityEngine.UI.Button lastBtn = UpgradeUI.Instance.specialUpgradeBtns.transform.GetChild(2).GetComponent<UnityEngine.UI.Button>();
        lastBtn.onClick.RemoveAllListeners();
        lastBtn.onClick.AddListener(delegate { SpecialUpgradeTurret(2); });
        lastBtn.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        lastBtn.interactable = true;
        lastBtn.transform.GetChild(1).gameObject.SetActive(true);
    }
}
