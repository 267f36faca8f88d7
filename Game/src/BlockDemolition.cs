using UnityEngine;

public class BlockDemolition : MonoBehaviour
{
    public float explosionForce = 500f; // Adjust this value to control the explosion force
    public float explosionRadius = 2f; // Adjust this value to control the explosion radius
    public float upwardsModifier = 0.2f; // Adjust this value to control the upwards force

    private bool isDemolished = false; // Flag to track if the blocks have been demolished

    /// <summary>
    /// Works once only, and repeat calls do nothing. Every child except one tagged MainCharacter
    /// gets a non-kinematic Rigidbody and an impulse pushing it out from this object's position.
    /// </summary>
    public void Demolition()
    {
        if (isDemolished)
            return; // Exit if already demolished


        isDemolished = true; // Set the flag to true to prevent multiple calls to Demolition()

        foreach (Transform child in transform)
        {
            if (child.tag == "MainCharacter")
            {
                continue;
            }
            // Get or add the Rigidbody component
            Rigidbody rb;
            if (!child.TryGetComponent<Rigidbody>(out rb))
            {
                rb = child.gameObject.AddComponent<Rigidbody>();
            }

            // Set Rigidbody properties
            rb.isKinematic = false;


            // Add explosion force to the blocks
            rb.AddExplosionForce(explosionForce, transform.position, explosionRadius, upwardsModifier, ForceMode.Impulse);
        }
    }

}
