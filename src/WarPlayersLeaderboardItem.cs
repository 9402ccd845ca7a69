/*
 * Fills one leaderboard row that pairs a player from the player's alliance on the left with the
 * rival player of the same rank on the right. Either side may be null. A null side has its labels
 * blanked, its morale bar emptied and its role icon and emblem hidden. The name, role and score
 * labels on both sides turn gray unless both sides are present. Roles marked disabled are first
 * replaced with the default role, and SetRole then chooses the role icon, falling back to a
 * faction's simple icon.
 */
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class WarPlayersLeaderboardItem : MonoBehaviour
{
    [SerializeField]
    UILabel LeftName = null;

    [SerializeField]
    UILabel LeftRole = null;

    [SerializeField]
    UILabel LeftScore = null;

    [SerializeField]
    UISprite LeftRoleIcon = null;

    [SerializeField]
    UIProgressBar LeftMorale = null;

    [SerializeField]
    EmblemSymbol LeftEmblem = null;

    [SerializeField]
    UILabel RightName = null;

    [SerializeField]
    UILabel RightRole = null;

    [SerializeField]
    UILabel RightScore = null;

    [SerializeField]
    UISprite RightRoleIcon = null;

    [SerializeField]
    UIProgressBar RightMorale = null;

    [SerializeField]
    EmblemSymbol RightEmblem = null;

    /// <summary>
    /// FixRole's result is written back into the passed objects themselves, so the replaced role
    /// stays on that progress data after this call.
    /// </summary>
    public void Repopulate(WarPlayerProgressTO left, WarPlayerProgressTO right)
    {
        if (left != null)
            left.role = FixRole(left.role);
        if (right != null)
            right.role = FixRole(right.role);
		
		var config = Session.Instance.Contests == null ? null : Session.Instance.Contests.War.WarConfig;
		// Morale is shown as a fraction of the war's initial morale, or of 5 when no config is
		// found. For example, morale 3 with an initial morale of 5 fills the bar to 0.6.
		var maxMorale = config == null ? 5f : (float)config.initialMorale;
		
        if (LeftName)
        {
            LeftName.text = left == null ? "" : left.name;
        }
        if (LeftRole)
        {
            LeftRole.text = left == null ? "" : AllianceUtils.GetLocalisedRoleSingular(left.role, AllianceUtils.IsFemale(left));
        }
        if (LeftScore)
        {
            LeftScore.text = left == null ? "" : StringUtils.AddCommasToNumber(left.points);
        }
        if (LeftMorale)
        {
            LeftMorale.value = left == null ? 0f : left.morale / maxMorale;
        }
        if (LeftEmblem && left != null)
        {
            LeftEmblem.Setup(left.flag);
        }

        // SetRole then overwrites the role label set above with the role config's localised name,
        // or clears it when no role config is found.
        SetRole(LeftRoleIcon, LeftRole, left== null? null : left.role, AllianceUtils.IsFemale(left), true);

        GameObjectUtils.SetActiveIfExists(LeftRoleIcon, left != null);
        GameObjectUtils.SetActiveIfExists(LeftEmblem, left != null);

        if (RightName)
        {
            RightName.text = right == null ? "" : right.name;
        }
        if (RightRole)
        {
            RightRole.text = right == null ? "" : AllianceUtils.GetLocalisedRoleSingular(right.role, AllianceUtils.IsFemale(right));
        }
        if (RightScore)
        {
            RightScore.text = right == null ? "" : StringUtils.AddCommasToNumber(right.points);
        }
        if (RightMorale)
        {
            RightMorale.value = right == null ? 0f : right.morale / maxMorale;
        }
        if (RightEmblem && right != null)
        {
            RightEmblem.Setup(right.flag);
        }
        SetRole(RightRoleIcon, RightRole, right== null? null : right.role, AllianceUtils.IsFemale(right), false);

        GameObjectUtils.SetActiveIfExists(RightRoleIcon, right != null);
        GameObjectUtils.SetActiveIfExists(RightEmblem, right != null);


        bool valuesPresent = left != null && right != null;
        // Gray marks a row where either side is missing.
        Color color = valuesPresent ? Color.white : Color.gray;

        if (LeftName)
        {
            LeftName.color = color;
        }
        if (RightName)
        {
            RightName.color = color;
        }
        if (LeftRole)
        {
            LeftRole.color = color;
        }
        if (RightRole)
        {
            RightRole.color = color;
        }
        if (LeftScore)
        {
            LeftScore.color = color;
        }
        if (RightScore)
        {
            RightScore.color = color;
        }


    }

    /// <summary>
    /// Returns the role unchanged when it is empty, unknown or enabled. A disabled role is swapped
    /// for the default role's id, but only if a default role is configured.
    /// </summary>
    string FixRole(string role)
    {
        string r = role;

        var allianceConfig = Config.Shared;

        if (!string.IsNullOrEmpty(role)) {
            var rc = AllianceUtils.GetRole(role);

            if (rc != null && rc.roleIsDisabled)
            {
                AllianceRole defaultRole = allianceConfig.globals.allianceDefaultRole;
                if (defaultRole != null)
                {
                    r = defaultRole.id;
                }
            }
        }

        return r;
    }

    /// <summary>
    /// isUs decides whose icon stands in when the role has none. The left side uses the player's
    /// faction and the right side uses its rival, or the player's own faction if no rival is set.
    /// Without a profile, the missing icon is passed to LoadInto as it is.
    /// </summary>
    void SetRole(UISprite sprite, UILabel roleLbl, string roleId, bool isFemale, bool isUs)
    {
        var rc = Config.Shared.GetAllianceRoleConfigById(roleId);

        if (rc != null)
        {
            if (sprite)
            {
                var icon = rc.icon;

                if (icon == null && Session.HasProfile)
                {
                    var faction = Session.Instance.Profile.GetFactionConfig();
                    if (faction != null)
                    {
                        if (!isUs && faction.rivalFaction != null)
                        {
                            faction = faction.rivalFaction;
                        }
                        icon = faction.simpleIcon;
                    }
                }

                sprite.enabled = true;
                ResourceLoader.Instance.LoadInto(sprite, icon, true);
            }

            PopulateUtil.Populate(roleLbl, AllianceUtils.GetLocalisedRoleSingular(rc.id, isFemale));
        }
        else
        {
            if (sprite)
            {
                sprite.enabled = false;
            }
            PopulateUtil.Populate(roleLbl, string.Empty);
        }
    }
}
