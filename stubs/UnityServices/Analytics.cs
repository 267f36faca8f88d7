// Stand-in for Unity Analytics (Unity.Services.Analytics, package not available here): recorded events go to the log.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Unity.Services.Analytics
{
    public class CustomEvent
    {
        public string Name { get; }
        internal readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

        public CustomEvent(string name) { Name = name; }

        public void Add(string key, object value) { parameters.Add(new KeyValuePair<string, object>(key, value)); }
    }

    public interface IAnalyticsService
    {
        void StartDataCollection();
        void StopDataCollection();
        void RecordEvent(CustomEvent e);
        void Flush();
    }

    public static class AnalyticsService
    {
        static readonly LogAnalytics instance = new LogAnalytics();
        public static IAnalyticsService Instance => instance;
    }

    internal class LogAnalytics : IAnalyticsService
    {
        bool collecting;
        int pending;

        public void StartDataCollection() { collecting = true; Debug.Log("[Analytics] data collection started"); }
        public void StopDataCollection() { collecting = false; Debug.Log("[Analytics] data collection stopped"); }

        /// <summary>Writes the event and its parameters to the log; events before data collection starts are dropped, as the service does.</summary>
        public void RecordEvent(CustomEvent e)
        {
            if (e == null) return;
            if (!collecting) { Debug.Log("[Analytics] event '" + e.Name + "' dropped: data collection not started"); return; }
            var sb = new StringBuilder("[Analytics] event '").Append(e.Name).Append('\'');
            foreach (var p in e.parameters) sb.Append(' ').Append(p.Key).Append('=').Append(p.Value);
            Debug.Log(sb.ToString());
            pending++;
        }

        /// <summary>
        /// Only logs the count of recorded events and zeroes it; the real service uploads its
        /// queued events.
        /// </summary>
        public void Flush()
        {
            Debug.Log("[Analytics] flushed " + pending + " event(s)");
            pending = 0;
        }
    }
}
