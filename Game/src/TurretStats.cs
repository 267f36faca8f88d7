/*
 * Designer-edited asset of base values for one turret type, created from the asset menu.
 * TurretBase copies range, cooldown, reload time, ammo, damage and upgrade caps into its own
 * fields in Awake. Editing the asset later therefore leaves those values unchanged on existing
 * turrets. Rotation speed, attack type, special upgrade effects and the gizmo range are read from
 * the asset directly.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TurretStats", menuName = "Scriptable Objects/TurretStats")]
public class TurretStats : ScriptableObject
{
    [Header("Base Stats")]
    public string turretName;
    public float attackRange;
    public float attackCooldown;
    public float rotationSpeed;
    public float reloadTime;
    public int maxAmmo;
    public int damage;
    public float explosionRadius;
    [Header("Upgrade Stats")]
    public int maxUpgradeLevel;
    public int currentUpgradeLevel;
    public int specialUpgradesApplied;


    public UpgradeLevel[] upgrades;

    [Header("Unique Features")]
    public AttackType attackType;  // Attack type variation

    [Header("Projectile Settings")]
    public float speed = 10f;
    public float lifetime = 5f;
    public float arcHeight;
    public float ProjectileForce;

    [Header("Particels")]
    public GameObject TurretExplosion;
    public GameObject ProjectileExplosion;
    public GameObject[] SpecialUpgradesFX;
    public GameObject[] NormalUpgradesFX;

    public int goldToNormalUpgrade;
    public int techPartToSpecialUpgrade;
    public int maxSpecialUpgradesApplied =3;
    public bool nonPermanent;
    [System.Serializable]
    public class UpgradeLevel
    {
        public int damageIncrease;
        public float rangeIncrease;
        public float cooldownReduction;
    }
}
