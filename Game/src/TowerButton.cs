/*
 * Drives one tower slot in the build bar. Setup must be called first: it stores the index and lock
 * state, picks the normal or greyed icon, builds the tooltip, registers a description on UIManager
 * and fills the price labels from the tower prefab on ObjectPlacer. Only unlocked slots subscribe
 * to the UIHoverAction events and get a button click that asks UIManager to select that prefab.
 * Hover and selection are shown by DOTween colour and position tweens, and isSelected keeps the
 * selected colour through pointer exit until DeSelectTower runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using I2.Loc;

[RequireComponent(typeof(UIHoverAction))]
public class TowerButton : MonoBehaviour
{
    private Button mainButton;
    [SerializeField] private TextMeshProUGUI towerShortcutText;
    [SerializeField] private TextMeshProUGUI towerGoldPriceText;
    [SerializeField] private TextMeshProUGUI towerTechPriceText;
    [SerializeField] private Image towerIcon;
    [SerializeField] private Image towerBG;
    [SerializeField] private Color normalColor;
    [SerializeField] private Color hoverColor;
    [SerializeField] private Color selectedColor;
    [SerializeField] private Image highLightImage;

    private bool isSelected = false;
    private int buttonIndex;

    /// <summary>
    /// Set by Setup; the hover handlers do nothing while it is false.
    /// </summary>
    bool isUnlock = false;

    /// <summary>
    /// Sets up one tower slot; towerIndex indexes the tower icon, disabled-icon and prefab lists on
    /// ObjectPlacer, so it must be in range for all of them.
    /// </summary>
    public void Setup(int towerIndex, bool unlocked = true, int unlockOnLevel = -1)
    {
        isUnlock = unlocked;
        buttonIndex = towerIndex;

        UIHoverAction hoverAction = GetComponent<UIHoverAction>();

        // Pulses the highlight toward scale 1.2 and back forever; EnableHighlight and
        // DisableHighlight only toggle its visibility, and the tween keeps running.
        highLightImage.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        // Subscribe to hover events
        if (hoverAction != null && unlocked)
        {
            hoverAction.OnHoverEnter += HoverTower;
            hoverAction.OnHoverExit += UnHoverTower;
            hoverAction.OnClick += SelectTower;
        }

        // Shortcut labels are one-based: towerIndex 0 shows "1".
        towerShortcutText.text = (towerIndex + 1).ToString();
        towerIcon.sprite = !unlocked ? ObjectPlacer.Instance.disabledTowerIcons[towerIndex] : ObjectPlacer.Instance.towerIcons[towerIndex];

        if (!unlocked)
        {
            towerBG.color = new Color32(126, 126, 126, 255);
        }

        TurretBase towerBase = ObjectPlacer.Instance.towerPrefabs[towerIndex];

        string tooltipText = "";

        if (unlocked)
        {
            mainButton = GetComponent<Button>();
            // Clears earlier listeners so that calling Setup again does not stack selection calls.
            mainButton.onClick.RemoveAllListeners();
            mainButton.onClick.AddListener(() =>
            {
                UIManager.Instance.SelectTower(ObjectPlacer.Instance.towerPrefabs[towerIndex], ObjectPlacer.Instance.towerPrefabs[towerIndex].buildingTileSize);
                return;
            });

            tooltipText = LocalizationManager.GetTranslation($"Towers/{towerBase.turretStats.turretName}") + " " + LocalizationManager.GetTranslation($"GamePlay/tower") + " \\n" + LocalizationManager.GetTranslation($"TowersToolTipDescription/{towerBase.turretStats.turretName}");
        }
        else
        {
            // Locked text: the {x} placeholder becomes unlockOnLevel, which stays -1 if the caller
            // omits it.
            tooltipText = LocalizationManager.GetTranslation($"Upgrades/unlockAfter").Replace("{x}", unlockOnLevel.ToString());
        }

        gameObject.AddComponent<TooltipTrigger>().body = tooltipText;



        // Keyed by the prefab's GameObject, so a later Setup for the same prefab overwrites the
        // entry.
        UIManager.Instance.towerDescriptions[ObjectPlacer.Instance.towerPrefabs[towerIndex].gameObject] = "This is " + ObjectPlacer.Instance.towerPrefabs[towerIndex].gameObject.name + " Cost: " + ObjectPlacer.Instance.towerPrefabs[towerIndex].goldCost;

        // Index 6 returns here, so its price labels keep whatever the prefab had.
        if (towerIndex == 6) { return; }
        // The tech price is shown only when both costs are positive; gold 50 with tech 0 shows
        // just the gold label "50".
        if (ObjectPlacer.Instance.towerPrefabs[towerIndex].goldCost > 0 && ObjectPlacer.Instance.towerPrefabs[towerIndex].techCost > 0)
        {
            towerGoldPriceText.text = ObjectPlacer.Instance.towerPrefabs[towerIndex].goldCost.ToString();
            towerGoldPriceText.gameObject.SetActive(true);

            if (towerTechPriceText != null)
            {
                towerTechPriceText.text = ObjectPlacer.Instance.towerPrefabs[towerIndex].techCost.ToString();
                towerTechPriceText.gameObject.SetActive(true);
            }
        }
        else
        {
            towerGoldPriceText.text = ObjectPlacer.Instance.towerPrefabs[towerIndex].goldCost.ToString();
            towerGoldPriceText.gameObject.SetActive(true);
        }
    }

    private void HoverTower()
    {
        if (isUnlock)
        {
            towerBG.DOColor(hoverColor, 0.2f).SetEase(Ease.Linear);
            towerIcon.rectTransform.DOAnchorPosY(70, 0.5f).SetEase(Ease.InSine);
        }
    }

    private void UnHoverTower()
    {
        // Skipped while selected so that pointer exit does not undo the selected colour.
        if (!isSelected && isUnlock)
        {
            towerBG.DOColor(normalColor, 0.2f).SetEase(Ease.Linear);
            towerIcon.rectTransform.DOAnchorPosY(13, 0.5f).SetEase(Ease.OutSine);
        }
    }

    /// <summary>
    /// Has no lock check; locked slots reach it only if other code calls it, since Setup wires
    /// OnClick only when unlocked.
    /// </summary>
    public void SelectTower()
    {
        if (UIManager.Instance)
        {
            UIManager.Instance.DeselectTowersButton(buttonIndex);
        }

        isSelected = true;

        towerBG.DOColor(selectedColor, 0.2f).SetEase(Ease.Linear);
    }

    public void DeSelectTower()
    {
        isSelected = false;

        // Restores the normal colour and icon position, which UnHoverTower does only for unlocked
        // slots.
        UnHoverTower();
    }

    public void EnableHighlight()
    {
        highLightImage.enabled = true;
    }

    public void DisableHighlight()
    {
        highLightImage.enabled = false;
    }
}
