/*
 * Keeps the home-base canvas in step with the world. It pushes a context describing edit mode and
 * the single selected building to the session, lays out raidable resources again when capped
 * resources change, and places the player's active shuttle at the hangar. Editor events and
 * promotion update or flag the context, resource events set resourceInvalidated, and Tick does the
 * pending work each frame. Setting shuttles to null, on promotion or on returning from battle,
 * makes the next Tick find a hangar and rebuild the shuttle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class CanvasDirector : TileWorldComponent
{
	public MyCanvasContext context { get; private set; }
	/// <summary>
	/// Starts true so the first Tick lays out resources.
	/// </summary>
	bool resourceInvalidated = true;
	bool returnedFromBattleMap;
	bool needsToUpdateContext = true;
	bool lastVisable;
	
	/// <summary>
	/// Null means the shuttles must be set up on the next Tick; an empty list means setup already
	/// ran or no hangar was found.
	/// </summary>
	List<TileEntity> shuttles;

	public CanvasDirector()
	{
	}
	
	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		Owners.UserOwner.ResourceGained += HandleResourceGained;
		Owners.UserOwner.StorageCapChanged += HandleStorageCapChanged;
	}
	
	public override void InitialEntitiesPopulated()
	{
	}
	
	public override void OnPromotedToPrimaryWorld ()
	{
		var editor = World.Editor;
		if(editor != null)
		{
			editor.EditModeChanged += UpdateClientContext;
			editor.SelectionsChanged += UpdateClientContext;
		}
		else
		{
			Logger.WarnCh("actions", "Failed to find world editor component on world");
		}

		if(shuttles != null)
		{
			foreach(var shuttle in shuttles)
			{
				shuttle.Remove();
			}

			shuttles = null;
		}
		needsToUpdateContext = true;
	}
	
	public void HandleVisibilityChange(bool visible)
	{
		if(visible)
		{
			if(Session.HasProfile)
			{
				// Only when the viewer owns this base and it has just become visible is the
				// return-from-battle flag collected, once per hidden-to-visible change.
				if(Session.Instance.Profile.Clide == World.DefensiveOwner.PlayerInfo.Clide)
				{
					if(!lastVisable)
					{
						returnedFromBattleMap = Session.Instance.CollectReturnFromBattleMap();

						// When leaving a battle early shuttles are deleted, look for new shuttles next cycle
						if(returnedFromBattleMap)
						{
							if(shuttles != null)
							{
								foreach (var shuttle in shuttles)
								{
									shuttle.Remove();
								}

								shuttles = null;
							}
						}
					}
				}
			}
		}

		lastVisable = visible;
	}

	void UpdateClientContext(bool editmode)
	{
		UpdateClientContext();
	}

	void UpdateClientContext()
	{
		if(context == null)
		{
			context = new MyCanvasContext(Config.Root);
		}
		var editor = World.Editor;
		if(editor != null)
		{
			// A building counts as selected only when exactly one selection exists and it is a
			// building; the selector then matches its exact effective level, its construction
			// state and its upgrade path.
			var building = (editor.Selections != null && editor.Selections.Count == 1 && editor.Selections[0].TemplateAsBuilding != null) ? editor.Selections[0] : null;
			if(building != null)
			{
				context.selected = BooleanOrDontCare.True;
				context.buildingSelectedTest = new BuildingSelector(Config.Root)
                {
                	levelRange = new IntRange(){ min = building.Building.EffectiveLevel, max = building.Building.EffectiveLevel },
                    underConstruction = (BooleanOrDontCare)(building.Building.WorkInProgress ? 1 : 0),
                    upgradePath_id = building.TemplateAsBuilding.buildingUpgradePath_id
				};
			}
			else
			{
				context.selected = BooleanOrDontCare.False;
				context.buildingSelectedTest = null;
			}
			context.editMode = editor.EditMode;

		}
		// Pushed even without an editor, and clearing needsToUpdateContext stops Tick from
		// retrying.
		Session.Instance.Context.PushContext(context);
		needsToUpdateContext = false;
	}
	
	public override void OnDemotedFromPrimaryWorld()
	{
		if(context != null && Session.Exists)
		{
			var editor = World.Editor;
			if(editor != null)
			{
				editor.EditModeChanged -= UpdateClientContext;
				editor.SelectionsChanged -= UpdateClientContext;
			}
			Session.Instance.Context.RemoveContext(context);
		}
		context = null;
	}
	
	void HandleStorageCapChanged()
	{
		resourceInvalidated = true;
	}
	
	void HandleResourceGained(ResourceType type, int change)
	{
		// Only resources with a capped template invalidate the layout; other gains leave it as it
		// is.
		var template = Config.Shared.resourceTemplates.FirstOrDefault(t => t.type == type && t.capped);
		
		if(template != null)
		{
			resourceInvalidated = true;
		}
	}
	
	public override void Tick(float deltaTme)
	{
		base.Tick(deltaTme);
		
		if(needsToUpdateContext)
		{
			UpdateClientContext();
		}

		if(resourceInvalidated)
		{
			DistributeResource();
		}

		if(shuttles == null)
		{
			shuttles = new List<TileEntity>();
			// The first building that provides shuttles serves as the hangar; without one the list
			// stays empty and no new search happens until shuttles is set back to null.
			var hangarEntity = World.Entities.Entities.Find(e => (e.TemplateAsBuilding != null) && e.TemplateAsBuilding.providesShuttles != null && e.TemplateAsBuilding.providesShuttles.Length > 0);
			if(hangarEntity != null)
			{
				hangarEntity.Position.StartTask(SetupShuttles(hangarEntity));
			}
		}
	}

	/// <summary>
	/// Finds or creates the entity for the profile's active shuttle and sets its landing spot to
	/// the hangar centre; after a battle it flies in with the ReturningFromBattle state, otherwise
	/// it is placed there already landed.
	/// </summary>
	IEnumerator SetupShuttles(TileEntity hangarEntity)
	{
		var shuttle = Session.Instance.Profile.Squads.GetActiveShuttle();
		if(shuttle != null)
		{
			var screenPosition = hangarEntity.CenterPosition;
			var shuttleEntity = World.Entities.FindShuttle(shuttle.template);
			if(shuttleEntity == null && shuttle.template != null)
			{
				shuttleEntity = World.Entities.CreateShuttle(shuttle.template, World.DefensiveOwner);
			}

			if(shuttleEntity != null)
			{
				shuttles.Add(shuttleEntity);

				var shuttleNavigation = shuttleEntity.FindComponent<ShuttleNavigation>();

				shuttleNavigation.SetLandingPosition(screenPosition);

				if(returnedFromBattleMap)
				{
					shuttleNavigation.SetState(ShuttleNavigation.State.ReturningFromBattle);
					yield return 0.25f;
				}
				else
				{
					shuttleNavigation.SetState(ShuttleNavigation.State.LandedAtHome);
					shuttleEntity.Position.SetCenterPosition(screenPosition);
				}

				screenPosition += new Vector3(0, -4f, 0);
			}
		}
	}
	
	void DistributeResource()
	{
		// Cleared before distributing, so any invalidation raised during the pass schedules
		// another one.
		resourceInvalidated = false;
        var playerInfo = World.DefensiveOwner.PlayerInfo;
        var playerProfile = playerInfo.Profile;
        if (playerProfile != null)
        {
            foreach (ResourceTemplate resource in Config.Shared.resourceTemplates)
            {
                // Only raidable resources are laid out, using the defender profile's current
                // amount.
                if (resource.raidable)
                {
                    //if appropriate, set resource positions
                    ResourceDistributionUtils.Distribute(World, resource.type, playerProfile.Resources.Get(resource.type));
                }
            }
        }
	}
}
