using UnityEngine;

/// <summary>
/// Base of the view-side behaviours that work on the world being shown: World is the primary
/// world, or null while there is none.
/// </summary>
public class WorldDependent : MonoBehaviour
{
	public TileWorld World {
		get {
			return TileWorld.Primary;
		}
	}
}
