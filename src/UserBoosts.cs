/*
 * Keeps the player's boost counts in the profile's extra transfer object, one entry per boost id,
 * and raises OnChanged whenever a count moves. After a profile load, counts are rebuilt from
 * inventory rewards with one AddBoost per unit of each booster reward. GetOwnedBoosts turns the
 * raw entries into config boosts, skipping empty and unknown ones.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class UserBoosts : PlayerComponent
{
    public event Action OnChanged;

    public void AddBoost(string boostId)
    {
        OwnedBoostTO ownedBoostTo =
            ArrayUtils.Find(profileExtraTo.boosts, (b) => { return b.id == boostId; });

        // The first grant of an id creates its entry at zero, so every path below adds exactly
        // one.
        if (ownedBoostTo == null)
        {
            ownedBoostTo = new OwnedBoostTO()
            {
                id = boostId,
                count = 0
            };
            ArrayUtils.AddToArray(ref profileExtraTo.boosts, ownedBoostTo);
        }

        ownedBoostTo.count += 1;

        if (OnChanged != null)
        {
            OnChanged();
        }
    }

    public void SpendBoost(BattleBoost boost)
    {
        if (boost != null)
        {
            SpendBoost(boost.id);
        }
    }

    public void SpendBoost(string boost)
    {
        OwnedBoostTO boostTo = 
            ArrayUtils.Find(profileExtraTo.boosts, (b) => { return b.id == boost; } );
        // Spending an unknown or empty boost does nothing and raises no event, so counts never go
        // below zero.
        if (boostTo != null && boostTo.count > 0)
        {
            boostTo.count -= 1;
            if (OnChanged != null)
            {
                OnChanged();
            }
        }
    }

    public List<OwnedBoost> GetOwnedBoosts(System.Predicate<BattleBoost> filter = null)
    {
        List<OwnedBoost> ownedBoosts = new List<OwnedBoost>();
        foreach (OwnedBoostTO ownedBoostTo in profileExtraTo.boosts)
        {
            if (ownedBoostTo.count == 0)
            {
                continue;
            }

            BattleBoost boost = Config.Shared.GetBoostById(ownedBoostTo.id);

            if (boost != null)
            {
                if (filter == null || filter(boost)) 
                {
                    // Entries are merged by config boost, so two entries resolving to the same
                    // boost give one OwnedBoost with summed counts: 2 and 3 give 5.
                    OwnedBoost ownedBoost = ownedBoosts.Find((b) => { return b.boost == boost; });

                    if (ownedBoost == null)
                    {
                        ownedBoost = new OwnedBoost(boost);
                        ownedBoosts.Add(ownedBoost);
                    }

                    ownedBoost.Count += ownedBoostTo.count;
                }
            }
        }

        return ownedBoosts;
    }

    public BattleBoost GetLastUsedBoost()
    {
        var boostId = Profile.Squads.SelectedBoostID;

        if (!String.IsNullOrEmpty(boostId)) {
            return Config.Shared.GetBoostById(boostId);
        }

        return null;
    }

    public override void FinishedPopulatingFromTo()
    {
        UserProfile profile = Profile as UserProfile;
        if (profile != null && profile.Inventory != null)
        {
            foreach (InventoryItemTO to in profile.Inventory.Items)
            {
                if (to.reward != null && to.reward is BattleBoosterReward)
                {
                    // Adds one per unit of the item's count, so an item with count 3 makes three
                    // AddBoost calls and three change events when anything is subscribed.
                    for (int i = 0; i < to.count; ++i)
                    {
                        this.AddBoost(((BattleBoosterReward) to.reward).boost_id);
                    }
                }
            }
        }
    }
}

public class OwnedBoost
{
    public BattleBoost boost;
    public int Count;

    public OwnedBoost(BattleBoost b)        
    {
        boost = b;     
    }
}
