/*
 * On touching an enemy, leaves an acid zone at the projectile's position, set up with the stored
 * width, damage interval, damage, duration and slow percentage, then continues with base
 * projectile handling.
 */
using UnityEngine;

public class grandTowerBullet  : Projectile
{

    private float acidWidth = 2f;
    private int acidDamagePerSecond = 10;
    private float acidDuration = 2;
    private float percentageSpeedAcid;
    private float damageTimer;




    public GameObject AcidObject;
    public void setValues(float _acidWidth, float _damageTimer, int _acidDamagePerSecond, float _acidDuration, float _percentageSpeedAcid)
    {
        acidWidth = _acidWidth;
        acidDamagePerSecond = _acidDamagePerSecond;
        acidDuration = _acidDuration;
        percentageSpeedAcid = _percentageSpeedAcid;
        damageTimer = _damageTimer;
    }

    public override void OnTriggerEnter(Collider other)
    {
        // Non-enemy colliders return before the base call, so they neither spawn acid nor reach
        // the base trigger logic.
        if (other.GetComponent<EnemyBase>() == null) { return; }
        GameObject acid = Instantiate(AcidObject, transform.position, Quaternion.identity);
        acid.GetComponent<AcidDamage>().setValues(acidWidth, damageTimer,  acidDamagePerSecond, acidDuration, percentageSpeedAcid);
        base.OnTriggerEnter(other);
    }
}
