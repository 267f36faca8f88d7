/*
 * Each frame, casts a ray from the mouse through the main camera and raises enter and exit events
 * on the HoverAction under the cursor. The layer mask switches with UIManager's build mode. The
 * last hovered component is kept, so events fire only when the target changes.
 */
using UnityEngine;

public class HoverManager : MonoBehaviour
{
    [SerializeField] private LayerMask buildModeMask;      // Only targets these in Build Mode
    [SerializeField] private LayerMask interactModeMask;   // Only targets these in Normal mode

    private HoverAction _currentHoverObject;

    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        bool isBuilding = UIManager.Instance.IsBuildMode();
        LayerMask activeMask = isBuilding ? buildModeMask : interactModeMask;

        // 10000 units is the maximum length of the ray.
        if (Physics.Raycast(ray, out hit, 10000f, activeMask))
        {
            // A hit collider without a HoverAction yields null, which still fires exit on the
            // previous target and clears it.
            HoverAction hoverable = hit.collider.GetComponent<HoverAction>();
            if (_currentHoverObject != hoverable)
            {
                if (_currentHoverObject != null)
                {
                    _currentHoverObject.OnHoverExit?.Invoke();
                }

                _currentHoverObject = hoverable;

                if (_currentHoverObject != null)
                {
                    _currentHoverObject.OnHoverEnter?.Invoke();
                }
            }
        }
        else
        {
            if (_currentHoverObject != null)
            {
                _currentHoverObject.OnHoverExit?.Invoke();
                _currentHoverObject = null;
            }
        }
    }
}
