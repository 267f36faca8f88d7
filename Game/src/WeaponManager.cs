/*
 * Holds the player's weapons and equips one at a time. It fires the equipped weapon while the
 * mouse is held in the defending phase and keeps the ammo UI in sync. It also runs timed power-up
 * flags: each Enable method sets a flag and restarts its countdown, and Update clears the flag
 * when the countdown reaches zero. Equipping outside the defending phase only selects the weapon
 * and leaves it hidden until EquipCurrentWeapon activates it. UI elements are found once by tag
 * and child index, then cached.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WeaponManager : MonoBehaviour
{
    public static WeaponManager Instance;
    public static int BulletShoot;
    public PlayerAnimationController myPlayer;
    public WeaponBase[] availableWeapons; // List of weapons
    public bool canShoot = true;
    public Transform shootPoint;

    private WeaponBase currentWeapon;

    /// <summary>
    /// Static flags shared by all instances; of these, this class reads only hasDoubleAmmoEffect,
    /// which the next defending-phase equip uses up.
    /// </summary>
    public static bool hasInstaKill;
    public static bool hasStunEffect;
    public static bool hasSlowEffect;
    public static bool hasDoubleAmmoEffect;
    public static bool hasDoubleDamageEffect;
    public static bool hasPenetratingEffect;
    /// <summary>
    /// Set by the Enable methods and cleared by Update when their timer runs out.
    /// </summary>
    public bool instaKill=false;
    public bool canStun=false;
    public bool canSlow=false;
    public bool canDoubleDamage =false;
    public bool canPenetrating =false;

    /// <summary>
    /// Remaining seconds for each effect, counted down only while its flag is true.
    /// </summary>
    private float instaTimer = 0;
    private float stunTimer = 0;
    private float slowTimer = 0;
    private float doubleDamageTimer = 0;
    private float penetratingTimer = 0;
    /// <summary>
    /// Copied into the timers on each Enable call, so a repeat call restarts the full time instead
    /// of adding to it.
    /// </summary>
    public float instaDuration;
    public float stunDuration;
    public float slowDuration;
    public float doubleDamageDuration;
    public float penetratingDuration;


    // UI Update
    private Transform weaponUIHolder;
    private Image weaponIcon;
    private Image weaponAmmoIcon;
    private TextMeshProUGUI weaponAmmoText;

    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // Replaces any Inspector value with the component on this object.
        myPlayer = GetComponent<PlayerAnimationController>();
        // Selects weapon 0, forces its activation and UI setup even outside the defending phase,
        // then hides it. The UI shows the first weapon while no weapon is visible.
        EquipWeapon(0); // Start with the first weapon
        EquipCurrentWeapon();
        UnEquipWeapons();

    }

    void Update()
    {
        // Shooting needs build mode off, canShoot set and the pointer off the UI; Shoot is called
        // every frame the button is held.
        if (UIManager.Instance.IsBuildMode() == false && canShoot && EventSystem.current.IsPointerOverGameObject() == false)
        {
            if (Input.GetMouseButton(0) && PhaseManager.Instance.currentPhase == PhaseManager.Phase.Defending) // Shoot on mouse click
            {
                // If no ammo, switch to Pistol
                if (currentWeapon.GetAmmo() <= 0)
                {
                    EquipWeapon(0);
                    // Returning here also skips the reload check and the power-up timers for this
                    // frame.
                    return;
                }

                currentWeapon?.Shoot(shootPoint);
                UpdateAmmoText();

                //spread the Crosshair
                if (CursorManager.Instance)
                {
                    CursorManager.Instance.ShakeCursor(0.2f, 2f);
                }
            }
        }

        //Reload for physical (keyboard) players
        if (Input.GetKeyDown(KeyCode.R))
        {
            // R reloads in any phase or mode, even over UI.
            currentWeapon?.Reload();
            UpdateAmmoText();
        }

        if (instaKill)
        {
            // Time.deltaTime is scaled, so the timers stop while timeScale is 0.
            instaTimer -= Time.deltaTime;
            if (instaTimer <= 0f)
            {
                instaKill = false;
                Debug.Log("insta kill effect expired");
            }
        }
        if (canStun)
        {
            stunTimer -= Time.deltaTime;
            if (stunTimer <= 0f)
            {
                canStun = false;
                Debug.Log("Stun effect expired");
            }
        }
        if (canSlow)
        {
            slowTimer -= Time.deltaTime;
            if (slowTimer <= 0f)
            {
                canSlow = false;
                Debug.Log("Slow effect expired");
            }
        }
        if (canDoubleDamage)
        {
            doubleDamageTimer -= Time.deltaTime;
            if (doubleDamageTimer <= 0f)
            {
                canDoubleDamage = false;
                Debug.Log("Double Damage effect expired");
            }
        }
        if (canPenetrating)
        {
            penetratingTimer -= Time.deltaTime;
            if (penetratingTimer <= 0f)
            {
                canPenetrating = false;
                Debug.Log("Penetrating effect expired");
            }
        }

    }

    public void EquipWeapon(int index)
    {
        // Out-of-range indices are ignored, and the current weapon stays.
        if (index < 0 || index >= availableWeapons.Length) return;

        // Deactivate current weapon
        if (currentWeapon != null) currentWeapon.gameObject.SetActive(false);

        // Find the new current weapon and it's shootPoint
        shootPoint = availableWeapons[index].weaponFirePoint;
        // shootPoint follows the selected weapon even while it stays hidden.
        currentWeapon = availableWeapons[index];

        if (PhaseManager.Instance.currentPhase == PhaseManager.Phase.Defending)
        {
            EquipCurrentWeapon();
            // Double ammo is a one-time bonus: it is applied to the next weapon equipped in the
            // defending phase, then cleared.
            if (hasDoubleAmmoEffect)
            {
                currentWeapon.DoubleAmmo();
                hasDoubleAmmoEffect = false;
            }
        }
        else
        {
            // Outside defending, the weapon is selected but hidden, and the UI is not updated.
            currentWeapon.gameObject.SetActive(false);
        }
    }

    public void EquipCurrentWeapon()
    {
        // Activate current weapon
        if (currentWeapon != null)
        {
            currentWeapon.gameObject.SetActive(true);
            currentWeapon.Initialize();
        }

        // Update UI
        if (weaponUIHolder == null)
        {
            // With no object tagged, the holder stays null and the UI part is skipped until one
            // exists.
            weaponUIHolder = GameObject.FindGameObjectWithTag("WeaponUI")?.transform;
        }

        if (weaponUIHolder == null)
        {
            return;
        }

        // Update weapon icon
        if (weaponIcon == null)
        {
            // Expects child 0 of the holder to be the weapon icon, and child 1 to hold the ammo
            // icon (index 0) and ammo text (index 1); each is cached after the first lookup.
            weaponIcon = weaponUIHolder.GetChild(0).GetComponent<Image>();
        }
        weaponIcon.sprite = currentWeapon.weaponIcon;
        weaponIcon.SetNativeSize();

        // Update ammo icon
        if (weaponAmmoIcon == null)
        {
            weaponAmmoIcon = weaponUIHolder.GetChild(1).GetChild(0).GetComponent<Image>();
        }
        weaponAmmoIcon.sprite = currentWeapon.weaponAmmoIcon;
        weaponAmmoIcon.SetNativeSize();

        // Update ammo text
        if (weaponAmmoText == null)
        {
            weaponAmmoText = weaponUIHolder.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>();
        }
        UpdateAmmoText();

        // Remove ammo from unlimited ammo weapons
        if (currentWeapon.weaponName == "Pistol")
        {
            // Matched on the exact weaponName string.
            weaponAmmoText.enabled = false;
        }
        else
        {
            weaponAmmoText.enabled = true;
        }
    }

    /// <summary>
    /// Hides the current weapon without clearing it, so EquipCurrentWeapon can show it again.
    /// </summary>
    public void UnEquipWeapons()
    {
        if (currentWeapon != null) currentWeapon.gameObject.SetActive(false);
    }

    public WeaponBase GetCurrentWeapon()
    {
        return currentWeapon;
    }

    public void EnableInstaKill()
    {
        instaKill = true;
        instaTimer = instaDuration;
        Debug.Log($"Slow enabled for {instaDuration} seconds");
    }

    public void EnableStun()
    {
        canStun = true;
        stunTimer = stunDuration;
        Debug.Log($"Stun enabled for {stunDuration} seconds");
    }

    public void EnableSlow()
    {
        canSlow = true;
        slowTimer = slowDuration;
        Debug.Log($"Slow enabled for {slowDuration} seconds");
    }

    public void EnableDoubleDamage()
    {
        canDoubleDamage = true;
        doubleDamageTimer = doubleDamageDuration;
        Debug.Log($"Double damage enabled for {doubleDamageDuration} seconds");
    }
    public void EnablePenetrating()
    {
        canPenetrating = true;
        penetratingTimer = penetratingDuration;
        Debug.Log($"penetrating enabled for {penetratingDuration} seconds");
    }
    /// <summary>
    /// Needs the ammo text that EquipCurrentWeapon caches; before that first call the field is
    /// null.
    /// </summary>
    private void UpdateAmmoText()
    {
        weaponAmmoText.text = currentWeapon.GetAmmo().ToString();
    }
}
