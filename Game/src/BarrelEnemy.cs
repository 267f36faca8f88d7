/*
 * Turns a barrel-carrying enemy into a faster open enemy once it takes enough damage. Start
 * records the starting health and spawns both particle effects as children. Update keeps the
 * barrel effect on the enemy and checks the health threshold. When the barrel breaks, the enemy is
 * stunned and healed to full, and UnstunEnemy later frees it at the new speed.
 */
using UnityEngine;

public class BarrelEnemy : EnemyBase
{
    public GameObject BarrelParticlePrefab;
    public GameObject CrashBarrelParticlePrefab;
    GameObject BarrelParticleEffect;
    GameObject CrashBarrelParticleEffect;
    public float speedAfterCrashBarrel = 4;
    public float openHealthPercentage=0.5f;
    Animator anim { get { return GetComponent<Animator>(); } }
    string OpenBarrel = "open";
    float startHealth;
    bool barrelOpened;
    protected override void Start()
    {
        base.Start();
        // Read after base.Start so the threshold uses the health that base class set up.
        startHealth = currentHealth;        
        BarrelParticleEffect = Instantiate(BarrelParticlePrefab, transform);
        CrashBarrelParticleEffect =Instantiate(CrashBarrelParticlePrefab, transform);
        CrashBarrelParticleEffect.SetActive(false);
    }

    public override void Update()
    {
        base.Update();
        BarrelParticleEffect.transform.position = transform.position;
        // With 100 health and 0.5 the barrel opens once health falls to 50 or below; barrelOpened
        // keeps this from happening twice.
        if (currentHealth <= startHealth * openHealthPercentage&& !barrelOpened)
        {
            
            anim.SetTrigger(OpenBarrel);
            Stun();
            barrelOpened = true;
            // Health is reset, so the opened enemy must lose a full bar again.
            currentHealth = startHealth;
            CrashBarrelParticleEffect.SetActive(true);
            CrashBarrelParticleEffect.GetComponent<ParticleSystem>().Play();
            BarrelParticleEffect.SetActive(false);
        }
        
    }

    /// <summary>
    /// Once free, the opened enemy runs at speedAfterCrashBarrel instead of its previous maximum
    /// speed.
    /// </summary>
    public void UnstunEnemy()
    {
        UnStun();
        myAIPath.maxSpeed = speedAfterCrashBarrel;
    }
   

    
}
