// Stand-in for Unity Remote Config (Unity.Services.RemoteConfig, package not available here): no remote keys; every getter answers with the caller's default.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.RemoteConfig
{
    public enum ConfigRequestStatus { None, Failed, Success, Pending }
    public enum ConfigOrigin { Default, Cached, Remote }

    public struct ConfigResponse
    {
        public ConfigOrigin requestOrigin;
        public ConfigRequestStatus status;
    }

    /// <summary>The fetched settings, as JSON text; empty here ("{}").</summary>
    public class ConfigJson
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public override string ToString() { return values.Count == 0 ? "{}" : "{" + string.Join(",", values.Keys) + "}"; }
    }

    public class RuntimeConfig
    {
        public ConfigJson config = new ConfigJson();
        public ConfigOrigin origin = ConfigOrigin.Default;

        T Get<T>(string key, T defaultValue)
        {
            object v;
            return key != null && config.values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
        }

        public bool GetBool(string key, bool defaultValue = false) { return Get(key, defaultValue); }
        public int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public long GetLong(string key, long defaultValue = 0L) { return Get(key, defaultValue); }
        public string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public string GetJson(string key, string defaultValue = "{}") { return Get(key, defaultValue); }
        public bool HasKey(string key) { return key != null && config.values.ContainsKey(key); }
    }

    public class RemoteConfigService
    {
        public static RemoteConfigService Instance { get; } = new RemoteConfigService();

        public RuntimeConfig appConfig = new RuntimeConfig();
        public string EnvironmentID { get; private set; }
        public event Action<ConfigResponse> FetchCompleted;

        public void SetEnvironmentID(string environmentID) { EnvironmentID = environmentID; }

        /// <summary>Answers on the next frame with the project's own defaults (no remote keys), as a fetch that completes later.</summary>
        public void FetchConfigs<T, U>(T userAttributes, U appAttributes)
        {
            Action once = null;
            once = () => { Engine.AfterUpdate -= once; Complete(); };
            Engine.AfterUpdate += once;
        }

        /// <summary>
        /// Raises FetchCompleted before it returns an already completed task, whereas the real
        /// service waits for a network request first; both attribute arguments are ignored.
        /// </summary>
        public Task<RuntimeConfig> FetchConfigsAsync<T, U>(T userAttributes, U appAttributes)
        {
            Complete();
            return Task.FromResult(appConfig);
        }

        void Complete()
        {
            Debug.Log("[RemoteConfig] fetch answered with the project's defaults (no remote service here)");
            // Every response reports Success with origin Default; the real service can report
            // Remote or Cached origins and a Failed status.
            FetchCompleted?.Invoke(new ConfigResponse { requestOrigin = ConfigOrigin.Default, status = ConfigRequestStatus.Success });
        }
    }
}
