/*
 * Blade trigger that damages non-elite enemies tagged Enemy, then plays the parent swing trap's
 * hit effect and sound.
 */
using UnityEngine;

public class swingingAction : MonoBehaviour
{
    /// <summary>
    /// Looked up on the trap above the blade on every access, not cached.
    /// </summary>
    SwingTrap swing => GetComponentInParent<SwingTrap>();
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Enemy"))
        {
            EnemyBase enemy = other.gameObject.GetComponent<EnemyBase>();

            if (!enemy.isElite)
            {
                // Damage is fixed at 1000, with a fixed forward push direction, while the trap's
                // Damage() value goes into the force argument slot.
                enemy.TakeDamage(1000, 0, transform.position, Vector3.forward, swing.Damage(), null);
               
            }


            if (swing == null)
                return;


            if (swing.effects.OnDamageEnemy != null)
            {
                Instantiate(swing.effects.OnDamageEnemy, this.transform.position, Quaternion.identity);
            }
            if (swing.effects.OnDamageEnemyAudio != null)
            {
                // Reuses the blade's own AudioSource, so a new hit restarts the clip.
                AudioSource source = this.gameObject.GetComponent<AudioSource>();
                source.clip = swing.effects.OnDamageEnemyAudio;
                source.Play();
            }
        }
    }
}
