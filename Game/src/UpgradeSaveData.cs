/*
 * Serializable save shapes. The save holds one entry per worker type, and each entry holds that
 * worker's upgrade records with their costs and unlock flags.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Upgrade
{
    public string upgradeId;
    public string name;
    public int cost;
    public string description;
    public bool isUnlocked;
}

[System.Serializable]
public class WorkerUpgradeData
{
    public CollectorBase.WorkerType workerType;
    public List<Upgrade> upgrades;
}

[System.Serializable]
public class UpgradeSaveData
{
    public List<WorkerUpgradeData> allWorkersUpgrades;
}
