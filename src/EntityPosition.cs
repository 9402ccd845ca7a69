using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class EntityPosition : EntityComponent
{
#region Members

	protected Vector3 center;
	private Vector3 centerOffset;
	private float tileRadius;

	/// <summary>
	/// Starts at one so an entity is collidable by default; a zero PhysicalRadius releases this
	/// once during SetParent, and each RetainCollider must be paired with a ReleaseCollider.
	/// </summary>
	private int collidableRetainCount = 1;
	public float Weight;

	public bool CollidesWithTroops = true;
	public bool CollidesWithBuildings = true;
	public bool CollidesWithWalls = true;

	public event Action<EntityPosition> Moved;
	public event Action GivenUpTiles;
	public event Action PreUpdateTiles;

	private Vector2 collisionForce;

	private bool _flyingOverride;

	private float minPenetration;
	private float decollisionSeparation;
	private float fastMultiplier;
	private float slowMultiplier;

	#endregion

#region Properties

	// the position of the center of this entity in pixels, adjusted for each position type
	public Vector3 Center { get { return center; } }

	// the position of the top-left of this entity in pixels
	public Vector3 TopLeft { get { return GetTopLeftFrom(center); } }

	public float PhysicalRadius { get; private set; }

	public int TileWidth { get; private set; }
	public int TileHeight { get; private set; }

	// Position
	public bool Collidable { get { return collidableRetainCount > 0; } }

	/// <summary>
	/// This value is the number of units (voxels) an entity is elevated above the ground. In addition to the position
	/// having a Z value that is offset by this amount, it also allows the entity to fly.
	/// </summary>
	public float FlightHeight { get; private set; }
	/// <summary>
	/// The override lets an entity count as flying with zero FlightHeight; collision only pairs
	/// entities whose Flying values match.
	/// </summary>
	public bool Flying { get { return FlightHeight > 0 || _flyingOverride; } }
	public void SetFlyingOverride(bool flyRide){
		this._flyingOverride = flyRide;
	}

	/// <summary>
	/// Determines whether any of the tiles that this entity inhabits update their respective collection of entities.
	/// Entities that are akin to projectiles or rubble should have this set to false to prevent useless updates. For
	/// those entities, they likely are pooling objects (because of the high frequency of instantiation when
	/// projectiles are fired) that will not return to their respective tile's inventory when put back in the pool.
	/// </summary>
	public bool UpdateTiles { get; private set; }

	/// <summary>
	/// This value is used to determine which direction the object is facing.
	/// </summary>
	public Vector3 Facing { get; private set; }

	/// <summary>
	/// This value is the previous direction the entity was facing.
	/// </summary>
	public Vector3 LastFacing { get; private set; }

	/// <summary>
	/// All the container references that this entity has.
	/// </summary>
	public List<TileContainer> AllTileContainers { get; protected set; }

#endregion

	public EntityPosition()
	{
		UpdateTiles = true;
		Facing = Vector3.down;
	}

	public override void SetParent(TileEntity parent)
	{
		// The separation settings are read before base.SetParent so they are set before any tile
		// registration or decollision runs.
		this.minPenetration = GameFeatures.Instance.Separation_MinPenetration;
		this.decollisionSeparation = GameFeatures.Instance.Separation_Force;
		this.fastMultiplier = GameFeatures.Instance.Separation_FastMultiplier;
		this.slowMultiplier = GameFeatures.Instance.Separation_SlowMultiplier;
		base.SetParent(parent);

		PhysicalRadius = EntityTemplateCommonUtils.GetPhysicalRadius(Template);
		tileRadius = 0.1f; // use a minimum value to registering with tiles

		BuildingTemplate buildingCfg = TemplateAsBuilding;
		if (buildingCfg != null)
		{
			TileWidth = buildingCfg.width;
			TileHeight = buildingCfg.height;

			int tileWidth = Mathf.Max(1, TileWidth);
			int tileHeight = Mathf.Max(1, TileHeight);
			// Buildings with zero width or height still get a half-tile offset; for a 3x2 building
			// the center sits 1.5, 1 tiles from the top-left.
			centerOffset = new Vector3(tileWidth * 0.5f, tileHeight * 0.5f, 0);
			center += centerOffset;
			SafePosition();
            
			if (TileWidth > 0 && TileHeight > 0)
			{
				// Uses the radius of a square with the footprint's area, so a 3x3 building gets
				// 1.5 and a 2x8 building gets 2.
				tileRadius = Mathf.Sqrt(TileWidth * TileHeight) / 2;
			}
			else
			{
				tileRadius = Mathf.Max(tileRadius, PhysicalRadius);
			}

			if (buildingCfg.type == BuildingType.Obstacle)
			{
				// Obstacles register one extra tile ring beyond their footprint.
				tileRadius += 1;
			}
		}
		else
		{
			if (Template is TroopTemplate)
			{
				FlightHeight = TroopUtils.GetFlightHeight(TemplateAsTroop);
				// Flight height is folded into center.z, so Center of a flying troop is already
				// elevated.
				center.z += FlightHeight;

				if (PhysicalRadius > 0)
				{
					Weight = 1;
				}
			}
			else if (Template is ProjectileTemplate)
			{
				// Projectiles never register in tiles; see UpdateTiles.
				UpdateTiles = false;
			}

			tileRadius = Mathf.Max(tileRadius, PhysicalRadius);
		}

		if (Weight > 0)
		{
			World.Decollider.Add(this);
		}

		if (PhysicalRadius == 0)
		{
			ReleaseCollider();
		}

		// Capacity is the area of the bounding square, e.g. tileRadius 1.5 reserves 9 entries.
		AllTileContainers = new List<TileContainer>((int)Mathf.Ceil(Mathf.Pow(tileRadius * 2, 2)));
		// addOnly on first registration, since the entity holds no containers yet.
		UpdateTileContainers(null, true);
	}

	/// <summary>
	/// Sets the position of the center of this entity.
	/// </summary>
	public void SetCenterPosition(float x, float y, float z = 0)
	{
		center.x = x;
		center.y = y;
		center.z = z;
		SafePosition();

		// Don't call OnPositionChanged until the entity has been "Initialized"
		if(Entity != null)
		{
			UpdateTileContainers();
			AnnouceMoved();
		}
	}

	/// <summary>
	/// Sets the position of the center of this entity.
	/// </summary>
	public void SetCenterPosition(Vector3 p)
	{
		center = p;
		SafePosition();
		
		// Don't call OnPositionChanged until the entity has been "Initialized"
		if(Entity != null)
		{
			UpdateTileContainers();
			AnnouceMoved();
		}
	}

	/// <summary>
	/// Sets the position of the top-left of this entity.
	/// </summary>
	public void SetTopLeftPosition(float x, float y, float z = 0)
	{
		center.x = x + centerOffset.x;
		center.y = y + centerOffset.y;
		center.z = z + centerOffset.z;
		SafePosition();

		// Don't call OnPositionChanged until the entity has been "Initialized"
		if (Entity != null)
		{
			UpdateTileContainers();
			AnnouceMoved();
		}
	}

	public Vector3 GetTopLeftFrom(Vector3 centerParm)
	{
		return centerParm - centerOffset;
	}

	public void Translate(Vector3 v)
	{
		Vector3? previousPosition = null;
		// Small steps (length under about 1.41) pass the previous center so the scan covers old
		// and new spots together without unregistering first; larger jumps unregister everything
		// and rescan only the new area.
		if (v.sqrMagnitude < 2.0f)
		{
			previousPosition = center;
		}

		center += v;
		SafePosition();
		UpdateTileContainers(previousPosition); // only do full update if they moved a little
		AnnouceMoved();
	}

	public bool TranslateWithCollisions(Vector3 v, bool ignoreWalls = false, bool ignoreBuildings = false, bool ignoreTroops = false)
	{
		Vector3? previousPosition = null;
		if (v.sqrMagnitude < 2.0f)
		{
			previousPosition = center;
		}

		center += v;
		SafePosition();
		UpdateTileContainers(previousPosition); // only do full update if they moved a little
		CalCollisionForces(ignoreWalls, ignoreBuildings, ignoreTroops);
		// Any collision push is applied at once through Translate; the result tells whether the
		// entity was pushed.
		bool pushed = ApplyCollisionForces(0);
		if (!pushed) AnnouceMoved();
		return pushed;
	}

	private void AnnouceMoved()
	{
		if(Moved != null) Moved(this);
	}

	public void FaceToTarget()
	{
		if (TargetEntity != null)
		{
			FacePosition(TargetEntity.CenterPosition);
		}
	}

	public void FacePosition(Vector3 targetPos)
	{
		FaceVector(targetPos - CenterPosition);
	}

	public void FaceVector(Vector3 targetVector, bool includeZ = false)
	{
		if (includeZ)
		{
			if (targetVector != Vector3.zero)
			{
				Facing = targetVector.normalized;
			}
		}
		else
		{
			// Ignores purely vertical or zero vectors so facing keeps its last horizontal
			// direction.
			if (targetVector.x != 0 || targetVector.y != 0)
			{
				targetVector.z = 0;
				Facing = targetVector.normalized;
			}
		}
	}

	public void RetainCollider()
	{
		++collidableRetainCount;
	}

	public void ReleaseCollider()
	{
		--collidableRetainCount;
	}

	public TilePosition Tile
	{
		get
		{
			Vector3 pixel = TopLeft;
			// Casting truncates toward zero, which equals floor only for non-negative coordinates.
			return new TilePosition((int)pixel.x, (int)pixel.y); // trim fractionals
		}
	}

	public float GetDistanceSquared(TileEntity entity)
	{
		return Vector3.SqrMagnitude(this.Center - entity.CenterPosition);
	}

	public float GetDistance(TileEntity entity)
	{
		return Vector3.Distance(this.Center, entity.CenterPosition);
	}

	public float GetDistance(Vector3 pos)
	{
		return Vector3.Distance(this.Center, pos);
	}

	public float GetDistanceFromOuter(Vector3 pos)
	{
		return GetDistance(pos) - PhysicalRadius;
	}

	public float GetDistanceFromOuterToOuter(TileEntity entity)
	{
		return GetDistance(entity) - entity.Position.PhysicalRadius - PhysicalRadius;
	}

	public bool IsInRange(Vector3 pos, float distance)
	{
		return Vector3.SqrMagnitude(this.Center - pos) <= distance * distance;
	}

	public bool IsInRange(TileEntity entity, float distance)
	{
		return Vector3.SqrMagnitude(this.Center - entity.CenterPosition) <= distance * distance;
	}

	public bool IsInRangeFromOuter(Vector3 pos, float distance)
	{
		// The radius is added to the range before squaring.
		distance += PhysicalRadius;
		return Vector3.SqrMagnitude(this.Center - pos) <= distance * distance;
	}

	#region LayoutEntity methods

	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		Vector3 pos = TopLeft;
		to.x = pos.x;
		to.y = pos.y;
	}

	#endregion
