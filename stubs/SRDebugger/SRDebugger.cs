// Stand-in for SRDebugger and SRF (SRDebugger(.Internal), SRF(.Service), global SRDebug; package not available here): option containers are registered, no panel is shown.
using System;
using System.Collections.Generic;

/// <summary>The option container's own change event shape (the SROptions class raises it).</summary>
public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public static class SRDebug
{
    public static bool IsInitialized { get; private set; }

    /// <summary>Starts the debugger service: here, only the option registry (no panel, no trigger).</summary>
    public static void Init()
    {
        if (IsInitialized) return;
        IsInitialized = true;
        SRF.Service.SRServiceManager.GetService<SRDebugger.Internal.InternalOptionsRegistry>();
        UnityEngine.Debug.Log("[SRDebugger] initialized (no panel in this build)");
    }
}

namespace SRDebugger
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IncrementAttribute : Attribute
    {
        public readonly double Increment;
        public IncrementAttribute(double increment) { Increment = increment; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NumberRangeAttribute : Attribute
    {
        public readonly double Min, Max;
        public NumberRangeAttribute(double min, double max) { Min = min; Max = max; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class SortAttribute : Attribute
    {
        public readonly int SortPriority;
        public SortAttribute(int priority) { SortPriority = priority; }
    }
}

namespace SRDebugger.Internal
{
    public class InternalOptionsRegistry
    {
        readonly List<object> containers = new List<object>();

        /// <summary>The registered option containers, in order.</summary>
        public IReadOnlyList<object> Containers => containers;

        public void AddOptionContainer(object obj)
        {
            if (obj != null && !containers.Contains(obj)) containers.Add(obj);
        }

        public void RemoveOptionContainer(object obj) { containers.Remove(obj); }
    }
}

namespace SRF
{
    // The game names SRF in a using; the service locator lives in SRF.Service.
    internal static class NamespaceAnchor { }
}

namespace SRF.Service
{
    public static class SRServiceManager
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>The single instance of a service type, created on first request.</summary>
        public static T GetService<T>() where T : class
        {
            object s;
            if (!services.TryGetValue(typeof(T), out s)) { s = Activator.CreateInstance(typeof(T)); services[typeof(T)] = s; }
            return (T)s;
        }
    }
}
