/*
 * Fires the assault weapon. The base Shoot handles the gate and the bookkeeping. This weapon then
 * spawns a Projectile aimed at the player's looking point, an optional muzzle flash, and a sound
 * played at the muzzle.
 */
using UnityEngine;

public class AK47Weapon : WeaponBase
{
    public GameObject shootEffect;

    public AudioClip shootSound;

    public override void Shoot(Transform shootPoint)
    {
        // Repeats the base gate so that a refused shot returns here before any projectile is
        // spawned.
        if (Time.time < nextFireTime || isReloading || currentAmmo <= 0 || PauseMenuManager.GameIsPause)
            return;

        base.Shoot(shootPoint);

        // Fire a projectile in the forward direction of the weapon
        GameObject projectile = Instantiate(shootEffect, shootPoint.position - shootPoint.forward * 0.2f, Quaternion.identity);
        projectile.GetComponent<Projectile>().Initialize(null, (int)damage, missChance, 10f, projectileSpeed, null, TurretBase.ElementType.None, PlayerController.lookingPoint);

        if (muzzleFlash != null)
        {
            Instantiate(muzzleFlash, shootPoint.position - shootPoint.forward * 0.2f, Quaternion.identity);
        }

        // Play shoot sound
        if (shootSound != null)
        {
            AudioSource.PlayClipAtPoint(shootSound, shootPoint.position);
        }
    }
}
