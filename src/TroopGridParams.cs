/*
 * Holds the options for a troop selector grid: dialog and item prefab assets, display flags, lock
 * rules, the preselected troop, identities that cannot be picked, caching, and the description's
 * localization key.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class TroopGridParams
{
    public UnityAsset asset;
    public UnityAsset itemPrefab;
    public UnityAsset frontPrefab;
    public bool showDetails = false;
    public bool showMarketing = false;
    public bool showRemoveTroop = false;
    public bool lockUnavailableForBattle = false;
    public bool lockUnavailableForOutpost = false;
    public bool ignoreResearch=false;
    public TroopTemplate selectedTroop = null;
    public bool useUpgradeRooster = false;
    public List<TroopIdentityTemplate> unselectableIdentities = null;
    public bool cacheDialogue = false;
    public string dialogDescriptionId = "troopgrid-description";
}
