/*
 * Fires the sniper with a delay. The base Shoot takes ammo and sets the cooldown at once, and the
 * projectile, flash and sound follow 350 milliseconds later.
 */
using UnityEngine;

public class SniperWeapon : WeaponBase
{
    public GameObject shootEffect;

    public AudioClip shootSound;

    public async override void Shoot(Transform shootPoint)
    {
        if (Time.time < nextFireTime || isReloading || currentAmmo <= 0 || PauseMenuManager.GameIsPause)
            return;

        base.Shoot(shootPoint);

        // shootPoint is read after the wait, so the shot leaves from wherever the muzzle is 350 ms
        // later, not where it was when fired.
        await System.Threading.Tasks.Task.Delay(350);
        // Fire a projectile in the forward direction of the weapon
        GameObject projectile = Instantiate(shootEffect, shootPoint.position - shootPoint.forward * 0.2f, Quaternion.identity);

        projectile.GetComponent<Projectile>().Initialize(null, (int)damage, missChance ,10f, projectileSpeed, null, TurretBase.ElementType.None, PlayerController.lookingPoint);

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