#region Collision Detection

	#region General

	public void CalCollisionForces(bool ignoreWalls = false, bool ignoreBuildings = false, bool ignoreTroops = false, bool calculateBothWays = false, HashSet<TileEntity> entitiesToIgnore = null)	
	{
		this.collisionForce.Set(0,0);
		if (!Collidable) return;

		bool flying = this.Flying;
		Vector2 position2D = new Vector2 (this.Center.x, this.Center.y);


		// Only the entities registered in the tile under the center are tested, so contacts must
		// come from the other entity's registration radius reaching that tile.
		TileContainer currentTile =  Tiles.Get(Mathf.FloorToInt(position2D.x),Mathf.FloorToInt(position2D.y));

		if (currentTile == null) return;
		
		List<TileEntity> baseList = currentTile.EntitiesByBlock;
		
		for (int i = 0, L = baseList.Count; i < L; i++) 
		{
			TileEntity entity = baseList[i];
			if(entity == this.Entity) continue; // ignore itself
			if(entitiesToIgnore != null && entitiesToIgnore.Contains(entity)) continue; // ignore collision entities from input

			EntityPosition theParentPosition = entity.Position;
			// Flying and ground entities never push each other.
			if(!theParentPosition.Collidable || theParentPosition.Flying != flying) continue;
			if (ignoreWalls && entity.IsWall()) continue;
			if (ignoreBuildings && entity.TemplateAsBuilding != null) continue;
			if (ignoreTroops && entity.TemplateAsTroop != null) continue;
			// Shuttles neither push nor get pushed.
			if(entity.ShuttleTemplate != null || this.Entity.ShuttleTemplate != null) continue;

			Vector2 otherPos = new Vector2 (theParentPosition.Center.x, theParentPosition.Center.y);

			//detect collision
			float minSeparation = (this.PhysicalRadius + theParentPosition.PhysicalRadius)*GameFeatures.Instance.Separation_RadiusMultiplier;
			float minSeparationSq = minSeparation * minSeparation;

			//get forces
			Vector2 separation = otherPos - position2D;
			float separationSq = separation.SqrMagnitude();
			
			//apply collision to this one
			DoCollisionCalc(Entity, entity, separationSq, minSeparationSq, minSeparation, separation);
			

			if (calculateBothWays)
			{
				// Perform the calculations the other way around too
				if (!theParentPosition.CollidesWithWalls && Entity.IsWall()) continue;
				if (!theParentPosition.CollidesWithBuildings && Entity.TemplateAsBuilding != null) continue;
				if (!theParentPosition.CollidesWithTroops && Entity.TemplateAsTroop != null) continue;

				DoCollisionCalc(entity, Entity, separationSq, minSeparationSq, minSeparation, -separation);
			}
		}
		
		//adjust nect position by the vector we just calculated
		if(Weight != 0)
		{
			// Heavier entities are pushed less; a zero Weight leaves the summed force unscaled.
			collisionForce /= Weight;
		}
	}

	private void DoCollisionCalc(TileEntity thisEntity, TileEntity otherEntity, float separationSq, float minSeparationSq, float minSeparation, Vector2 separation)
	{
		EntityPosition otherPosition = otherEntity.Position;
		if (separationSq <= 0)
		{
			//To counter when two units are spawned in the same place, divide by zero errors
			Logger.WarnCh("tileworld", "Troops in same place! " + Entity + " " + otherEntity);
			float random = World.Random.GetFloat();
            // Sign of a value in [0,1) times 10000 is always +1 here, so x always moves by one
            // 64th of a tile; y varies between -0.0625 and 0.0625.
            thisEntity.Position.collisionForce.x += Mathf.Sign(random * 10000) * 0.0625f; // *0.5, but 64th the pixelsize
            thisEntity.Position.collisionForce.y += (random * 2 - 1) * 0.0625f; // not really useful, but works to eventually separate them
		}
		else if (separationSq < minSeparationSq)
		{
			// we take the square roots of the separation to get the penetration of the first unit into the second
			// this gets used to get the velocity of the two moving boxes, which lets us get the main forces.
			float unitPenetration = Mathf.Sqrt (separationSq);
			//at this point we need to oven lap the bounding boxes
			float penetration = minSeparation - unitPenetration;
			
			//Make sure we at least move a little bit off;
			if (penetration < this.minPenetration) penetration = this.minPenetration;
			
			
			// Dividing by the current distance lets the separation vector be scaled to a push of
			// length penetration.
			float force = penetration / unitPenetration;
			//I don't want mass to control the force rather the velocity of the other entity controling it, also I don't want it to go crazy.
			
			if (otherPosition.Weight <= 0)
			{
				// Weightless entities such as walls push five times harder so troops leave them
				// quickly.
				force =force * 5;//Multilpy by 5 to make them move out of a wall collision
			}
			else
			{
				force = force * otherPosition.Weight;
				float moreForce;
				// Positive when the other entity moves faster than this one; the 0.001 dead zone
				// keeps near-equal speeds unscaled.
				moreForce =  otherEntity.Navigation.Velocity.sqrMagnitude - thisEntity.Navigation.Velocity.sqrMagnitude;
				if(moreForce < -0.001f)
				{
					force *= fastMultiplier;
				}
				else if(moreForce > 0.001f)
				{
					force *= slowMultiplier;
				}
				
			}
			
			//create collision vector
			separation *= force;
			//apply forces
			thisEntity.Position.collisionForce -= separation;
		}
	}

	public bool ApplyCollisionForces(float deltaTime)
	{
		if(collisionForce.x != 0 || collisionForce.y != 0)
		{
			// deltaTime is not used; the push distance depends only on the force and the
			// separation setting.
			Vector3 position = new Vector3(collisionForce.x * decollisionSeparation,collisionForce.y * decollisionSeparation);
			Translate (position);
			return true;
		
		}

		return false;
	}

