/*
 * Drum-playing enemy that halts on a repeating cycle and speeds up nearby enemies. Update drives
 * one timer through three phases. After waitUntilStart seconds it stuns itself and starts the drum
 * animation; after waitUntilStartBeating more seconds it switches to beating; after
 * buffDurationDrum more seconds it finishes and unstuns. Buff applies the speed buff to other
 * enemies in range.
 */
using UnityEngine;

public class DrumEnemy : EnemyBase
{
    [Header("Buff Vars")]
    public float buffRadius = 5;

    [Header("Buff Settings")]
    [SerializeField] private float waitUntilStart = 10;
    [SerializeField] private float waitUntilStartBeating = 3;
    public float buffSpeedAmount = 2;
    public float buffDurationDrum = 10;

    public ParticleSystem buffParticle;

    [SerializeField] private float timer;
    [SerializeField] private float timerForBeating;
    [SerializeField] private bool isBuffing = false;
    [SerializeField] private bool isBeating = false;


    public override void Awake()
    {
        base.Awake();

        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFXAttachedLoop(SoundKey.DrumMusic, transform);
        }
    }

    public override void Update()
    {
        // Each phase resets the timer to zero, so every threshold is measured from the start of
        // its own phase.
        timer = timer + Time.deltaTime;

        if (timer >= waitUntilStart && isBuffing == false)
        {
            isBuffing = true;
            // The stun covers both remaining phases, 3 + 10 = 13 seconds with the defaults, which
            // matches the time until Finish calls UnStun.
            StunForSeconds(buffDurationDrum + waitUntilStartBeating, false);
            timer = 0;
            animator.SetTrigger("StartDrum");
        }

        if (timer >= waitUntilStartBeating && isBuffing == true && isBeating == false)
        {
            timer = 0;
            isBeating = true;
            animator.SetTrigger("Beating");
        }

        // Finish clears isBuffing and isBeating, so the next drum cycle starts waitUntilStart
        // seconds later.
        if (timer >= buffDurationDrum && isBuffing == true && isBeating == true)
        {
            timer = 0;
            isBuffing = false;
            isBeating = false;
            animator.SetTrigger("Finish");
            UnStun();
        }

        base.Update();
    }

    public void Buff()
    {
        // Only colliders on the Enemy layer within buffRadius are checked, and the drummer itself
        // is skipped.
        Collider[] enemiesHit = Physics.OverlapSphere(transform.position, buffRadius, LayerMask.GetMask("Enemy"));

        foreach (Collider hit in enemiesHit)
        {
            EnemyBase targetEnemy = hit.GetComponent<EnemyBase>();

            if (targetEnemy != null && targetEnemy != this)
            {
                targetEnemy.ApplyBuff(buffSpeedAmount, 0);
            }
        }


        if (buffParticle != null)
        {
            Instantiate(buffParticle, transform.position, Quaternion.identity);
        }

        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(SoundKey.DrumHit, -1, this.transform.position);
        }
    }

    void OnDrawGizmosSelected()
    {
        // Set the color of the Gizmos
        Gizmos.color = Color.yellow;

        // Draw a wireframe sphere showing the buff radius
        Gizmos.DrawWireSphere(transform.position, buffRadius);
    }
}
