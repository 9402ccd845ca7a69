using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Switches the slot VFX between the empty and present states and replays the added or level-up
/// effects.
/// </summary>
public class TroopSelectorVfxSwitcher : MonoBehaviour, PrefabSymbolic
{
	[SymbolInternal]
	[SerializeField] private GameObject empty;
	[SymbolInternal]
	[SerializeField] private GameObject emptyAndNext;
	[SymbolInternal]
	[SerializeField] private GameObject troopPresent;
	[SymbolInternal]
	[SerializeField] private GameObject troopAddedEffect;
	[SymbolInternal]
	[SerializeField] private GameObject troopLevelUpEffect;

	private TroopTemplate currentTroop;

	public void Awake ()
	{
		GameObjectUtils.SetActiveIfExists(empty, false);
		GameObjectUtils.SetActiveIfExists(emptyAndNext, false);
		GameObjectUtils.SetActiveIfExists(troopAddedEffect, false);
		GameObjectUtils.SetActiveIfExists(troopPresent, false);
		GameObjectUtils.SetActiveIfExists(troopLevelUpEffect, false);
	}

	public void Setup (TroopTemplate newTroop)
	{
        // Turning the effect off before turning it on restarts it on re-enable.
        GameObjectUtils.SetActiveIfExists(troopAddedEffect, false); // Need this to retrigger the effect when the GameObject is reenabled, if we don't do this it wont trigger

        // The added effect plays only when the troop reference actually changes, and that includes
        // clearing it to null.
        GameObjectUtils.SetActiveIfExists(troopAddedEffect, currentTroop != newTroop);
        GameObjectUtils.SetActiveIfExists(troopPresent, newTroop != null);
        GameObjectUtils.SetActiveIfExists(empty, newTroop == null);
        GameObjectUtils.SetActiveIfExists(emptyAndNext, false); 


        currentTroop = newTroop;
	}

    public void TriggerLevelUpEffect()
	{
        GameObjectUtils.SetActiveIfExists(troopLevelUpEffect, false); // Need this to retrigger the effect when the GameObject is reenabled, if we don't do this it wont trigger
        GameObjectUtils.SetActiveIfExists(troopLevelUpEffect, true);
    }
}
