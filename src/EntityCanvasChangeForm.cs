/*
 * Moves a troop through a vehicle-style journey. A start request pauses the entity for a random
 * 0.5–1.5 second delay. Tick then installs a CanvasChangedFormNav as the entity's navigation and
 * switches the troop to its alternate form. Tick also watches that navigation for completion. When
 * it completes, Tick switches back to the main form, pauses again, and on a later tick restores
 * the earlier navigation and the saved auto-cast setting.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityCanvasChangeForm : EntityComponent
{
	private float countDown;
	
	private EntityNavigation prevNavigation;
	private CanvasChangedFormNav vehicleNavigation;
	/// <summary>
	/// Auto-cast flag saved when a journey starts, so that EndJourney can write it back.
	/// </summary>
	private bool couldAutoCast;
	
	/// <summary>
	/// A non-null value means a start countdown is running; IsInProgress reports true during that
	/// wait as well.
	/// </summary>
	private QueuedJourney queuedStartJourney = null;
	private bool        queuedEndJourney = false;
	
	public void StartJourney(float x, float y)
	{
		Entity.PauseForComponent(this);
		// The delay is random per request: for example, 0.8 drains after 0.8 seconds of deltaTime
		// in Tick.
		countDown = World.Random.Range (0.5f, 1.5f);
		queuedStartJourney = new QueuedJourney(x, y, false);
	}
	
	public void StartAimlessJourney()
	{
		Entity.PauseForComponent(this);
		countDown = World.Random.Range (0.5f, 1.5f);
		queuedStartJourney = new QueuedJourney(0, 0, true);
	}

	/// <summary>
	/// If a vehicle navigation already exists, the queued journey only reroutes it, with no new
	/// form change. Otherwise a new navigation is built only for troops whose template has a canvas
	/// vehicle behaviour; other troops have the request dropped.
	/// </summary>
	public void DoStartJourney()
	{
		if (vehicleNavigation != null)
		{
			vehicleNavigation.RerouteJourney(queuedStartJourney);
			queuedStartJourney = null;
		}
		else if (Entity.TemplateAsTroop != null && EntityConfigUtils.GetCanvasVehicleBehaviour(Entity.TemplateAsTroop) != null)
		{
			couldAutoCast = Entity.Abilities.CanAutoCast;
			Entity.Abilities.CanAutoCast = false;
			vehicleNavigation = new CanvasChangedFormNav ();
			// The current navigation is saved before the vehicle navigation is added, so that
			// EndJourney can add it back.
			this.prevNavigation = Entity.Navigation;
			Entity.AddComponent (vehicleNavigation, null);
			vehicleNavigation.StartJourney(queuedStartJourney, EntityConfigUtils.GetCanvasVehicleBehaviour(Entity.TemplateAsTroop));
			ChangeForm (true);
			queuedStartJourney = null;
		}
		else
		{
			queuedStartJourney = null;
		}
	}

	private void ChangeForm(bool toAlt)
	{
		// Acts only when the behaviour defines a changeForm and the entity has a FormChange
		// component; forTechnique and forEntrance are both passed as false.
		if (EntityConfigUtils.GetCanvasVehicleBehaviour(Entity.TemplateAsTroop) != null && EntityConfigUtils.GetCanvasVehicleBehaviour(Entity.TemplateAsTroop).changeForm != null && Entity.FormChange != null)
		{
			Entity.FormChange.ChangeForm(EntityConfigUtils.GetCanvasVehicleBehaviour(Entity.TemplateAsTroop).changeForm, toAlt, false, false);
		}
	}

	public override void Tick(float deltaTime)
	{
		if (queuedStartJourney != null)
		{
			countDown -= deltaTime;
			if (countDown < 0) 
			{
				Entity.UnpauseForComponent(this);
				// Unpausing before DoStartJourney matters; DoStartJourney clears queuedStartJourney
				// whether or not the troop has a vehicle behaviour.
				DoStartJourney();
			}
		}
		else if (queuedEndJourney)
		{
			countDown -= deltaTime;
			if (countDown < 0) 
			{
				queuedEndJourney = false;
				Entity.UnpauseForComponent(this);
				EndJourney();
			}
		}
		else if (vehicleNavigation != null && vehicleNavigation.IsComplete())
		{
			vehicleNavigation.QueuedEndJourney();
			Entity.PauseForComponent(this);
			ChangeForm(false);
			queuedEndJourney = true;
		}
	}

	private void EndJourney()
	{
		// Re-adds the saved navigation and resets it, then tells the vehicle navigation to finish
		// before dropping it.
		if (this.prevNavigation != null)
		{
			Entity.AddComponent (this.prevNavigation, null);
			this.prevNavigation.ResetNavigation();
		}
		if (vehicleNavigation != null)
		{
			vehicleNavigation.EndJourney();
		}
		vehicleNavigation = null;
		
		// Restores the auto-cast flag captured when the journey started.
		Entity.Abilities.CanAutoCast = couldAutoCast;
		Entity.Abilities.ResetState();
	}

	public bool IsInProgress()
	{
		return queuedStartJourney != null || vehicleNavigation != null;
	}
	
	/// <summary>
	/// Starts at once, with no pause or countdown. It saves the auto-cast flag but leaves
	/// CanAutoCast unchanged, and it does nothing for entities without a troop template or vehicle
	/// behaviour.
	/// </summary>
	public void StartDispatchJourney (List<Vector3> dispatchPath)
	{
		if (Entity.TemplateAsTroop != null)
		{
			CanvasVehicleFormTemplate template = EntityConfigUtils.GetCanvasVehicleBehaviour(Entity.TemplateAsTroop);
			if (template != null)
			{
				couldAutoCast = Entity.Abilities.CanAutoCast;
				vehicleNavigation = new CanvasChangedFormNav ();
				this.prevNavigation = Entity.Navigation;
				Entity.AddComponent (vehicleNavigation, null);
				vehicleNavigation.StartDispatchJourney(template, dispatchPath);
				ChangeForm(true);
			}
		}
	}
}
