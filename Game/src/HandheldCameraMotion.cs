using UnityEngine;

public class HandheldCameraMotion : MonoBehaviour
{
    [Header("Strength Settings")]
    [Tooltip("Overall strength multiplier for both position and rotation offsets.")]
    public float strength = 1f;

    [Header("Position Settings")]
    [Tooltip("Base maximum positional offset (in units) from the original position.")]
    public float positionAmplitude = 0.05f;
    [Tooltip("Speed at which the position offset changes.")]
    public float positionFrequency = 1f;

    [Header("Rotation Settings")]
    [Tooltip("Base maximum rotation offset (in degrees) for each axis.")]
    public float rotationAmplitude = 1f;
    [Tooltip("Speed at which the rotation offset changes.")]
    public float rotationFrequency = 1f;

    private Vector3 originalPosition;
    private Quaternion originalRotation;

    /// <summary>
    /// The pose captured here is the base for every frame, so moving this transform after Start
    /// gets overwritten.
    /// </summary>
    void Start()
    {
        // Store the original local position and rotation.
        originalPosition = transform.localPosition;
        originalRotation = transform.localRotation;
    }

    void Update()
    {
        // Calculate effective amplitudes based on the strength multiplier.
        float effPosAmplitude = positionAmplitude * strength;
        float effRotAmplitude = rotationAmplitude * strength;

        // Generate center-based Perlin noise values between [-1, 1] scaled by effective position amplitude.
        float noisePosX = (Mathf.PerlinNoise(Time.time * positionFrequency, 0f) - 0.5f) * 2f * effPosAmplitude;
        // PerlinNoise returns roughly 0 to 1; centring and doubling gives -1 to 1, so with the
        // defaults X and Y drift within ±0.05 units.
        float noisePosY = (Mathf.PerlinNoise(0f, Time.time * positionFrequency) - 0.5f) * 2f * effPosAmplitude;
        // Z is never offset, so depth stays at the original.
        Vector3 offsetPosition = new Vector3(noisePosX, noisePosY, 0);

        // Apply the position offset.
        transform.localPosition = originalPosition + offsetPosition;

        // Generate center-based Perlin noise for rotation offsets scaled by effective rotation amplitude.
        float rotNoiseX = (Mathf.PerlinNoise(Time.time * rotationFrequency, 1f) - 0.5f) * 2f * effRotAmplitude;
        float rotNoiseY = (Mathf.PerlinNoise(1f, Time.time * rotationFrequency) - 0.5f) * 2f * effRotAmplitude;
        // Each axis samples a different line through the noise field, so the three rotations do
        // not move in step.
        float rotNoiseZ = (Mathf.PerlinNoise(Time.time * rotationFrequency, Time.time * rotationFrequency) - 0.5f) * 2f * effRotAmplitude;

        // Create a rotation offset quaternion.
        Quaternion noiseRotation = Quaternion.Euler(rotNoiseX, rotNoiseY, rotNoiseZ);

        // Apply the noise rotation on top of the original rotation.
        transform.localRotation = originalRotation * noiseRotation;
    }
}
