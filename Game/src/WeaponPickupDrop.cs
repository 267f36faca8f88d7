using UnityEngine;

/// <summary>
/// Pickup that equips the weapon at weaponIndexInManager when the main character touches it.
/// </summary>
public class WeaponPickupDrop : MonoBehaviour
{
    public int weaponIndexInManager;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MainCharacter"))
        {
            // Assumes the MainCharacter-tagged collider carries a WeaponManager on the same
            // object.
            WeaponManager weaponManager = other.GetComponent<WeaponManager>();
            weaponManager.EquipWeapon(weaponIndexInManager);

            // Notify the manager so it can reset timer
            WeaponDiscoveryManager.Instance?.OnWeaponPickedUp();

            // Destroy this weapon pickup
            Destroy(gameObject);
        }
    }
}
