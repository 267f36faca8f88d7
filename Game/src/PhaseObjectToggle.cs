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
    
    private void Awake()
    {
        // It subscribes in Awake, not OnEnable: with affectChildren false this object turns itself
        // off, and it must keep listening to turn itself back on.
        PhaseManager.OnPhaseChanged  += HandlePhaseChanged;
    }

    private void OnDestroy()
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
