using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

/// <summary>
/// For performing AND, OR, or NOT predicates.
/// </summary>
public class PredicateCombinator : Predicate<RequirementCombinator>
{
	/// <summary>
	/// Defaults to an empty array so the loops and LINQ calls below see zero children, never null,
	/// when the instance is built without a template list.
	/// </summary>
	public BasePredicate[] subPredicates = new BasePredicate[0];

	public PredicateCombinator(RequirementCombinator requirementCombinator) : base(requirementCombinator)
	{
		// Each template requirement becomes one child in the same order, which sets the order used
		// by the short-circuiting evaluation and DoAct.
		subPredicates = Array.ConvertAll(requirementCombinator.requirements, r => BasePredicate.Create(r));
	}

	public static PredicateCombinator Create(RequirementOperator op, IEnumerable<BasePredicate> predicates)
	{
		var requirementCombinator = new RequirementCombinator(Config.Root);
		// The id is only a timestamp so log lines can tell combinators apart; two made within one
		// clock tick get the same id.
		requirementCombinator.id = DateTime.Now.ToFileTimeUtc().ToString();
		requirementCombinator.Operator = op;
		// The constructor first converts the empty template requirement list, then the initializer
		// replaces it with the given predicates.
		return new PredicateCombinator(requirementCombinator) { subPredicates = predicates.ToArray() };
	}

	/// <summary>
	/// Creates an "and" combinator, but if there are zero or one predicates, returns the first
	/// </summary>
	/// <param name="predicates">A collection of predicate trees to bundle.</param>
	/// <returns>A new predicate for performing an "and" of the evaluated results of the given collection.</returns>
	public static BasePredicate CreateAnd(params BasePredicate[] predicates)
	{
		return CreateAnd(predicates as IEnumerable<BasePredicate>);
	}

	/// <inheritdoc cref="CreateAnd(BasePredicate[])" />
	public static BasePredicate CreateAnd(IEnumerable<BasePredicate> predicates)
	{
		// Nulls are dropped before counting, so CreateAnd(null, p) returns p itself and all nulls
		// give null.
		predicates = predicates.Where(p => p != null);
		// Count() and later ToArray() both run the deferred Where, so the source is enumerated
		// more than once.
		if (predicates.Count() > 1)
		{
			return PredicateCombinator.Create(RequirementOperator.And, predicates);
		}
		return predicates.FirstOrDefault();
	}

	/// <summary>
	/// Creates an "or" combinator, but if there are zero or one predicates, returns the first
	/// </summary>
	/// <param name="predicates">A collection of predicate trees to bundle.</param>
	/// <returns>A new predicate for performing an "or" of the evaluated results of the given collection.</returns>
	public static BasePredicate CreateOr(IEnumerable<BasePredicate> predicates)
	{
		predicates = predicates.Where(p => p != null);
		if (predicates.Count() > 1)
		{
			return PredicateCombinator.Create(RequirementOperator.Or, predicates);
		}
		return predicates.FirstOrDefault();
	}

	public override string GetShortMessage(RequirementContext context)
	{
		// A configured failText replaces every per-operator message below.
		if (!string.IsNullOrEmpty(this.template.failText))
		{
			return Lang.Tran(this.template.failText);
		}
		else
		{
			switch (this.template.Operator)
			{
				case RequirementOperator.And:
					// For And only the first failing child with a non-empty message is reported;
					// returns null when none fails or none has text.
					foreach (var subreq in subPredicates)
					{
						bool Success = subreq.Evaluate(context);
						if (!Success)
						{
							string msg = subreq.GetShortMessage(context);
							if (!string.IsNullOrEmpty(msg))
								return msg;
						}
					}
					return null;

				case RequirementOperator.Or:
					// For Or every failing child's message is joined, e.g. "Need gold, or Need
					// wood"; a null message joins as empty text.
					return string.Join(Lang.Tran("requirement-joiner-or", ", or "),
						subPredicates.Where(subreq =>
						{
							bool Success = subreq.Evaluate(context);
							return !Success;
						}).
						Select(subreq => subreq.GetShortMessage(context)).
						ToArray());

				case RequirementOperator.Not:
					// Not takes only the first child and throws if there are none.
					return Lang.Tran("requirement-not", "RequirementShortString", subPredicates.FirstOrDefault().GetShortMessage(context), "Not [RequirementShortString]");

				default:
					throw new InvalidProgramException("Unhandled operator");
			}
		}
	}

	/// <summary>
	/// Flattens the children's messages in child order; unlike GetShortMessage it neither evaluates
	/// the children nor reads failText.
	/// </summary>
	public override string[] GetShortMessages(RequirementContext context)
	{
		var shortMessages = new List<String>();

		foreach (var subpredicate in this.subPredicates)
		{
			var msg = subpredicate.GetShortMessages(context);

			if (msg != null)
			{
				shortMessages.AddRange(msg);
			}
		}
		return shortMessages.ToArray();
	}

