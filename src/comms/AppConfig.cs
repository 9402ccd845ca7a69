using System.Collections.Generic;
using com.torvinex.network;

/// <summary>
/// The server environments the client can play against, by name (EnvironmentPrefs.environment
/// picks one). Each names its gateway, which here is this machine.
/// </summary>
public static class AppConfig
{
    public const string DEVICE_TYPE = "android";

    public const bool ASSET_BUNDLES = false;

    /// <summary>
    /// Used when the chosen environment is not known.
    /// </summary>
    public static string environment = "ptr";

    public static Dictionary<string, EnvConfig> envConfigs;

    public class EnvConfig
    {
        public string group;
        public string logEnv;
        public NetworkConfig networkConfig;
    }

    public static void InitEnvConfigs()
    {
        if (envConfigs != null)
        {
            return;
        }
        envConfigs = new Dictionary<string, EnvConfig>
        {
            { "ptr", Loopback("ptr") },
            { "custom", Loopback("custom") },
        };
    }

    public static EnvConfig Selected()
    {
        InitEnvConfigs();
        EnvConfig config;
        return envConfigs.TryGetValue(EnvironmentPrefs.environment, out config) ? config : envConfigs[environment];
    }

    private static EnvConfig Loopback(string name)
    {
        return new EnvConfig
        {
            group = name,
            logEnv = name,
            networkConfig = new NetworkConfig { host = "127.0.0.1", port = 8080, useSsl = false },
        };
    }
}
