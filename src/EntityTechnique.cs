using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A troop's technique (from its upgrade path). Starting it swaps the troop's navigation for the
/// one that drives that kind of technique, at the level set for the troop, and changes the troop
/// to its alternative form; once that navigation reports it is complete, the troop gets its own
/// navigation and form back. Each use makes the next one cost more (GetAdditionalTechniqueCost),
/// and maxNumUses, when set, caps the uses per battle.
/// </summary>
public class EntityTechnique : EntityComponent
{
	public event Action OnStartTechnique;
	public event Action OnEndTechnique;

	private int techniqueLevel;
	private int uses;
	private TechniqueNavigation techniqueNavigation;
	private EntityNavigation previousNavigation;

	public TechniqueTemplate GetTechniqueTemplate()
	{
		return EntityConfigUtils.GetTechnique(TemplateAsTroop);
	}

	public bool HasTechnique()
	{
		return GetTechniqueTemplate() != null;
	}

	public bool CanTargetAllies()
	{
		TechniqueTemplate template = GetTechniqueTemplate();
		return template != null && template.canTargetAllies;
	}

	public void SetTechniqueLevel(int level)
	{
		techniqueLevel = level;
	}

	public int GetManaCost()
	{
		return EntityConfigUtils.GetTechniqueCost(TemplateAsTroop) + uses * EntityConfigUtils.GetAdditionalTechniqueCost(TemplateAsTroop);
	}

	public bool HasUsesRemaining()
	{
		TechniqueTemplate template = GetTechniqueTemplate();
		return template != null && (template.maxNumUses <= 0 || uses < template.maxNumUses);
	}

	public bool TechniqueIsInProgress()
	{
		return techniqueNavigation != null;
	}

	public bool CanDoTechnique(int mana)
	{
		return HasTechnique() && Status.Alive && !TechniqueIsInProgress() && HasUsesRemaining() && mana >= GetManaCost();
	}

	/// <summary>
	/// A defending troop in an outpost casts on its own, without mana, unless the technique says
	/// not to.
	/// </summary>
	public bool CanAutoCastAsDefensiveOutpost()
	{
		TechniqueTemplate template = GetTechniqueTemplate();
		return template != null && !template.disableAutoCastOnDefenceOutpost && Status.Alive && !TechniqueIsInProgress() && HasUsesRemaining();
	}

	public void StartTechnique(float x, float y)
	{
		TechniqueTemplate template = GetTechniqueTemplate();
		TechniqueNavigation navigation = CreateNavigation(template);
		if (navigation == null || TechniqueIsInProgress()) {
			return;
		}

		uses++;
		previousNavigation = Navigation;
		techniqueNavigation = navigation;
		// The navigation sits before the abilities, as the factory places it.
		Entity.AddComponent(navigation, Abilities);
		navigation.SetTechniqueLevel(techniqueLevel);
		navigation.StartTechnique(new Vector2(x, y), template);

		if (Entity.FormChange != null && template.changeForm != null) {
			Entity.FormChange.ChangeForm(template.changeForm, true, true, false);
		}

		if (OnStartTechnique != null) {
			OnStartTechnique();
		}
	}

	public override void Tick(float deltaTime)
	{
		if (techniqueNavigation != null && techniqueNavigation.IsComplete()) {
			EndTechnique();
		}
	}

	private void EndTechnique()
	{
		TechniqueTemplate template = GetTechniqueTemplate();
		TechniqueNavigation navigation = techniqueNavigation;
		techniqueNavigation = null;
		navigation.EndTechnique();

		if (previousNavigation != null) {
			Entity.AddComponent(previousNavigation, Abilities);
			previousNavigation = null;
		}

		if (Entity.FormChange != null && template != null && template.changeForm != null) {
			Entity.FormChange.ChangeForm(template.changeForm, false, true, false);
		}

		if (OnEndTechnique != null) {
			OnEndTechnique();
		}
	}

	private static TechniqueNavigation CreateNavigation(TechniqueTemplate template)
	{
		if (template is TechniqueWarrior) {
			return new EntityWarriorNavigation();
		}
		if (template is TechniqueGunner) {
			return new EntityGunnerNavigation();
		}
		if (template is TechniqueAir) {
			return new EntityFighterJetNavigation();
		}
		if (template is TechniqueHealer) {
			return new EntityHealerNavigation();
		}
		if (template is TechniqueScout) {
			return new EntityScoutNavigation();
		}
		if (template is TechniqueSpawner) {
			return new EntitySpawnerNavigation();
		}
		if (template is TechniqueMode) {
			return new EntityTechniqueModeNavigation();
		}
		return null;
	}
}
