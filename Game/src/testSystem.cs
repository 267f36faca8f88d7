/*
 * Exposes two calls that unlock an achievement by id or reset all achievements through the
 * AchievementManager singleton.
 */
using UnityEngine;

public class testSystem : MonoBehaviour
{
    public void getAchievements(string id)
    {
        AchievementManager.Instance.TriggerAchievement(id);
    }

    public void restart()
    {
        AchievementManager.Instance.ResetAchievements();
    }
}
