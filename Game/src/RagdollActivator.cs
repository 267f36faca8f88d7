using UnityEngine;

public class RagdollActivator : MonoBehaviour
{
    [Header("Main Components")]
    [SerializeField] private Animator animator;
    [SerializeField] private Collider mainCollider;
    [SerializeField] private Rigidbody mainRigidbody;

    [Header("Ragdoll Parts")]
    private Rigidbody[] ragdollRigidbodies;
    private Collider[] ragdollColliders;

    [Header("Settings")]
    public float ragdollCleanupDelay = 5f;
    public float fadeOutTime = 2f;

    private void Awake()
    {
        // The inspector's Animator, which may sit on a child, else the one on this object.
        if (animator == null)
            animator = GetComponent<Animator>();

        // Find all Rigidbodies in this object and its children
        ragdollRigidbodies = GetComponentsInChildren<Rigidbody>();

        // Find all Colliders in this object and its children
        ragdollColliders = GetComponentsInChildren<Collider>();

        SetRagdollState(false); // Start in normal mode
    }

    /// <summary>
    /// Order matters: the animator and root collider are turned off and the root made kinematic
    /// before the parts go physical, so the animation pose and root collision don't fight the
    /// ragdoll.
    /// </summary>
    public void ActivateRagdoll(Vector3 impactForce)
    {
        if (animator != null)
            animator.enabled = false; // Turn off animation

        if (mainCollider != null)
            mainCollider.enabled = false; // Turn off root collider before ragdoll

        if (mainRigidbody != null)
            mainRigidbody.isKinematic = true; // Stop root movement

        SetRagdollState(true);

        // Apply impact force to ragdoll body parts
        foreach (var rb in ragdollRigidbodies)
        {
            if (rb != null)
                rb.AddForce(impactForce, ForceMode.Impulse);
        }

        // Cleanup runs after ragdollCleanupDelay plus fadeOutTime, for example 5 + 2 = 7 seconds
        // after the hit with the defaults.
        Invoke("StartCleanup", ragdollCleanupDelay);
    }

    /// <summary>
    /// true makes every part non-kinematic and enables its collider; false freezes the parts and
    /// disables their colliders, except the root collider, which is never touched here.
    /// </summary>
    private void SetRagdollState(bool state)
    {
        foreach (var rb in ragdollRigidbodies)
        {
            if (rb != null)
                rb.isKinematic = !state;
        }

        foreach (var col in ragdollColliders)
        {
            // Don't enable the root collider again!
            if (col != null && col != mainCollider)
                col.enabled = state;
        }

        // Make sure the root rigidbody is always kinematic
        if (mainRigidbody != null)
        {
            mainRigidbody.isKinematic = true;
        }
    }

    private void StartCleanup()
    {
        Destroy(gameObject, fadeOutTime);
    }
}
