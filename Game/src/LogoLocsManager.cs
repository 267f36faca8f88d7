using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swaps the game logo for the chosen language. Logo index: 0 Traditional Chinese, 1 Simplified
/// Chinese, 2 Japanese, 3 Korean, 4 every other language, 5 the fallback for an invalid language.
/// </summary>
public class LogoLocsManager : MonoBehaviour
{
    public static LogoLocsManager Instance;

    [SerializeField] private Image logoImage;
    /// <summary>
    /// One sprite per logo index, in the order above.
    /// </summary>
    [SerializeField] private Sprite[] logos;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// SettingsManager picks the language in its Awake, which can run before this one, and a menu
    /// loaded again picks none; so the first logo comes from the language already set, with the
    /// same codes SettingsManager sets.
    /// </summary>
    private void Start()
    {
        switch (LocalizationManager.CurrentLanguage)
        {
            case "Chinese": UpdateLogo(0); break;
            case "SCH": UpdateLogo(1); break;
            case "Japanese": UpdateLogo(2); break;
            case "Korean": UpdateLogo(3); break;
            default: UpdateLogo(4); break;
        }
    }

    /// <summary>
    /// An index with no sprite keeps the current logo.
    /// </summary>
    public void UpdateLogo(int logoIndex)
    {
        if (logoImage == null || logos == null || logoIndex < 0 || logoIndex >= logos.Length || logos[logoIndex] == null)
            return;
        logoImage.sprite = logos[logoIndex];
    }
}
