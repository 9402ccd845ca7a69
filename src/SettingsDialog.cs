/*
 * Runs the settings dialog, which shows the player's name and how many renames are left, plus
 * music and sound-effect sliders and on/off toggles. Start loads the saved volumes and enabled
 * flags into the controls and then wires their change handlers. From then on, each handler writes
 * straight to DeviceSettings or Sound. Update rereads the session profile every frame, so name and
 * rename-count changes appear without any event. ShowLanguageTab is Show with a different starting
 * tab, which must be chosen before Start runs.
 */
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.langconfig;

public class SettingsDialog : BaseDialog
{
    [SerializeField] private SATabbedUI tabs;
    [SerializeField] private UISlider musicSlider;
    [SerializeField] private UISlider sfxSlider;
    [SerializeField] private SATabbedUI musicToggle;
    [SerializeField] private SATabbedUI sfxToggle;
    [SerializeField] private UILabel playerName;
    [SerializeField] private UILabel changeNameLeft;
    [SerializeField] private ButtonSymbol changeNameButton;
    [SerializeField] public UILabel appVersion;
    [SerializeField] private NotificationsDialog notificationsTab;
    [SerializeField] private ButtonSymbol languageTab;

    /// <summary>
    /// Tab index that Start activates; it is 0 unless ShowLanguageTab overrides it first.
    /// </summary>
    private int defaultTabIndex = 0;

	public static SettingsDialog Show()
	{
        return RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(Config.Shared.uiConfig.settingsDialog) as GameObject).GetComponent<SettingsDialog>();
    }

    public static SettingsDialog ShowLanguageTab()
    {
        var dialog = Show();
        // This runs right after the dialog is instantiated and before its Start, so Start picks it
        // up. FindIndex yields -1 when languageTab is not in the tab list.
        dialog.defaultTabIndex = dialog.tabs.Tabs.FindIndex(x => x == dialog.languageTab);
        return dialog;
    }

	public SATabbedUI GetTabs()
	{
		return this.tabs;
	}

    protected override void Start()
    {
        base.Start();
        tabs.SetActiveTab(defaultTabIndex);
        if (musicSlider != null)
        {
            // The stored value is assigned before the handler is attached, so loading it does not
            // pass back through HandleMusicSliderChange.
            musicSlider.value = DeviceSettings.MusicVolume;
            EventDelegate.Add(musicSlider.onChange, HandleMusicSliderChange);
        }
        
        if (sfxSlider != null)
        {
            sfxSlider.value = DeviceSettings.SfxVolume;
            EventDelegate.Add(sfxSlider.onChange, HandleSfxSliderChange);
        }
        
        if (musicToggle != null)
        {
            musicToggle.TabChanged += HandleMusicToggleChange;
            // Tab 1 means enabled and tab 0 disabled, matching the value == 1 test in the toggle
            // handlers.
            musicToggle.SetActiveTab(Sound.MusicEnabled ? 1 : 0);
        }
        
        if (sfxToggle != null)
        {
            sfxToggle.TabChanged += HandleSfxToggleChange;
            sfxToggle.SetActiveTab(Sound.SfxEnabled ? 1 : 0);
        }
        
        // The version label is always hidden here, whatever the prefab's initial state.
        GameObjectUtils.SetActiveIfExists(appVersion, false);
    }

    public override void Close()
    {
        base.Close();

        if (notificationsTab != null)
        {
            notificationsTab.Close();
        }
    }

    private bool notificationsActive()
    {
        // With no profile loaded, notifications count as active.
        if (!Session.HasProfile)
            return true;
        NotificationPref[] disabled = Session.Instance.Profile.snsPreferenceTO.disabledNotifications;
        // Active means no notification types are disabled; a null array and an empty array are
        // treated alike.
        return null == disabled || 0 == disabled.Count();
    }

    protected override void Update()
    {
        base.Update();

        if (Session.HasProfile)
        {
            var profile = Session.Instance.Profile;

            PopulateUtil.Populate(playerName, profile.Name);
		
			PopulateUtil.Populate(changeNameLeft, Lang.Tran("change-name-left", 
                                                            "count", StringUtils.AddCommasToNumber(profile.Info.NameChangesAvailable), 
                                                            "Changes left: [count]"));
		    if(changeNameButton)
		    {
			    // Renaming is allowed only while at least one name change remains, e.g. 0 left
			    // disables the button.
			    changeNameButton.Enabled = profile.Info.NameChangesAvailable > 0;
		    }
        }
    }

    public void ChangeNameClicked()
    {
        NamePlayerDialog.ShowRename();
    }

    public void HandleNotificationCliked()
    {
        NotificationsDialog.Show();
    }

    private void HandleMusicSliderChange()
    {
        // The value is stored first, and the saved setting is then what gets applied to the audio.
        DeviceSettings.MusicVolume = musicSlider.value;
        Sound.SetMusicVolume(DeviceSettings.MusicVolume);
    }

    private void HandleSfxSliderChange()
    {
        DeviceSettings.SfxVolume = sfxSlider.value;
        Sound.SetSfxVolume(DeviceSettings.SfxVolume);
    }
    
    private void HandleMusicToggleChange(int value)
    {
        Sound.MusicEnabled = value == 1;
    }
    
    private void HandleSfxToggleChange(int value)
    {
        // Tab 1 turns effects on; this path both stores and broadcasts the setting, unlike music,
        // which only assigns a property.
        Sound.SetAndBroadcastSfxSetting(value == 1);
    }
}
