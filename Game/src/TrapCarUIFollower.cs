/*
 * Keeps a UI element over a world object by projecting its position plus offset to the screen each
 * LateUpdate; it stays put until SetTarget is called.
 */
using UnityEngine;

public class TrapCarUIFollower : MonoBehaviour
{
    private Transform target;
    [SerializeField] private Vector3 offset;

    private Camera cam;

    void Start()
    {
        cam = Camera.main;
    }

    void LateUpdate()
    {
        if (target == null)
            return;

        Vector3 worldPos = target.position + offset;
        // Uses the camera cached at Start.
        Vector3 screenPos = cam.WorldToScreenPoint(worldPos);

        transform.position = screenPos;
    }

    public void SetTarget(Transform toTarget)
    {
        target = toTarget;
    }
}
