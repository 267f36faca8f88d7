/*
 * Drives a software cursor image with mouse axes, joystick axes or both, and feeds it to Unity UI
 * by raycasting through every GraphicRaycaster and sending pointer events by hand. Each frame,
 * unless locked, Update moves and clamps the image and publishes its position and the 3D object
 * under it through the static CursorSystem. It also publishes the mode, then runs the UI pass,
 * reads sensitivity from the optional slider and applies the OS cursor lock. HandleAllEvents keeps
 * hover and press state across frames in currentHovered, lastTarget, isPressed and the shared
 * PointerEventData, so enter, exit, down, drag, up and click arrive in order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class cursorController : MonoBehaviour
{
	public RectTransform cursorImage;
	public InputCusorMode cusorMode;
	[Range(1,10)]
	public float Sanstivity;
	public bool lockWindowsCursor = true;
	private PointerEventData pointerData;
	private EventSystem eventSystem;
	private GraphicRaycaster raycaster;
	/// <summary>
	/// Set through locking: when true the image stops moving and no world raycast runs, but UI
	/// events still fire at its last position.
	/// </summary>
	private bool isLocked = false;
	private bool isPressed = false;
	private GameObject currentHovered = null;
	private GameObject lastTarget;
	public Slider speedSlider;
	public string ButtonJoystickSelectName = "";
	public string mouseHorizantal = "Mouse X";
	public string mouseVertical = "Mouse Y";
	public string JoystickHorizantal = "JoystickHorizantal";
	public string JoystickVertical = "JoystickVertical";	

	void Start()
	{
		raycaster = GetComponent<GraphicRaycaster>();
		// eventSystem is private and never assigned before this, so it always takes the current
		// EventSystem.
		if (eventSystem == null)
		{
			eventSystem = EventSystem.current;
		}

		pointerData = new PointerEventData(eventSystem);

		if (!speedSlider)
		{
			return;
		}

		speedSlider.maxValue = 10;
		speedSlider.value = Sanstivity;

	}

	// Update is called once per frame
	void Update()
	{
		if (!isLocked)
		{
			Vector3 movement = cursorImage.position;
			// Axis times sensitivity times 1000 times deltaTime gives pixels: an axis of 0.01 at
			// sensitivity 5 and 60 fps moves about 0.83 pixels.
			movement += InputCursorModes() * Sanstivity * 1000 * Time.deltaTime;

			// Clamping keeps the image inside the screen's pixel range.
			movement.x = Mathf.Clamp(movement.x, 0, Screen.width);
			movement.y = Mathf.Clamp(movement.y, 0, Screen.height);
			cursorImage.position = movement;
			CursorSystem.Position = movement;
			pointerData.position = cursorImage.position;
			CursorSystem.HitObject = RayInput();
		}

		CursorSystem.Mode = cusorMode;
		InteractWithUI();
		UISliderSpeedCursor();
		lockCursor();
	}

	Vector3 InputCursorModes()
	{
		switch (cusorMode)
		{
			case InputCusorMode.Joystick:
				return new Vector3(Input.GetAxis(JoystickHorizantal), Input.GetAxis(JoystickVertical));
			case InputCusorMode.mouse:
				return new Vector3(Input.GetAxis(mouseHorizantal),Input.GetAxis(mouseVertical));
			case InputCusorMode.Both:
				// Both mode sums the axes, so mouse and stick movement add up.
				return new Vector3(Input.GetAxis(JoystickHorizantal) + Input.GetAxis(mouseHorizantal),
					Input.GetAxis(JoystickVertical) + Input.GetAxis(mouseVertical), 0);
			default:
				return Vector3.zero;
		}
	}

	void InteractWithUI()
	{
		// The screen position is recomputed with the canvas camera, replacing the one set in
		// Update.
		Vector2 mousePosition = RectTransformUtility.WorldToScreenPoint(
			gameObject.GetComponent<Canvas>().worldCamera,   
			cursorImage.position                       
		);
		pointerData.position = mousePosition;


		var results = new System.Collections.Generic.List<RaycastResult>();
		// Every raycaster in the scene is queried and its hits collect in one list, so UI on other
		// canvases is found too.
		var allRaycasters = FindObjectsOfType<GraphicRaycaster>(); 

        
		foreach (var graphicRaycaster in allRaycasters)
		{
			graphicRaycaster.Raycast(pointerData, results);
		}

	

		if (results.Count > 0)
		{ 
			foreach (RaycastResult result in results)
			{

				switch (cusorMode)
				{
					case InputCusorMode.mouse:
						MouseSelection(new RaycastResult(){gameObject = GetUIElementUnderCursor(results)});
						break;
					case InputCusorMode.Joystick:
						JoystickSelection(new RaycastResult(){gameObject = GetUIElementUnderCursor(results)});
						break;
					case InputCusorMode.Both:
						MouseSelection(new RaycastResult(){gameObject = GetUIElementUnderCursor(results)});
						JoystickSelection(new RaycastResult(){gameObject = GetUIElementUnderCursor(results)});
						break;
				}
			}
		}
		else
		{
                
			// Nothing is under the cursor: a press held from the UI still drags and is released
			// here; the last target gets an exit and the hover is cleared, so the next hit sends a
			// fresh enter.
			if (isPressed && cusorMode != InputCusorMode.Joystick) MouseSelection(new RaycastResult());
			if (isPressed && cusorMode != InputCusorMode.mouse) JoystickSelection(new RaycastResult());
			ExecuteEvents.Execute(lastTarget, pointerData, ExecuteEvents.pointerExitHandler);
			currentHovered = null;
			pointerData.selectedObject = null;
			pointerData.pointerEnter = null;
		}

		// Moving the image to the last sibling index keeps it drawn over its siblings.
		cursorImage.transform.SetSiblingIndex(cursorImage.transform.root.childCount);
	}

	GameObject GetUIElementUnderCursor(System.Collections.Generic.List<RaycastResult> results)
	{
		// Results are scanned in order, and the first hit with a known control on itself or a
		// parent wins, in the order button, slider, toggle, dropdown, TMP dropdown, TMP text, UI
		// text. A label inside a button returns the button.
		foreach (RaycastResult result in results)
		{
			var button = result.gameObject.GetComponentInParent<Button>();
			var slider = result.gameObject.GetComponentInParent<Slider>();
			var toggle = result.gameObject.GetComponentInParent<Toggle>();
			var dropdown = result.gameObject.GetComponentInParent<Dropdown>();
			var tmp_dropdown = result.gameObject.GetComponentInParent<TMPro.TMP_Dropdown>();
			var tmp_text = result.gameObject.GetComponentInParent<TMPro.TMP_Text>();
			var ui_text = result.gameObject.GetComponentInParent<Text>();
			

			if (button != null)
			{
				return button.gameObject;
			}

			if (slider != null)
			{
				return slider.gameObject;
			}

			if (toggle != null)
			{
				return toggle.gameObject;
			}

			if (dropdown != null)
			{
				return dropdown.gameObject;
			}

			if (tmp_dropdown != null)
			{
				return tmp_dropdown.gameObject;
			}

			if (tmp_text != null)
			{
				return tmp_text.gameObject;
			}

			if (ui_text != null)
			{
				return ui_text.gameObject;
			}
		}

		// null means nothing usable is under the cursor; HandleAllEvents then treats the cursor as
		// over nothing.
		return null;
	}


	void UISliderSpeedCursor()
	{
		if (!speedSlider)
		{
			return;
		}

		Sanstivity = speedSlider.value;
	}

	void MouseSelection(RaycastResult target)
	{
		// The mouse path uses the left button.
		HandleAllEvents(target, Input.GetMouseButtonDown(0), Input.GetMouseButton(0), Input.GetMouseButtonUp(0));
	}

	void JoystickSelection(RaycastResult target)
	{
		// The joystick path uses the input button named by ButtonJoystickSelectName.
		HandleAllEvents(target, Input.GetButtonDown(ButtonJoystickSelectName), Input.GetButton(ButtonJoystickSelectName),
			Input.GetButtonUp(ButtonJoystickSelectName));
	}

	void HandleAllEvents(RaycastResult target, bool isDown, bool isHold, bool isUp)
	{
		lastTarget = target.gameObject;
        
		
		// On a change of target, the new one gets an enter before the old one gets an exit.
		if (lastTarget != currentHovered)
		{
			ExecuteEvents.Execute(lastTarget, pointerData, ExecuteEvents.pointerEnterHandler);
			ExecuteEvents.Execute(currentHovered, pointerData, ExecuteEvents.pointerExitHandler);
			currentHovered = lastTarget;
		}

		// A press is taken only on the down edge while no press is active; the drag target is the
		// nearest IDragHandler up from the pressed object.
		if (isDown && !isPressed)
		{
			isPressed = true;
			pointerData.pointerPress = lastTarget;
			pointerData.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(lastTarget);
			ExecuteEvents.Execute(lastTarget, pointerData, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(lastTarget, pointerData, ExecuteEvents.beginDragHandler);
		}
		
		// Drag events go to the target taken at press time, not the one under the cursor now.
		if (isHold && isPressed && pointerData.pointerDrag != null)
		{
			ExecuteEvents.Execute(pointerData.pointerDrag, pointerData, ExecuteEvents.dragHandler);
		}
		
		if (isUp && isPressed)
		{
			isPressed = false;

			if (pointerData.pointerDrag != null)
			{
				ExecuteEvents.Execute(pointerData.pointerDrag, pointerData, ExecuteEvents.endDragHandler);
			}

			// Up goes to the pressed object; the click only when the release is over it too.
			ExecuteEvents.Execute(pointerData.pointerPress, pointerData, ExecuteEvents.pointerUpHandler);
			if (lastTarget == pointerData.pointerPress) ExecuteEvents.Execute(lastTarget, pointerData, ExecuteEvents.pointerClickHandler);
            
			pointerData.pointerPress = null;
			pointerData.pointerDrag = null;
		}
	}

	/// <summary>
	/// Runs every frame, so Confined keeps the OS pointer inside the window and hidden while
	/// locking is on.
	/// </summary>
	void lockCursor()
	{
		if (lockWindowsCursor)
		{
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Confined;
		}
		else
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}

	public void locking(bool value)
	{
		isLocked = value;
	}

	public Transform RayInput()
	{
		// A null camera converts as for a screen-space overlay; the main camera's ray then returns
		// the first collider hit, or null.
		var cursorScreenPos = (Vector3)RectTransformUtility.WorldToScreenPoint(null,cursorImage.transform.position);

		var ray = Camera.main.ScreenPointToRay(cursorScreenPos);
		if (Physics.Raycast(ray, out var hit))
		{
			Debug.DrawLine(ray.origin,hit.point,Color.green);
			Debug.Log($"Hit object: {hit.collider.name}");
			return hit.transform;
		}

		return null;
	}

	public enum InputCusorMode
	{
		Joystick,
		mouse,
		Both
	}
}

public static class CursorSystem
{
	public static Transform HitObject { get; set; }
	public static Vector3 Position { get; set; }

	/// <summary>
	/// A plain field, written by cursorController on every Update.
	/// </summary>
	public static cursorController.InputCusorMode Mode;
}
