/*
 * Revenge panel: Populate only sets the cost display to zero, and a click opens a dialog whose
 * single button closes it.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleInfoRevenge : BaseBattleLogInfo
{
	public ButtonSymbol Button;
	public ResourceAmountSymbol Cost;

	public override void Populate(BattleResultTO result, bool isAttack)
	{
		if (Cost)
			Cost.SetAmount(0, false);
	}

	public void RevengeClicked()
	{
		BasicDialog dialog = null;
		// The dialog variable is declared first so that the button delegate can capture it and
		// close the dialog it belongs to.
		dialog = BasicDialog.Show("Best served up cold, or not at all in this case", new System.Collections.Generic.Dictionary<string, System.Action>()
		{
			{
				"I guess not", delegate { dialog.Close(); }
			},
		});
	}
}
