using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tower upgrade panel. TurretUpgradeHandler opens it over the selected tower and fills the
/// special-upgrade buttons; this panel shows the tower's damage, range and fire-rate levels and
/// sells those normal upgrades for goldToNormalUpgrade gold each, one TurretStats.upgrades step
/// per level.
/// </summary>
public class UpgradeUI : MonoBehaviour
{
    public static UpgradeUI Instance;

    [Header("Panel")]
    public GameObject ShowUpgrades;
    /// <summary>
    /// Parent of the three special-upgrade buttons, whose listeners and colours
    /// TurretUpgradeHandler sets.
    /// </summary>
    public GameObject specialUpgradeBtns;
    /// <summary>
    /// The selected tower; the panel is kept over it on screen.
    /// </summary>
    public Transform worldObject;
    [SerializeField] private Vector2 screenOffset = new Vector2(0, 80);

    [Header("Levels")]
    [SerializeField] private TextMeshProUGUI damageLevelText;
    [SerializeField] private TextMeshProUGUI attackRangeLevelText;
    [SerializeField] private TextMeshProUGUI firerateLevelText;
    [SerializeField] private TextMeshProUGUI specialLevelText;

    [Header("Normal Upgrades")]
    [SerializeField] private Button damageButton;
    [SerializeField] private Button attackRangeButton;
    [SerializeField] private Button firerateButton;
    [SerializeField] private TextMeshProUGUI normalUpgradeCostText;
    [SerializeField] private float minAttackCooldown = 0.05f;

    private TurretBase selectedTurret;
    private int damageLevel;
    private int attackRangeLevel;
    private int firerateLevel;
    private int specialLevel;

    private void Awake()
    {
        Instance = this;

        if (damageButton != null) damageButton.onClick.AddListener(BuyDamage);
        if (attackRangeButton != null) attackRangeButton.onClick.AddListener(BuyAttackRange);
        if (firerateButton != null) firerateButton.onClick.AddListener(BuyFirerate);

        if (ShowUpgrades != null) ShowUpgrades.SetActive(false);
        if (specialUpgradeBtns != null) specialUpgradeBtns.SetActive(false);
    }

    private void LateUpdate()
    {
        if (ShowUpgrades == null || !ShowUpgrades.activeSelf || worldObject == null || Camera.main == null)
            return;

        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldObject.position);
        ShowUpgrades.transform.position = new Vector3(screenPos.x + screenOffset.x, screenPos.y + screenOffset.y, 0);
    }

    /// <summary>
    /// Called when a tower is selected, with its current levels and the number of special upgrades
    /// it has bought.
    /// </summary>
    public void GetAllUpgradesLevels(int damage, int attackRange, int firerate, int special, TurretBase turret)
    {
        selectedTurret = turret;
        damageLevel = damage;
        attackRangeLevel = attackRange;
        firerateLevel = firerate;
        specialLevel = special;
        Refresh();
    }

    /// <summary>
    /// Called when the tower is deselected: the panel forgets it.
    /// </summary>
    public void ResetAllUpgrades()
    {
        selectedTurret = null;
        worldObject = null;
        damageLevel = 0;
        attackRangeLevel = 0;
        firerateLevel = 0;
        specialLevel = 0;
        Refresh();
    }

    /// <summary>
    /// Called by the tower once a special upgrade is applied: its button shows as bought.
    /// </summary>
    public void UpdateSpecialUpgradeUI(int upgradeIndex, TurretBase turret)
    {
        if (turret == selectedTurret)
            specialLevel = turret.specialUpgradesApplied.Count;

        if (specialUpgradeBtns != null && upgradeIndex >= 0 && upgradeIndex < specialUpgradeBtns.transform.childCount)
        {
            Transform btn = specialUpgradeBtns.transform.GetChild(upgradeIndex);
            Image image = btn.GetComponent<Image>();
            if (image != null) image.color = Color.green;
            Button button = btn.GetComponent<Button>();
            if (button != null) button.interactable = false;
        }
        Refresh();
    }

    // The tower calls these after the stat has changed, before it raises its own level counter.
    public void UpgradeDamage()
    {
        damageLevel++;
        Refresh();
    }

    public void UpgradeAttackRange()
    {
        attackRangeLevel++;
        Refresh();
    }

    public void UpgradeFirerate()
    {
        firerateLevel++;
        Refresh();
    }

    private void BuyDamage()
    {
        TurretStats.UpgradeLevel step = NextStep(damageLevel);
        if (step == null || step.damageIncrease == 0 || !Pay())
            return;
        // The setter calls UpgradeDamage and raises DamageCurrentLevel.
        selectedTurret.DamageLevel = selectedTurret.currentDamage + step.damageIncrease;
    }

    private void BuyAttackRange()
    {
        TurretStats.UpgradeLevel step = NextStep(attackRangeLevel);
        if (step == null || step.rangeIncrease == 0 || !Pay())
            return;
        selectedTurret.attackRangeLevel = selectedTurret.attackRange + step.rangeIncrease;
    }

    private void BuyFirerate()
    {
        TurretStats.UpgradeLevel step = NextStep(firerateLevel);
        if (step == null || step.cooldownReduction == 0 || !Pay())
            return;
        selectedTurret.FirerateLevel = Mathf.Max(minAttackCooldown, selectedTurret.attackCooldown - step.cooldownReduction);
    }

    /// <summary>
    /// The step for the next level of a stat, or null when there is no tower or the stat is at
    /// its last level.
    /// </summary>
    private TurretStats.UpgradeLevel NextStep(int level)
    {
        if (selectedTurret == null || selectedTurret.turretStats.upgrades == null)
            return null;
        if (level < 0 || level >= selectedTurret.turretStats.upgrades.Length)
            return null;
        return selectedTurret.turretStats.upgrades[level];
    }

    private bool Pay()
    {
        int cost = selectedTurret.turretStats.goldToNormalUpgrade;
        if (!EconomyManager.Instance.CanAffordMineral(cost, 0))
        {
            if (AudioManager.Instance)
                AudioManager.Instance.PlaySFX(SoundKey.UI_CantAfford, 0, selectedTurret.transform.position);
            if (UIManager.Instance)
                UIManager.Instance.NotEnoughGold();
            return false;
        }

        EconomyManager.Instance.SpendMineral("Gold", cost);
        if (AudioManager.Instance)
            AudioManager.Instance.PlaySFX(SoundKey.UI_Upgrade, 0, selectedTurret.transform.position);
        return true;
    }

    private void Refresh()
    {
        if (damageLevelText != null) damageLevelText.text = damageLevel.ToString();
        if (attackRangeLevelText != null) attackRangeLevelText.text = attackRangeLevel.ToString();
        if (firerateLevelText != null) firerateLevelText.text = firerateLevel.ToString();
        if (specialLevelText != null) specialLevelText.text = specialLevel.ToString();

        if (normalUpgradeCostText != null)
            normalUpgradeCostText.text = selectedTurret != null ? selectedTurret.turretStats.goldToNormalUpgrade.ToString() : "";

        TurretStats.UpgradeLevel damageStep = NextStep(damageLevel);
        TurretStats.UpgradeLevel rangeStep = NextStep(attackRangeLevel);
        TurretStats.UpgradeLevel firerateStep = NextStep(firerateLevel);
        if (damageButton != null) damageButton.interactable = damageStep != null && damageStep.damageIncrease != 0;
        if (attackRangeButton != null) attackRangeButton.interactable = rangeStep != null && rangeStep.rangeIncrease != 0;
        if (firerateButton != null) firerateButton.interactable = firerateStep != null && firerateStep.cooldownReduction != 0;
    }
}
