/*
 * Trigger on a child of an enemy that redirects tower projectiles entering it to that parent
 * enemy.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
    EnemyBase myEnemyBase;


    private void Awake()
    {
        myEnemyBase = transform.parent.GetComponent<EnemyBase>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("TowerProjectile"))
        {
            other.GetComponent<ProjectileBase>().ChangeTarget(myEnemyBase);
        }
    }
}
