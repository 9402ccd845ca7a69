/*
 * Developer login screen for picking environment, language, country, username, server settings and
 * debug flag, or for launching a prototype configuration instead. Start fills the popup lists from
 * config and device settings and opens on the basic page. ChangePage cycles through pages of up to
 * four prototype buttons, followed by a basic and an advanced settings page. Starting writes the
 * chosen settings into DeviceSettings, EnvironmentPrefs and the environment's network config. It
 * then destroys this dialog and the current session and starts an online or mocked session while a
 * transition lock is held. A production login needs two confirmations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.langconfig;
using System.Linq;
using UnityEngine;

public class DevLoginDialog : BasicDialog
{
    public UIScrollablePopupList envList;

    public UIScrollablePopupList langList;

    public UIPopupList countryList;

    public UIPopupList recentUsernamesList;

    public ButtonSymbol WipCms;

    public ButtonSymbol AutoDownloadBundles;

    public UILabel cmsVersion;

    public UILabel appVersion;

    public UIInput username;

    public UIInput tutorialGroupInput;

    private AuthSettings authSettings;

    public UIInput hostnameField;

    public UIInput portField;

    public ButtonSymbol useSslField;

    /// <summary>
    /// Local SSL choice shown on useSslField, copied into the environment's network config only
    /// when starting from a non-basic page.
    /// </summary>
    private bool useSsl;

    public ButtonSymbol useDebugField;

    /// <summary>
    /// Written to DeviceSettings.DebugAllowed only when a session or prototype is started.
    /// </summary>
    private bool useDebug;

    public GameObject DevStuff;

    public GameObject ProtoStuff;

    public List<ButtonSymbol> ProtoButtons;

    /// <summary>
    /// Baked prototype configs filled in Start, so ChangePage and DoProtoButtons rely on Start
    /// having run.
    /// </summary>
    private List<PrototypeConfig> prototypes;

    /// <summary>
    /// Pages 0 to numPages-3 show prototype buttons, numPages-2 is the basic page and numPages-1
    /// the advanced page.
    /// </summary>
    private int pageNumber;

    public GameObject BasicStuff;

    public GameObject AdvancedStuff;

    public UILabel BasicLabel;

    public UILabel GitLabel;


	public DevLoginDialog ()
	{
	}

    public void ChangePage()
    {
        // Example: 9 prototypes give ceil(9/4)=3 prototype pages plus 2, so numPages is 5. Pages
        // 0-2 show prototypes, 3 the basic page and 4 the advanced page, and the step after 4
        // wraps back to 0.
        this.pageNumber++;
        int numPages = Mathf.CeilToInt((float)this.prototypes.Count / 4f) + 2;
        if (this.pageNumber >= numPages)
        {
            this.pageNumber = 0;
        }
        this.DevStuff.SetActive(this.pageNumber >= numPages - 2);
        this.ProtoStuff.SetActive(this.pageNumber < numPages - 2);
        this.BasicStuff.SetActive(this.pageNumber == numPages - 2);
        this.AdvancedStuff.SetActive(this.pageNumber == numPages - 1);
        this.DoProtoButtons();
        if (this.BasicStuff.activeSelf)
        {
            // Entering the basic page forces the environment selection back to ptr, matching the
            // "Play on ptr" label set in Start.
            this.envList.value = "ptr";
        }
    }

    private void DoProtoButtons()
    {
        int buttonIndex = 0;
        // Sorted by name so each page's contents do not depend on config order; page p starts at
        // index p*4.
        IOrderedEnumerable<PrototypeConfig> orderedPrototypes = Enumerable.OrderBy<PrototypeConfig, string>(this.prototypes, (PrototypeConfig cfg) => cfg.prototypeName);
        // On the basic or advanced page the start index is already at or past the end of the list,
        // so this loop does nothing and every prototype button is hidden below.
        for (int i = this.pageNumber * 4; i < Enumerable.Count<PrototypeConfig>(orderedPrototypes) && i >= 0; i++)
        {
            PrototypeConfig prototypeConfig = Enumerable.ElementAt<PrototypeConfig>(orderedPrototypes, i);
            // buttonIndex counts past ProtoButtons.Count when more prototypes remain than there
            // are buttons, and those extra prototypes get no button.
            if (buttonIndex < this.ProtoButtons.Count)
            {
                ButtonSymbol buttonSymbol = this.ProtoButtons[buttonIndex];
                if (buttonSymbol != null)
                {
                    buttonSymbol.gameObject.SetActive(true);
                    PrototypeConfig pConfig = prototypeConfig;
                    // pConfig is a per-iteration copy, so each button's handler starts the
                    // prototype shown on its label.
                    buttonSymbol.ResetOnClick(delegate(ButtonSymbol but)
                    {
                        this.StartPrototype(pConfig);
                    });
                    LabelSymbol labelSymbol = buttonSymbol.gameObject.GetComponent<LabelSymbol>();
                    labelSymbol.SetText(prototypeConfig.prototypeName, 0);
                }
            }
            buttonIndex++;
        }
        // Hides buttons left over when the page holds fewer prototypes than there are buttons.
        for (int j = buttonIndex; j < this.ProtoButtons.Count; j++)
        {
            if (this.ProtoButtons[j] != null)
            {
                this.ProtoButtons[j].gameObject.SetActive(false);
            }
        }
    }

    private void StartPrototype(PrototypeConfig prototypeConfig)
    {
        base.StartCoroutine(this.DoStartPrototype(prototypeConfig));
    }

    private IEnumerator DoStartPrototype(PrototypeConfig prototypeConfig)
    {
        // The transition stays up through the bundle loads and the session restart and is released
        // as the last step.
        Transition.Lock transitionLock = Transition.Show(TransitionType.Wolf);
        // Waits until the fade-in has finished before loading anything.
        while (Transition.State == TranstionState.FadingIn)
        {
            yield return null;
        }
        // Each troop's prefab bundle is loaded in turn, waiting for one load before starting the
        // next.
        foreach (TroopTemplate troop in prototypeConfig.troops)
        {
            UnityAsset prefabAsset = EntityTemplateCommonUtils.GetPrefab(troop, null);
            if (prefabAsset != null)
            {
                string bundleName = ResourceLoader.Instance.GetBestMatchAssetBundleName(prefabAsset.id);
                if (!string.IsNullOrEmpty(bundleName))
                {
                    yield return ResourceLoader.Instance.LoadBundlesAsync(new string[]
                    {
                        bundleName
                    }, null, null);
                }
            }
        }
        // Features are reset before the prototype's settings are applied, so nothing from an
        // earlier setup carries over.
        GameFeatures.Reset();
        GameFeatures.ProcessProtoConfig(prototypeConfig);
        DeviceSettings.DebugAllowed = this.useDebug;
        // Destroy takes effect after the current frame's update and no yield follows, so the
        // remaining lines of this coroutine still run.
        UnityEngine.Object.Destroy(base.gameObject);
        Session.Instance.Destroy();
        // Language list entries have the form id:nativeName, and the part before the first colon
        // is the language id.
        DeviceSettings.Language = this.langList.value.Split(new char[]
        {
            ':'
        })[0];
        Session.Instance.StartPlayingMocked(prototypeConfig);
        transitionLock.Release();
    }

    public static DevLoginDialog Show()
    {
        // The prefab reference comes from the UI config through LoadWithFallback.
        GameObject prefab = ResourceLoader.Instance.LoadWithFallback((GameConfig config) => config.uiConfig.devLoginDialog) as GameObject;
        return RootUI.AddDialogPrefab<DevLoginDialog>(prefab);
    }

    protected override void Start()
    {
        App.EnsureInit();
        base.Start();
        TouchScreenKeyboard.hideInput = false;
        AppConfig.InitEnvConfigs();
        Transition.ReleaseAllLocks();
        if (this.AutoDownloadBundles != null)
        {
            this.UpdateAutoDownloadBundles();
            this.AutoDownloadBundles.ResetOnClick(delegate(ButtonSymbol bs)
            {
                this.ToggleAutoDownloadBundles();
            });
        }
        // The WIP CMS toggle is always hidden on this screen.
        GameObjectUtils.SetActiveIfExists(this.WipCms, false);
        this.SetupEnv();
        this.SetupLang();
        this.SetupCountry();
        this.SetupUsernames();
        // Applies the current environment selection right away, loading saved auth settings and
        // filling the host, port and SSL fields.
        this.UpdateEnvironment(null);
        if (this.cmsVersion)
        {
            this.cmsVersion.text = "CMS Version: " + Config.Shared.version;
        }
        if (this.GitLabel)
        {
            this.GitLabel.text = "trex-1.28-m-1.28-m-1.28.0.13061";
        }
        PopulateUtil.Populate(this.appVersion, "1.28.0.13061");
        GameConfig sharedBaked = Config.SharedBaked;
        this.prototypes = new List<PrototypeConfig>();
        this.prototypes.AddRange(sharedBaked.prototypeConfig);
        // Opens on the basic page by setting pageNumber to numPages-2, the same page ChangePage
        // reaches after the prototype pages.
        int numPages = Mathf.CeilToInt((float)this.prototypes.Count / 4f) + 2;
        this.pageNumber = numPages - 2;
        this.DevStuff.SetActive(true);
        this.BasicStuff.SetActive(true);
        this.AdvancedStuff.SetActive(false);
        this.ProtoStuff.SetActive(false);
        this.DoProtoButtons();
        if (this.BasicStuff.activeSelf)
        {
            this.envList.value = "ptr";
        }
        this.BasicLabel.text = "Play on ptr";
        // The debug toggle starts from the stored device setting.
        this.useDebug = DeviceSettings.DebugAllowed;
        this.UpdateUseDebug();
    }

    private void SetupEnv()
    {
        this.envList.items.Clear();
        this.envList.items.AddRange(AppConfig.envConfigs.Keys);
        // The saved environment is restored only when comms are not mocked, which is the state the
        // offline choice leaves behind.
        if (!DeviceSettings.MockedComms && this.envList.items.Contains(EnvironmentPrefs.environment))
        {
            this.envList.value = EnvironmentPrefs.environment;
        }
    }

    private void SetupLang()
    {
        this.langList.items.Clear();
        this.langList.items.AddRange(
            Enumerable.Select<LanguageConfig, string>(
                Config.LangConfig.languages, 
                l => l.id + ":" + l.nativeName
            )
        );
        // Picks the current device language, else "en", else the first configured language; First
        // throws if the language list is empty.
        LanguageConfig languageConfig = Enumerable.FirstOrDefault<LanguageConfig>(Config.LangConfig.languages, (LanguageConfig l) => l.id == DeviceSettings.Language);
        if (languageConfig == null)
        {
            languageConfig = Enumerable.FirstOrDefault<LanguageConfig>(Config.LangConfig.languages,  l => l.id == "en");
        }
        if (languageConfig == null)
        {
            languageConfig = Enumerable.First<LanguageConfig>(Config.LangConfig.languages);
        }
        this.langList.value = languageConfig.id + ":" + languageConfig.nativeName;
    }

    private void SetupCountry()
    {
        if (this.countryList != null)
        {
            this.countryList.items.Clear();
            // The "<default>" entry is turned into a null country in DoStartClicked.
            this.countryList.items.Add("<default>");
            this.countryList.items.Add("us");
            this.countryList.items.Add("gb");
            this.countryList.items.Add("ph");
            this.countryList.items.Add("th");
            this.countryList.items.Add("fr");
            this.countryList.items.Add("de");
            this.countryList.items.Add("jp");
            this.countryList.value = Enumerable.First<string>(this.countryList.items);
        }
    }

    private void SetupUsernames()
    {
        if (this.recentUsernamesList != null)
        {
            // The typed username is kept and selected again after the list is rebuilt from recent
            // usernames.
            string value = this.username.value;
            this.recentUsernamesList.Clear();
            foreach (string recentUsername in DeviceSettings.GetRecentUsernames())
            {
                this.recentUsernamesList.AddItem(recentUsername);
            }
            this.recentUsernamesList.value = value;
        }
    }

    public void UpdateEnvironment(string overrideEnvironment = null)
    {
        string env = this.envList.value;
        if (overrideEnvironment != null)
        {
            env = overrideEnvironment;
        }
        // Offline sets mocked comms and a fixed username and returns before auth settings or
        // network fields are loaded.
        if (env == "offline")
        {
            DeviceSettings.MockedComms = true;
            this.username.value = "OfflinePlayer";
            return;
        }
        NGUITools.SetActive(this.username.gameObject, true);
        DeviceSettings.MockedComms = false;
        // Only known environment names are saved as the preference, but any non-offline name still
        // turns mocked comms off.
        if (AppConfig.envConfigs != null && AppConfig.envConfigs.Keys != null && AppConfig.envConfigs.ContainsKey(env))
        {
            EnvironmentPrefs.environment = env;
        }
        this.authSettings = AuthSettings.Instance;
        this.authSettings.Load();
        this.username.value = this.authSettings.Username;
        if (AppConfig.envConfigs.ContainsKey(env))
        {
            AppConfig.EnvConfig envConfig = AppConfig.envConfigs[env];
            if (envConfig != null)
            {
                // For custom, a host saved by an earlier non-basic start replaces the config's
                // host before the fields are filled.
                if (env == "custom")
                {
                    string customHost = PlayerPrefs.GetString("customHostName");
                    if (!string.IsNullOrEmpty(customHost))
                    {
                        envConfig.networkConfig.host = customHost;
                    }
                }
                this.hostnameField.value = envConfig.networkConfig.host;
                this.useSsl = envConfig.networkConfig.useSsl;
                this.UpdateUseSsl();
                this.portField.value = envConfig.networkConfig.port.ToString();
            }
        }
    }

    public void UpdateUsernameFromRecentList()
    {
        this.username.value = this.recentUsernamesList.value;
        this.ChangeUsername();
    }

    public void StartClicked()
    {
        string value = this.envList.value;
        // Production needs two confirmations: yes here opens SaidYes's second dialog, whose yes
        // starts prod. Both no actions are empty, so those buttons only close the dialog.
        if (value == "prod")
        {
            Dictionary<string, Action> dictionary = new Dictionary<string, Action>();
            dictionary["yes"] = this.SaidYes;
            dictionary["no"] = delegate
            {
            };
            BasicDialog.Show("Are you sure you want to log into production?", dictionary);
            return;
        }
        this.DoStartClicked(value);
    }

    public void OfflineStartClicked()
    {
        this.DoStartClicked("offline");
    }

    private void SaidYes()
    {
        Dictionary<string, Action> dictionary = new Dictionary<string, Action>();
        dictionary["no"] = delegate
        {
        };
        dictionary["yes"] = delegate
        {
            this.DoStartClicked("prod");
        };
        BasicDialog.Show("Are you really sure you want to log into production?", dictionary);
    }

    private void DoStartClicked(string environment)
    {
        // The debug flag is stored before either path, so it also applies to the offline restart.
        DeviceSettings.DebugAllowed = this.useDebug;
        if (environment == "offline")
        {
            // Offline goes through an app restart via DoAutoModeClicked instead of starting a
            // session here.
            this.DoAutoModeClicked("offline");
            return;
        }
        EnvironmentPrefs.environment = environment;
        Transition.Lock transitionLock = Transition.Show(TransitionType.Wolf);
        // A username typed but not yet saved is persisted before the session starts.
        if (this.authSettings.Username != this.username.value)
        {
            this.ChangeUsername();
        }
        // On the basic page the env configs are reloaded, discarding host, port and SSL edits. On
        // other pages those fields are written into the chosen environment's config.
        if (this.BasicStuff.activeSelf)
        {
            AppConfig.InitEnvConfigs();
        }
        else
        {
            AppConfig.EnvConfig envConfig = AppConfig.envConfigs[environment];
            if (envConfig != null)
            {
                if (!string.IsNullOrEmpty(this.hostnameField.value))
                {
                    if (environment == "custom")
                    {
                        PlayerPrefs.SetString("customHostName", this.hostnameField.value);
                    }
                    envConfig.networkConfig.host = this.hostnameField.value;
                }
                int port;
                // An empty or non-numeric port leaves the config's port unchanged.
                if (!string.IsNullOrEmpty(this.portField.value) && int.TryParse(this.portField.value, out port))
                {
                    envConfig.networkConfig.port = port;
                }
                envConfig.networkConfig.useSsl = this.useSsl;
            }
        }
        int group = 0;
        // The tutorial group is read only on non-basic pages, and TryParse leaves it at 0 when the
        // text is not a number.
        if (!this.BasicStuff.activeSelf && this.tutorialGroupInput && !string.IsNullOrEmpty(this.tutorialGroupInput.value))
        {
            int.TryParse(this.tutorialGroupInput.value, out group);
        }
        // Destruction is deferred, so BasicStuff and the lists below are still readable.
        UnityEngine.Object.Destroy(base.gameObject);
        if (Session.Exists)
        {
            Session.Instance.Destroy();
        }
        // Language and country overrides apply only when starting from a non-basic page.
        if (!this.BasicStuff.activeSelf)
        {
            DeviceSettings.Language = this.langList.value.Split(new char[]
            {
                ':'
            })[0];
            if (this.countryList != null)
            {
                DeviceSettings.Country = ((!(this.countryList.value == "<default>")) ? this.countryList.value : null);
            }
        }
        if (environment == "offline")
        {
            Session.Instance.StartPlayingMocked(null);
        }
        else
        {
            // A group of 0 is passed when no tutorial group was entered.
            Session.Instance.StartPlayingOnline(environment, group, false, null);
        }
        transitionLock.Release();
    }

    public void AutoModeClicked()
    {
        this.DoAutoModeClicked(null);
    }

    public void DoAutoModeClicked(string overrideEnvironment = null)
    {
        // Dev login and the WIP CMS flag are turned off before the environment is applied and the
        // app restarts.
        DeviceSettings.DevLogin = false;
        DeviceSettings.UseWipCms = false;
        this.UpdateEnvironment(overrideEnvironment);
        Session.Instance.Destroy();
        App.Instance.Restart();
    }

    public void ChangeUsername()
    {
        // Saves straight to persistent auth settings, so authSettings must already have been
        // loaded by UpdateEnvironment for a non-offline environment.
        this.authSettings.Username = this.username.value;
        this.authSettings.Save();
    }

    public void ToggleWipCms()
    {
        DeviceSettings.UseWipCms = !DeviceSettings.UseWipCms;
        this.UpdateWipCms();
    }

    public void ToggleAutoDownloadBundles()
    {
        DeviceSettings.BackgroundPreloadBundles = !DeviceSettings.BackgroundPreloadBundles;
        this.UpdateAutoDownloadBundles();
    }

    private void UpdateWipCms()
    {
        // The label shows which CMS source the stored flag selects.
        this.WipCms.SetText((!DeviceSettings.UseWipCms) ? "CMS:\nFrom-server" : "CMS:\nMy WIP", 0);
    }

    private void UpdateAutoDownloadBundles()
    {
        // The label reflects the stored preload flag, so it stays correct after every toggle.
        this.AutoDownloadBundles.SetText((!DeviceSettings.BackgroundPreloadBundles) ? "Bundles:\nOn-demand" : "Bundles:\nBackground preload", 0);
    }

    public void ToggleUseSsl()
    {
        this.useSsl = !this.useSsl;
        this.UpdateUseSsl();
    }

    private void UpdateUseSsl()
    {
        if (this.useSslField != null)
        {
            this.useSslField.SetText((!this.useSsl) ? "No SSL" : "SSL", 0);
        }
    }

    public void ToggleUseDebug()
    {
        this.useDebug = !this.useDebug;
        this.UpdateUseDebug();
    }

    private void UpdateUseDebug()
    {
        this.useDebugField.SetText((!this.useDebug) ? "NO DEBUG" : "DEBUG", 0);
    }

    private void OnDestroy()
    {
        // Restores the keyboard input preview setting from UI config, undoing the hideInput change
        // made in Start, and re-enables the localisation test turned off in Awake.
        TouchScreenKeyboard.hideInput = Config.UIConfig.hideKeyboardInputPreview;
        LangLocaliseTest.SetEnabled(true);
    }

    private void Awake()
    {
        LangLocaliseTest.SetEnabled(false);
    }
}
