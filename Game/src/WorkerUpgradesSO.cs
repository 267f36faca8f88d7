/*
 * Groups the upgrade assets for one worker type; saved data is matched to it by that type.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "WorkerUpgradesSO", menuName = "Scriptable Objects/WorkerUpgradesSO")]
public class WorkerUpgradesSO : ScriptableObject
{
    public CollectorBase.WorkerType workerType; // Enum для типа работника
    public List<UpgradeSO> upgrades; // Список улучшений
}
