using System.Collections.Generic;

/// <summary>
/// Pushes apart the entities that carry weight (EntityPosition registers itself when its Weight is
/// positive). Every tick all forces are worked out first and only then applied, so the result does
/// not depend on which entity moves first.
/// </summary>
public class Decollider : TileWorldComponent
{
	private readonly List<EntityPosition> positions = new List<EntityPosition>();

	public void Add(EntityPosition position)
	{
		positions.Add(position);
	}

	public void Remove(EntityPosition position)
	{
		positions.Remove(position);
	}

	public override void Tick(float deltaTime)
	{
		for (int i = 0, n = positions.Count; i < n; i++) {
			positions[i].CalCollisionForces();
		}
		for (int i = 0, n = positions.Count; i < n; i++) {
			positions[i].ApplyCollisionForces(deltaTime);
		}
	}
}
