/*
 * Sends custom analytics events to Unity Gaming Services. Start identifies the player through
 * Steam, or as "nonSteamUser" when Steam fails to start, and counts sessions in PlayerPrefs.
 * SendEvent stamps each event with these ids and a UTC time. SendEventUGS is a separate path, fed
 * by SendPaywallEvent, that adds an actionName, flushes at once and carries no ids.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;
using Unity.Services.Analytics;
using System;

public class UnityAnalyticsManager : MonoBehaviour
{
    public static UnityAnalyticsManager Instance;


    /// <summary>
    /// PlayerPrefs key for the session count, which persists between runs and grows by one on each
    /// Start.
    /// </summary>
    private const string SessionKey = "Analytics_SessionCounter";
    private string sessionId;
    private string playerId;
    private void Awake()
    {
      if(Instance != null && Instance != this)
      {
        Destroy(gameObject);
        return;
      }
      Instance = this;
      DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        try
        {

            if (SteamAPI.Init())
            {
                Debug.Log("✅ SteamAPI initialized successfully!");

                Debug.Log("Steam username: " + SteamFriends.GetPersonaName());

                int session = PlayerPrefs.GetInt(SessionKey, 0);
                // For example, a stored count of 4 gives session "5", and 5 is saved back for the
                // next run.
                sessionId = (session + 1).ToString();
                PlayerPrefs.SetInt(SessionKey, int.Parse(sessionId));
                PlayerPrefs.Save();

                CSteamID steamId = SteamUser.GetSteamID();
                // The player is identified by the 64-bit Steam ID written in decimal.
                playerId = steamId.m_SteamID.ToString();
            }
            else
            {
                Debug.LogError("❌ SteamAPI_Init() failed. ");

                int session = PlayerPrefs.GetInt(SessionKey, 0);
                sessionId = (session + 1).ToString();
                PlayerPrefs.SetInt(SessionKey, int.Parse(sessionId));
                PlayerPrefs.Save();
                playerId = "nonSteamUser";
            }
        }
        catch (System.DllNotFoundException e)
        {
            // If the Steam library is missing, both ids stay null, so SendEvent drops every event
            // with a warning.
            Debug.LogError("DLL not found: " + e);
        }

        Debug.Log($"[Analytics] Initialized. SessionID: {sessionId}, PlayerID: {playerId}");
    }

    public void SendEvent(string eventName, Dictionary<string, object> parameters)
        {
            // Events sent before Start has set both ids are dropped, not queued.
            if (sessionId == null || playerId == null)
            {
                Debug.LogWarning("trying to sent event but steam not init yet!");
                return;
            }

            CustomEvent customEvent = new CustomEvent(eventName);

            customEvent.Add("sessionId", sessionId);
            customEvent.Add("playerId", playerId);
            // The timestamp is UTC in the ISO 8601 round-trip format.
            customEvent.Add("gameTimeStamp", DateTime.UtcNow.ToString("o"));

            foreach (var param in parameters)
            {
                // Null values are skipped, so their keys are absent from the recorded event.
                if (param.Value != null)
                {
                    customEvent.Add(param.Key, param.Value);
                }
            }

            AnalyticsService.Instance.RecordEvent(customEvent);
            Debug.Log($"[Analytics] Event Recorded: {eventName}");
        }
    public void SendEventUGS(string eventName, string actionNameTemp, Dictionary<string, object> param, bool getScreenTypeValue = true)
    {
        Dictionary<string, object> tempParam = new Dictionary<string, object>();
        foreach (var p in param)
        {
            if (p.Value != null)
            {
                tempParam.Add(p.Key, p.Value);
            }
        }
        // Dictionary.Add throws if param already holds an "actionName" key.
        tempParam.Add("actionName", actionNameTemp);

        CustomEvent customEvent = new CustomEvent(eventName);

        foreach (var param2 in tempParam)
        {
            if (param2.Value != null)
            {
                customEvent.Add(param2.Key, param2.Value);
            }
        }

        AnalyticsService.Instance.RecordEvent(customEvent);
        // Flushing sends the event right away instead of waiting for the next batch.
        AnalyticsService.Instance.Flush();
        string full = $"UA event : {eventName}\n";
        foreach (var p in tempParam)
        {
            full += $"Parameters: {p.Key} : {p.Value}\n";
        }
        Debug.Log(full);

    }
    public void SendPaywallEvent(string actionName, string payWallId, string packId, string paywallName, string prefabName, string iap)
    {
        //PaywallId, PackId, PaywallName, PrefabName, IAP, 
        Dictionary<string, object> param = GetEventNormalParameters();

        param.Add("PaywallId", payWallId);
        // packId must be an integer string; int.Parse throws on anything else, and the event is
        // then not sent.
        param.Add("PackId", int.Parse(packId));
        param.Add("PaywallName", paywallName);
        param.Add("PrefabName", prefabName);
        param.Add("IAP", iap);
        SendEventUGS("Paywall", actionName, param);
    }
    /// <summary>
    /// Returns a new dictionary on each call, so paywall fields are never added to shared state.
    /// </summary>
    private Dictionary<string, object> GetEventNormalParameters()
    {
        return new Dictionary<string, object>();
    }
}
