/*
 * Each frame moves the capsule toward the cube at speed units per second until it is within
 * stopDistance, then holds it exactly stopDistance away, pushing it back out if it came closer.
 */
using UnityEngine;

public class CapsuleMovement : MonoBehaviour
{
    /// <summary>
    /// Smooth movement and follow logic between capsule and target cube.
    /// </summary>
    public Transform cube;
    public Transform capsule;
    public float speed = 5f;
    public float stopDistance = 2f;
    private void Update()
    {
        if (Vector3.Distance(capsule.position, cube.position) > stopDistance)
        {
            capsule.position = Vector3.MoveTowards(capsule.position, cube.position, speed * Time.deltaTime);
        }
        else
        {
            Vector3 directionToCube = (cube.position - capsule.position).normalized;
            capsule.position = cube.position - directionToCube * stopDistance;
        }
    }
}
