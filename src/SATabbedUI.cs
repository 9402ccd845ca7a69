/*
 * Runs a row of tab buttons where one tab is active and its matching entry in TabContents is the
 * only content shown. Selecting a tab restores the old tab, records the new one, restyles every
 * tab, toggles the contents and raises TabChanged with the new index. A tab can be selected by
 * index, or by click when AutoRegister is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SATabbedUI : MonoBehaviour
{
    public List<ButtonSymbol> Tabs = new List<ButtonSymbol>();
    public bool HideActive;

    [Tooltip("Content to show when related tab is enabled (optional)")]
    public List<GameObject> TabContents = new List<GameObject>();

    [Tooltip("Automatically set up tab button callbacks")]
    public bool AutoRegister = true;

    public int DefaultTabIndex = -1;

    public event Action<int> TabChanged;

    public ButtonSymbol ActiveTab { get; private set; }

    private void Start()
    {
        // The default index is applied only if no tab was chosen before Start.
        if (DefaultTabIndex >= 0 && ActiveTab == null)
        {
            SetupForIndex(DefaultTabIndex);
        }

        if (AutoRegister)
        {
            foreach (var btn in Tabs)
            {
                btn.OnClick += (ButtonSymbol btn2) => SetActiveTab(btn2);
            }
        }
    }

    public int ActiveTabIndex
    {
        // Gives -1 when no tab is active or the active button is not in Tabs.
        get { return !ActiveTab ? -1 : Tabs.IndexOf(ActiveTab); }
    }

    public void SetActiveTab(int index)
    {
        // Out-of-range indices give null and are ignored.
        var button = GetTab(index);
        if (button)
        {
            SetActiveTab(button);
        }
    }

    public void SetActiveTab(ButtonSymbol button)
    {
        // Reselecting the active tab does nothing and raises no event.
        if (button == ActiveTab) return;

        int index; 
        if (ActiveTab)
        {
            index = ActiveTabIndex;
            ActiveTab.Enabled = true;
            ActiveTab.gameObject.SetActive(true); // Necessary if HideActive used
        }

        ActiveTab = button;
        index = ActiveTabIndex;
        // A button not in Tabs gives index -1. That leaves every tab enabled, hides all contents
        // and reports -1 to TabChanged.
        SetupForIndex(index);

        if (TabChanged != null)
        {
            TabChanged(index);
        }
    }

    public ButtonSymbol GetTab(int index)
    {
        if (index < 0 || index >= Tabs.Count)
        {
            return null;
        }
        return Tabs[index];
    }

    private bool TabContentExists(int index)
    {
        return index >= 0 && index < TabContents.Count;
    }

    /// <summary>
    /// With HideActive, the active tab is hidden and the rest are shown; otherwise the active tab
    /// is disabled in its pressed look and the rest are enabled. Only the content at index stays
    /// active: with three contents and index 1 they end up off, on, off, and an out-of-range index
    /// turns all of them off.
    /// </summary>
    private void SetupForIndex(int index) 
    {
        for (int i = 0; i < Tabs.Count; i++)
        {
            var tab = Tabs[i];
            if (HideActive) // Hide instead of disabling
            { 
                tab.gameObject.SetActive(i != index);
            }
            else if (i == index)
            {
                tab.DisableUsingPressedState();    
            }
            else
            {
                tab.Enable();
            }
        }
        for (int i = 0; i < TabContents.Count; i++) 
        {
            GameObjectUtils.SetActiveIfExists(TabContents[i], i == index);
        }
    }
}
