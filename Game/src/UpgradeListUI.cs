/*
 * Lists the upgrades of one worker type chosen from a dropdown. The options are the WorkerType
 * names in declaration order, and the selected index is cast back to WorkerType, so the enum
 * values must run 0, 1, 2 in that order. Each refresh destroys the old rows and builds one
 * UpgradeBTN per upgrade.
 */
using static CollectorBase;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class UpgradeListUI : MonoBehaviour
{
    public TMP_Dropdown workerDropdown;
    public Transform upgradeListContent;
    public GameObject upgradeItemPrefab;

    void Start()
    {
        InitializeDropdown();
        workerDropdown.onValueChanged.AddListener(OnWorkerSelected);
        // Fills the list for the first worker type, since adding the listener does not fire for
        // the current value.
        OnWorkerSelected(0);
    }

    void InitializeDropdown()
    {
        workerDropdown.ClearOptions();
        string[] workerNames = System.Enum.GetNames(typeof(WorkerType));
        workerDropdown.AddOptions(new List<string>(workerNames));
    }

    void OnWorkerSelected(int index)
    {
        WorkerType selectedWorker = (WorkerType)index;
        RefreshUpgradeList(selectedWorker);
    }

    void RefreshUpgradeList(WorkerType type)
    {
        foreach (Transform child in upgradeListContent)
            Destroy(child.gameObject);

        List<UpgradeSO> upgrades = UpgradeManager.Instance.GetUpgradesForWorker(type);

        foreach (var upgrade in upgrades)
        {
            var go = Instantiate(upgradeItemPrefab, upgradeListContent);
            var ui = go.GetComponent<UpgradeBTN>();
            // The callback redraws the same worker type after an unlock.
            ui.Setup(upgrade, () => RefreshUpgradeList(type));
        }
    }
}