	//If the predicate evaluates to false, prepare for future events that make the
	//predicate evaluate to true and act accordingly.  Used in cases when false
	//is an acceptable result.
	public override void Act(RequirementContext context, Action<RequirementActionResult> callback)
	{
		DoAct(context, callback, false);
	}

	//If the predicate evaluates to false, complete as many actions to make it
	//evaluate to true before calling the callback.  Used in cases when false
	//is an unacceptable result.
	public override void ActSuccess(RequirementContext context, Action<RequirementActionResult> callback)
	{
		DoAct(context, callback, true);
	}

	/// <summary>
	/// Works through the children one at a time, chaining each child's Act or ActSuccess callback
	/// back into recheck; IsSuccessAct picks which one is passed down.
	/// </summary>
	private void DoAct(RequirementContext context, Action<RequirementActionResult> callback, bool IsSuccessAct)
	{
		Action<RequirementActionResult> recheck = null;
		int subreqIndex = 0;

		switch (this.template.Operator)
		{
			case RequirementOperator.And:
				{
					recheck = (subResult) =>
					{
						// The callback is null only on direct calls from this method, never from a
						// child's result.
						if (subResult != null) //null means initial call code (not returned action)
						{
							// For And a cancelled or failed child ends the whole chain with that
							// child's result.
							if (subResult.Cancelled || !subResult.Success)
							{
								callback(subResult);
								return;
							}
						}

						//If we made it here, check the next subrequirement.
						if (subreqIndex < subPredicates.Length)
						{
							// The index is captured and advanced before acting, so re-entering
							// recheck moves on to the next child.
							var subreq = subPredicates[subreqIndex++];
							bool Success = subreq.Evaluate(context);
							if (!Success)
							{
								if (IsSuccessAct)
								{
									subreq.ActSuccess(context, recheck);
								}
								else
								{
									subreq.Act(context, recheck);
								}
							}
							else
							{
								// Children already true are skipped by calling recheck again at
								// once; long runs of them nest deeply on the stack.
								recheck(null);
							}
						}
						else
						{
							//if we made it here, all the subrequirements pass
							callback(new RequirementActionResult
							{
								Success = true
							});
						}
					};

					recheck(null);
					break;
				}

			case RequirementOperator.Or:
				{
					recheck = (subResult) =>
					{
						if (subResult != null) //null means initial call code (not returned action)
						{
							// For Or the first child made true, or a cancellation, ends the chain.
							if (subResult.Cancelled || subResult.Success)
							{
								callback(subResult);
								return;
							}
						}

						//If we made it here, check the next subrequirement.
						if (subreqIndex < subPredicates.Length)
						{
							var subreq = subPredicates[subreqIndex++];
							bool Success = subreq.Evaluate(context);
							if (!Success)
							{
								if (IsSuccessAct)
								{
									subreq.ActSuccess(context, recheck);
								}
								else
								{
									subreq.Act(context, recheck);
								}
							}
							else
							{
								// For Or a child that already evaluates true is also skipped, not
								// taken as success; only a child's acted result can end the chain
								// early.
								recheck(null);
							}
						}
						else
						{
							//if we made it here, all the subrequirements fail
							callback(new RequirementActionResult
							{
								Success = false
							});
						}
					};

					recheck(null);
					break;
				}

			case RequirementOperator.Not:
				{
					//Assume there is only one subpredicate, which is the main predicate being negated.  No
					//sense in doing otherwise (e.g. no xor or nand because they are equivalent to simpler
					//versions of AND, OR, and NOT).
					var subreq = subPredicates.FirstOrDefault();
					// With no child the callback is never invoked.
					if (subreq != null)
					{
						bool Success = subreq.Evaluate(context);
						if (!Success)
						{
							//Predicate is false, call the callback now
							callback(new RequirementActionResult
							{
								Success = true
							});
						}
						else
						{
							recheck = (subResult) =>
							{
								// A child result is negated, but cancellation passes through as
								// is.
								if (subResult.Cancelled)
								{
									callback(new RequirementActionResult
									{
										Cancelled = true,
									});
								}
								else
								{
									callback(new RequirementActionResult
									{
										Success = !subResult.Success,
									});
								}
							};

							if (IsSuccessAct)
							{
								subreq.ActSuccess(context, recheck);
							}
							else
							{
								subreq.Act(context, recheck);
							}
						}
					}
					break;
				}
		}
	}

	public override void AttachUserRecheck(Action recheck)
	{
		foreach (var subreq in subPredicates)
		{
			subreq.AttachUserRecheck(recheck);
		}
	}

