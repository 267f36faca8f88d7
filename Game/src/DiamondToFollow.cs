/*
 * Pulls enemies to a temporary object: each Enemy-tagged collider entering its trigger is
 * redirected here through ChangeTarget and recorded. When timeToStay runs out, every recorded
 * enemy gets ResetTarget before the object destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;


public class DiamondToFollow : MonoBehaviour
{
    [SerializeField] private float timeToStay = 0f;

    private bool isDone = false;
    
    List<EnemyBase> enemiesAttracted = new List<EnemyBase>();
    
    public void Update()
    {
        if (!isDone)
        {
            timeToStay -= Time.deltaTime;

           
            if (timeToStay <= 0)
            {
                // This is set first so the release runs only once, because Destroy takes effect
                // only at the end of the frame.
                isDone = true;
                
                ReleaseAttractedEnemies();
                
                Destroy(gameObject);             
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyBase thisEnemy = other.GetComponent<EnemyBase>();
            thisEnemy.ChangeTarget(this.transform);
            enemiesAttracted.Add(thisEnemy);
        }
    }
    
    private void ReleaseAttractedEnemies()
    {
        for (int i = 0; i < enemiesAttracted.Count; i++)
        {
            enemiesAttracted[i].ResetTarget();
        }
    }
}
