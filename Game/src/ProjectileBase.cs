/*
 * Base for projectiles. Start plays the shooting sound at the spawn point. OnDestroy plays a
 * destroy sound when soundEffectOnDestory is set. The pool hooks clear velocity on return, and
 * subclasses override ChangeTarget to redirect.
 */
using Pathfinding.RVO.Sampling;
using UnityEngine;

public class ProjectileBase : MonoBehaviour, IPoolable
{
    [Header("Hit Effect")]
    [SerializeField] public ParticleSystem projectileCollisionEffect;
    [SerializeField] private int indexOfDestroySoundEffect;
    [SerializeField] private int indexOfInstantiateSoundEffect;
    [SerializeField] private SoundKey shootingSoundKey;
    public float explosionForce = 0;
    public bool soundEffectOnDestory = false;


    public void OnGetFromPool()
    {
        Debug.Log("Projectile Activated");
    }

    public void OnReturnToPool()
    {
        Debug.Log("Projectile Returned");
        // Needs a Rigidbody on this object; clearing velocity stops a reused projectile from
        // carrying its previous motion.
        GetComponent<Rigidbody>().linearVelocity = Vector3.zero;
    }

    public virtual void Start()
    {
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(shootingSoundKey, -1, transform.position);
        }
    }
    public virtual void ChangeTarget(EnemyBase newTarget) { }

    private void OnDestroy()
    {
        // Both the manager and the flag must be present; with soundEffectOnDestory false the
        // projectile is removed silently.
        if (AudioManager.Instance && soundEffectOnDestory)
        {
            AudioManager.Instance.PlaySFX(SoundKey.projectileDestroy, -1, transform.position);
        }
    }

}
