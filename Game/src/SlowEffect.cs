/*
 * Slows each Enemy-tagged collider that enters the trigger and restores its speed when it leaves.
 * After timeBeforeDestroy seconds, it restores every enemy still in enemiesInside and destroys
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlowEffect : MonoBehaviour
{
    /// <summary>
    /// Handles the slow-down effect applied to enemies.
    /// </summary>
    [SerializeField] private float slowPercentage;
    /// <summary>
    /// Makes sure the restore-and-destroy step runs only once, since Destroy takes effect at the
    /// end of the frame.
    /// </summary>
    private bool isDestroying;
    [SerializeField] private float timeBeforeDestroy;

    List<EnemyBase> enemiesInside = new List<EnemyBase>();

    private void Update()
    {
        if (isDestroying == false)
        {
            timeBeforeDestroy -= Time.deltaTime;
            if (timeBeforeDestroy <= 0)
            {
                isDestroying = true;
                for (int i = 0; i < enemiesInside.Count; i++)
                {
                    enemiesInside[i].ResetSpeed();
                }
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyBase enemy = other.GetComponent<EnemyBase>();
            enemy.Slow(slowPercentage);
            enemiesInside.Add(enemy);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyBase enemy = other.GetComponent<EnemyBase>();
            enemy.ResetSpeed();
            // List.Remove removes only the first matching entry.
            enemiesInside.Remove(enemy);
        }
    }
}
