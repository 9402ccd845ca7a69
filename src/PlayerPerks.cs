/*
 * Keeps a player's perk list that merges the player's own perks with the current alliance's perks.
 * SetParent stores the profile, builds the requirement context, and subscribes to membership
 * changes. Each membership switch moves the member-changed and alliance-invalidated subscriptions
 * to the new membership. Any of these events clears the cached merged list through Invalidate.
 * Eligibility is judged against the player's requirement context.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class PlayerPerks : PerksCollection, IPlayerComponent
{
    public PlayerPerks() : base()
    {
    }


    public PlayerProfile Profile { get; private set; }

    AllianceMember prevMembership;
    RequirementContext reqContext;

    /// <summary>
    /// Must run before Perks or IsEligible are used, since both read state set here. The direct
    /// handler call hooks up the membership that already exists.
    /// </summary>
    public void SetParent (PlayerProfile profile)
    {
		 
        Profile = profile;
        this.reqContext = new RequirementContext(profile);
        profile.AllianceMembershipChanged += HandleAllianceMembershipChanged;

        HandleAllianceMembershipChanged();
    }

    public void PopulateToTO (PlayerTO to)
    {
    }

    public void PopulateFromTO (PlayerTO to)
    {
    }

    public void FinishedPopulatingFromTo()
    {
    }

    void HandleAllianceMembershipChanged()
    {
        // Compares by reference. Unhooking the old membership first stops a departed alliance from
        // invalidating this list. Invalidate runs even when the membership is unchanged.
        if (this.prevMembership != Profile.AllianceMembership)
        {
            if (this.prevMembership != null)
            {
                this.prevMembership.Changed -= HandleMembershipChanged;
                this.prevMembership.Alliance.Perks.Invalidated -= HandleAllianceInvalidated;
            }

           
            this.prevMembership = Profile.AllianceMembership;

            if (this.prevMembership != null)
            {
                this.prevMembership.Changed += HandleMembershipChanged;
                this.prevMembership.Alliance.Perks.Invalidated += HandleAllianceInvalidated;
            }
        }

        Invalidate();
    }

    void HandleMembershipChanged(AllianceMember member)
    {
        Invalidate();
    }

    void HandleAllianceInvalidated()
    {
        Invalidate();
    }

    List<PerkTemplate> combinedPerks;

    /// <summary>
    /// The merged list is built once per invalidation, with own perks first and then alliance
    /// perks. With no alliance, the base list is returned directly.
    /// </summary>
    public override List<PerkTemplate> Perks
    {
        get
        {
            var alliance = Profile.Alliance;
            if (alliance != null)
            {
                if (combinedPerks == null)
                {
                    this.combinedPerks = new List<PerkTemplate>(base._perks);
                    this.combinedPerks.AddRange(alliance.Perks.Perks);
                }

                return combinedPerks;
            }

            return base._perks;
        }
    }

    public override void Invalidate()
    {
        this.combinedPerks = null;

        base.Invalidate();
    }


    protected override bool IsEligible(PerkTemplate perk)
    {
        // A perk with no requirement is always eligible.
        return perk.requirement == null || Requirements.Eval(BasePredicate.Create(perk.requirement), this.reqContext).Passed;
    }

    public void Dispose()
    {
    }
}
