/*
 * Bomb that fills with charge from nearby explosions and detonates once full. Barrel and cannon
 * projectiles call ChargeBomb, which adds charge, may store their element and clamps the total at
 * maxCharge. Update then sees the full charge. Explode_Bomb damages, elementally affects and
 * knocks back each enemy within explosionRadius before destroying the bomb.
 */
using UnityEngine;

public class ChargingBombgTower : TurretBase
{
    [Header("Charging Settings")]
    public float maxCharge = 100f;
    public float currentCharge = 0f;
    public float chargingRange = 5f;
    public float chargingAmountPerExplosion = 10f;
    public bool absorbsElements = false;
    public bool isCharged = false;

    [Header("Explosion Settings")]
    public float explosionRadius = 5f;
    public float explosionForce;
    public float baseDamage = 50f;
    public float knockbackForce = 10f;

    [Header("Special Effects")]  
    public bool stunsEliteGoblins = false;

    // Update is called once per frame 
    public override void Update()
    {
        // Explodes on the first frame the charge reaches maxCharge.
        if (currentCharge >= maxCharge)
        {
            Explode_Bomb();
        }
    }
    public void ChargeBomb(float chargeAmount, TurretBase.ElementType element)
    {
        currentCharge += chargeAmount;

        // Only after the absorption upgrade is set; None never overwrites a stored element, so the
        // last real element wins.
        if (absorbsElements && element != ElementType.None)
        {
            storedElement = element;
        }

        if (currentCharge >= maxCharge)
        {
            // Clamping means a charge of 95 plus 10 stores 100, not 105.
            currentCharge = maxCharge;
            isCharged = true;
        }
    } 
    private void Explode_Bomb()
    {
        isExploded = true;
         
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask("Enemy"));
        foreach (Collider col in hitColliders)
        {
            EnemyBase enemy = col.GetComponent<EnemyBase>();
            if (enemy != null)
            {
                // With the clamp in ChargeBomb the ratio is 1 at detonation, so each enemy takes
                // baseDamage, applied at the bomb's centre.
                float finalDamage = baseDamage * (currentCharge / maxCharge);
                enemy.TakeDamage(finalDamage, 0, transform.position, transform.forward, explosionForce, null);
                ApplyElementalEffect(enemy);
                ApplyKnockbackEffect(enemy);
                ApplyGoblinStunEffect(enemy);
            }
        }

        Debug.Log("Bomb Exploded!");
        Destroy(gameObject);
    }
    private void ApplyElementalEffect(EnemyBase enemy)
    {
        if (storedElement == TurretBase.ElementType.Poison)
        {
            enemy.ApplyPoisonEffect(5f);
        }
        else if (storedElement == TurretBase.ElementType.Electric)
        {
            enemy.ApplyElectricEffect(5f);
        }
        else
        {
            // Any other element, including None, picks poison or electric at random; the int
            // overload of Random.Range excludes 2, which gives an even split.
            if (Random.Range(0, 2) == 0)
                enemy.ApplyPoisonEffect(5f);
            else
                enemy.ApplyElectricEffect(5f);
        }
    }
    private void ApplyKnockbackEffect(EnemyBase enemy)
    {
        Rigidbody rb = enemy.GetComponent<Rigidbody>();
        if (rb != null)
        {
            Vector3 knockbackDirection = (enemy.transform.position - transform.position).normalized;
            rb.AddForce(knockbackDirection * knockbackForce, ForceMode.Impulse);
        }
    }
    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        base.ApplySpecialUpgrade(upgradeIndex);

        // Chooses by the count read after the base call: zero widens chargingRange by half, one
        // enables element absorption, and two enables the extra electric stun.
        switch (specialUpgradesApplied.Count)
        {
            case 0:
                chargingRange *= 1.5f;
                 
                break;
            case 1:
                absorbsElements = true;                 
                break;
            case 2:                 
                stunsEliteGoblins = true;
                break;
        }

    }
    private void ApplyGoblinStunEffect(EnemyBase enemy)
    {
        if (stunsEliteGoblins)
        {
            // Adds a second electric effect with value 2 on top of the elemental one.
            enemy.ApplyElectricEffect(2f);
        }
    }
}
