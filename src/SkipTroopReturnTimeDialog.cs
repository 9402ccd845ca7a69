/*
 * Dialog that offers to pay premium currency to end a troop's rest before its next battle. Show
 * loads the configured prefab, adds it to the root UI and binds the troop and the optional
 * callbacks. SetTroop fills the title, description, a troop icon, the skip cost and the countdown.
 * Update refreshes the countdown each frame and closes the dialog once the remaining time goes
 * negative. A skip re-reads the remaining time, charges through Requirements and enqueues a
 * command before calling onSkip and closing.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections.Generic;
using comms;

using UnityEngine;

public class SkipTroopReturnTimeDialog : BaseDialog
{
	public UILabel Description;
	public UILabel CountdownLabel;
	public MultiCostButton PayToSkipButton;

	private TroopTemplate troop;

	private Action onSkip;
	private Action onClose;

	[SerializeField]
	private TroopSelectorGridItem itemPrefab;

	[SerializeField]
	private GameObject faceMarker;

	/// <summary>
	/// Returns null if no prefab is configured, troop is null, or loading or adding the prefab
	/// fails, so callers must check the result.
	/// </summary>
	public static SkipTroopReturnTimeDialog Show(TroopTemplate troop, Action onSkipAction = null, Action onCloseAction = null)
	{
		UnityAsset dialogPrefab = Config.Shared.uiConfig.skipTroopReturnTimeDialog;
		if (dialogPrefab != null && troop != null)
		{
			UnityEngine.Object dialogObject = ResourceLoader.Instance.Load(dialogPrefab);
			if (dialogObject != null)
			{
				SkipTroopReturnTimeDialog dialog = RootUI.AddDialogPrefab<SkipTroopReturnTimeDialog>(dialogObject);
				if (dialog != null)
				{
					// The callbacks are assigned after SetTroop. If the rest has already ended,
					// SetTroop closes the dialog before onClose is set, so onClose is not called.
					dialog.SetTroop(troop);
					dialog.onSkip = onSkipAction;
					dialog.onClose = onCloseAction;
					return dialog;
				}
			}
		}
		return null;
	}

	public void SetTroop(TroopTemplate troop)
	{
		this.troop = troop;
		if (this.troop != null)
		{
			//Title
			if (Dialog != null && Dialog.TitleLabel != null)
			{
				Dialog.TitleLabel.text = Lang.Tran("troop-skip-return-time-title", new Dictionary<string, string>() { { "troop", Lang.Tran(troop.GetName()) } }, "[troop] is resting");
			}
			//Desc
			if (Description != null)
			{
				Description.text = Lang.Tran("troop-skip-return-time-desc", new Dictionary<string, string>() { { "troop", Lang.Tran(troop.GetName()) } }, "[troop] needs to rest before taking part in another battle");
			}
			//Troop Icon
			if (faceMarker != null && itemPrefab != null)
			{
				// Each SetTroop call adds another icon instance under faceMarker.
				GameObject instance = NGUITools.AddChild(faceMarker.gameObject, itemPrefab.gameObject);
				TroopSelectorGridItem item = instance.GetComponent<TroopSelectorGridItem>();
				if (item != null)
				{
					item.gameObject.transform.parent = this.faceMarker.gameObject.transform;
					item.Setup(troop, null, new TroopSelectorGridItemParameters());
				}
			}
			//Cost button
			if (PayToSkipButton != null)
			{
				// The shown price comes from the remaining time at this moment; SkipClicked
				// recomputes it from the time remaining when the button is clicked.
				int skipCost = TimeCost.GetCostForTime(TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath));
				Resource toSkipResource = new Resource();
				toSkipResource.amount = skipCost;
				toSkipResource.type = ResourceType.Premium;
				PayToSkipButton.SetupCosts(new Resource[]{ toSkipResource }, MultiCostButton.ButtonUse.Skip);

				PayToSkipButton.SetText(Lang.Tran("troop-skip-return-time-button", "SKIP"));
				PayToSkipButton.ResetOnClick ((ButtonSymbol sym) =>
				{
					SkipClicked();
				});
			}
			UpdateCountdown();
		}
	}

	private void UpdateCountdown()
	{
		if (CountdownLabel != null)
		{
			TimeSpan timeToSkip = TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath);

			// Exactly zero remaining still shows the label; only a negative span closes the
			// dialog.
			if (timeToSkip < TimeSpan.Zero)
			{
				Close();
			}
			else
			{
				CountdownLabel.text = DateUtils.CreateFriendlyTimeSpanString(timeToSkip, string.Empty);
			}
		}
	}

	protected override void Update()
	{
		base.Update();

		UpdateCountdown();
	}

	public override void Close()
	{
		base.Close();

		// onClose runs after the base close on every close, including the one that follows a
		// successful skip.
		if (onClose != null)
		{
			onClose();
		}
	}

	public void SkipClicked()
	{
		if (troop != null && troop.troopUpgradePath != null)
		{
			TimeSpan timeToSkip = TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath);
			int skipCost = TimeCost.GetCostForTime(timeToSkip);

			Resource costRes = new Resource();
			costRes.amount = skipCost;
			costRes.type = ResourceType.Premium;
				
			// Requirements.Act handles the premium cost, and only on success is the command queued
			// with the troop id, the cost and the skipped time.
			Requirements.Act(costRes, (result) =>
			{
				if (result.Success)
				{
					// The skipped time is sent in milliseconds; for example, 90 seconds remaining
					// is sent as 90000.
					PayToSkipTroopReturnTimeCommand.CreateAndEnqueue(troop.id, costRes, (long)timeToSkip.TotalMilliseconds);

					if (onSkip != null)
					{
						onSkip();
					}

					Close();
				}
			});
		}
	}
}
