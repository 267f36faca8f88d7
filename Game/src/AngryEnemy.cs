/*
 * Enemy that stuns itself and sets the AngryActvited animator flag on the first hit it takes.
 * ConvertGoblinToCrazy later lifts the stun and switches movement to crazySpeed, which Awake
 * precomputes from the base speed.
 */
using UnityEngine;

public class AngryEnemy : EnemyBase
{
    [Header("Angry Vars")]
    [Header("1 -> 1.9 , 2 means 2 times")]
    public float crazySpeedFactor;

    bool isCrazy = false;

    float normalSpeed;
    /// <summary>
    /// crazySpeed is fixed once in Awake: a base speed of 2 with crazySpeedFactor 1.5 gives 3.
    /// </summary>
    float crazySpeed;

    public override void Awake()
    {
        base.Awake();  
        normalSpeed = enemyMovementSpeed;
        crazySpeed = normalSpeed * crazySpeedFactor;
    }

    public override bool TakeDamage(float damage, float armorDealPrec, Vector3 hitPoint, Vector3 bulletDir, float explosionForce, TurretBase myTower)
    {
        // Damage is applied before the anger check, so the first hit still counts, and even a
        // killing first hit still runs the stun and sets the flag.
        bool killed = base.TakeDamage(damage, armorDealPrec, hitPoint, bulletDir, explosionForce, myTower);

        if (!isCrazy)
        {
            Stun(); // stop move
            // isCrazy is never reset, so the stun and animator flag happen only on the first hit.
            isCrazy = true;
            animator.SetBool("AngryActvited", true);
        }

        return killed;
    }

    void ConvertGoblinToCrazy()
    {
        UnStun(); // cheack inside function
        enemyMovementSpeed = crazySpeed;
        animator.SetBool("IsAngry", true);
        UpdateEnemySpeed();
    }

    public override void Die()
    {
        base.Die();
        GetComponent<Rigidbody>().useGravity = false;
        Destroy(gameObject, disappearAfter);
    }
}
