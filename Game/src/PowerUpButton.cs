using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One power-up card in PowerUpUI: shows the card's icon, name, description and category, and
/// picks the card when clicked.
/// </summary>
public class PowerUpButton : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Image icon;
    [SerializeField] private Image categoryIcon;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private Image highlight;

    private PowerUpData powerUp;

    /// <summary>
    /// The listener is set here rather than in Awake, because the cards sit in a panel that stays
    /// inactive until the first Show.
    /// </summary>
    public void Setup(PowerUpData data, bool interactable)
    {
        powerUp = data;
        if (button == null)
            button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnCardClicked);
        button.interactable = interactable;
        ResetCard();

        if (icon != null)
            icon.sprite = data.mainIcon;
        if (nameText != null)
            nameText.text = data.powerUpName;
        if (descriptionText != null)
        {
            // The same text and {y}/{x} placeholders as the equipped icon's tooltip.
            descriptionText.text = LocalizationManager.GetTranslation("PowerUps/" + data.description)
                .Replace("{y}", data.multiplayier.ToString()).Replace("{x}", data.duration.ToString());
        }

        if (categoryIcon != null && PowerUpManager.Instance != null)
        {
            foreach (var type in PowerUpManager.Instance.powerUpsTypes)
            {
                if (type.powerUpCategory == data.category)
                {
                    categoryIcon.sprite = type.powerUpTypeIcon;
                    categoryIcon.color = type.powerUpTypeColor;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Lets a locked card (tutorial) be picked.
    /// </summary>
    public void EnableCard()
    {
        button.interactable = true;
    }

    /// <summary>
    /// Shows the highlight and pulses the card until it is picked.
    /// </summary>
    public void HighlightCard()
    {
        if (highlight != null)
            highlight.enabled = true;
        transform.DOKill();
        transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Clears the highlight and pulse when the picker closes.
    /// </summary>
    public void ResetCard()
    {
        if (highlight != null)
            highlight.enabled = false;
        transform.DOKill();
        transform.localScale = Vector3.one;
    }

    private void OnCardClicked()
    {
        if (powerUp == null || !button.interactable)
            return;
        PowerUpUI.Instance.PickPowerUp(powerUp);
    }
}
