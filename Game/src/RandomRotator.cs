using UnityEngine;

public class RandomRotator : MonoBehaviour
{
    public float rotationSpeed = 30f; // Adjust for faster/slower rotation
    private Vector3 randomAxis; // Store the random rotation axis

    /// <summary>
    /// The axis is chosen once, so each instance keeps spinning steadily around its own random
    /// direction.
    /// </summary>
    void Start()
    {
        // Assign a fixed random axis at the start
        randomAxis = Random.onUnitSphere;
    }

    void Update()
    {
        // Rotate around the stored random axis
        transform.Rotate(randomAxis, rotationSpeed * Time.deltaTime);
    }
}