#endregion
#endregion

	public override void OnRemoved()
	{
		base.OnRemoved();
		UnregisterFromTileContainers();
		// Mirrors the Decollider registration in SetParent, which only happens for positive
		// Weight.
		if (Weight > 0)
		{
			World.Decollider.Remove(this);
		}
	}

	/// <summary>
	/// For when we don't want an entity to take up tile space.
	/// </summary>
	public void GiveUpTiles()
	{
		if(UpdateTiles)
		{
			UnregisterFromTileContainers();
			UpdateTiles = false;
			if(GivenUpTiles != null) GivenUpTiles();
		}
	}

	public void TakeUpTiles()
	{
		if(!UpdateTiles)
		{
			UpdateTiles = true;
			UpdateTileContainers();
		}
	}

	private void UpdateTileContainers(Vector3? previousPosition = null, bool addOnly = false)
	{
		// Entities that gave up their tiles or never hold them skip all container bookkeeping.
		if(!UpdateTiles)
		{
			return;
		}

		// Listeners run before any container changes.
		if (PreUpdateTiles != null) PreUpdateTiles();


		// Handle Tiles
		float radius = tileRadius;

		int startX, startY, endX, endY;
		if(previousPosition != null)
		{
			Vector3 previousCenter = (Vector3)previousPosition;
			startX = Mathf.FloorToInt(Mathf.Min(center.x, previousCenter.x) - radius);
			startY = Mathf.FloorToInt(Mathf.Min(center.y, previousCenter.y) - radius);
			endX = Mathf.FloorToInt(Mathf.Max(center.x, previousCenter.x) + radius);
			endY = Mathf.FloorToInt(Mathf.Max(center.y, previousCenter.y) + radius);
		}
		else
		{
			UnregisterFromTileContainers();
			startX = Mathf.FloorToInt(center.x - radius);
			startY = Mathf.FloorToInt(center.y - radius);
			endX = Mathf.FloorToInt(center.x + radius);
			endY = Mathf.FloorToInt(center.y + radius);
		}

		// Below is just a distance check algorithm, but optimized so that we efficiently calculate distance sqr instead
		// square rooting a large distance to center Dist = || (center - direction) || = sqrt( dx^2 + dy^2 ), but with a
		// sprinkle of magic for a really fast optimization.

        // Radius is calculated in tiles, not pixels
        float yTileToCenter = startY + 0.5f - center.y;
        
        float yDistToCenterSq = yTileToCenter * yTileToCenter;
        float yDeltaDistToCenter = 2 * yTileToCenter + 1;


		for (int y = startY; y <= endY; ++y) {
	
            float xTileToCenter = startX + 0.5f - center.x;

            float xDistToCenterSq = xTileToCenter * xTileToCenter;
            float xDeltaDistToCenter = 2 * xTileToCenter + 1;

			for (int x = startX; x <= endX; ++x, ++xTileToCenter, xDistToCenterSq += xDeltaDistToCenter, xDeltaDistToCenter += 2) {
				TileContainer currentTileContainer = Tiles.Get(x, y);
				if (currentTileContainer != null)
				{
					// The container decides to add, keep or remove the entity from the squared
					// distance between tile center and entity center; AllTileContainers tracks
					// exactly the containers that report added or removed.
					switch (currentTileContainer.UpdateCollidableEntity(Entity, (xDistToCenterSq + yDistToCenterSq), addOnly, PhysicalRadius))
					{
						case TileContainer.UpdateCollidableResult.Added:
							AllTileContainers.Add(currentTileContainer);
							break;
						case TileContainer.UpdateCollidableResult.Removed:
							AllTileContainers.Remove(currentTileContainer);
							break;
					}
				}
			}
				
			yTileToCenter += 1;
			yDistToCenterSq += yDeltaDistToCenter;
			yDeltaDistToCenter += 2;
		}
	}

	public bool IsCenterPositionWithinTileBounds(Vector3 centerPosition)
	{
        // Check just the corners (same strategy as removal of TileEntityContainer tiles in UpdateCollidableEntity using Floor and Ceil)
	    int startX = Mathf.FloorToInt(centerPosition.x - tileRadius);
        int startY = Mathf.FloorToInt(centerPosition.y - tileRadius);
        // For tileRadius 1.5 the span is 3 tiles, so the far corner is start + 2.
        int diameter = Mathf.CeilToInt(tileRadius * 2) - 1; // Subtract one since both ends of range are inclusive
		
        return Tiles.InRange(startX, startY) && Tiles.InRange(startX + diameter, startY + diameter) && Tiles.InRange(startX, startY + diameter) && Tiles.InRange(startX + diameter, startY);
	}
	
	public void ForEachTileAroundCenterPosition(Vector3 centerPosition, Action<TileContainer> callback)
	{
        int startX = Mathf.FloorToInt(centerPosition.x - tileRadius);
        int startY = Mathf.FloorToInt(centerPosition.y - tileRadius);
        float diameter = tileRadius * 2;
        float endX = startX + diameter;
        float endY = startY + diameter;

        // The float end bound gives the same count as the inclusive integer span in
        // IsCenterPositionWithinTileBounds.
        for (int x = startX; x < endX; x++) {
            for (int y = startY; y < endY; y++) {
				TileContainer currentTileContainer = Tiles.Get(x, y);
				if (currentTileContainer != null)
				{
					callback(currentTileContainer);
				}
			}
        }
	}

	public bool IsTileWithinBounds(int tileX, int tileY)
	{
		int startX = Mathf.FloorToInt(center.x - tileRadius);
		int startY = Mathf.FloorToInt(center.y - tileRadius);
		float diameter = tileRadius * 2;
		return tileX >= startX && tileX < startX + diameter && tileY >= startY && tileY < startY + diameter; // bounding box
	}

	private void UnregisterFromTileContainers()
	{
        // Iterates backwards so RemoveEntity can touch the list while it shrinks.
        for (int i = AllTileContainers.Count - 1; i >= 0; --i)
		{
            AllTileContainers[i].RemoveEntity(Entity);
		}
		AllTileContainers.Clear();
	}

	// EntityComponent

	public override void Tick(float deltaTime)
	{
		base.Tick(deltaTime);

		// LastFacing holds the facing from before this tick's updates.
		LastFacing = Facing;

		if (Entity.Navigation != null)
		{
			Entity.Navigation.HandleGravity(deltaTime);
		}

	}

	void SafePosition()
	{
		// Rounding to two decimals keeps positions reproducible across repeated small moves.
		center.x = ApeMath.Round(center.x, 2);
		center.y = ApeMath.Round(center.y, 2);
		center.z = ApeMath.Round(center.z, 2);
	}
}
