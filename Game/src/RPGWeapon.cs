/*
 * Fires the rocket launcher. After the base Shoot spends ammo, it spawns an RPGProjecctile,
 * passing falloffRad with the damage and speed, plus a muzzle flash and a sound played at the
 * muzzle.
 */
using UnityEngine;

public class RPGWeapon : WeaponBase
{
    public GameObject shootEffect;

    public AudioClip shootSound;

    private void Awake()
    {
    }

    /// <summary>
    /// Passed to the projectile on every shot; it defaults to 5 and can be edited in the Inspector.
    /// </summary>
    public float falloffRad = 5;
    public async override void Shoot(Transform shootPoint)
    {
        if (Time.time < nextFireTime || isReloading || currentAmmo <= 0 || PauseMenuManager.GameIsPause)
            return;

        base.Shoot(shootPoint);

        // Fire a projectile in the forward direction of the weapon
        GameObject projectile = Instantiate(shootEffect, shootPoint.position - shootPoint.forward * 0.2f, Quaternion.identity);
        projectile.GetComponent<RPGProjecctile>().Initialize(null, (int)damage, 10f, projectileSpeed, null, TurretBase.ElementType.None, falloffRad, PlayerController.lookingPoint);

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
