/*
 * Runs a chef enemy that stops every TimerToShoot seconds to throw a random chicken prefab, and
 * the buff item that chicken carries. Update counts the timer, freezes movement and raises the
 * shoot flag. ShootCheken spawns the chicken in one of eight directions, gives it force and buff
 * values by its type, and returns the chef to walking. The chicken flies off with an impulse and
 * becomes solid once it touches something outside the chef. It buffs the first other enemy it
 * enters, then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChefEnemy : EnemyBase
{
    [Header("Chef")]
    public EnemyState state = EnemyState.Walk;
    /// <summary>
    /// Prefabs picked at random, one per throw; each must carry a cheken component.
    /// </summary>
    public GameObject[] Chiken;
    public Transform ShootPoint;
    public float TimerToShoot = 5f;

    [Header("Health buff")]
    public float MinHealthBuff;
    [Header("Health buff")]
    public float MaxHralthBuff;

    [Header("speed buff")]
    public float MinSpeedBuff;
    [Header("speed buff")]
    public float MaxSpeedBuff;
    public enum ChekenType
    {
        SpeedBuff, HealthBuff,both
    }

    public enum EnemyState
    {
        Walk,Shoot,Dead,cover
    }
    public float MaxchekenForce = 5;
    float _timer;
    bool shoot;
    string Shoot = "shoot";
    string Cover = "cover";
    string coverAnimation = "Walk With Cover";
    Animator anim => gameObject.GetComponent<Animator>();
    public override void Update()
    {
        // The flag is sent before the timer check, so a throw started this frame reaches the
        // animator on the next Update.
        anim.SetBool(Shoot, shoot);
        _timer += Time.deltaTime;
        if (_timer >= TimerToShoot)
        {
            shoot = true;
            // The chef stands still while throwing; ShootCheken restores its speed, slowed or not.
            myAIPath.maxSpeed = 0;
            _timer = 0;
            state = EnemyState.Shoot;
        }
        base.Update();
    }
    public void ShootCheken()
    {
        // Four axis directions and four diagonals, all unit length, relative to the chef's current
        // facing.
        List<Vector3> dir = new List<Vector3>();
        dir.Add(-transform.forward);
        dir.Add(transform.forward);
        dir.Add(transform.right);
        dir.Add(-transform.right);
        dir.Add((transform.forward+ transform.right).normalized);
        dir.Add((transform.forward - transform.right).normalized);
        dir.Add((-transform.forward + transform.right).normalized);
        dir.Add((-transform.forward -transform.right).normalized);
        // Random.Range with ints excludes the upper bound, so any of the eight directions can be
        // chosen.
        Quaternion rotation = Quaternion.LookRotation(dir[Random.Range(0, dir.Count)]);
        int chickenIndex = Random.Range(0, Chiken.Length);
        var chickenObject = Instantiate(Chiken[chickenIndex], ShootPoint.position, rotation);
        // The thrower and force are set before the object is activated, because OnEnable on the
        // chicken reads force.
        var chicken = chickenObject.GetComponent<cheken>();
        chicken.chef = this;
        chicken.force = MaxchekenForce;
        UpdateEnemySpeed();
        addBuff(chicken);
        chickenObject.gameObject.SetActive(true);
        shoot = false;
        state = EnemyState.Walk;
    }
    /// <summary>
    /// Rolls only the buff fields that the chicken's type uses. For example, a SpeedBuff chicken
    /// keeps HealthBuff at its prefab value.
    /// </summary>
    void addBuff(cheken chicken)
    {
        switch (chicken.Type) {
            case ChekenType.HealthBuff:
                chicken.HealthBuff = Random.Range(MinHealthBuff, MaxHralthBuff);
                break;
            case ChekenType.SpeedBuff: 
                chicken.speedBuff = Random.Range(MinSpeedBuff, MaxSpeedBuff); 
                break;
            case ChekenType.both:
                {
                    chicken.HealthBuff = Random.Range(MinHealthBuff, MaxHralthBuff);
                    chicken.speedBuff = Random.Range(MinSpeedBuff, MaxSpeedBuff);
                    break;
                }
        }
    }


}

/// <summary>
/// Thrown buff pickup. It uses the Rigidbody for flight and a SphereCollider that starts as a
/// trigger.
/// </summary>
public class cheken : MonoBehaviour
{
    [HideInInspector]
    public float force =4;
    [HideInInspector]
    public ChefEnemy chef;
    public ChefEnemy.ChekenType Type= ChefEnemy.ChekenType.both;
    public float speedBuff;
    public float HealthBuff;
    public GameObject EffectGetBuff;

    private void OnEnable()
    {
        // Equal forward and up parts give a launch direction 45 degrees upward along the throw
        // direction.
        Vector3 forceDir = (transform.forward * 0.8f + transform.up * 0.8f).normalized;
        // Both arguments are floats, so the strength is a random float between 4 and force.
        GetComponent<Rigidbody>().AddForce(forceDir * Random.Range(4, force), ForceMode.Impulse);
    }
    /// <summary>
    /// While it overlaps only the chef it stays a trigger and passes through the chef. The first
    /// other overlap makes the sphere solid so it can land.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.GetComponentInParent<ChefEnemy>() ==null)
            gameObject.GetComponent<SphereCollider>().isTrigger = false;

    }
    private void OnTriggerEnter(Collider other)
    {
        // The chef itself and non-enemy objects are ignored. Only other enemies collect the buff.
        if (other.GetComponentInParent<ChefEnemy>() == null && other.GetComponentInParent<EnemyBase>())
        {
            var enemy = other.GetComponentInParent<EnemyBase>();
            switch (Type)
            {
                // The stat not being buffed is passed speed x1 or heal 0, so only the chosen stat
                // changes.
                case ChefEnemy.ChekenType.HealthBuff:
                    enemy.ApplyBuff(1, HealthBuff)
                    ;break;
                case ChefEnemy.ChekenType.SpeedBuff:
                    enemy.ApplyBuff(speedBuff, 0)
                    ; break;
                case ChefEnemy.ChekenType.both:
                    enemy.ApplyBuff(speedBuff, HealthBuff)
                    ; break;
            }
            Instantiate(EffectGetBuff, transform.position, Quaternion.identity).GetComponent<ParticleSystem>().Play();
            // Each chicken gives its buff once and then is removed.
            Destroy(gameObject);
        }

    }


}
