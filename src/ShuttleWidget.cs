/*
 * Builds a shuttle's row of slots. Setup names the row, creates one slot per shuttle slot, drops
 * the shuttle's current troops into the first slots in order, hooks the warp sound on each slot
 * and turns off the slot colliders. GetBattleTroops and PopulateToShuttle read the slots back and
 * skip empty ones. The first returns battle records tagged with the shuttle id, and the second
 * refills a shuttle with each troop at the profile's technique level.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class ShuttleWidget : MonoBehaviour
{
    [SerializeField] private UILabel shuttleName;
    [SerializeField] private ShuttleTroopSlot slotPrefab;
    [SerializeField] private GameObject slotsContainer;

    private TroopShuttle shuttle;

    [System.NonSerialized]
    public List<ShuttleTroopSlot> TroopSlots = new List<ShuttleTroopSlot>();

    public void Setup( TroopShuttle shuttle )
    {
        this.shuttle = shuttle;

        PopulateUtil.Populate(shuttleName, Lang.Tran(shuttle.template.name));

        List<TroopTemplate> troops = shuttle.GetTroops(); // Get the diplayed troop templates

        // Create the slots, loop around for all the possible slots independent of troops
        for (int i = 0; i < shuttle.GetNumberSlots(); i++)
        {
			ShuttleTroopSlot slot = NGUITools.AddChild(slotsContainer, slotPrefab.gameObject).GetComponent<ShuttleTroopSlot>();
            TroopSlots.Add(slot);
            slot.Setup(shuttle, i);
            // Example: with 4 slots and 2 troops, slots 0 and 1 get troops and slots 2 and 3 stay
            // empty.
            if (i < troops.Count)
            {
                TroopTemplate template = troops[i];
                slot.TroopDropped(template, true);
            }
            slot.SetupFX();
        }

        // Getting rid of the collider, the button is an overaly, since it is defined in a gameobject below the shuttlewidget's gameobject
        DisableSlotColliders();
    }

    private void DisableSlotColliders()
    {
        foreach (ShuttleTroopSlot slot in TroopSlots)
        {
            if (slot != null)
            {
                BoxCollider collider = slot.GetComponent<BoxCollider>();
                // Each slot prefab is expected to carry a BoxCollider.
                collider.enabled = false;
            }
        }
    }

    public List<BattleTroopTO> GetBattleTroops()
    {
		List<BattleTroopTO> list = new List<BattleTroopTO>();

		foreach (ShuttleTroopSlot slot in TroopSlots)
		{
			TroopTemplate template = slot.TroopTemplate;
			if (template != null)
			{
				// One record per filled slot, so a troop placed in two slots gives two records.
				list.Add(new BattleTroopTO { shuttleId = shuttle.template.id, troopConfigId = template.id });
			}
		}

		return list;
	}

	public void PopulateToShuttle(TroopShuttle troopShuttle)
	{
		// The shuttle is cleared first so that its troops end up matching the filled slots in
		// order.
		troopShuttle.ClearTroops();

		foreach (ShuttleTroopSlot slot in TroopSlots)
		{
			TroopTemplate template = slot.TroopTemplate;
			if (template != null)
			{
                // Without a profile or a troop list, the troop is added at technique level 0.
                int techniqueLevel = 0;
                if(Session.HasProfile && Session.Instance.Profile.Troops != null)
                {
                    techniqueLevel = Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(template);
                }

				troopShuttle.AddTroop(template, techniqueLevel);
			}
		}
	}

	public TroopShuttle GetShuttle()
	{
		return shuttle;
	}

}
