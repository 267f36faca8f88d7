/*
 * Fills one upgrade row from an UpgradeSO and wires its unlock button to UpgradeManager. It then
 * invokes the given callback so the owning list redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeBTN : MonoBehaviour
{
    public TMP_Text nameText;
    public TMP_Text costText;
    public TMP_Text descriptionText;
    public Button unlockButton;

    private UpgradeSO upgradeData;

    public void Setup(UpgradeSO upgrade, System.Action RefreshUI)
    {
        upgradeData = upgrade;
        nameText.text = upgrade.upgradeName;
        costText.text = "Cost: " + upgrade.cost;
        descriptionText.text = upgrade.description;

        // An upgrade that is already unlocked shows "Unlocked" and cannot be clicked.
        unlockButton.interactable = !upgrade.isUnlocked;
        unlockButton.GetComponentInChildren<TMP_Text>().text = upgrade.isUnlocked ? "Unlocked" : "Unlock";

        // Clearing listeners first keeps repeated Setup calls from stacking unlock handlers.
        unlockButton.onClick.RemoveAllListeners();
        unlockButton.onClick.AddListener(() =>
        {
            UpgradeManager.Instance.UnlockUpgrade(upgradeData);
            RefreshUI?.Invoke();
        });
    }
}
