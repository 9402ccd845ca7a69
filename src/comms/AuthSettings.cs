/// <summary>
/// The device's saved login, kept in the environment's prefs: Cinta (the device's credential, kept
/// by UniqueDevice; null until the first login), Clide (the player's id) and Username (set by the dev login).
/// </summary>
public class AuthSettings
{
    private const string ClideKey = "auth.clide";
    private const string UsernameKey = "auth.username";

    private static AuthSettings instance;

    public string Cinta;
    public string Clide;
    public string Username;

    public static AuthSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AuthSettings();
                instance.Load();
            }
            return instance;
        }
    }

    public void Load()
    {
        Cinta = UniqueDevice.HaveCinta() ? UniqueDevice.GetCinta() : null;
        Clide = Get(ClideKey);
        Username = Get(UsernameKey);
    }

    public void Save()
    {
        UniqueDevice.SetCinta(Cinta);
        Set(ClideKey, Clide);
        Set(UsernameKey, Username);
        EnvironmentPrefs.Save();
    }

    /// <summary>
    /// Forgets the login, in memory and in the prefs.
    /// </summary>
    public void Clear()
    {
        Cinta = null;
        Clide = null;
        Username = null;
        Save();
    }

    private static string Get(string key)
    {
        return EnvironmentPrefs.HasKey(key) ? EnvironmentPrefs.GetString(key) : null;
    }

    private static void Set(string key, string value)
    {
        if (value == null)
        {
            EnvironmentPrefs.DeleteKey(key);
        }
        else
        {
            EnvironmentPrefs.SetString(key, value);
        }
    }
}
