/*
 * Enemy that periodically raises the armor of nearby enemies. Update triggers the Buff animation
 * once timer passes interval, and givingArmor blocks retriggering until GiveArmor clears it and
 * resets the timer. Step1 and Step2 stun and unstun it.
 */
using UnityEngine;

public class KingEnemy : EnemyBase
{
    private float timer;
    private bool givingArmor;

    public float interval = 5;
    public float radious = 3;

    [UnityEngine.SerializeField] private GameObject partialEffect;

    public int buffAmount = 10;

    public override void Update()
    {
        timer = timer + Time.deltaTime;
        if (timer >= interval && givingArmor == false)
        {
            givingArmor = true;
            animator.SetTrigger("Buff");
        }

        base.Update();
    }

    public override void Die()
    {
        base.Die();
        // Integer Random.Range excludes the max, so the trigger is Death0 or Death1; the object is
        // destroyed 5 seconds later.
        int rand = Random.Range(0, 2);
        animator.SetTrigger("Death" + rand.ToString());
        Destroy(gameObject, 5);
    }

    private void GiveArmor()
    {
        givingArmor = false;
        timer = 0;

        // Every other EnemyBase on the Enemy layer within radious gains buffAmount armor.
        Collider[] enemiesHit = Physics.OverlapSphere(transform.position, radious, LayerMask.GetMask("Enemy"));

        foreach(Collider hit in enemiesHit)
        {
            EnemyBase targetEnemy = hit.GetComponent<EnemyBase>();

            if (targetEnemy != null && targetEnemy != this)
            {
                targetEnemy.BuffArmor(buffAmount);
            }
        }

        if(partialEffect != null)
        {
            Instantiate(partialEffect, transform.position, Quaternion.identity);
        }


    }

    public void Step1()
    {
        Stun();
    }

    public void Step2()
    {
        UnStun();
    }
}
