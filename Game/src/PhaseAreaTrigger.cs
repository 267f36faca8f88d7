/*
 * Reacts when a collider tagged MainCharacter enters this trigger. It tells the tutorial about the
 * area and, if PhaseManager is in this trigger's phase, turns off the game arrow indicator.
 */
using UnityEngine;

public class PhaseAreaTrigger : MonoBehaviour
{
    public PhaseManager.Phase triggerPhase;

    private void OnTriggerEnter(Collider other)
    {
        // Check if it's the main character
        if (other.CompareTag("MainCharacter"))
        {
            // Passes this object's own tag, not the tag of the entering collider.
            if (TutorialManager.Instance != null) TutorialManager.Instance.OnAreaEntered(tag);
            // Check if current phase matches
            if (PhaseManager.Instance != null && PhaseManager.Instance.currentPhase == triggerPhase)
            {
                if (UIManager.Instance != null && UIManager.gameArrowIndicator != null)
                {
                    UIManager.gameArrowIndicator.DisableTheIndicator();
                }
                else
                {
                    Debug.LogWarning("UIManager or arrow reference not set!");
                }
            }
        }
    }
}
