/*
 * Shared button handlers for a troop UI element that is bound to one upgrade path through Setup.
 * Each handler looks up the player's owned level of that path in the session profile by the path
 * id. Depending on the button, it then goes to the world map, shows a prompt, checks requirements
 * before queueing an instant upgrade, opens a detail dialog, or pans the home camera to the
 * workshop. Subclasses can override Setup and ConsiderShowingUpgradeButtons; the base version
 * hides the upgrade buttons.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using UnityEngine;
using com.torvinex.wolf.config;
using comms;

public abstract class BaseTroopComponent : MonoBehaviour
{
	[SymbolInternal]
	public TroopDetailDialog troopDetailDialogPrefab;

	public TroopUpgradePath UpgradePath { get; protected set; }

	public virtual void Setup( TroopUpgradePath upgradePath )
	{
		UpgradePath = upgradePath;
	}

	protected TroopLevelTO GetOwnedTroop()
	{
		PlayerTroops troops = Session.Instance.Profile.Troops;
		// Returns null when Setup has not supplied a path, so every caller must cope with a
		// missing owned troop.
		TroopLevelTO ownedTroop = UpgradePath == null? null : troops.GetTroopLevelByUpgradePathId(UpgradePath.id);
		return ownedTroop;
	}

	protected void HandleGetSpark( ButtonSymbol obj )
	{
		Session.Instance.Scenes.GoToWorldMap();
	}

	protected void HandleGetXp( ButtonSymbol obj )
	{
		string text = Lang.Tran( "getxp-prompt", "Get XP by taking them into battle!" );
		Dictionary<string, Action> buttonsToActions = new Dictionary<string, Action>();
		buttonsToActions.Add( Lang.Tran( "button-close", "Close" ), () =>
		{ } );
		buttonsToActions.Add( Lang.Tran( "button-battlenow", "BATTLE NOW!" ), () =>
		{
			Session.Instance.Scenes.GoToWorldMap();
		} );
		BasicDialog.Show( text, buttonsToActions );
	}

	protected void HandleUpgrade( ButtonSymbol obj )
	{
		TroopLevelTO ownedTroop = GetOwnedTroop();
		TroopTemplate currentStage = TroopUtils.GetTemplate(ownedTroop);
		
		TroopTemplate nextStage = TroopUtils.GetNextLevel(currentStage);
		// The upgrade proceeds only when a next level exists and that level has no troopStage set;
		// otherwise the click does nothing.
		if (nextStage!=null && nextStage.troopStage == null)
		{
			// The predicate checks the next level's requirements against the profile. The command
			// is enqueued only from the callback after evaluation succeeds, so a failed check
			// queues nothing.
			BasePredicate pred = Requirements.GetTroopPredicate(nextStage, Session.Instance.Profile, true);
			Requirements.Eval(pred).Act((result) =>
			{
				if (result.Success)
				{
					// Actually upgrade
					UpgradeTroopInstantCommand.CreateAndEnqueue(ownedTroop);
				}
			});
		}
	}

	protected void HandleDetails( ButtonSymbol obj )
	{
		TroopDetailDialog dialog;
		if ( troopDetailDialogPrefab )
		{
			// A prefab assigned in the inspector takes priority over the default dialog.
			dialog = RootUI.AddDialogPrefab<TroopDetailDialog>( troopDetailDialogPrefab );
		}
		else
		{
			dialog = TroopDetailDialog.Show();
		}
		TroopLevelTO ownedTroop = GetOwnedTroop();
		TroopTemplate troopTemplate = null;
		if (ownedTroop != null)
		{
			troopTemplate = TroopUtils.GetTemplate(ownedTroop);

		}
		// Falls back to level 1 of the path when the player owns none of it, so the dialog can
		// still show the troop.
		if (troopTemplate == null && UpgradePath != null)
		{
			troopTemplate = TroopUtils.GetTroopLevel(UpgradePath, 1);
		}
		// The dialog gets an empty troop list and then the template's upgrade path. troopTemplate
		// is dereferenced here, so either an owned troop or an UpgradePath has to be present.
		dialog.SetTroops( new List<TroopUpgradePath>() );
		dialog.SetTemplate( troopTemplate.troopUpgradePath );

		ConsiderShowingUpgradeButtons( dialog );
	}

	protected virtual void ConsiderShowingUpgradeButtons( TroopDetailDialog dialog )
	{
		dialog.ShowUpgradeButtons( false );
	}

	protected void HandleGoToWorkshop(ButtonSymbol obj)
	{ 
		// Dialogs are closed first even when the player is not at the home land; in that case
		// nothing else happens.
		RootUI.Instance.CloseAllDialogs();
		if (Session.Instance.Scenes.AtHomeLand())
		{
			var profile = Session.Instance.Profile;
			if (profile != null)
			{
				var workshop = profile.EntitiesOwner.Workshop;
				if (workshop!=null)
				{
					var highlight = ActionHighlightOverlay.CreateForWorld(workshop, Vector3.zero);
					highlight.LifeLeft = 3; // Workshop has none, just panned there so help player notice the panning
					WorldView.Current.Camera.PanToPosition(workshop.CenterPosition.x,workshop.CenterPosition.y);
				}
				else 
				{
					BasicDialog.Show(Lang.Tran("workshop-needed"));
				}
			}
		}
	}
}
