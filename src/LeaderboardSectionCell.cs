/*
 * Sums up a leaderboard entry's rewards on one inline icon. Alliance role and league promotion
 * texts are joined with commas, and a currency reward adds a resource sprite and amount. Which
 * parts show depends on which reward kinds the list holds.
 */
using UnityEngine;

using comms;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using System.Linq;


public class LeaderboardSectionCell : MonoBehaviour {

    [SerializeField] InlineIconSymbol inlineIcon;

    #region Populate
    public void PopulateReward (List<BaseReward> rewards) {
        if (inlineIcon) {
            //process rewards.
            var curReward = rewards.Find(r => r is CurrencyReward) as CurrencyReward;

            // kl- join kingdom, league promote
            List<string> compositeReward = new List<string> ();
			// Only the first role reward in the list is used. The same applies to the currency and
			// league rewards.
			var roleReward = rewards.Find( r => r is AllianceRoleReward) as AllianceRoleReward;
            if ( roleReward != null ) {
                var female = Session.Instance.Profile.IsFemale;

                // The key is built from the role id plus a female suffix: role id 3 for a female
                // profile gives "reward-joinkingdom-3-female".
                var tran = "reward-joinkingdom-" + roleReward.role.id + (female ? "-female" : string.Empty);
                // If that role-specific key has no translation, the text falls back to a generic
                // one that inserts the localised role name.
                if ( Lang.HasTran( tran ) ){
                    compositeReward.Add( Lang.Tran (tran) );
                } else {
                    compositeReward.Add (Lang.Tran ("reward-joinkingdom", new Dictionary<string, string> { { "role", AllianceUtils.GetLocalisedRoleSingular(roleReward.role,female) } }, "Join a kingdom"));
                }
			}
			var leagueReward = rewards.Find(r => r is AllianceLeagueLevelReward) as AllianceLeagueLevelReward;
			// A league level of zero or below adds no promotion text.
			if(leagueReward != null && leagueReward.level > 0) {
                compositeReward.Add (Lang.Tran ("kl-leaguepromote", "league", ContestUtils.GetAllianceLeagueName(leagueReward.level), "Promote to [league]"));
            }

            var rightText = string.Empty;
            if (compositeReward.Count > 0) {
                rightText = string.Join (", ", compositeReward.ToArray ());
            }

            // The icon object and sprite are switched back on first, because the branches below
            // may have hidden them on an earlier call.
            inlineIcon.gameObject.SetActive (true);
            inlineIcon.InternalIconSprite.SetActiveIfExists (true);
            // With both a currency reward and text, the text plus " & " goes on the left and the
            // amount on the right. With currency only, the left side is blank. With text only, the
            // sprite is hidden. With neither, the whole icon is hidden.
            if (curReward != null && !string.IsNullOrEmpty (rightText)) {
                inlineIcon.SetLeftText (rightText + " & ");
                ResourceAmountSymbol.SetSprite (inlineIcon.InternalIconSprite, curReward.resource.type);
                inlineIcon.SetRightText (StringUtils.AddCommasToNumber (curReward.resource.amount));
            } else if (curReward != null) {
                inlineIcon.SetLeftText (string.Empty);
                ResourceAmountSymbol.SetSprite (inlineIcon.InternalIconSprite, curReward.resource.type);
                inlineIcon.SetRightText (StringUtils.AddCommasToNumber (curReward.resource.amount));
            } else if (!string.IsNullOrEmpty (rightText)) {
                inlineIcon.SetLeftText (string.Empty);
                inlineIcon.SetRightText (rightText);
                inlineIcon.InternalIconSprite.SetActiveIfExists (false);
            } else {
                inlineIcon.gameObject.SetActive (false);
            }
        }
    }
    #endregion
}
