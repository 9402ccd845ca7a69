/*
 * Puts a spawned minion to sleep until it has travelled from Origin and then waited for
 * ActivationTime.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityMinion : EntityComponent
{
	public EntityMinion ():base()
	{
	}

	public Vector3 Origin {
		get; 
		set;
	}

	public float TravelSpeed {
		get; 
		set;
	}

	public float ActivationTime {
		get;
		set;
	}

	public float TravelTime {
		get; 
		private set;
	}

	public override void SetParent (TileEntity parent)
	{
		base.SetParent (parent);
		
		// Origin, TravelSpeed and ActivationTime must be set before SetParent, which reads them.
		// For example, a distance of 10 at speed 5 gives a TravelTime of 2; adding an
		// ActivationTime of 1 gives a 3 second sleep.
		float dist = Vector3.Distance (Origin, parent.CenterPosition);
		TravelTime = dist / TravelSpeed;
		
		float time = TravelTime + ActivationTime;
		parent.EffectsCaster.SelfCast (parent, new EffectTemplate (Config.Root) {
			effectTime = new FloatRange { min = time, max = time },
			sleep = new SleepEffect (),
		});
	}

	public override void PopulateViewComponents (GameObject go)
	{
		base.PopulateViewComponents (go);
		
		go.AddComponent<MinionViewComponent> ();
	}
}
