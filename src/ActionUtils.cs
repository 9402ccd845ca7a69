using System.Collections.Generic;
using com.torvinex.wolf.config;

public static class ActionUtils
{
	/// <summary>
	/// The predicate an action group must pass: its requirement, each of its requirement list and
	/// its faction, all together. Null when the group names none of them.
	/// </summary>
	public static BasePredicate GetPredicate(ActionGroup group)
	{
		var predicates = new List<BasePredicate>();
		if (group.requirement != null)
		{
			predicates.Add(BasePredicate.Create(group.requirement));
		}
		foreach (var requirement in group.requirementList)
		{
			if (requirement != null)
			{
				predicates.Add(BasePredicate.Create(requirement));
			}
		}
		if (!string.IsNullOrEmpty(group.requireFaction_id))
		{
			predicates.Add(BasePredicate.Create(new FactionRequirement(Config.Root) { faction_id = group.requireFaction_id }));
		}
		return PredicateCombinator.CreateAnd(predicates);
	}
}
