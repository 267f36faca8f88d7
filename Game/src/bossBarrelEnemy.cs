/*
 * Runs a boss enemy that jumps every TimeToJump seconds and stuns nearby turrets. Update counts
 * time only while not jumping. A jump sets the animator flag and stuns the boss for 3.5 seconds.
 * EnemyExplosiveForce hits turrets around the hand, plays the landing effects and schedules
 * ResetBoss, which clears the jump and frees the boss. The step methods spawn foot effects and
 * sounds.
 */
using UnityEngine;

public class bossBarrelEnemy : EnemyBase
{
    [Space(15)]
    [SerializeField]
    private float Damage = 10;
  
    [SerializeField]
    float timeToStunTower = 2f;
    [SerializeField]
    float timeToBackToWalk = 2f;
    [SerializeField]
    float TimeToJump = 6f;
    float _timer;
    string jump = "jump";
    [SerializeField]
    float ZoneAttackRange =3f;
    public Transform hand;
    public Transform LeftFeet;
    public Transform RightFeet;
    /// <summary>
    /// Optional particle and audio assets; every null entry is skipped.
    /// </summary>
    public Effects effects;
    AudioSource audioSource { get { return GetComponent<AudioSource>(); } }
    bool isJumping;
    public override void Update()
    {
        base.Update();
        if (isJumping) return;
        _timer += Time.deltaTime;
        // Every TimeToJump seconds it starts the jump; isJumping pauses the timer until ResetBoss
        // clears it.
        if (_timer >= TimeToJump)
        {
            animator.SetBool(jump, true);
            isJumping = true;
            _timer = 0;
            StunForSeconds(3.5f, false);
        }

    }



    /// <summary>
    /// Each step replaces the AudioSource clip and restarts playback, cutting off any sound still
    /// playing on that source.
    /// </summary>
    public void OnstepLeft()
    {
        if (effects.footEffect != null)
        {
            Instantiate(effects.footEffect, LeftFeet.position, Quaternion.identity);
        }

        if (effects.footAudioClip != null)
        {
            audioSource.clip = effects.footAudioClip;
            audioSource.Play();
        }
    }

    public void OnstepRight()
    {
        if (effects.footEffect != null)
        {
            Instantiate(effects.footEffect, RightFeet.position, Quaternion.identity);
        }
        if (effects.footAudioClip != null)
        {
            audioSource.clip = effects.footAudioClip;
            audioSource.Play();
        }
    }
    public void EnemyExplosiveForce()
    {
        
        // Only colliders that carry TurretBase on the same object are stunned. A turret component
        // on a parent is not found.
        Collider[] hitColliders = Physics.OverlapSphere(hand.position, ZoneAttackRange);

        foreach (var hitCollider  in hitColliders)
        {
            
            TurretBase turret = hitCollider.GetComponent<TurretBase>();
            if(turret != null)
            {
                turret.Stun(true, timeToStunTower);
            }
        }
        // ResetBoss runs by name after timeToBackToWalk seconds and ends the jump cycle.
        Invoke("ResetBoss", timeToBackToWalk);
        jumpEffect();
    }
    void ResetBoss()
    {
        isJumping = false;
        animator.SetBool(jump, false);
        UnStun();
    }
    void jumpEffect()
    {
        if (effects.JumpHitEffect != null)
        {
            ParticleSystem effect =  Instantiate(effects.JumpHitEffect,transform.position, Quaternion.identity);
            // Stopping first makes the newly spawned system start from the beginning.
            effect.Stop();
            effect.Play();
        }
        if(effects.JumpHitAudioEffect != null)
        {
            audioSource.clip = effects.JumpHitAudioEffect;
            audioSource.Play();
        }
    }
}
/// <summary>
/// Holds the step and landing effect assets for the boss, grouped in the inspector.
/// </summary>
[System.Serializable]
public class Effects
{
    [Header("step effects")]
    public ParticleSystem footEffect;
    public AudioClip footAudioClip;
    [Header("Jump Effects")]
    public ParticleSystem JumpHitEffect;
    public AudioClip JumpHitAudioEffect;
}
