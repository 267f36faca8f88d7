/*
 * Circles the camera around the target in the horizontal plane at a fixed world height, turning
 * orbitSpeed degrees per second, and aims it viewOffsetY above the target each frame. Start makes
 * the main camera orthographic, but only when a target is set.
 */
using UnityEngine;

public class CameraOrbitThreeQuarter : MonoBehaviour
{
    public Transform target;
    public float orbitSpeed = 10f;
    public float distance = 10f;
    public float height = 5f;
    public float viewOffsetY = 2f;
    public bool enableBobbing = false;
    public float bobbingAmplitude = 1f;
    public float bobbingSpeed = 1f;

    private float angle = 0f;

    void Start()
    {
        if (target != null)
        {
            Camera.main.orthographic = true;
        }
    }

    void Update()
    {
        if (target == null) return;
        angle += orbitSpeed * Time.deltaTime;
        // One subtraction is enough while a frame adds less than 360 degrees.
        if (angle >= 360f) angle -= 360f;
        float angleRad = angle * Mathf.Deg2Rad;
        // At angle 0 the camera sits distance units along +z from the target, and at 90 degrees it
        // sits along +x.
        float x = target.position.x + distance * Mathf.Sin(angleRad);
        float z = target.position.z + distance * Mathf.Cos(angleRad);
        // World height, not relative to the target.
        float y = height;
        if (enableBobbing)
        {
            y += Mathf.Sin(Time.time * bobbingSpeed) * bobbingAmplitude;
        }
        transform.position = new Vector3(x, y, z);
        Vector3 lookTarget = target.position + new Vector3(0f, viewOffsetY, 0f);
        transform.LookAt(lookTarget);
        
    }
}
