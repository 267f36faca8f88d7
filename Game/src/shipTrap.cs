/*
 * Ship trap plays its Shoot animation on activation. A separate shooting call spawns one bullet
 * per shoot point, facing that point's forward direction, plus an optional shoot effect at each
 * point.
 */
using System.Collections.Generic;
using UnityEngine;


public class shipTrap : TrapBase
{
    public List<Transform> shootPoint = new List<Transform>();
    public GameObject bullet;

    public GameObject ShootEffect;

   
    public override void action()
    {
        base.action();

        foreach (Animator animator in anim)
        {
            animator.Play("Shoot");
        }
            
    }

    public void shooting()
    {
        foreach (Transform point in shootPoint)
        {
            // An empty shootPoint list spawns nothing.
            Instantiate(bullet, point.transform.position, Quaternion.LookRotation(point.forward));

            if (ShootEffect != null)
            {
                Instantiate(ShootEffect, point.transform.position, Quaternion.identity);
            }
        }
    }
}
