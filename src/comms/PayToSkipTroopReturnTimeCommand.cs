/*
 * Pays to end a troop's return timer. CreateAndEnqueue stores the troop id, cost and skipped time,
 * queues the command and returns it. Execute and HandleMocked both run DoIt. Execute also sends
 * the request and, when a cost is set, tracks an ig.skip event.
 */
using System.Collections.Generic;

namespace comms;

internal class PayToSkipTroopReturnTimeCommand : WolfServiceCommand
{
	private com.torvinex.wolf.config.Resource paid;

	private string troopId;

	private long timeToSkip;

	public static PayToSkipTroopReturnTimeCommand CreateAndEnqueue(string troop, com.torvinex.wolf.config.Resource cost, long timeSkipped)
	{
		PayToSkipTroopReturnTimeCommand payToSkipTroopReturnTimeCommand = new PayToSkipTroopReturnTimeCommand
		{
			paid = cost,
			troopId = troop,
			timeToSkip = timeSkipped
		};
		Session.Instance.Network.Enqueue(payToSkipTroopReturnTimeCommand);
		return payToSkipTroopReturnTimeCommand;
	}

	internal override void HandleMocked()
	{
		DoIt();
	}

	protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
		DoIt();
		req.payToSkipTroopReturnTime = new com.torvinex.wolf.commands.ReqPayToSkipTroopReturnTime
		{
			timeSkipped = timeToSkip,
			troopId = troopId,
			cost = paid
		};
		// A null cost still sends the request; only the analytics event is skipped.
		if (paid == null)
		{
			return;
		}
		int amount = paid.amount;
		Dictionary<string, string> dictionary = new Dictionary<string, string>();

		dictionary.Add("ig_item", troopId);
		// Concatenating with string.Empty turns the resource type and amount into their string
		// forms.
		dictionary.Add("ig_currency_type_spend", string.Empty + paid.type);
		dictionary.Add("ig_currency_quantity_spend", string.Empty + amount);
		dictionary.Add("ig_item_group", "troop|returntime");
		Dictionary<string, string> eventParameters = dictionary;

        Analytics.TrackEvent("ig.skip", eventParameters);
	}

	private void DoIt()
	{
		UserProfile profile = Session.Instance.Profile;
		// When the profile, troops or resources are missing, DoIt neither spends nor clears the
		// timer.
		if (profile != null && profile.Troops != null && profile.Resources != null)
		{
			profile.Resources.Spend(paid);
			profile.Troops.ClearTroopReturnTime(troopId);
		}
	}
}
