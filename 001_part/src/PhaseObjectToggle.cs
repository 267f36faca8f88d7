using UnityEngine;


/// <summary>
/// Shows or hides objects when the phase changes. By default it switches the children, not this
/// object.
/// </summary>
public class PhaseObjectToggle : MonoBehaviour
{
    /// <summary>
    /// The phase in which the objects are shown.
    /// </summary>
    [SerializeField] private PhaseManager.Phase activePhase = PhaseManager.Phase.Defending;
    [SerializeField] private bool affectChildren = true;
    /// <summary>
    /// When true, the phase just before activePhase also counts. With Defending that means
    /// Preparing.
    /// </summary>
    [SerializeField] private bool includePreviousPhases;
    
    private void OnEnable()
    {
        // It subscribes in OnEnable. With affectChildren false this object turns itself off, so it
        // stops listening and will never turn itself back on.
        PhaseManager.OnPhaseChanged  += HandlePhaseChanged;
    }

    private void OnDisable()
    {
        PhaseManager.OnPhaseChanged  -= HandlePhaseChanged;
    }

    private void HandlePhaseChanged(PhaseManager.Phase phase)
    {
        bool shouldBeActive = ShouldBeActive(phase);

        if (affectChildren)
        {
            // Only direct children are switched. Deeper descendants follow their parent's active
            // state.
            foreach (Transform child in transform)
                child.gameObject.SetActive(shouldBeActive);
        }
        else
        {
            gameObject.SetActive(shouldBeActive);
        }
    }

    
    private bool ShouldBeActive(PhaseManager.Phase currentPhase)
    {
        if (currentPhase == activePhase)
            return true;

        // Relies on the enum order. For Mining, value 0, the "previous" value is -1, which no
        // phase matches.
        if (includePreviousPhases && (int)currentPhase == (int)activePhase - 1)
            return true;

        return false;
    }
}
