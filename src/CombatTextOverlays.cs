/*
 * Shows floating combat numbers for damage and healing in the primary world. The constructor
 * subscribes to every owner's attack event. Each attack is merged into the overlay already showing
 * for that target and text type, or else gets a pooled or newly created overlay. When an overlay
 * finishes, OnOverlayEnded hides it, drops its key and returns it to the pool, and Destroy
 * unsubscribes from the owners.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatTextOverlays
{
	private const float HASH_SIZE = 0.75f;
	private const float HEAL_OFFSET = 1f;
	private const float ATTACK_DEBUG_VALUE = 999999f;

	private TileWorld world;
	private int totalActive;

	private readonly Queue<FloatingCombatTextOverlay> pool = new Queue<FloatingCombatTextOverlay>();
	private readonly Dictionary <string, FloatingCombatTextOverlay> overlayByAD = new Dictionary<string, FloatingCombatTextOverlay>();

	public CombatTextOverlays()
	{
		world = TileWorld.Primary;
		if ( world == null )
			return;

        foreach (var owner in world.Owners.AllOwners)
        {
            owner.OwnedEntityReceivedAttack += HandleOwnedEntityReceivedAttack;
        }

		// Peaceful worlds get no pre-made overlays; otherwise five are created up front.
		if (!world.Setup.IsPeaceful)
			PrePopulate();
	}

	private void PrePopulate()
	{
		for ( int i = 0; i < 5; i++ )
		{
			var iCombatTextOverlay = FloatingCombatTextOverlay.Create();
			if ( (iCombatTextOverlay) != false )
			{
				iCombatTextOverlay.gameObject.SetActive( false );
				pool.Enqueue( iCombatTextOverlay );
			}
		}
	}

	private void HandleOwnedEntityReceivedAttack( AttackData attackData )
	{
		// Zero damage, damage at or above ATTACK_DEBUG_VALUE, and attacks without a target show no
		// text.
		if (attackData == null ||
		    attackData.Damage == 0f ||
		    attackData.Damage >= ATTACK_DEBUG_VALUE ||
		    attackData.Target == null)
		{
			return;
		}
		var combatTextType = SelectCombatText(attackData);
		FloatingCombatTextOverlay overlay = null;

		var overlayHashCode = GetHashCode(attackData.Target, combatTextType);
		if (overlayByAD.ContainsKey(overlayHashCode))
		{
			overlay = overlayByAD[overlayHashCode];

			// AddDamage returning false means the existing overlay cannot take this hit, so a new
			// overlay replaces it under the same key.
			if (overlay.AddDamage(attackData, combatTextType))
			{
				return;
			}
		}

		var worldTextPosition = TileViewUtils.ModelToView(attackData.Target.CenterPosition);
		// Heal text is shifted HEAL_OFFSET along x, so it is drawn beside the target's center
		// rather than on it.
		if (combatTextType == CombatTextType.EntityHeal)
		{
			worldTextPosition = new Vector3(worldTextPosition.x + HEAL_OFFSET, worldTextPosition.y, worldTextPosition.z);
		}
		overlay = pool.Count > 0 ? pool.Dequeue() : null;
		if (overlay == null)
		{
			overlay = FloatingCombatTextOverlay.Create();
		}

		overlayByAD[overlayHashCode] = overlay;
		if (overlay != null)
		{
			overlay.gameObject.SetActive(true);
			++totalActive;

			overlay.AddDamage(attackData, combatTextType, worldTextPosition, OnOverlayEnded);
		}
	}

	private void OnOverlayEnded( FloatingCombatTextOverlay overlay )
	{
		if (!(overlay) || overlay.gameObject == null)
		{
			return;
		}

		--totalActive;

		overlay.gameObject.SetActive(false);

		foreach (var kvp in overlayByAD)
		{
			if (kvp.Value == overlay)
			{
				overlayByAD.Remove(kvp.Key);
				// Removing an entry during enumeration invalidates the enumerator, so the loop
				// must stop right after the removal.
				break;
			}
		}

		pool.Enqueue( overlay );
	}

	private CombatTextType SelectCombatText( AttackData attackData )
	{
		var combatTextType = CombatTextType.Autobot;
		
		if (attackData != null && attackData.Target != null)
		{
			// Negative damage counts as healing and is checked before the target's kind, so a
			// healed building still shows heal text.
			if (attackData.Damage < 0f)
			{
				combatTextType = CombatTextType.EntityHeal;
			}
			else if (attackData.Target.TemplateAsBuilding != null)
			{
				combatTextType = CombatTextType.Building;
			}
			else if (attackData.Target.Owner.Faction.id == "decepticon")
			{
				combatTextType = CombatTextType.Decepticon;
			}
			else if (attackData.Target.Owner.Faction.id == "autobot")
			{
				combatTextType = CombatTextType.Autobot;
			}
		}
		
		return combatTextType;
	}

	private string GetHashCode( TileEntity target, CombatTextType combatTextType )
	{
		// The key joins the entity id and the text type, so id 42 with Building gives
		// "42-Building" and one target can show several kinds at once.
		return target.Id + "-" + combatTextType;
	}

	public void Destroy()
	{
		if (world != null)
		{
			foreach (var owner in world.Owners.AllOwners)
			{
				owner.OwnedEntityReceivedAttack -= HandleOwnedEntityReceivedAttack;
			}
			
		}
	}
}
