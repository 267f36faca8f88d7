/*
 * Flies a spawned coin from a start transform to a target along a quadratic Bézier arc while it
 * spins, then optionally spawns an end effect and destroys itself. getTarget must run first: it
 * sets the curve points and the startFly flag that Update waits for.
 */
using UnityEngine;

public class coin : MonoBehaviour
{
    [Header("Movement Settings")] public float Height = 5f;
    public float Spread = 3f;
    public float Duration = 1f;

    [Header("Effects")] public GameObject DestroyEffect;

    public AudioClip OnRespownSound;
    public AudioClip OnDestroySound;

    private float time;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Vector3 controlPosition;
    private bool startFly;
    private bool shouldPlayEndEffect;
    private Vector3 randomRotationAxis;
    private float randomRotationSpeed;

    public void getTarget(Vector3 target, Transform startFlyPosition, bool playEffect)
    {
        startPosition = startFlyPosition.position;
        targetPosition = target;
        shouldPlayEndEffect = playEffect;
        var middlePoint = (startPosition + targetPosition) / 2;
        // Crossing the travel direction with up gives a horizontal sideways axis, so the random
        // offset spreads coins left or right of the straight path.
        var spreadDirection = Vector3.Cross((targetPosition - startPosition).normalized, Vector3.up);
        var randomOffset = Random.Range(-Spread, Spread);
        // Example: start (0,0,0), target (4,0,0), Height 5 and offset 1 give a cross of (0,0,1)
        // and a control point of (2,5,1).
        controlPosition = middlePoint + Vector3.up * Height + spreadDirection * randomOffset;
        randomRotationAxis = Random.onUnitSphere;
        randomRotationSpeed = Random.Range(180f, 360f);
       
        if (OnRespownSound != null)
        {
            var audio = gameObject.GetComponent<AudioSource>();
            if (audio == null)
            {
                audio = gameObject.AddComponent<AudioSource>();
            }

            audio.clip = OnRespownSound;
            audio.Play();
        }
        
        startFly = true;
    }

    public void Update()
    {
        if (!startFly) return;

        // time is progress from 0 to 1; with Duration 1 it reaches 1 after one second.
        time += Time.deltaTime / Duration;

        var interpolate1 = Vector3.Lerp(startPosition, controlPosition, time);
        var interpolate2 = Vector3.Lerp(controlPosition, targetPosition, time);

        // A lerp of two lerps is the quadratic Bézier: at time 0.5 the coin sits at 0.25 start +
        // 0.5 control + 0.25 target.
        transform.position = Vector3.Lerp(interpolate1, interpolate2, time);


        transform.Rotate(randomRotationAxis * (randomRotationSpeed * Time.deltaTime));

        // On the last frame time may pass 1, but Vector3.Lerp clamps its factor, so the coin ends
        // exactly on the target.
        if (time >= 1f)
        {
            ArrivedAtTarget();
        }
    }

    private void ArrivedAtTarget()
    {
        if (shouldPlayEndEffect && DestroyEffect != null)
        {
            var effect = Instantiate(DestroyEffect, transform.position, Quaternion.identity);
            var audioSource = effect.GetComponent<AudioSource>();
            if (audioSource && OnDestroySound)
            {
                audioSource.clip = OnDestroySound; 
                audioSource.Play();                
            }
        }
        // The coin is destroyed whether or not the effect played.
        Destroy(gameObject);
    }
}
