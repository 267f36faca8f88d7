using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyInfoEntry : MonoBehaviour
{
    [Header("UI References")]
    [SerializeField] private Image enemyIcon;
    [SerializeField] private TextMeshProUGUI enemyName;

    /// <summary>
    /// enemyIndex must be in range of both the icon and loc lists; countText is shown after " X" as
    /// the count.
    /// </summary>
    public void SetInfo(int enemyIndex, string countText)
    {
        if (enemyIcon != null)
        {
            enemyIcon.sprite = WaveManager.Instance.iconsDatabase.icons[enemyIndex];
        }

        if (enemyName != null)
        {
            enemyName.text = LocalizationManager.GetTranslation("Enemies/" + WaveManager.Instance.enemyNamesLoc.locs[enemyIndex]) + " X" + countText;
        }

        // Adds another TooltipTrigger on each call.
        gameObject.AddComponent<TooltipTrigger>().body = LocalizationManager.GetTranslation("EnemiesDes/" + WaveManager.Instance.enemyNamesLoc.locs[enemyIndex]);
    }
}
