/*
 * Trigger volume that kills any enemy entering it through EnemyBase.TakeDamage, and destroys other
 * objects that carry a rigidbody and are not tagged Player.
 */
using UnityEngine;

public class AbyssCleaner : MonoBehaviour
{
    [Header("Abyss Settings")]
    [Tooltip("Massive damage to ensure instant death.")]
    [SerializeField] private float abyssDamage = 999999f; 

    /// <summary>
    /// The enemy takes the full abyssDamage with zero armor share and zero explosion force, an
    /// upward direction and a null tower.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // 1. Check for Enemy
        if (other.TryGetComponent<EnemyBase>(out EnemyBase enemy))
        {
            // Calculate impact point
            Vector3 hitPoint = other.ClosestPoint(transform.position);

            // Deal massive damage (Kills them via TakeDamage logic)
            enemy.TakeDamage(abyssDamage, 0f, hitPoint, Vector3.up, 0f, null);

            Debug.Log($"Abyss caught escaping enemy: {other.name}");
        }
        // 2. Cleanup projectiles
        else if (other.attachedRigidbody != null && !other.CompareTag("Player")) 
        {
            // Reached only when the collider has no EnemyBase; objects tagged Player and objects
            // without an attached rigidbody are left alone.
            Destroy(other.gameObject);
        }
    }
}
