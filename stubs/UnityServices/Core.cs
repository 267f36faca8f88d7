// Stand-in for Unity Gaming Services Core (Unity.Services.Core(.Environments), package not available here): initialization on this machine, no network.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public enum ServicesInitializationState { Uninitialized, Initializing, Initialized }

    public class InitializationOptions
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public InitializationOptions SetOption(string key, object value)
        {
            values[key] = value;
            return this;
        }
    }

    public static class UnityServices
    {
        public static ServicesInitializationState State { get; private set; } = ServicesInitializationState.Uninitialized;

        /// <summary>The environment named at initialization ("production" when none was given).</summary>
        public static string EnvironmentName { get; private set; } = "production";

        public static Task InitializeAsync() { return InitializeAsync(null); }

        /// <summary>
        /// Completes at once and never passes through Initializing; only the environment-name
        /// option is read, and all other options are ignored.
        /// </summary>
        public static Task InitializeAsync(InitializationOptions options)
        {
            object env;
            if (options != null && options.values.TryGetValue("com.unity.services.core.environment-name", out env) && env != null)
                EnvironmentName = env.ToString();
            State = ServicesInitializationState.Initialized;
            UnityEngine.Debug.Log("[UGS] Services initialized (environment: " + EnvironmentName + ")");
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions self, string environmentName)
        {
            return self.SetOption("com.unity.services.core.environment-name", environmentName);
        }
    }
}
