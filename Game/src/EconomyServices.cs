/*
 * Connects to Unity Gaming Services at startup and gives access to Remote Config values. Start
 * initializes services for targetEnviroment, signs in anonymously, starts analytics collection,
 * picks the Remote Config environment and requests a fetch. ApplyRemoteSettings handles the fetch
 * result and sets loaded. The GetRemote methods read whatever config was last fetched, so callers
 * can check loaded first.
 */
using Unity.Services.Analytics;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using Unity.Services.RemoteConfig;
using UnityEngine;

public partial class EconomyServices : MonoBehaviour
{
    public static EconomyServices Instance;

    /// <summary>
    /// Static, so it must be set before Awake and Start run; it selects the services environment,
    /// the debug tool and the Remote Config environment ID.
    /// </summary>
    public static string targetEnviroment = "production";
    public bool loaded = false;
    void Awake()
    {
        Instance = this;
        if (targetEnviroment == "staging")
        {
            SRDebug.Init();
        }
    }
    public async void Start()
    {
        Debug.Log("[App Steps] UGS connecting...");
        try
        {
            var options = new InitializationOptions();
            options.SetEnvironmentName(targetEnviroment);
            await UnityServices.InitializeAsync(options);
        }
        catch (System.Exception e)
        {
            // A failed initialization is logged, and Start still goes on to sign in.
            Debug.LogError("Fatal error: Couldn't set environment with unity services");
            Debug.LogException(e);
        }

        await AuthenticationService.Instance.SignInAnonymouslyAsync();
        AnalyticsService.Instance.StartDataCollection();

        if (targetEnviroment == "staging")
        {
            RemoteConfigService.Instance.SetEnvironmentID("YOUR_STAGING_ENVIRONMENT_ID");// copy uuid from the organiasation page of our environment in the upper right corner next to the text ENVIRONMENT
        }
        else
        {
            RemoteConfigService.Instance.SetEnvironmentID("YOUR_PRODUCTION_ENVIRONMENT_ID");
        }

        Debug.Log("UGS environment: " + targetEnviroment);
        // Subscribing before the fetch makes sure its completion reaches ApplyRemoteSettings;
        // results arrive through this handler.
        RemoteConfigService.Instance.FetchCompleted += ApplyRemoteSettings;
        RefreshRemoteConfig();
    }

    private void RefreshRemoteConfig()
    {
        RemoteConfigService.Instance.FetchConfigs(new UserAttributes(), new AppAttributes());
        Debug.Log("RC: " + RemoteConfigService.Instance.appConfig.config);
    }

    void ApplyRemoteSettings(ConfigResponse configResponse)
    {
        if (configResponse.status == ConfigRequestStatus.Failed)
        {
            Debug.LogError("Failed to load the RC we need to retry!!!");
            return;
        }

        // loaded becomes true only after a successful fetch with a non-empty config; an empty "{}"
        // config leaves it false.
        if (RemoteConfigService.Instance.appConfig.config.ToString() != "{}")
        {
            loaded = true;
            Debug.Log("[App Steps] UGS connected");
        }

        GetRemoteBool("debugger");
    }
    public bool GetRemoteBool(string key)
    {
        return RemoteConfigService.Instance.appConfig.GetBool(key);
    }

    public int GetRemoteInt(string key)
    {
        return RemoteConfigService.Instance.appConfig.GetInt(key);
    }

    public string GetRemoteString(string key)
    {
        return RemoteConfigService.Instance.appConfig.GetString(key);
    }

    public float GetRemoteFloat(string key)
    {
        return RemoteConfigService.Instance.appConfig.GetFloat(key);
    }

    public float GetRemoteLong(string key)
    {
        return RemoteConfigService.Instance.appConfig.GetLong(key);
    }

    public string GetRemoteJson(string key)
    {
        return RemoteConfigService.Instance.appConfig.GetJson(key);
    }
}
