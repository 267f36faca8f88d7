/*
 * Switches between the hardware mouse pointer and an on-screen UI cursor driven by a gamepad
 * stick, choosing each frame by which device was used last. In joystick mode it moves the UI
 * cursor, clamps it to the screen and turns button presses into UI events or messages to 3D
 * objects. In mouse mode the UI cursor is hidden but still follows the mouse, so switching back
 * starts from the same spot. A static instance gives other scripts, such as the hover raycaster,
 * the cursor position and the active mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.InputSystem;

public class JoystickAimingCursor : MonoBehaviour
{
    [Header("Cursor Settings")]
    public RectTransform customCursor; // UI image representing the cursor
    public Canvas canvas;
    /// <summary>
    /// Stick magnitude above which the stick counts as in use; at 0.2, a drift of 0.1 keeps the
    /// current mode.
    /// </summary>
    public float switchThreshold = 0.2f;

    [Header("Input Actions")]
    public InputActionReference moveAction;
    public InputActionReference leftClickAction;
    public InputActionReference rightClickAction;
    public InputActionReference SkipClickAction;
    public InputActionReference BuildingClickAction;
    public InputActionReference AttackingClickAction;
    public InputActionReference PauseClickAction;

    private Vector2 currentPos;
    /// <summary>
    /// Mouse position from the previous frame, used to spot a real mouse move that hands control
    /// back to the mouse.
    /// </summary>
    private Vector2 lastMousePos;
    private bool usingJoystick;
    public bool buildArea;
    public bool baseArea;
    public GameObject buildPromptText;

    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to awaken is the one other
    /// scripts read.
    /// </summary>
    public static JoystickAimingCursor instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Actions only produce values while enabled; pairing this with OnDisable stops input reads
    /// while this component is inactive.
    /// </summary>
    private void OnEnable()
    {
        moveAction.action.Enable();
        leftClickAction.action.Enable();
        rightClickAction.action.Enable();
        SkipClickAction.action.Enable();
        BuildingClickAction.action.Enable();
        AttackingClickAction.action.Enable();
        PauseClickAction.action.Enable();
    }

    private void OnDisable()
    {
        moveAction.action.Disable();
        leftClickAction.action.Disable();
        rightClickAction.action.Disable();
        SkipClickAction.action.Disable();
        BuildingClickAction.action.Disable();
        AttackingClickAction.action.Disable();
        PauseClickAction.action.Disable();
    }

    private void Start()
    {
        // Starts the cursor at the canvas centre, so the first stick move begins from the middle
        // of the screen.
        currentPos = canvas.pixelRect.center;
        customCursor.position = currentPos;
        Cursor.visible = true;
    }

    private void Update()
    {
        Vector2 moveInput = moveAction.action.ReadValue<Vector2>();

        // Detect device usage by joystick
        if (moveInput.magnitude > switchThreshold)
        {
            // joystick use
            usingJoystick = true;
        }
        else if (((Vector2)Input.mousePosition - lastMousePos).sqrMagnitude > 1f)
        {
            // Mode returns to the mouse only when it moves more than one pixel (squared distance
            // over 1); a still mouse with an idle stick keeps the previous mode.
            usingJoystick = false;
        }
        // Recorded in both modes every frame, so the next comparison measures one frame's motion
        // only.
        lastMousePos = Input.mousePosition;

        if (usingJoystick)
        {
            //Joistick Pointer
            Cursor.visible = false;
            customCursor.gameObject.SetActive(true);
            // Speed scales with the shared sensitivity and frame time; full stick (1,0) at
            // sensitivity 500 and 0.02 s moves 10 pixels right.
            currentPos += moveInput * SettingsManager.instance.mouseSensitivity *Time.deltaTime;
            // Clamped in screen pixels so the cursor cannot leave the view.
            currentPos.x = Mathf.Clamp(currentPos.x, 0, Screen.width);
            currentPos.y = Mathf.Clamp(currentPos.y, 0, Screen.height);
            customCursor.position = currentPos;
            // Clicks are simulated only in joystick mode; in mouse mode this component sends no
            // clicks.
            HandleClicks();
        }
        else
        {
            //mouse pointer
            Cursor.visible = true;
            customCursor.gameObject.SetActive(false);
            // Keeps currentPos on the real pointer, so a later switch to the stick starts where
            // the mouse was.
            currentPos = Input.mousePosition;
            customCursor.position = currentPos;
        }
    }

    /// <summary>
    /// Raycasts the UI at the cursor first and sends events to the top hit only: a left press as a
    /// pointer click, a right press as a pointer down. Only if no UI took the press does a left
    /// press fall through to a physics raycast.
    /// </summary>
    private void HandleClicks()
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current)
        {
            position = customCursor.position
        };

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, results);

        bool handledUIClick = false;

        if (results.Count > 0)
        {
            // RaycastAll sorts its results, so index 0 is the topmost UI element under the cursor.
            GameObject currentTarget = results[0].gameObject;

            // Check if leftClickAction is pressed this frame
            if (leftClickAction.action.WasPressedThisFrame())
            {
                ExecuteEvents.Execute(currentTarget, pointerEventData, ExecuteEvents.pointerClickHandler);
                handledUIClick = true;
            }

            if (rightClickAction.action.WasPressedThisFrame())
            {
                // Right press sends pointer down rather than click, so receivers see the start of
                // a press.
                ExecuteEvents.Execute(currentTarget, pointerEventData, ExecuteEvents.pointerDownHandler);
                handledUIClick = true;
            }
        }

        // 3D Clicked (Only if no UI object was clicked)
        if (!handledUIClick && leftClickAction.action.WasPressedThisFrame())
        {
            // Simulate MouseClick on 3D Object
            Vector3 cursorPos = this.customCursor.position;
            // Casts the same screen point into the 3D world through the main camera.
            Ray ray = Camera.main.ScreenPointToRay(cursorPos);
            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                GameObject clickedObj = hit.collider.gameObject;
                // With DontRequireReceiver, objects with no OnJoystickClick method are skipped
                // silently.
                clickedObj.SendMessage("OnJoystickClick", SendMessageOptions.DontRequireReceiver);
                Debug.Log("Clicked 3D object: " + clickedObj.name);
            }
        }

    }

    /// <summary>
    /// Screen-space pixels; in mouse mode this equals the mouse position from the latest Update.
    /// </summary>
    public Vector2 GetCursorPosition()
    {
        return currentPos;
    }

    public bool IsUsingJoystick()
    {
        return usingJoystick;
    }
}
