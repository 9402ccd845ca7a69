/*
 * Fills result labels naming the opponent, their alliance and the destruction percentage. The
 * opponent is picked from the world's owners by the side the user fought on. The defeated-who text
 * depends on the user's role (defender, attacker or neither) and on the outcome.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleResultInfoOpponent : BattleResultInfo
{
    [SerializeField] private UILabel DefeatedWhoLabel;
    [SerializeField] private UILabel DefeatedAllianceLabel;
    [SerializeField] private UILabel DestructionLabel;

    public override void Setup(BattleDirector director)
    {
        Logger.InfoCh("UI", GetType().Name + ".Setup");

        TileWorld world = director.World;

        // When the user is not defending, the opponent is the defending owner; otherwise it is the
        // attacking owner. A missing PlayerInfo leaves opponent null and the name empty.
        WorldPlayerInfo opponent = !director.UserOnDefense
                                   ? world.DefensiveOwner.PlayerInfo
                                   : world.OffensiveOwner.PlayerInfo;

        string name = opponent == null ? string.Empty : opponent.Name;
        // An empty name falls back to the translated template name of the campaign's player node,
        // but only when the world setup is a campaign setup with a player node.
        if (string.IsNullOrEmpty(name))
        {
            CampaignWorldSetup campaignSetup = world.Setup as CampaignWorldSetup;
            if (campaignSetup != null && campaignSetup.PlayerNode != null)
            {
                name = Lang.Tran(campaignSetup.PlayerNode.NodeTemplate.name);
            }
        }
        if (DefeatedWhoLabel)
        {
            // Each translation key has an English fallback whose [UserName] placeholder is filled
            // from the dictionary, so the chosen opponent name appears in either text.
            if (director.UserOnDefense)
            {
                if (director.UserWon)
                {
                    DefeatedWhoLabel.text = Lang.Tran("battle-result-def-victory-who", new Dictionary<string, string>
                    {
                        { "UserName", name }
                    }, "You defeated [ee4444][UserName][-]");
                }
                else
                {
                    DefeatedWhoLabel.text = Lang.Tran("battle-result-def-loss-who", new Dictionary<string, string>
                    {
                        { "UserName", name }
                    }, "You failed to defeat [ee4444][UserName][-]");
                }
            }
            else if (director.UserOnAttack)
            {
                if (director.UserWon)
                {
                    DefeatedWhoLabel.text = Lang.Tran("battle-result-epic-victory-who", new Dictionary<string, string>
                    {
                        { "UserName", name }
                    }, "You defeated [ee4444][UserName][-]");
                }
                else if (director.UserRetreated)
                {
                    DefeatedWhoLabel.text = Lang.Tran("battle-result-retreat-who", new Dictionary<string, string>
                    {
                        { "UserName", name }
                    }, "You failed to defeat [ee4444][UserName][-]");
                }
                else
                {
                    DefeatedWhoLabel.text = Lang.Tran("battle-result-loss-who", new Dictionary<string, string>
                    {
                        { "UserName", name }
                    }, "You failed to defeat [ee4444][UserName][-]");
                }
            }
            else
            {
                // With the user neither defending nor attacking, both owners are named through
                // GetName, so the campaign fallback name above is not used here.
                Dictionary<string, string> args = new Dictionary<string, string>
                {
                    { "DefenderUserName", world.DefensiveOwner.GetName() }
                    , { "AttackerUserName", world.OffensiveOwner.GetName() }
                };
                if (director.AttackerWon)
                {
                    DefeatedWhoLabel.text = Lang.Tran("battle-result-epic-victory-who_vs_who", args, "[AttackerUserName] defeated [ee4444][DefenderUserName][-]");
                }
                else if (director.UserRetreated)
                {
                    DefeatedWhoLabel.text = Lang.Tran("battle-result-retreat-who_vs_who", args, "[AttackerUserName] failed to defeat [ee4444][DefenderUserName][-]");
                }
                else
                {
                    DefeatedWhoLabel.text = Lang.Tran("battle-result-loss-who_vs_who", args, "[AttackerUserName] failed to defeat [ee4444][DefenderUserName][-]");
                }
            }
        }

        if (DefeatedAllianceLabel)
        {
            // The alliance label is hidden rather than left blank when the opponent, their
            // alliance or its name is missing.
            if (opponent != null && opponent.Alliance != null && opponent.Alliance.Name != null)
            {
                DefeatedAllianceLabel.text = opponent.Alliance.Name;
            }
            else
            {
                GameObjectUtils.SetActiveIfExists(DefeatedAllianceLabel, false);
            }
        }
        // The destruction percent is substituted as text into [destruction], so a value of 73
        // shows as "73% destruction".
        if (DestructionLabel != null)
            DestructionLabel.text = Lang.Tran("battle-result-destruction", new Dictionary<string, string>
            {
                { "destruction", director.GetDestructionDonePercent().ToString() }
            },
                                              "[destruction]% destruction");
    }
}
