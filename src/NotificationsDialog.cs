/*
 * Edits which notification categories are turned off. Start shows the enabled or disabled panel
 * according to the feature flag and copies the profile's disabled list. It then sets each present
 * toggle to tab 1 when its category is on and tab 0 when it is off. Close rebuilds the list from
 * the toggles and tracks one event per category whose state changed. Only when something changed
 * does it write the array back to the profile and send it. Close does nothing until Start has
 * finished.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class NotificationsDialog : MonoBehaviour
{
    [SerializeField]
    private GameObject enabledFeature;
    [SerializeField]
    private GameObject disabledFeature;
    [SerializeField]
    private SATabbedUI buildingsToggle;
    [SerializeField]
    private SATabbedUI stonesToggle;
    [SerializeField]
    private SATabbedUI promotionsToggle;
    [SerializeField]
    private SATabbedUI defencesToggle;
    [SerializeField]
    private SATabbedUI alliancesToggle;
    
    private List<NotificationPref> disabledNotifications;
    /// <summary>
    /// Set only at the end of Start, so Close can't run against a null list.
    /// </summary>
    private bool initialized = false;

    public static NotificationsDialog Show()
    {
        UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.notificationsDialog);
        return RootUI.AddDialogPrefab(prefab).GetComponent<NotificationsDialog>();
    }

    void Start()
    {
        GameObjectUtils.SetActiveIfExists(enabledFeature, ConfigUtils.Resolve(Config.Shared.feature.notificationPrefs, false));
        GameObjectUtils.SetActiveIfExists(disabledFeature, !ConfigUtils.Resolve(Config.Shared.feature.notificationPrefs, false));

        // Works on a copy, so the profile's array stays unchanged until Close writes it back.
        disabledNotifications = new List<NotificationPref>(Session.Instance.Profile.snsPreferenceTO.disabledNotifications);

        if (buildingsToggle != null)
        {
            // Tab 1 means enabled and tab 0 means disabled. Close reads the toggles back with the
            // same mapping.
            this.buildingsToggle.SetActiveTab(isEnabled(NotificationPref.BuildingNotification) ? 1 : 0);
        }

        if (stonesToggle != null)
        {
            this.stonesToggle.SetActiveTab(isEnabled(NotificationPref.StonesNotification) ? 1 : 0);
        }

        if (promotionsToggle != null)
        {
            this.promotionsToggle.SetActiveTab(isEnabled(NotificationPref.PromotionNotification) ? 1 : 0);
        }

        if (defencesToggle != null)
        {
            this.defencesToggle.SetActiveTab(isEnabled(NotificationPref.DefenceNotification) ? 1 : 0);
        }

        if (alliancesToggle != null)
        {
            this.alliancesToggle.SetActiveTab(isEnabled(NotificationPref.AllianceNotification) ? 1 : 0);
        }

        initialized = true;
}
    
    bool isEnabled(NotificationPref pref)
    {
        return !disabledNotifications.Contains(pref);
    }

    public void Close()
    {
        if(!initialized)
        {
            return;
        }
        var modified = false; // we don't need to send this data unless it was modified
        // A snapshot of the previous disabled set, diffed against the rebuilt list below.
        var beforeModifiedDisabled = new HashSet<NotificationPref>();
        foreach(var it in disabledNotifications)
        {
            beforeModifiedDisabled.Add(it);
        }
        disabledNotifications.Clear();
        if (buildingsToggle != null && buildingsToggle.ActiveTabIndex == 0)
        {
            disabledNotifications.Add(NotificationPref.BuildingNotification);
        }

        if (stonesToggle != null && stonesToggle.ActiveTabIndex == 0)
        {
            disabledNotifications.Add(NotificationPref.StonesNotification);
        }

        if (promotionsToggle != null && promotionsToggle.ActiveTabIndex == 0)
        {
            disabledNotifications.Add(NotificationPref.PromotionNotification);
        }

        if (defencesToggle != null && defencesToggle.ActiveTabIndex == 0)
        {
            disabledNotifications.Add(NotificationPref.DefenceNotification);
        }

        if (alliancesToggle != null && alliancesToggle.ActiveTabIndex == 0)
        {
            disabledNotifications.Add(NotificationPref.AllianceNotification);
        }

        // A category that is newly disabled is tracked with quantity 0. A category that is newly
        // enabled is tracked with quantity 1 in the next loop. For example, if buildings was
        // disabled and its toggle is now on tab 1, only the second loop fires, with 1.
        foreach(var pref in disabledNotifications)
        {
            if(!beforeModifiedDisabled.Contains(pref))
            {
                Analytics.TrackEvent("notification.prefchanged", new Dictionary<string, string> {
                    {"app_funnel_page", "notification_settings"},
                    {"ig_item", pref.ToString()},
                    {"ig_item_quantity", "0" }
                });
                modified = true;
            }
        }

        foreach(var pref in beforeModifiedDisabled)
        {
            if(!disabledNotifications.Contains(pref))
            {
                Analytics.TrackEvent("notification.prefchanged", new Dictionary<string, string> {
                    {"app_funnel_page", "notification_settings"},
                    {"ig_item", pref.ToString()},
                    {"ig_item_quantity", "1" }
                });
                modified = true;
            }
        }

        // When no category changed, nothing is written to the profile and nothing is sent.
        if (modified)
        {
            Session.Instance.Profile.snsPreferenceTO.disabledNotifications = disabledNotifications.ToArray();
            Session.Instance.Profile.SendDisabledNotifications();
        }
    }
}
