/*
 * Runs an enemy that starts stunned for waitToStand seconds and can spawn a drop effect and unstun
 * itself on request.
 */
using UnityEngine;

public class RopeEnemy : EnemyBase
{

    public GameObject DropEffect;
    public float waitToStand;
    protected override void Start()
    {
        base.Start();
        StunForSeconds(waitToStand, false);
    }

    public void DropOnGround()
    {
        var drop = Instantiate(DropEffect, transform);
        // The field now holds the spawned instance, so later calls copy that instance.
        DropEffect= drop;
        DropEffect.GetComponent<ParticleSystem>().Play();        
    }

    public void UnStunEnemy()
    {
        UnStun();

    }
}
