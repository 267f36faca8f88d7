/*
 * Area trap: when Explode is called it applies one effect to each UnitBase within a 3-unit radius,
 * spawns its visual effect and destroys itself 2 s later. The On…TrapTrigger methods set the
 * effect prefab and, for timed effects, the shared duration that the handlers pass on, so one of
 * them should run before Explode. The boolean flags choose the effect in a fixed priority order.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    Animator animator;
    public bool Poisoned;
    public bool Spiked;
    public bool Fired;
    public bool Explosioned;

    bool animationEnded;
    float duration;
    public GameObject Trap_VFX;
    public float PoisonTime;
    public float ElectricTime;
    public float FireTime;
    public int ExplosionDamage;
    public float minusSpeed;

    void Start()
    {
        Invoke("startAnim",0.4f);
        
    }
    void startAnim()
    {
        animator = gameObject.AddComponent<Animator>();
    }


    /// <summary>
    /// Flags are checked in the order poison, spike, explosion, fire, and the first one set wins;
    /// with none set, it falls back to spike. If Spiked and Fired are both true, only the spike
    /// handler runs.
    /// </summary>
    public void Explode()
    {
        if (Poisoned)
        {
            HandlePoisonTrap();
        }
        else if (Spiked)
        {
            HandleSpikeTrap();
            
        }
        else if (Explosioned)
        {
            HandleExplosionTrap(); 
        }
        else if (Fired)
        {
            HandleFireTrap();
        }
        else
        {
            HandleSpikeTrap(); 
        }


        if (Trap_VFX != null)
        {
            Instantiate(Trap_VFX, transform.position, Quaternion.identity);
        }

        // The delay lets effects and sounds play before the trap is removed; the spawned VFX is a
        // separate object.
        Destroy(gameObject, 2f);
    }

    public void OnPoisonTrapTrigger(GameObject PoisonTrap_VFX)
    {
        Trap_VFX = PoisonTrap_VFX;
        // duration is shared by all timed effects, so the last trigger called sets it.
        duration = PoisonTime;
    }

    void HandlePoisonTrap()
    {
        // Each collider found with a UnitBase gets the effect and its own sound, so the sound
        // repeats for every unit hit.
        Collider[] colliders = Physics.OverlapSphere(transform.position, 3f);
        foreach (Collider col in colliders)
        {
            UnitBase target = col.GetComponent<UnitBase>();
            if (target != null)
            {
                AudioManager.Instance.PlaySFX(SoundKey.Traps, 0, transform.position);
                target.ApplyPoisonEffect(duration, minusSpeed);

            }
        }
    }

    /// <summary>
    /// Explosion damage comes from ExplosionDamage, so this sets only the VFX and leaves duration
    /// unchanged.
    /// </summary>
    public void OnExplosionTrapTrigger(GameObject ExplosionTrap_VFX)
    {
        Trap_VFX = ExplosionTrap_VFX;
    }

    void HandleExplosionTrap()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 3f);
        foreach (Collider col in colliders)
        {
            UnitBase target = col.GetComponent<UnitBase>();
            if (target != null)
            {
                // Each trap handler plays a different sound index under the same trap key.
                AudioManager.Instance.PlaySFX(SoundKey.Traps, 1, transform.position);
                target.ApplyExplosionEffect(ExplosionDamage);
            }
        }
    }

    public void OnFireTrapTrigger(GameObject FireTrap_VFX)
    {
        Trap_VFX = FireTrap_VFX;
        duration = FireTime;
    }

    void HandleFireTrap()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 3f);
        foreach (Collider col in colliders)
        {
            UnitBase target = col.GetComponent<UnitBase>();
            if (target != null)
            {
                AudioManager.Instance.PlaySFX(SoundKey.Traps, 2, transform.position);
                target.ApplyFireEffect(duration);

            }
        }
    }

    /// <summary>
    /// The spike trap takes ElectricTime, and its handler applies the electric effect.
    /// </summary>
    public void OnSpikeTrapTrigger(GameObject SpikeTrap_VFX)
    {
        Trap_VFX = SpikeTrap_VFX;
        duration = ElectricTime;
    }

    void HandleSpikeTrap()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 3f);
        foreach (Collider col in colliders)
        {
            UnitBase target = col.GetComponent<UnitBase>();
            if (target != null)
            {
                AudioManager.Instance.PlaySFX(SoundKey.Traps, 3, transform.position);
                target.ApplyElectricEffect(duration);
            }
        }
    }
}
