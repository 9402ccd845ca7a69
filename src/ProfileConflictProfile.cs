/*
 * Shows one conflicting account on a card. It fetches the player by clide with a loading indicator
 * on, then fills in the name, castle level and portrait, resource amounts and the icon for the
 * conflict's login type. A failed response shows a translated failure name instead. The public
 * Button is left for the owning dialog to wire up.
 */
using UnityEngine;
using System;

using comms;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class ProfileConflictProfile : MonoBehaviour {
    [SerializeField] UILabel Name;
    [SerializeField] UILabel CastleLevel;
    [SerializeField] PortraitPanelSymbol castlePortrait;
    [SerializeField] ResourceAmountSymbol[] Resources;
    [SerializeField] ConflictTypeIcon[] Icons;
    [SerializeField] GameObject loading;

    public ButtonSymbol Button;

    /// <summary>
    /// Pairs a login type with the icon object that shows only when the conflict has that type.
    /// </summary>
    [Serializable]
    internal class ConflictTypeIcon
    {
        [SerializeField]
        internal com.torvinex.rpc.userservice.LoginBy Type;
        [SerializeField]
        internal GameObject Icon;
    }

    public void Setup (com.torvinex.rpc.userservice.LoginConflict conflict) {
        var pl = new GetPlayerCommand ();
        pl.clide = conflict.clide;
        if (loading) loading.SetActive (true);

        Logger.WarnCh ("comms", "Loading conflicted player " + pl.clide);
        pl.Execute (delegate (WolfServiceResp resp) {
            // Every link down to the profile must be present along with OK status; otherwise the
            // failure branch runs.
            if (resp.status == RespStatus.OK && resp.visitPlayer != null && resp.visitPlayer.player != null && resp.visitPlayer.player.profile != null) {
                PlayerTO player = resp.visitPlayer.player;
                ProfileTO profile = player.profile;
                Logger.WarnCh ("comms", "Got conflicted player " + pl.clide + ": " + profile.name);

                PopulateUtil.Populate (Name, profile.name);

                // Castle Level, Castle Portrait
                int cLevel = 0;
                // The castle level stays 0 without a layout or castle. The first layout entity
                // whose building template is a castle sets the level and portrait, and the loop
                // stops there.
                if (player.villageLayout != null) {
                    foreach (com.torvinex.wolf.config.LayoutEntity entity in player.villageLayout.entities) {
                        BuildingTemplate castle = Config.Shared.GetBuildingById (entity.entityId);
                        if (castle != null && castle.type == BuildingType.Castle) {
                            cLevel = castle.level;
                            if (castlePortrait) {
                                castlePortrait.SetTemplate (castle);
                            }
                            break;
                        }
                    }
                }
                PopulateUtil.Populate (CastleLevel, Lang.Tran ("castle-level-n", "CastleLevel", cLevel.ToString (), "Castle Level: [CastleLevel]"));

                // Resources
                if (Resources != null) {
                    foreach (ResourceAmountSymbol resUI in Resources) {
                        // A slot whose resource type is missing from the profile shows 0.
                        if (resUI != null && player.profile.resources != null) {
                            var res = ArrayUtils.Find (player.profile.resources, delegate (Resource r) {
                                return r.type == resUI.Type;
                            });

                            resUI.SetAmount (res == null ? 0 : res.amount, false);
                        }
                    }
                }


                // Conflict Icon
                if (Icons != null) {
                    foreach (ConflictTypeIcon icon in Icons) {
                        if (icon != null && icon.Icon != null) {
                            // Only icons matching the conflict type are active, and all others are
                            // switched off.
                            icon.Icon.SetActive (icon.Type == conflict.type);
                        }
                    }
                }
                
            } else {
                Logger.WarnCh ("comms", "Failed to get player " + pl.clide + ": " + resp.status + " " + resp.errorMessage);
                PopulateUtil.Populate (Name, Lang.Tran ("failed-to-load-player", "Failed to load player"));
            }

            // This runs after both OK and failed responses. The offline callback below only logs,
            // leaving the loading indicator as it was.
            if (loading) loading.SetActive (false);
        }, delegate () {
            Logger.ErrorCh ("comms", -1, "Failed to get player " + pl.clide + ": OFFLINE");
        });
    }
    
}
