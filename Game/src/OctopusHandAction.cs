using UnityEngine;

public class OctopusHandAction : MonoBehaviour
{
   
    /// <summary>
    /// Hits every enemy within zoneHitRate of the hand, pushing each straight away from it, and
    /// plays the effect once at the centre.
    /// </summary>
    public void EnemyExplosiveForce(float zoneHitRate, float damage, GameObject effect, float force)
    {
        // 1. Find all enemies in range
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, zoneHitRate);

        foreach (Collider hit in hitColliders)
        {
            // 2. Check if it's an enemy
            EnemyBase enemyScript = hit.GetComponent<EnemyBase>();

            if (enemyScript != null)
            {
                //direciton
                Vector3 pushDirection = (enemyScript.transform.position - transform.position).normalized;

             
                Vector3 hitPoint = transform.position + (pushDirection * zoneHitRate);
                hitPoint.y = 0; // Keep it on the ground plane

                // Only colliders that carry EnemyBase themselves count; child colliders are
                // skipped.
                enemyScript.TakeDamage(damage, 0f, enemyScript.transform.position, pushDirection, force, null);
            }
        }

        // Trigger VFX once at the center
        this.Effects(effect);
    }

   
    private void Effects(GameObject effect)
    {
        if (effect != null) 
            Instantiate(effect, transform.position, Quaternion.identity);
    }
}