	public override void DetachUserRecheck(Action recheck)
	{
		foreach (var subreq in subPredicates)
		{
			subreq.DetachUserRecheck(recheck);
		}
	}

	public override bool Evaluate(RequirementContext context)
	{
		switch (this.template.Operator)
		{
			case RequirementOperator.And:
				// Null children count as true for And and as true for Or, and each is logged as
				// invalid.
				return subPredicates.All(subreq =>
				{
					if (subreq == null)
					{
						Logger.WarnCh(RakshaConsts.LOG_CH, "Invalid subpredicate of " + this.template.id);
					}
					return subreq == null || subreq.Evaluate(context);
				});

			case RequirementOperator.Or:
				return subPredicates.Any(subreq =>
				{
					if (subreq == null)
					{
						Logger.WarnCh(RakshaConsts.LOG_CH, "Invalid subpredicate of " + this.template.id);
					}

					return subreq == null || subreq.Evaluate(context);
				});

			case RequirementOperator.Not:
				var pred = subPredicates.FirstOrDefault();
				if (pred != null)
				{
					return !pred.Evaluate(context);
				}
				break;
		}
		// Reached only for Not with no child or an unknown operator.
		return false;
	}

	public override bool Evaluate(RequirementContext context, Func<RequirementContext, BasePredicate, bool?> overrideRequirement)
	{
		//Check the overrides
		bool? response = null;
		// A non-null override answer skips evaluating this node and all its children.
		if (overrideRequirement != null)
		{
			response = overrideRequirement(context, this);
		}

		if (response != null)
		{
			return (bool)response;
		}

		switch (this.template.Operator)
		{
			case RequirementOperator.And:
				return subPredicates.All(
					subreq =>
					{
						if (subreq == null)
						{
							Logger.WarnCh(RakshaConsts.LOG_CH, "Invalid subpredicate of " + this.template.id);
						}
						// The override is passed down so it can also replace any nested node.
						return subreq == null || subreq.Evaluate(context, overrideRequirement);
					});

			case RequirementOperator.Or:
				return subPredicates.Any(subreq =>
				{
					if (subreq == null)
					{
						Logger.WarnCh(RakshaConsts.LOG_CH, "Invalid subpredicate of " + this.template.id);
					}
					return subreq == null || subreq.Evaluate(context, overrideRequirement);
				});

			case RequirementOperator.Not:
				var pred = subPredicates.FirstOrDefault();
				if (pred != null)
				{
					return !pred.Evaluate(context, overrideRequirement);
				}
				break;
		}
		return false;
	}

	public override bool EvaluateIgnoring<REQ>(RequirementContext context)
	{
		switch (this.template.Operator)
		{
			case RequirementOperator.And:
				return subPredicates.All(
					subreq =>
					{
						if (subreq == null)
						{
							Logger.WarnCh(RakshaConsts.LOG_CH, "Invalid subpredicate of " + this.template.id);
						}
						return subreq == null || subreq.EvaluateIgnoring<REQ>(context);
					});

			case RequirementOperator.Or:
				return subPredicates.Any(
					subreq =>
					{
						if (subreq == null)
						{
							Logger.WarnCh(RakshaConsts.LOG_CH, "Invalid subpredicate of " + this.template.id);
						}
						return subreq == null || subreq.EvaluateIgnoring<REQ>(context);
					});

			case RequirementOperator.Not:
				var pred = subPredicates.FirstOrDefault();
				if (pred != null)
				{
					return !pred.EvaluateIgnoring<REQ>(context);
				}
				break;
		}
		return false;
	}

	public override int GetGoalProgress()
	{
		int progress = base.GetGoalProgress();

		switch (this.template.Operator)
		{
			case RequirementOperator.And:
				// And progress is the sum of the children's goals, e.g. 3 and 5 give 8.
				progress = 0;
				ArrayUtils.ForEach(subPredicates, subreq =>
				{
					progress += subreq.GetGoalProgress();
				});
				break;
			case RequirementOperator.Or:
				// Or progress is the smallest child goal; with no children it stays
				// Int32.MaxValue.
				progress = Int32.MaxValue;
				ArrayUtils.ForEach(subPredicates, subreq =>
				{
					progress = Math.Min(progress, subreq.GetGoalProgress());
				});
				break;
		}

		// Not keeps the base value.
		return progress;
	}

	public override int GetCurrentProgress(RequirementContext context)
	{
		return base.GetCurrentProgress(context);
	}

}//class PredicateCombinator

/// <summary>
/// For evaluating a constant with a template type (ConstantRequirement)
/// </summary>
class ConstantPredicate : Predicate<ConstantRequirement>
{
	public ConstantPredicate(ConstantRequirement template) : base(template)
	{
	}

	public override bool Evaluate(RequirementContext context)
	{
		return this.template.value;
	}
}
