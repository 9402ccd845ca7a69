/*
 * Previews a troop's technique aimed at the deploy point. It draws an arrow path from the troop
 * toward the target, a validity colour, a spinning effect at the target and an optional effect at
 * the troop. GetSpawnPath builds the path and, as a side effect, sets validPath and direction;
 * GetColour and UpdateRotation read the values from the latest such call. Regenerate adds the two
 * effect models once, and Update spins and aims them each frame.
 */
using System.Collections.Generic;
using UnityEngine;

using com.torvinex.wolf.config;

public class TroopTechniqueVisualiser : TroopVisualiser
{
	private bool validPath = false;
	private Model spawn;
	private Model tech;
	private float techAnimTime;
	private bool tracksDirection = false;

	public float ARC_HEIGHT = 4;
	private Vector3 direction = new Vector3(0,0,0);

	private Color GoodColor = new Color(0.5f,0.9f,0.8f);
	private Color BadColor = new Color(0.8f,0.1f,0.2f);

	public float defaultYOffset = 1;

	protected override List<Vector3> GetSpawnPath()
	{
		List<Vector3> SpawnPath = new List<Vector3> ();
		if (troop != null) {
			TechniqueTemplate technique = EntityConfigUtils.GetTechnique (troopTemplate);
			Vector3 unitPosition = troop.CenterPosition;

			// Healer template doesn't seem to work for the CarPathFinder.
			// Easier to simply set the trajectory as just going in a pure line from the troop to the target.
			if (technique is TechniqueHealer) {
				// Healers are marked valid without a range check and get a single point at the
				// troop.
				validPath = true;

				// UnitPosition = 0. DeployPosition = 2.1 when at 2.0.
				// Go nowhere! Can be affected by the deploy position update check in UpdateRotation().
				SpawnPath.Add (TileViewUtils.ModelToView(unitPosition));
			} else {
				Vector3 deployPosition = new Vector3(deployX, deployY, 0);

				Vector3 travel = deployPosition - unitPosition;
				float offensiveRange = travel.magnitude;
				travel = travel.normalized;
				// Kept so UpdateRotation can aim the spawn effect.
				direction = TileViewUtils.ModelToView(travel);
				// Valid only when the ability's maximum range strictly exceeds the straight-line
				// distance. With no range set this is 0, so the path is never valid.
				float range = technique.abilityToCast.range == null ? 0.0f : technique.abilityToCast.range.max;
				validPath = range > offensiveRange;

				TileWorld world = troop.World;
				world.Determinism.PauseAndSaveDeterminism();

				// Warriors and scouts follow a path-finder route from troop to target, with
				// controls built from the troop and its range.
				if (technique is com.torvinex.wolf.config.TechniqueWarrior || technique is TechniqueScout) {
					CarPathFinderControls pathFindingControls = new CarPathFinderControls(troop, range);
					List<Vector2> modelPath = world.Tiles.FindPath(unitPosition, deployPosition, pathFindingControls);

					foreach (Vector2 pos in modelPath) {
						SpawnPath.Add(TileViewUtils.ModelToView(pos));
					}

				} else if (GameFeatures.Instance.Hud_AbilityArrowSpacing > 0) {
					// Gets us the same direction but we'll use the length for separation.
					bool isAirOrGunner = technique is com.torvinex.wolf.config.TechniqueAir || technique is com.torvinex.wolf.config.TechniqueGunner;
					// Parabola x2
					float x2Mult = 0, xMult = 0, constant = 0;

					float xPoint = 0;
					// For air and gunner techniques, heights follow a parabola through three
					// points: the troop's z at distance 0, ARC_HEIGHT at half the distance, and
					// the target's z at the full distance.
					if (isAirOrGunner) {
						xPoint = offensiveRange * 0.5f;
						// Spacing is arrows from troop->target
						ProjectilePathParabolic.CalcParabolaEquasion(0, unitPosition.z, xPoint,
						                                             ARC_HEIGHT * 1, offensiveRange, deployPosition.z,
						                                             out x2Mult, out xMult, out constant);
					}
					// Points are spaced along a straight line from the troop. Distance 10 with
					// spacing 2 gives 5, so i runs 0 to 5 and six points land at 0, 2, ..., 10.
					// Distance 9 gives 4.5 and stops at 8.
					float numArrows = offensiveRange / GameFeatures.Instance.Hud_AbilityArrowSpacing;

					for (int i = 0; i <= numArrows; i++)
					{
						float distanceSoFar = GameFeatures.Instance.Hud_AbilityArrowSpacing * i;
						Vector3 pos = unitPosition + travel * distanceSoFar;

						if (isAirOrGunner) {
							float z = x2Mult * (distanceSoFar * distanceSoFar) + xMult * distanceSoFar + constant;
							pos.z = z;
						}

						SpawnPath.Add(TileViewUtils.ModelToView(pos));
					}
				}

				world.Determinism.ResumeDeterminism();
			}
		} else {
			// Without a troop the path is empty and invalid.
			validPath = false;
		}
		return SpawnPath;
	}

