/*
 * Builds predicate trees from requirement templates, resource costs, buildings and troops,
 * evaluates them against a context and wraps the outcome in EvalResult. Callers either read Passed
 * or call Act, which hands control to the predicate's ActSuccess or Act and reports a
 * RequirementActionResult through the callback. Multiple predicates are joined with
 * PredicateCombinator.CreateAnd. Costs go through AddMultiCosts so that combinable costs can share
 * one predicate. A null predicate or template counts as passing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;


public static class Requirements
{
    /// <summary>
    /// Predicate is set only by the BasePredicate constructor, while RequirementFailure is set by
    /// both, because a BasePredicate also serves as the failure source for messages.
    /// </summary>
    public struct EvalResult
    {
        private BasePredicate Predicate;
        private IRequirementFailure RequirementFailure;
        public bool Passed;
        public RequirementContext Context;

        public EvalResult(BasePredicate predicate, bool passed, RequirementContext context)
        {
            this.Predicate = predicate;
            this.RequirementFailure = predicate;
            this.Passed = passed;
            this.Context = context;
        }
        public EvalResult(IRequirementFailure requirementFailure, bool passed, RequirementContext context)
        {
            this.Predicate = null;
            this.RequirementFailure = requirementFailure;
            this.Passed = passed;
            this.Context = context;
        }

        /// <summary>
        /// With a predicate, both outcomes are delegated to it: ActSuccess on pass and Act on
        /// failure. Without one, a pass reports Success and a failure reports Cancelled, and a null
        /// callback means nothing is reported.
        /// </summary>
        public void Act(Action<RequirementActionResult> callback)
        {
            if (this.Passed)
            {
                if (this.Predicate != null)
                {
                    this.Predicate.ActSuccess(this.Context, callback);
                }
                else if (callback != null)
                {
                    callback(new RequirementActionResult { Success = true });
                }
            }
            else
            {
                if (this.Predicate != null)
                {
                    this.Predicate.Act(this.Context, callback);
                }
                else if (callback != null)
                {
                    callback(new RequirementActionResult { Cancelled = true });
                }
            }
        }

        /// <summary>
        /// Dereferences Predicate, so this needs a result built from a BasePredicate; after the
        /// IRequirementFailure constructor Predicate is null.
        /// </summary>
        public bool IsCostRelatedRequirementOnly()
        {
            return this.Predicate.EvaluateIgnoring<ResourcePredicate>(this.Context);
        }

        public string GetShortMessage()
        {
            // Null when the result has no failure source, for example Eval(null), which takes the
            // BasePredicate constructor with a null argument.
            return (RequirementFailure != null) ? RequirementFailure.GetShortMessage(Context) : null;
        }
    }

    public static void Act(Resource cost, Action<RequirementActionResult> callback)
    {
        // A single cost is evaluated against a default context built from the session.
        ResourcePredicate resourcePredicate = ResourcePredicate.Create(cost);
        EvalResult result = Eval(resourcePredicate);
        result.Act(callback);
    }

    /// <summary>
    /// For when you have a list of costs and need to act in a callback on the user's acceptance.
    /// </summary>
    public static void Act(IEnumerator<Resource> costs, Action<RequirementActionResult> callback)
    {
        // The enumerator is consumed in one pass; only entries with a cost become predicates, and
        // unlike AddMultiCosts nothing is merged.
        var andList = new List<BasePredicate>();
        while (costs.MoveNext())
        {
            if (costs.Current.HasCost())
            {
                andList.Add(ResourcePredicate.Create(costs.Current));
            }
        }
        
        EvalResult result = Eval(PredicateCombinator.CreateAnd(andList));
        result.Act(callback);
    }

    public static void Act(RequirementTemplate requirement, IEnumerable<Resource> costs, Action<RequirementActionResult> callback)
    {
        var andList = new List<BasePredicate>();

        if (requirement != null)
            andList.Add(BasePredicate.Create(requirement));

        // The session profile decides which costs can merge, so a session profile must exist here.
        AddMultiCosts(andList, costs, Session.Instance.Profile);

        if (andList.Count > 0)
            Eval(PredicateCombinator.CreateAnd(andList)).Act(callback);
        else if (callback != null)
            callback(new RequirementActionResult { Success = true });
    }

    public static void Act(BuildingTemplate buildingTemplate, Action<RequirementActionResult> callback, int resourceMultiplier = 1)
    {
        // The context targets the building, so predicates can read it through Target.
        var context = new RequirementContext(Session.Instance.Profile, buildingTemplate);

        BasePredicate buildingRequirement = GetBuildingPredicate(buildingTemplate, context.Profile, true, resourceMultiplier);
       
        // With SkipReqs set the predicate is dropped, so Eval passes and Act reports Success
        // through the callback without any check or cost.
        if (DeviceSettings.SkipReqs)
            buildingRequirement = null;

        EvalResult result = Eval(buildingRequirement, context);
        result.Act(callback);
    }

    /// <summary>
    /// Always includes the building's own requirement. A castle-level limit is added only for
    /// level-1 buildings that are not obstacles. A builder requirement is added when builders are
    /// needed, and costs are added last, scaled by the multiplier.
    /// </summary>
    public static BasePredicate GetBuildingPredicate(BuildingTemplate buildingTemplate, PlayerProfile profile, bool includeResourceCosts = true, int resourceMultiplier = 1)
    {
        var andList = new List<BasePredicate>();
        andList.Add(BasePredicate.Create(buildingTemplate.requirement));

        if (buildingTemplate.level == 1 && buildingTemplate.type != BuildingType.Obstacle)
        {
            var canBuild = profile.World.CanBuildAnotherAtCastleLevel(buildingTemplate);
            // Zero adds no castle check; any other value is handed to CastleLevelPredicate as it
            // is.
            if (canBuild != 0)
            {
                andList.Add(new CastleLevelPredicate(canBuild));
            }
        }

        if (buildingTemplate.requiresBuilder > 0)
            andList.Add(BasePredicate.Create(new FreeBuilderRequirement(Config.Root) {numberOfBuilders = buildingTemplate.requiresBuilder}));

        if (includeResourceCosts)
            AddMultiCosts(andList, buildingTemplate.costs, profile, resourceMultiplier);

        var result = PredicateCombinator.CreateAnd(andList);

        return result;
    }

    /// <summary>
    /// Scans the upgrade limits for those matching the troop's class whose maxLevel covers the
    /// troop level. Any match without a workshop removes the workshop requirement outright, even
    /// after one was built. Otherwise one predicate requires an "uti-workshop" building at the
    /// lowest matching workshop level. For example, matches with workshop levels 3 and 2 give a
    /// minimum of 2.
    /// </summary>
    private static BuildingPredicate GetTroopWorkshopPredicate(TroopTemplate troopTemplate)
    {
        BuildingPredicate workshopPredicate = null;
        IntRange workshopLevelRange = null;
        foreach (var troopUpgradeLimit in Config.Shared.troopUpgradeLimits)
        {
            if (troopUpgradeLimit.troopClass == TroopUtils.GetTroopClass(troopTemplate) && troopTemplate.level <= troopUpgradeLimit.maxLevel)
            {
                //null workshop means no workshop limitation
                if (troopUpgradeLimit.workshop == null)
                {
                    workshopPredicate = null;
                    break;
                }
                
                if (workshopPredicate == null)
                {
                    var workshopReq = new BuildingRequirement();
                    // A quantity of 1..100 means at least one qualifying workshop.
                    workshopReq.quantityRequired = new IntRange() { min = 1, max = 100 };
                    workshopReq.selector = new BuildingSelector()
                    {
                        levelRange = (workshopLevelRange = new IntRange() {min = troopUpgradeLimit.workshop.level, max = 9999}),
                        upgradePath_id = "uti-workshop"
                    };

                    workshopPredicate = (BuildingPredicate)BasePredicate.Create(workshopReq);
                }
                else if (troopUpgradeLimit.workshop.level < workshopLevelRange.min)
                {
                    // workshopLevelRange is the same IntRange assigned to the selector's
                    // levelRange, so this lowers the selector's minimum.
                    workshopLevelRange.min = troopUpgradeLimit.workshop.level;
                }
            }
        }
        return workshopPredicate;
    }

    /// <summary>
    /// Extension on TroopTemplate; each cost with a positive amount gets its own predicate, with no
    /// merging.
    /// </summary>
    public static BasePredicate GetTroopPredicate(this TroopTemplate troopTemplate, PlayerProfile profile, bool includeResourceCosts = true, bool includeWorkshop = true)
    {
        var predicates = new List<BasePredicate>();
        
        if (includeWorkshop)
        {
            BuildingPredicate workshopPredicate = GetTroopWorkshopPredicate(troopTemplate);
            if (workshopPredicate != null)
            {
                predicates.Add(workshopPredicate);
            }
        }
        
        if (includeResourceCosts)
            predicates.AddRange(troopTemplate.costs.Where(c => c.amount > 0).Select(r => ResourcePredicate.Create(r)));

        return PredicateCombinator.CreateAnd(predicates);
    }

    /// <summary>
    /// Keeps only costs with HasCost. The first cost starts a predicate, and each later cost merges
    /// into it when AddSecondResourceIfCombinable accepts; otherwise it gets its own predicate. The
    /// starting predicate is appended last. With gold, wood and gems, where only wood combines with
    /// gold, the list gains gems and then gold plus wood.
    /// </summary>
    private static void AddMultiCosts(List<BasePredicate> predicateList, IEnumerable<Resource> costs, PlayerProfile profile, int resourceMultiplier = 1)
    {
        var costsArray = costs.Where(ConfigUtils.HasCost).ToArray();
        var currentPredicate = ResourcePredicate.Create(costsArray.FirstOrDefault(), resourceMultiplier);
        foreach (var cost in costsArray.Skip(1))
        {
            if (!currentPredicate.AddSecondResourceIfCombinable(cost, profile))
            {
                var rp = ResourcePredicate.Create(cost, resourceMultiplier);
                predicateList.Add(rp);
            }
        }
        predicateList.Add(currentPredicate);
    }

    public static void Act(RequirementTemplate requirement, Action<RequirementActionResult> callback)
    {
        if (requirement == null)
        {
            if (callback != null)
                callback(new RequirementActionResult { Success = true });
        }
        else
        {
            EvalResult result = Eval(BasePredicate.Create(requirement));
            result.Act(callback);
        }
    }

    public static bool Eval(RequirementTemplate template)
    {
        // A null template passes without building a predicate.
        return template == null || Eval(BasePredicate.Create(template)).Passed;
    }

    public static bool EvalWithOverride(RequirementTemplate template, Func<RequirementContext, BasePredicate, bool?> overrideRequirement)
    {
        return template == null || EvalWithOverride(BasePredicate.Create(template), overrideRequirement).Passed;
    }

    /// <summary>
    /// Stops at the first failing template; a null or empty list passes.
    /// </summary>
    public static bool Eval(IList<RequirementTemplate> templates)
    {
        if (templates != null)
        {
            foreach (var template in templates)
            {
                if (!Eval(template))
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Requires context.Target to be a BuildingTemplate because of the cast. Unlike
    /// GetBuildingPredicate, the castle check applies at every level and type, and no builder
    /// requirement is added.
    /// </summary>
    public static EvalResult EvalBuilding(RequirementContext context)
    {
        var andList = new List<BasePredicate>();
        
        var building = (BuildingTemplate)context.Target;
        var canBuild = context.Profile.World.CanBuildAnotherAtCastleLevel(building);
        if (canBuild != 0)
        {
            andList.Add(new CastleLevelPredicate(canBuild));
        }
        
        if(building.requirement != null)
            andList.Add(BasePredicate.Create(building.requirement));

        AddMultiCosts(andList, building.costs, context.Profile);

        return Eval(PredicateCombinator.CreateAnd(andList), context);
    }

    public static RequirementContext CreateDefaultContext()
    {
        return new RequirementContext();
    }

    /// <summary>
    /// Same as Eval, except the override delegate is handed to predicate.Evaluate along with the
    /// context.
    /// </summary>
    public static EvalResult EvalWithOverride(BasePredicate predicate, Func<RequirementContext, BasePredicate, bool?> overrideRequirement, RequirementContext context = null)
    {
        if (context == null)
        {
            context = CreateDefaultContext();
        }

        bool response = (predicate == null);
        if (!response)
        {
            response = predicate.Evaluate(context, overrideRequirement);
        }
        return new EvalResult(predicate, response, context);
    }

    /// <summary>
    /// Evaluate if the target can go ahead and do stuff.
    /// </summary>
    /// <returns>EvalResult that can be tested with Passed property</returns>
    public static EvalResult Eval(BasePredicate predicate, RequirementContext context = null)
    {
        if (context == null)
        {
            context = CreateDefaultContext();
        }

        // A null predicate, such as one cleared by SkipReqs, counts as passed without evaluation.
        bool response = (predicate == null);
        if (!response)
        {
            response = predicate.Evaluate(context);
        }
        return new EvalResult(predicate, response, context);
    }
}
