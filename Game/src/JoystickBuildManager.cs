/*
 * Toggles a gamepad build mode and cycles tower or worker selection with the horizontal stick,
 * using the JoystickAimingCursor, PlayerController, UIManager, ObjectPlacer and CollectorBase
 * singletons. Each frame nothing happens unless the joystick is in use. In the base area the
 * toggle changes only the prompt and the player's speed, while in the build area it also tells
 * UIManager to enter or leave build mode. In build mode the stick steps through the list for the
 * current area, with a cooldown and a release threshold so that one push moves one step.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class JoystickBuildManager : MonoBehaviour
{
    public bool isJoystickBuildMode;
    public int currentSelectedTower;
    public int currentSelectedWorker;

    public InputActionReference moveAction;
    
    /// <summary>
    /// Minimum seconds between two selection steps.
    /// </summary>
    private float switchCooldown = 0.3f;
    private float lastSwitchTime = 0f;
    /// <summary>
    /// Set after a step until the stick returns near center; with the cooldown, a held stick steps
    /// once rather than every frame.
    /// </summary>
    private bool hasSwitched = false;

    void Update()
    {
        if (!JoystickAimingCursor.instance.IsUsingJoystick()) return;


        if (JoystickAimingCursor.instance.baseArea)
        {
            // In build mode the player is frozen (moveSpeed 0), and leaving it restores 2.5.
            if (isJoystickBuildMode && JoystickAimingCursor.instance.rightClickAction.action.WasPressedThisFrame())
            {
                JoystickAimingCursor.instance.customCursor.gameObject.SetActive(true);
                PlayerController.Instance.moveSpeed = 2.5f;
                JoystickAimingCursor.instance.buildPromptText.GetComponent<TMPro.TextMeshProUGUI>().text =
                    "To Enter Build Mode Click On A";
                isJoystickBuildMode = false;
            }
            else if (!isJoystickBuildMode && JoystickAimingCursor.instance.rightClickAction.action.WasPressedThisFrame())
            {
                JoystickAimingCursor.instance.customCursor.gameObject.SetActive(true);
                PlayerController.Instance.moveSpeed = 0;
                JoystickAimingCursor.instance.buildPromptText.GetComponent<TMPro.TextMeshProUGUI>().text =
                    "To Exit Build Mode Click On A";
                isJoystickBuildMode = true;
            }
        }

        // Same toggle for the build area, which also opens or closes the build UI through
        // UIManager.
        if (isJoystickBuildMode && JoystickAimingCursor.instance.rightClickAction.action.WasPressedThisFrame() &&
            JoystickAimingCursor.instance.buildArea)
        {
            JoystickAimingCursor.instance.customCursor.gameObject.SetActive(true);
            PlayerController.Instance.moveSpeed = 2.5f;
            UIManager.Instance.BuildModeSwitch(false);
            isJoystickBuildMode = false;
            JoystickAimingCursor.instance.buildPromptText.GetComponent<TMPro.TextMeshProUGUI>().text =
                "To Enter Build Mode Click On B";
        }
        else if (!isJoystickBuildMode && JoystickAimingCursor.instance.rightClickAction.action.WasPressedThisFrame() &&
                 JoystickAimingCursor.instance.buildArea)
        {
            JoystickAimingCursor.instance.customCursor.gameObject.SetActive(true);
            PlayerController.Instance.moveSpeed = 0;
            UIManager.Instance.BuildModeSwitch(true);
            isJoystickBuildMode = true;
            JoystickAimingCursor.instance.buildPromptText.GetComponent<TMPro.TextMeshProUGUI>().text =
                "To Exit Build Mode Click On B";
        }

        if (isJoystickBuildMode && JoystickAimingCursor.instance.buildArea)
        {
            float inputX = PlayerController.Instance.moveInput.x;


            // A step needs the stick past 0.5, no latch, and 0.3 s since the last step: at 0.8 it
            // selects the next tower, and holding it there does nothing more until it drops below
            // 0.3.
            if (!hasSwitched && Mathf.Abs(inputX) > 0.5f && Time.time - lastSwitchTime >= switchCooldown)
            {
                if (inputX > 0.5f)
                {
                    SelectNextTower();
                }
                else if (inputX < -0.5f)
                {
                    SelectPreviousTower();
                }

                hasSwitched = true;
                lastSwitchTime = Time.time;
            }


            // The reset band (below 0.3) lies inside the trigger band (above 0.5), so jitter
            // around 0.5 cannot step again.
            if (Mathf.Abs(inputX) < 0.3f)
            {
                hasSwitched = false;
            }

            // The build click selects the current tower again with its tile size.
            if (JoystickAimingCursor.instance.BuildingClickAction.action.WasPressedThisFrame())
            {
                UIManager.Instance.SelectTower(ObjectPlacer.Instance.towerPrefabs[currentSelectedTower],
                    ObjectPlacer.Instance.towerPrefabs[currentSelectedTower].buildingTileSize);
            }
        }


        if (isJoystickBuildMode && JoystickAimingCursor.instance.baseArea)
        {
            float inputX = PlayerController.Instance.moveInput.x;


            if (!hasSwitched && Mathf.Abs(inputX) > 0.5f && Time.time - lastSwitchTime >= switchCooldown)
            {
                if (inputX > 0.5f)
                {
                    SelectNextWorker();
                }
                else if (inputX < -0.5f)
                {
                    SelectPreviousWorker();
                }

                hasSwitched = true;
                lastSwitchTime = Time.time;
            }


            if (Mathf.Abs(inputX) < 0.3f)
            {
                hasSwitched = false;
            }
        }
    }

    void SelectNextWorker()
    {
        // Wraps with modulo: with 4 workers, index 3 goes to 0.
        currentSelectedWorker = (currentSelectedWorker + 1) % CollectorBase.Instance.workers.Count;
        Debug.Log("Next Worker is: " + CollectorBase.Instance.workers[currentSelectedWorker].type);
        HighlightSelectedWorker();
    }

    void HighlightSelectedWorker()
    {
        // Yellow marks the selected button and every other one goes back to white; button i stands
        // for worker i.
        for (var i = 0; i < UIManager.workerButtons.Count; i++)
        {
            var button = UIManager.workerButtons[i];
            var btn = button.MainButton();
            var colors = btn.colors;
            colors.normalColor = i == currentSelectedWorker ? Color.yellow : Color.white;
            btn.colors = colors;
        }

        // Clearing first makes the EventSystem run deselect and select even when the same object
        // was already selected, since it skips a set to the current object.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(UIManager.workerButtons[currentSelectedWorker].gameObject);
    }

    void SelectPreviousWorker()
    {
        // Adding Count before the modulo keeps the index non-negative: with 4 workers, index 0
        // becomes (0-1+4)%4 = 3, where C# would give -1 for -1 % 4.
        currentSelectedWorker = (currentSelectedWorker - 1 + CollectorBase.Instance.workers.Count) %
                                CollectorBase.Instance.workers.Count;
        Debug.Log("Previous Worker: " + CollectorBase.Instance.workers[currentSelectedWorker].type);
        HighlightSelectedWorker();
    }

    void SelectNextTower()
    {
        // Wraps like the worker index and shows the choice at once through SelectTower.
        currentSelectedTower = (currentSelectedTower + 1) % ObjectPlacer.Instance.towerPrefabs.Count;
        Debug.Log("Next Tower: " + currentSelectedTower);
        UIManager.Instance.SelectTower(ObjectPlacer.Instance.towerPrefabs[currentSelectedTower],
            ObjectPlacer.Instance.towerPrefabs[currentSelectedTower].buildingTileSize);
    }

    void SelectPreviousTower()
    {
        // Same wrap as for workers; this path also writes ObjectPlacer's current index.
        currentSelectedTower = (currentSelectedTower - 1 + ObjectPlacer.Instance.towerPrefabs.Count) %
                               ObjectPlacer.Instance.towerPrefabs.Count;
        Debug.Log("Previous Tower: " + currentSelectedTower);
        ObjectPlacer.Instance.currentObjectIndex = currentSelectedTower;
        UIManager.Instance.SelectTower(ObjectPlacer.Instance.towerPrefabs[currentSelectedTower],
            ObjectPlacer.Instance.towerPrefabs[currentSelectedTower].buildingTileSize);
    }
}
