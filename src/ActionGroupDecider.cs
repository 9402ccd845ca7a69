/*
 * Picks at most one action item from the configured action groups and passes it to a
 * caller-supplied apply callback. The constructor pairs each group with a predicate built from it,
 * then sorts the pairs by group id. Decide walks that order and skips groups whose abGroups
 * exclude the tutorial group. It stops at the first group whose predicate holds or is null, then
 * applies the first item in that group whose requirements pass. LastActions keeps the last applied
 * actions array, so the same array is not applied twice in a row until ClearLastActions resets it.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

public class ActionGroupDecider
{
    private List<System.Collections.Generic.KeyValuePair<BasePredicate, com.torvinex.wolf.config.ActionGroup>> orderedActions;
  
    public ActionGroupDecider(ICollection<ActionGroup> actionGroups)
    {
      orderedActions = actionGroups.Select(g => new KeyValuePair<BasePredicate, ActionGroup>(ActionUtils.GetPredicate(g), g)).ToList();
      // This order decides which group wins, because Decide stops at the first group that matches.
      orderedActions.Sort((a, b) => ConfigUtils.NaturalSortCompare(a.Value.id, b.Value.id));
    }

    public BaseAction[] LastActions { get; private set; }

    public bool Decide(uint tutorialGroup, RequirementContext requirementContext,
      System.Action<ActionItem, ActionGroup> apply)
    {
      var applied = false;
      foreach (var group_predicate in orderedActions)
      {
        var group = group_predicate.Value;
        // An empty abGroups array lets the group match every tutorial group.
        if (group.abGroups.Length > 0 && !ArrayUtils.Contains(group.abGroups, tutorialGroup)) continue;

        if (group_predicate.Key == null)
        {
          Logger.WarnCh("actions", "null key in actionGroup, tutorialGroup " + tutorialGroup + " -- do you have any null requirements in an actionGroup? " + (group_predicate.Value != null? group_predicate.Value.id : "null"));
        }
        
        // A null predicate is treated as always true, after the warning above.
        if (group_predicate.Key == null || group_predicate.Key.Evaluate(requirementContext))
        {
          Logger.InfoCh("actions", "Hit action group " + group_predicate.Value.id);
          foreach (var actionItem in @group.actionItems)
          {
            if (actionItem == null) 
            {
              Logger.WarnCh("actions", "Null action item in group " + group_predicate.Value.id);
              continue;
            }
            
            bool isRequirementMet = true;
            // The item fails when its evaluation equals negateRequirement, so negate false needs
            // true and negate true needs false. requirementList is checked only when this single
            // requirement passes or is absent.
            if (actionItem.requirement != null &&
              BasePredicate.Create(actionItem.requirement).Evaluate(requirementContext) == actionItem.negateRequirement)
            {
              isRequirementMet = false;
            }
            else if (actionItem.requirementList != null)
            {
              // Every non-null entry must be true; null entries are skipped and negateRequirement
              // does not apply here.
              foreach (var requirement in actionItem.requirementList)
              {
                if (requirement != null && !BasePredicate.Create(requirement).Evaluate(requirementContext))
                {
                  isRequirementMet = false;
                  break;
                }
              }
            }

            if (isRequirementMet) 
            {
              applied = true;
              BaseAction[] actions = actionItem.actions;
              // This is a reference comparison, so only the very same array instance counts as
              // already running. It still counts as applied.
              if (actions != LastActions)
              {
                apply(actionItem, group);
                LastActions = actions;
              }
              else
              {
                string actionString = (actionItem.requirement == null ? string.Empty : actionItem.requirement.id);
                if (actionItem.requirementList != null && actionItem.requirementList.Count() > 0)
                {
                  actionString += "," + string.Join(",", actionItem.requirementList.Select(r => r == null ? "null" : r.id).ToArray());
                }
                Logger.InfoCh("actions", "Already running actions (with requirement: " + actionString + " )");
              }
              // Only the first passing item in the group is used.
              break;
            }
          }

          // Once a group's predicate matches, later groups are never tried, even if none of its
          // items passed; Decide then returns false.
          break;
        }
      }
      // True when an item passed, including when it was skipped as already running.
      return applied;
    }

    public void ClearLastActions()
    {
      // After this, the next Decide applies its chosen actions even if they are the same array as
      // before.
      LastActions = null;
    }
}
