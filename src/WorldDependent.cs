using UnityEngine;

/// <summary>
/// Base of the view-side behaviours that work on the world being shown: View is the current
/// world view and World its world, both null while no world is shown.
/// </summary>
public class WorldDependent : MonoBehaviour
{
	public WorldView View {
		get {
			return WorldView.Current;
		}
	}

	public TileWorld World {
		get {
			WorldView view = View;
			return view != null ? view.World : null;
		}
	}
}
