/*
 * Holds shared weapon state and firing rules. Initialize fills the magazine, and Shoot checks
 * cooldown, reload, ammo and pause before spending one round. Reload refills after reloadTime
 * through a delayed FinishReload. Subclasses call base.Shoot first and then spawn their own
 * projectiles.
 */
using UnityEngine;

public class WeaponBase : MonoBehaviour
{
    [Header("Weapon Stats")]
    public string weaponName;
    public Sprite weaponIcon;
    public Sprite weaponAmmoIcon;
    public float damage;
    public float missChance = 1; // between 0f - 1f
    public float projectileSpeed;
    public float fireRate;
    public int maxAmmo;
    public float reloadTime;

    /// <summary>
    /// Starts at 0 until Initialize runs, so every Shoot is refused before that.
    /// </summary>
    protected int currentAmmo;
    protected bool isReloading;
    protected float nextFireTime;

    public Transform weaponFirePoint;
    public GameObject muzzleFlash;

    public virtual void Initialize()
    {
        currentAmmo = maxAmmo;
        isReloading = false;
    }

    public virtual void Shoot(Transform shootPoint)
    {
        if (Time.time < nextFireTime || isReloading || currentAmmo <= 0 || PauseMenuManager.GameIsPause)
        {
            return;
        }

        if(TutorialManager.Instance != null)
            TutorialManager.Instance.OnEventTriggered("Shoot");

        WeaponManager.BulletShoot++;

        currentAmmo -= 1;
        // fireRate is the gap in seconds: with fireRate 0.25 at time 10, the next shot is allowed
        // from 10.25.
        nextFireTime = Time.time + fireRate;

        // play animation play on all weapon
        WeaponManager.Instance.myPlayer.animator.SetTrigger("shoot");
    }

    public virtual void Reload()
    {
        // Ignored while reloading or when the magazine is full (or doubled past it).
        if (isReloading || currentAmmo >= maxAmmo)
        {
            return;
        }

        isReloading = true;

        Debug.Log($"Reloading {weaponName}...!!!!!!!!!!!!!!!!!!!");

        // isReloading blocks Shoot for the whole reloadTime.
        Invoke(nameof(FinishReload), reloadTime);
    }

    private void FinishReload()
    {
        currentAmmo = maxAmmo;
        isReloading = false;

        Debug.Log($"{weaponName} reloadedd goo");
    }

    public int GetAmmo ()
    {
        return currentAmmo;
    }

    public bool NeedsReload()
    {
        return currentAmmo <= 0;
    }

    public void DoubleAmmo()
    {
        // This can lift currentAmmo above maxAmmo, while an empty magazine stays empty.
        currentAmmo = currentAmmo * 2;
    }
}
