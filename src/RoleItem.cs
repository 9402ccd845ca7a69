/*
 * Displays one alliance role as a list row, with its localised plural name, description, a
 * current-over-maximum member count and an icon. Populate reads the role and the session's
 * alliance. OnEnable repeats Populate for a role already set, so the count is refreshed whenever
 * the row is enabled again. Clicking the row opens the serialized RoleSetDialog prefab for that
 * role.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleItem : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UILabel descLabel;

    [SerializeField]
    private UILabel countLabel;

    [SerializeField]
    private ButtonSymbol button;

    [SerializeField]
    private UIScalingSprite imageSprite;

    /// <summary>
    /// This is a prefab passed to RoleSetDialog.Show, not a live dialog.
    /// </summary>
    [SerializeField]
    private RoleSetDialog roleSetDialog = null;

    private com.torvinex.wolf.config.AllianceRole template;

    private void OnEnable()
    {
        if (template != null)
        {
            Populate(template);
        }
    }

    public void Populate(com.torvinex.wolf.config.AllianceRole temp)
    {
        template = temp;

        if (template != null)
        {
            if (nameLabel != null)
            {
                nameLabel.text = AllianceUtils.GetLocalisedRolePlural(template);
            }

            if (descLabel != null)
            {
                descLabel.text = AllianceUtils.GetLocalisedRoleDesc(template);
            }

            if (countLabel != null)
            {
                // The count stays 0 when there is no alliance, no member list or no match. For
                // example, two members holding the role with maxLimit 5 gives "2 / 5".
                int count = 0;

                var alliance = Session.Instance.Profile.Alliance;
                if (alliance != null && alliance.Members != null)
                {
                    var members = alliance.Members.FindByRole(template);
                    if (members != null)
                    {
                        count = members.Count;
                    }
                }

                uint max = template.maxLimit;
                countLabel.text = Lang.Tran("alliance-role-count", new Dictionary<string, string>() { { "current", "" + count }, { "max", "" + max } }, "[current] / [max]");
            }

            if (imageSprite)
            {
                // The large icon wins when both are set; with neither, the sprite keeps whatever
                // it showed before.
                if (template.largeIcon != null)
                {
                    ResourceLoader.Instance.LoadInto(imageSprite, template.largeIcon);
                }
                else if (template.icon != null)
                {
                    ResourceLoader.Instance.LoadInto(imageSprite, template.icon);
                }
            }

            if (button != null)
            {
                button.ResetOnClick(HandleClick);

                // The key "role:" plus the role id ties highlight state to this button.
                HighlightsManager.SetHighlightKeyForObject(button.gameObject, "role:" + template.id);
            }
        }
    }

    private void HandleClick(ButtonSymbol obj)
    {
        RoleSetDialog.Show(roleSetDialog, template);
    }
}
