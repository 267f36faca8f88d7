/*
 * Builds a parameter dictionary for each gameplay category and passes it to
 * UnityAnalyticsManager.Instance.SendEvent under a category event name, where the session, player
 * and timestamp fields are added. Block mining, worker activity and mineral collection all use the
 * "Mining" event and are told apart by their "action" value. Each method builds a new dictionary,
 * so calls share no state.
 */
using System.Collections.Generic;

public static class AnalyticsEvents
{
    public static void GamePlay(string action, Dictionary<string, object> extraParams = null)
    {
        var parameters = new Dictionary<string, object>
        {
            { "action", action }
        };

        // Extras are copied in after "action", so an extra with the key "action" replaces the
        // action argument; a null extraParams sends only the action.
        if (extraParams != null)
        {
            foreach (var kvp in extraParams)
            {
                parameters[kvp.Key] = kvp.Value;
            }
        }

        UnityAnalyticsManager.Instance.SendEvent("GamePlay", parameters);
    }

    public static void Towers(string action, string type, int upgrade,string reason="sale")
    {
        var parameters = new Dictionary<string, object>
    {
        { "action", action },
        { "type", type },
        {"upgradeLevel", upgrade}
    };
        // The reason is recorded only for destroyed towers, and an empty or null reason is left
        // out; for example, Towers("destroyed", "x", 2) sends reason "sale", while any other
        // action drops it.
        if (!string.IsNullOrEmpty(reason) && action == "destroyed")
        {
            parameters.Add("reason", reason);
        }
        UnityAnalyticsManager.Instance.SendEvent("Towers", parameters);
    }

    public static void PowerUps(string type, string context = "unknown")
    {
        var parameters = new Dictionary<string, object>
    {
        { "action", "chosen" },
        { "type", type }
    };
        UnityAnalyticsManager.Instance.SendEvent("PowerUps", parameters);
    }

    public static void BlockMined(string type, int amount)
    {
        var parameters = new Dictionary<string, object>
    {
        { "action", "BlocksMined" },
        { "type", type },
        { "amount", amount }
    };
        UnityAnalyticsManager.Instance.SendEvent("Mining", parameters);
    }
    public static void WorkerActivity(string actionType)
    {
        var parameters = new Dictionary<string, object>
    {
        { "action", "WorkerActivity" },
        { "type", actionType }
    };
        UnityAnalyticsManager.Instance.SendEvent("Mining", parameters);
    }
    public static void MineralCollected(string type, int amount, string source = "mined")
    {
        var parameters = new Dictionary<string, object>
    {
        { "action", "MineralCollected" },
        { "type", type },
        { "amount", amount },
        { "mineralSource", source }
    };
        UnityAnalyticsManager.Instance.SendEvent("Mining", parameters);
    }

    /// <summary>
    /// The context defaults to "unknown", so the "context" key is always present in the event.
    /// </summary>
    public static void ButtonClick(string buttonName, string context = "unknown")
    {
        var parameters = new Dictionary<string, object>
    {
        { "action", buttonName },
        { "context", context }
    };
        UnityAnalyticsManager.Instance.SendEvent("Buttons", parameters);
    }
}
