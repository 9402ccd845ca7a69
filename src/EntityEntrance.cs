/*
 * Plays a troop's entrance. A start position is queued, and the next Tick swaps in an
 * EntranceNavigation, switches to the alternate form and disables auto-cast. When that navigation
 * completes, the previous navigation comes back and is aimed at the entity the entrance returns.
 * The main form and auto-cast setting are then restored, and the template's after-entrance ability
 * is queued.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityEntrance : EntityComponent
{
	private EntityNavigation			prevNavigation;
	private EntranceNavigation			entranceNavigation;
	/// <summary>
	/// A non-null value means a start is pending; IsEnterring also counts this state.
	/// </summary>
	private Vector2?					queuedStartEntrance;
	private bool 						couldAutoCast;

	public EntityEntrance():base()
	{
	}

	public void StartEntrance(float x, float y)
	{
		queuedStartEntrance = new Vector2 (x, y);
	}

	public void DoStartEntrance()
	{
		// Without an entrance template, the request stays queued, and Tick calls this again every
		// frame.
		if (Entity.TemplateAsTroop != null && TroopUtils.GetEntrance(Entity.TemplateAsTroop) != null)
		{
			entranceNavigation = new EntranceNavigation ();
			this.prevNavigation = Entity.Navigation;
			Entity.AddComponent (entranceNavigation, null);
			entranceNavigation.StartEntrance (queuedStartEntrance.Value, TroopUtils.GetEntrance(Entity.TemplateAsTroop));
			ChangeForm (true);
			couldAutoCast = Entity.Abilities.CanAutoCast;
			Entity.Abilities.CanAutoCast = false;
			queuedStartEntrance = null;
		}
	}

	private void ChangeForm(bool toAlt)
	{
		EntranceTemplate template = TroopUtils.GetEntrance(Entity.TemplateAsTroop);
		if (template != null && template.changeForm != null && Entity.FormChange != null)
		{
			Entity.FormChange.ChangeForm(template.changeForm, toAlt, false, true);
		}
	}
	
	public override void Tick (float deltaTime)
	{
		if (queuedStartEntrance != null)
		{
			DoStartEntrance();
		}
		// Start and end can both happen in one tick if the new navigation is already complete.
		if (entranceNavigation != null && entranceNavigation.IsComplete())
		{
			EndEntrance();
		}
	}


	private void EndEntrance()
	{
		if (this.prevNavigation != null)
		{
			Entity.AddComponent (this.prevNavigation, null);
			// The restored navigation has CheapenWalls called on it before its reset.
			this.prevNavigation.CheapenWalls();
			this.prevNavigation.ResetNavigation();
		}
		if (entranceNavigation != null)
		{
			TileEntity entity = entranceNavigation.EndEntrance();
			// force movement to the attack target/entrance exit we were given
			if (entity != null && prevNavigation != null)
			{
				// Aims the restored navigation at the entity the entrance returns.
				this.prevNavigation.SetTargetEntity(entity, false, false);
			}
		}
		entranceNavigation = null;
		// With forEntrance set, only the switch to the alternate form snaps; this return uses the
		// template's normal timing.
		ChangeForm (false);
		Entity.Abilities.CanAutoCast = couldAutoCast;
		Entity.Abilities.ResetState();
		// Reads TemplateAsTroop without a null check; the entrance could only have started for a
		// troop.
		Entity.Abilities.QueueInstantAbility(Entity.TemplateAsTroop.abilityAfterEntrance);
	}

	public bool IsEnterring()
	{
		return queuedStartEntrance != null || entranceNavigation != null;
	}
}
