/*
 * Raises this object by tweenAmount over duration with a cubic ease-out when the phase changes to
 * Preparing while WaveManager's currentWaveIndex equals targetWave. Once the tween completes, it
 * disables platformCollider. It listens to PhaseManager.OnPhaseChanged only while enabled.
 */
using DG.Tweening;
using UnityEngine;

public class WaveTransformTweener : MonoBehaviour
{
    public float targetWave = 2; // The wave number that triggers the tween
    public float tweenAmount = 10f; // How much to move up
    public float duration = 1f; // Time for the tween

    [SerializeField]
    private Collider platformCollider;

    void OnEnable()
    {
      
        PhaseManager.OnPhaseChanged += TweenWaveY;
    }

    void OnDisable()
    {
       
        PhaseManager.OnPhaseChanged -= TweenWaveY;
    }

    void HandleWaveStarted(int waveIndex)
    {
        Debug.Log($"WaveTransformTweener detected new wave: {waveIndex}");
    }

    void TweenWaveY(PhaseManager.Phase phase)
    {
        // The float targetWave is compared with the int index, so it matches only whole values; 2
        // fires at index 2, which the wave counter shows as wave 3.
        if(WaveManager.Instance.currentWaveIndex == targetWave && phase == PhaseManager.Phase.Preparing)
        {
            transform.DOMoveY(transform.position.y + tweenAmount, duration)
                .SetEase(Ease.OutCubic).OnComplete(() => {
                    platformCollider.enabled = false;
                });
        }
    }
}
