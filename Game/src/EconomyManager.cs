using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's wallet: minerals kept by name ("Gold", "Tech", "Coal" and the other
/// Mineral.MineralType names). Every change is shown on the HUD through UIManager's mineral
/// texts, which shake when their amount changes.
/// </summary>
public class EconomyManager : MonoBehaviour
{
    public static EconomyManager Instance;

    [Header("Starting Minerals")]
    [SerializeField] private float startingGold;
    [SerializeField] private float startingTech;

    [Header("Special Upgrade Button Colors")]
    public Color affordableSpecialUpgrageColor = Color.white;
    public Color notAffordableSpecialUpgrageColor = Color.gray;

    /// <summary>
    /// Keys are compared exactly, so a misspelled name ("TechParts") is a separate, empty entry.
    /// </summary>
    private readonly Dictionary<string, float> minerals = new Dictionary<string, float>();

    private void Awake()
    {
        // First instance wins, like the other match managers; a copy from a reloaded scene takes
        // over once the old one is destroyed.
        if (Instance == null)
            Instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        minerals["Gold"] = startingGold;
        minerals["Tech"] = startingTech;
    }

    /// <summary>
    /// Runs after every Awake, so UIManager has built the mineral texts by now.
    /// </summary>
    private void Start()
    {
        UpdateDisplay("Gold", false);
        UpdateDisplay("Tech", false);
        UpdateDisplay(Mineral.MineralType.Gem.ToString(), false);
    }

    public void AddMineral(string mineralName, float amount)
    {
        minerals[mineralName] = GetMineralAmount(mineralName) + amount;
        UpdateDisplay(mineralName, true);
    }

    /// <summary>
    /// Takes the amount only when the wallet holds it: a short wallet keeps its minerals and
    /// returns false. Callers check CanAffordMineral first.
    /// </summary>
    public bool SpendMineral(string mineralName, float amount)
    {
        float current = GetMineralAmount(mineralName);
        if (current < amount)
            return false;

        minerals[mineralName] = current - amount;
        UpdateDisplay(mineralName, amount != 0);
        return true;
    }

    /// <summary>
    /// True when both the gold and the tech parts are in the wallet; a cost of 0 always passes.
    /// </summary>
    public bool CanAffordMineral(float gold, float tech)
    {
        return GetMineralAmount("Gold") >= gold && GetMineralAmount("Tech") >= tech;
    }

    /// <summary>
    /// A name never added reads as 0.
    /// </summary>
    public float GetMineralAmount(string mineralName)
    {
        return minerals.TryGetValue(mineralName, out float amount) ? amount : 0f;
    }

    /// <summary>
    /// Only Gold, Tech and Gem have a HUD text; other names (Coal, Silver, Copper) are kept but not
    /// shown.
    /// </summary>
    private void UpdateDisplay(string mineralName, bool shake)
    {
        if (UIManager.Instance == null)
            return;
        if (!System.Enum.TryParse(mineralName, out Mineral.MineralType type))
            return;
        if (type != Mineral.MineralType.Gold && type != Mineral.MineralType.Tech && type != Mineral.MineralType.Gem)
            return;

        string text = GetMineralAmount(mineralName).ToString("0.#", CultureInfo.InvariantCulture);
        UIManager.Instance.UpdateMineralText(type, text);

        if (!shake)
            return;
        if (type == Mineral.MineralType.Gold)
            UIManager.Instance.ShakeGoldText();
        else if (type == Mineral.MineralType.Tech)
            UIManager.Instance.ShakeTechpartsText();
        else
            UIManager.Instance.ShakeGemText();
    }
}
