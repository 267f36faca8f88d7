/*
 * Each frame moves the camera along fixed world axes, zooms with the scroll wheel within limits,
 * and on Q or E orbits it around the point where the main camera's screen-center ray meets the
 * ground plane y = 0.
 */
using UnityEngine;

public class TopDownCameraController : MonoBehaviour
{
    public float moveSpeed = 10f;
    public float scrollSpeed = 5f;
    public float rotationSpeed = 50f;

    public float minOrthoSize = 5f;
    public float maxOrthoSize = 20f;
    public float minFOV = 15f;  // For perspective zoom limits
    public float maxFOV = 90f;

    void Update()
    {
        // Movement
        float moveVertical = -Input.GetAxis("Vertical");
        float moveHorizontal = Input.GetAxis("Horizontal");
        // Vertical input maps to negated world X and Horizontal to world Z, so movement ignores
        // the camera's own rotation.
        Vector3 moveDirection = new Vector3(moveVertical, 0f, moveHorizontal);
        transform.Translate(moveDirection * moveSpeed * Time.deltaTime, Space.World);

        // Scroll input
        float scroll = Input.GetAxis("Mouse ScrollWheel");

        // Adjust zoom/FOV
        Camera cam = GetComponent<Camera>();
        if (cam != null)
        {
            if (cam.orthographic)
            {
                // A positive scroll shrinks the size and zooms in: size 10, scroll 0.1 and
                // scrollSpeed 5 give 9.5.
                cam.orthographicSize -= scroll * scrollSpeed;
                cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, minOrthoSize, maxOrthoSize);
            }
            else
            {
                cam.fieldOfView -= scroll * scrollSpeed;
                cam.fieldOfView = Mathf.Clamp(cam.fieldOfView, minFOV, maxFOV);
            }
        }

        // Rotation around 3D intersection point
        Plane groundPlane = new Plane(Vector3.up, Vector3.zero);
        Vector3 screenCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        Ray ray = Camera.main.ScreenPointToRay(screenCenter);

        // When the ray is parallel to the ground or points away from it, there is no hit and
        // rotation is skipped for that frame.
        if (groundPlane.Raycast(ray, out float distance))
        {
            Vector3 intersectionPoint = ray.GetPoint(distance);

            if (Input.GetKey(KeyCode.Q))
            {
                transform.RotateAround(intersectionPoint, Vector3.up, -rotationSpeed * Time.deltaTime);
            }
            if (Input.GetKey(KeyCode.E))
            {
                transform.RotateAround(intersectionPoint, Vector3.up, rotationSpeed * Time.deltaTime);
            }
        }
    }
}
