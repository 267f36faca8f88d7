/*
 * Fires the pistol. The base Shoot spends ammo and sets the cooldown, then a Projectile is spawned
 * toward the player's looking point with a short-lived muzzle flash.
 */
using UnityEngine;

public class Pistol : WeaponBase
{
    public GameObject shootEffect;

    // Sound
    public AudioClip shootSound;
    AudioSource _source;

    /// <summary>
    /// Makes sure an AudioSource exists on this object, so shots play through it rather than
    /// through a temporary clip at a point.
    /// </summary>
    private void Awake()
    {
        _source = GetComponent<AudioSource>();
        if (_source == null) _source = gameObject.AddComponent<AudioSource>();
    }

    public override void Shoot(Transform shootPoint)
    {
        // Same gate as the base, checked here so nothing spawns when the shot is refused.
        if (Time.time < nextFireTime || isReloading || currentAmmo <= 0 || PauseMenuManager.GameIsPause)
            return;

        base.Shoot(shootPoint);

        // Fire a projectile in the forward direction of the weapon
        GameObject projectileObj = Instantiate(shootEffect, shootPoint.position - shootPoint.forward * 0.2f, Quaternion.identity);
        projectileObj.GetComponent<Projectile>().Initialize(null, (int)damage, missChance ,10f, projectileSpeed, null, TurretBase.ElementType.None, PlayerController.lookingPoint);

        if (muzzleFlash != null)
        {
            GameObject instantMuzzle = Instantiate(muzzleFlash, shootPoint.position - shootPoint.forward * 0.2f, Quaternion.identity);
            Destroy(instantMuzzle, 0.5f); // destory vfx to optimite little
        }

        // Play shoot sound
        if (shootSound != null && _source != null)
        {
            _source.PlayOneShot(shootSound);
        }
    }
}
