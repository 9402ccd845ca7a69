/*
 * Runs an alliance search by name and lists the results. Start caps and validates the input and
 * hooks InputChanged, which enables the search button once there is text. OnSearchClicked clears
 * the table, shows the loading display and sends the request. One of two callbacks then hides the
 * loading display and shows the sorted result rows, an empty-result message, or the offline
 * dialog.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using UnityEngine;
using com.torvinex.wolf;

public class SearchAllianceUI : MonoBehaviour
{
    [SerializeField]
    private UIInput input;

    [SerializeField]
    private ButtonSymbol searchButton;

    [SerializeField]
    private SAPooledUITable table;

    [SerializeField]
    private GameObject loadingDisplay;

    [SerializeField]
    private AllianceRecommendedItem recommendedItemPrefab;

    [SerializeField]
    private GameObject noResults;

    [SerializeField]
    private UILabel noResultsText;

    [SerializeField]
    private UILabel membersCountLabel;

    //-----------------Unity-----------------

    void Start()
    {
        GameObjectUtils.SetActiveIfExists(noResults, false);

        GameObjectUtils.SetActiveIfExists(loadingDisplay, false);

        if (input)
        {
            // The character limit comes from the shared maximum alliance name length.
            input.characterLimit = (int)Config.Shared.globals.maxAllianceName;

            input.onValidate = CharUtils.ValidateNameInput;

            EventDelegate.Add(input.onChange, InputChanged);
        }
    }

    void OnDestroy()
    {
        if (input)
        {
            EventDelegate.Remove(input.onChange, InputChanged);
        }
    }

    private void InputChanged()
    {
        if (searchButton)
        {
            searchButton.Enabled = CanSearch();
        }

        // Typing hides a stale no-results message left from the previous search.
        if (input && input.value.Length > 0)
        {
            GameObjectUtils.SetActiveIfExists(noResults, false);
        }
    }

    private bool CanSearch()
    {
        return input && input.value.Length >= 1;
    }

    public void OnSearchClicked()
    {
        if (CanSearch())
        {
            if (table)
            {
                table.RemoveAll();
            }

            GameObjectUtils.SetActiveIfExists(noResults, false);
            GameObjectUtils.SetActiveIfExists(table, false);
            GameObjectUtils.SetActiveIfExists(loadingDisplay, true);

            // The player's faction config is sent along with the query text.
            comms.SearchAllianceCommand.Request(input.value, HandleSearchLoaded, HandleSearchOffline, Session.Instance.Profile.GetFactionConfig());
        }
    }

    //-----------------Callbacks-----------------

    private void HandleSearchOffline()
    {
        // The reply can arrive after this component is destroyed. Unity's overloaded bool check is
        // then false, and the callback does nothing.
        if (!this)
        {
            return;
        }

        // The table was cleared in OnSearchClicked, so it is shown again empty.
        GameObjectUtils.SetActiveIfExists(table, true);
        GameObjectUtils.SetActiveIfExists(loadingDisplay, false);

        OfflineUtils.ShowOfflineDialog();
    }

    private void HandleSearchLoaded(WolfServiceResp resp)
    {
        if (!this || resp.findAlliance == null)
        {
            return;
        }

        GameObjectUtils.SetActiveIfExists(loadingDisplay, false);

        // Get the Alliance list
        var allianceArray = resp.findAlliance.allianceSearch;
        if (allianceArray.Length > 0)
        {
            GameObjectUtils.SetActiveIfExists(table, true);
            // Sorts by honor, highest first. For example, with honors 50 and 80, b - a gives 30
            // for a = 50, so 80 comes first.
            Array.Sort(allianceArray,
                (a, b) => { return b.alliance.honor - a.alliance.honor; });

            if (table && recommendedItemPrefab)
            {
                table.Populate(recommendedItemPrefab, allianceArray,
                    (AllianceRecommendedItem item, AllianceSearchTO allianceSearchResult) =>
                    {
                        item.Set(allianceSearchResult.alliance);
                    });
            }
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(noResults, true);

            // The message names the text in the input now, which the user may have edited since
            // the request was sent.
            var strings = new Dictionary<string, string>()
            {
                {"alliance-name", input.value}
            };
            noResultsText.text = Lang.Tran("search-alliance-no-results", strings);
        }
    }
}
