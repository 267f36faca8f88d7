/*
 * Each frame, casts a ray from the active pointer (joystick cursor or mouse) and fires enter and
 * exit events on the HoverAction under it. One hovered object is tracked at a time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JoystickHoverManager : MonoBehaviour{
    
    private HoverAction currentHover; 

    [SerializeField] private float maxDistance = 100f;
    
    [SerializeField] private LayerMask hoverLayerMask;

    
    void Update(){
        Vector3 rayOrigin = JoystickAimingCursor.instance.IsUsingJoystick()
            ? JoystickAimingCursor.instance.GetCursorPosition()
            : Input.mousePosition;

        Ray ray = Camera.main.ScreenPointToRay(rayOrigin);

        if (Physics.Raycast(ray, out RaycastHit hit, maxDistance, hoverLayerMask)){
            
            HoverAction newHover = hit.collider.GetComponent<HoverAction>();

            // A hit collider with no HoverAction gives null, which exits the previous hover and
            // clears it.
            if (newHover != currentHover){
                
                currentHover?.OnHoverExit?.Invoke();
                currentHover = newHover;
                
                currentHover?.OnHoverEnter?.Invoke();
            }
        }
        else{
            
            // Missing everything also ends the hover, so exit fires once when the pointer leaves.
            if (currentHover != null){
                currentHover.OnHoverExit?.Invoke();
                currentHover = null;
            }
        }
    }
}
