/*
 * Defines an achievement entry and a ScriptableObject asset holding their list, which
 * AchievementManager searches by id and whose unlocked flags it sets and saves.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AchievementData
{
    public string id;
    public string title;
    [TextArea(3, 5)] public string description;
    public bool unlocked;
}


[CreateAssetMenu(fileName = "NewAchievement", menuName = "Achievement/NewAchievementList")]
public class AchievementObject : ScriptableObject
{
    public List<AchievementData> achievementList = new List<AchievementData>();
}
