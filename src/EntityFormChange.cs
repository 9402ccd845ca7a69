/*
 * Switches a troop between main and alternate forms. It picks a pause time and an animation
 * length, raises ChangedForm, and pauses the entity while the timer runs; Tick counts the timer
 * down and unpauses at zero. Effects cast when entering the alternate form are kept, so the next
 * switch in either direction removes them.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class EntityFormChange : EntityComponent
{
	public delegate void ChangedFormEvent(FormChangeTemplate template, bool toAltForm, bool forTechnique, bool forEntrance, float animationDuration);

	private float formChangeTimer;
	private List<EntityEffect> effects;
	
	public EntityFormChange():base()
	{
	}

	private event ChangedFormEvent _ChangedForm;
	public event ChangedFormEvent ChangedForm {
		add { _ChangedForm += value; }
		remove { _ChangedForm -= value; }
	}

	/// <summary>
	/// Requires a technique changeForm on the troop's upgrade path, so ChangeForm does nothing
	/// without one, even when given a template.
	/// </summary>
	public bool CanChangeForm
	{
		get
		{
			TroopTemplate template = TemplateAsTroop;
			return template != null && template.troopUpgradePath != null && template.troopUpgradePath.technique != null && template.troopUpgradePath.technique.changeForm != null;
		}
	}

	public void ChangeForm(FormChangeTemplate  template, bool toAltForm, bool forTechnique, bool forEntrance)
	{
		if (!CanChangeForm)
		{
			return;
		}

		float animationDuration;
		// In a peaceful world, the hero animation length serves as both the pause and the
		// animation duration.
		if (World.Setup.IsPeaceful && Entity.TemplateAsTroop != null && Entity.TemplateAsTroop.troopUpgradePath != null &&
		    Entity.TemplateAsTroop.troopUpgradePath.troopIdentity != null)
		{
			if (toAltForm)
			{
				formChangeTimer = Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.transformToAltHeroAnimationLength;
			}
			else
			{
				formChangeTimer = Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.transformToMainHeroAnimationLength;
			}
			animationDuration = formChangeTimer;
		}
		else if (toAltForm)
		{
			formChangeTimer = template.ChangeToAltPauseTime;
			animationDuration = template.ChangeToAltTime;
		}
		else
		{
			formChangeTimer = template.ChangeToMainPauseTime;
			animationDuration = template.ChangeToMainTime;
		}
		
		
		// Entering the alternate form for an entrance snaps: the animation lasts 0.001 seconds and
		// there is no pause.
		if (forEntrance)
		{
			if (toAltForm)
			{
				//no morph -> set to snap -> done
				animationDuration = 0.001f;
				formChangeTimer = 0;
			}
		}
		
		if (_ChangedForm != null)
		{
			_ChangedForm(template, toAltForm, forTechnique, forEntrance, animationDuration);
		}
		// With no timer there is no pause, so Tick never needs to unpause.
		if (formChangeTimer > 0)
		{
			Entity.PauseForComponent(this);
		}
		
		// Old effects are removed before new ones are added, so only the latest alternate-form
		// effects remain.
		RemoveEffects();
		if (toAltForm)
		{
			AddEffects(template);
		}
	}
	
	private void RemoveEffects()
	{
		if (effects != null)
		{
			foreach(EntityEffect eff in effects)
			{
				Entity.Effects.RemoveEffect(eff);
			}
		}
		effects = null;
	}

	private void AddEffects(FormChangeTemplate template)
	{
		effects = new List<EntityEffect> ();
		if (template != null && template.effects != null)
		{
			foreach (EffectTemplate eff in template.effects) 
			{
				List<EntityEffect> list = Entity.EffectsCaster.SelfCast(Entity, eff);
				if(list != null) {
					effects.AddRange (list);
				}
			}
		}
	}
	
	public override void Tick (float deltaTime)
	{
		base.Tick (deltaTime);
		
		if (formChangeTimer > 0)
		{
			formChangeTimer -= deltaTime;
			// Unpauses once, on the tick the timer first reaches zero or below.
			if (formChangeTimer <= 0)
			{
				Entity.UnpauseForComponent(this);
			}
		}
	}
}
