using UnityEngine;


using com.torvinex.wolf.config;

/// <summary>
/// Handles the visibility of the armed trap range of: Mines, Tripwires.
/// </summary>
public class TrapViewComponent : ViewComponent 
{
	private BuildingViewComponent view;
	
	private EntitySelectableView selectableView;

	public TrapViewComponent()
	{
	}
	
	private void Start()
	{
		if(Entity != null && Entity.World != null)
		{
			// Ranges are hidden whenever a battle director exists, or in visit and battle worlds;
			// otherwise traps stay visible.
			bool shouldListenToAbilities = Entity.World.BattleDirector != null;
			if (!shouldListenToAbilities)
			{
				WorldType worldType = Entity.World.Setup.GetWorldType();
				shouldListenToAbilities = (worldType == WorldType.VisitWorldType || worldType == WorldType.BattleWorldType);
			}
			
			if(Entity != null && Entity.Abilities != null)
			{
				if (shouldListenToAbilities)
				{
					selectableView = GetComponent<EntitySelectableView>();
					// Find and hide the range.
					this.view = GetComponent<BuildingViewComponent>();
					if(this.view != null && this.view.ActiveSubView != null)
					{
						// Hides the range so the armed trap stays concealed until it fires.
						this.view.ActiveSubView.gameObject.SetActive(false);
					}
					
					// Selection is disabled too, so the player cannot reveal the trap by selecting
					// it.
					if (selectableView != null) selectableView.enabled = false;
				
					// Register on the Entity ability events.
					Entity.Abilities.OnStartCast += HandleOnStartCast;
				}
			}
		}
	}
	
	public override void OnRelease ()
	{
		base.OnRelease();
		if(Entity != null && Entity.Abilities != null)
		{
			Entity.Abilities.OnStartCast -= HandleOnStartCast;
		}
	}
	
	/// <summary>
	/// Handles when an ability cast starts.
	/// </summary>
	/// <param name='ability'>
	/// The ability that started.
	/// </param>
	/// <param name='castData'>
	/// Casted data.
	/// </param>
	private void HandleOnStartCast(AbilityTemplate ability, CastData castData) 
	{
		// Any cast start reveals the trap; nothing here hides it again afterwards.
		if (selectableView != null) selectableView.enabled = true;
		
		if (view != null && view.ActiveSubView != null)
		{
			view.ActiveSubView.gameObject.SetActive(true);
		}
	}
}
