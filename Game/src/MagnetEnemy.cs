/*
 * Enemy carrying a magnet collider. It starts one of two walk animations at random, and on death
 * disables the magnet so projectiles stop being redirected to it.
 */
using UnityEngine;

public class MagnetEnemy : EnemyBase
{
    [SerializeField] private Collider myMagnet;

    public override void Awake()
    {
        base.Awake();

        if(Random.Range(0,2) == 0)
        {
            animator.Play("Walk0");
        }
        else { animator.Play("Walk1"); }
    }


    public override void Die()
    {

        base.Die();
        myMagnet.enabled = false;
        int rand = Random.Range(0, 2);
        animator.SetTrigger("Death" + rand.ToString());
        // Destroyed 5 seconds after death so the death animation can play.
        Destroy(gameObject, 5);
    }
}