	protected override Color GetColour()
	{
		// Valid paths use the ability's configured deploy colour when present, otherwise
		// GoodColor; invalid paths are always BadColor.
		if (validPath) {
			// Both null checks.
			if(EntityConfigUtils.GetTechnique(troopTemplate) != null &&
			   EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast != null &&
			   EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast.deployVFXColor != null) {
				return CmsConverter.ParseColor(EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast.deployVFXColor);
			}
			return GoodColor;
		} else {
			return BadColor;
		}
	}

	public override void Regenerate ()
	{
		base.Regenerate();

		UpdateSpawnOverlay ();
		UpdateTechniqueOverlay ();
	}

	void UpdateTechniqueOverlay()
	{
		if (tech == null) {
			// This should never actually be null.
			if(EntityConfigUtils.GetTechnique(troopTemplate) != null &&
				EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast != null &&
				EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast.deployTechniqueVFX != null) {
				// Created once. Here deployX and deployY map straight to x and z, with
				// defaultYOffset as the height, and later calls only move it.
				tech = EntityModelFactory.Instance.GetModelForAsset (EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast.deployTechniqueVFX, new Vector3(deployX, defaultYOffset, deployY), true);
				tech.gameObject.SetActive(true);
			}
		} else {
			tech.transform.localPosition = new Vector3(deployX, defaultYOffset, deployY);
		}
	}

	void UpdateSpawnOverlay()
	{
		// The spawn effect is created once at the troop's view position and is not moved
		// afterwards.
		if (spawn == null) {
			Vector3 unitPosition = TileViewUtils.ModelToView(troop.CenterPosition);
			if(EntityConfigUtils.GetTechnique(troopTemplate) != null &&
				EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast != null &&
				EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast.spawnTechniqueVFX != null) {

				spawn = EntityModelFactory.Instance.GetModelForAsset (EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast.spawnTechniqueVFX, unitPosition, true);
				spawn.gameObject.SetActive(true);
				// tracksDirection turns on the per-frame aiming in UpdateRotation.
				tracksDirection = EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast.spawnVFXTracksDeployDir;
			}
		}
	}

	void UpdateRotation ()
	{
		if (tech != null) {
			// Unscaled time keeps the spin at real-time speed when the game is sped up, slowed
			// down or paused.
			techAnimTime += Time.unscaledDeltaTime;
			// Spins at 20 degrees per second, wrapped to 0..360: after 4.5 s the effect is at 90
			// degrees.
			float degs = (techAnimTime * 20) % 360;
			tech.transform.localRotation = Quaternion.AngleAxis(degs, Vector3.up);
		}
		// Aiming is skipped while direction is zero, which it stays until a non-healer path is
		// built.
		if (spawn != null && tracksDirection && direction != Vector3.zero) {
			spawn.transform.localRotation = Quaternion.LookRotation(direction, Vector3.up);
		}
	}

	protected override void Update ()
	{
		base.Update ();
		UpdateRotation ();
	}

	protected override void RemoveSelf ()
	{
		if (tech != null) {
			Destroy (tech.gameObject);
		}
		if (spawn != null) {
			Destroy (spawn.gameObject);
		}
		base.RemoveSelf();
	}

	protected override GameObject GetArrowPrefab ()
	{
		if(EntityConfigUtils.GetTechnique(troopTemplate) != null &&
			EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast != null &&
			EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast.deployArrowVFX != null) {
			// The returned object is a fresh model instance, which GetOrCreateArrow then clones
			// for each new arrow.
			Model modelForAsset = EntityModelFactory.Instance.GetModelForAsset(EntityConfigUtils.GetTechnique(troopTemplate).abilityToCast.deployArrowVFX, null, true);
			return modelForAsset.gameObject;
		} else {
			return base.GetArrowPrefab();
		}
	}
}
