/*
 * Stages the attacking side's troop shuttle around a battle. SetWorld builds the shuttle from the
 * world's setup and enters Prestart. Update then steps a state machine each frame: Prestart waits
 * out the scene transition, Entrance plays the "Entrance" clip, Landed waits for all troops to
 * deploy, and Leaving plays "Exit" and then destroys the shuttle and this object. SetState is the
 * one place where clips start and stop.
 */
using UnityEngine;

public class ShuttleCinematic : MonoBehaviour
{
	private enum ShuttleState {
		Prestart,
		Entrance,
		Landed,
		Leaving,
	};
	private TileWorld world;
	private GameObject shuttle = null;
	private ShuttleState state = ShuttleState.Prestart;
	public Animation animation;

	void Update()
	{
		if (shuttle != null) {
			float deltaTime = Time.deltaTime;

			if (state == ShuttleState.Entrance) {
				TickEntrance();
			} else if (state == ShuttleState.Landed) {
				TickLanded();
			} else if (state == ShuttleState.Leaving) {
				TickLeaving();
			} else if (state == ShuttleState.Prestart) {
				TickPrestart();
			}
		}
	}

	void TickPrestart()
	{
		if (shuttle != null) {
			if (!Transition.Transitioning) {
				// The shuttle is attached here, at this object's origin, only after the transition
				// ends.
				shuttle.transform.parent = this.transform;
				shuttle.transform.localPosition = Vector3.zero;
				// Replays skip the entrance. Landed is set first, so its Stop runs before the
				// "Entrance" clip is sampled once at its end (normalized time 1, full weight) and
				// then disabled. This leaves the shuttle in its landed pose.
				if (world.Setup is ReplayWorldSetup) {
					SetState(ShuttleState.Landed);
					if (animation != null) {
						AnimationState shuttleAnimState = animation["Entrance"];
						if (shuttleAnimState != null) {
							shuttleAnimState.enabled = true;
							shuttleAnimState.weight = 1f;
							shuttleAnimState.normalizedTime = 1f;
							animation.Sample();
							shuttleAnimState.enabled = false;
						}
					}
				} else {
					SetState(ShuttleState.Entrance);
				}
			}
		} else {
			SetState(ShuttleState.Landed);
		}
	}
	
	void TickLeaving()
	{
		// With no Animation component the shuttle leaves on the first tick.
		if (animation == null || !animation.isPlaying) {
			if (shuttle != null) {
				Destroy(shuttle.gameObject);
			}

			Destroy (gameObject);
		}
	}
	void TickLanded()
	{
		// A missing world or battle director counts as finished, so the shuttle never waits on
		// them.
		if (world == null || world.BattleDirector == null || world.BattleDirector.AreAllTroopsDeployed()) {
			SetState(ShuttleState.Leaving);
		}
	}

	void TickEntrance()
	{
		if (animation == null || !animation.isPlaying) {
			SetState(ShuttleState.Landed);
		}
	}

	private void SetState(ShuttleState newState)
	{
		state = newState;

		if (state == ShuttleState.Entrance) {
			if (animation != null) {
				animation.Play("Entrance");
			}
		} else if (state == ShuttleState.Landed) {
			if (animation != null) {
				animation.Stop();
			}
		} else if (state == ShuttleState.Leaving) {
			if (animation != null) {
				animation.Play("Exit");
			}
		}
	}

	/// <summary>
	/// Returns true only when every link exists: setup shuttle, its template, troop template,
	/// attacker faction, asset and loaded prefab. Any missing link leaves no new shuttle and
	/// returns false.
	/// </summary>
	public bool SetWorld(TileWorld tileWorld)
	{
		// Remove old.
		if (shuttle != null) {
			Destroy(shuttle.gameObject);
		}

		// Set new.
		world = tileWorld;
		if (world != null && world.Setup != null) {
			TroopShuttle troopShuttle = world.Setup.Shuttle;
			if (troopShuttle != null) {
				com.torvinex.wolf.config.ShuttleTemplate template = troopShuttle.template;
				if (template != null) {
					com.torvinex.wolf.config.TroopTemplate troopTemplate = template.shuttleTemplate;
					if (troopTemplate != null) {
						if (world.Setup.Attacker != null && world.Setup.Attacker.Faction != null) {
							com.torvinex.wolf.config.UnityAsset asset = EntityTemplateCommonUtils.GetPrefab(troopTemplate, world.Setup.Attacker.Faction.Faction);
							if (asset != null) {
								Object prefab = ResourceLoader.Instance.Load(asset);
								if (prefab != null) {
									shuttle = Instantiate(prefab) as GameObject;
									if (shuttle != null) {
										SetState(ShuttleState.Prestart);
										return true;
									}
								}
							}
						}
					}
				}
			}
		}

		// Default to nothing
		return false;
	}

	/// <summary>
	/// The shuttle is not parented until Prestart ends, so it is destroyed explicitly.
	/// </summary>
	public void OnDestroy()
	{
		if (shuttle != null) {
			Destroy(shuttle.gameObject);
		}
	}

	public bool IsEnterring()
	{
		return state == ShuttleState.Entrance || state == ShuttleState.Prestart;
	}
}
