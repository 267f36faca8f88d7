/*
 * Asset holding one power-up's display data and effect switches; ApplyPowerUp reads only the flags
 * of the group matching category, and the icon tooltip fills {y} from multiplayier and {x} from
 * duration.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "NewPowerUp", menuName = "PowerUps/PowerUp")]
public class PowerUpData : ScriptableObject
{
    public string powerUpName;
    public string description;
    public Sprite mainIcon;
    public Sprite equippedIcon;
    /// <summary>
    /// When true, the equipped icon's timer waits for the next Defending phase before draining.
    /// </summary>
    public bool startWithCombat;
    public PowerUpCategory category;
    
    [Header("Weapon Power-Up Effects")]
    public bool enableInstaKill;
    public bool enableStun;
    public bool enableSlow;
    public bool enableDoubleAmmo;
    public bool enableDoubleDamage;
    public bool enablePenetrating;

    [Header("Workers Settings")]
    public bool enableDiggerDiscount;
    public bool enableCollectorDiscount;
    public bool enableDiggerSpeedBoost;
    public bool enableDiggerDiggingSpeedBoost;
    public bool enableCollectorSpeedBoost;
    public bool enableCollectorDepositMultiplier;
    public float workerSpeedBoostMultiplier;
    
    [Header("MainCharacter Settings")]
    public bool enableMaincharacterInstaDig;
    public bool increaseMiningtime;
    
    /// <summary>
    /// A negative weaponIndex equips no weapon; zero or more equips that index.
    /// </summary>
    [Header("Weapon Power-Up Settings")]
    public int weaponIndex = -1;

    #region Number To Give Settings
    [Header("Number To Give Settings")]
    public float multiplayier = 5;
    #endregion
    #region Duration Settings
    [Header("Duration Settings")]
    public int duration = 15;
    #endregion
}
