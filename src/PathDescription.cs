/*
 * Moves a preview shuttle along a timed path each frame, placed relative to this object. The
 * serializable PathProvider supplies the path and its duration and may correct this object's
 * position. Update loops time over that duration, samples the path, converts the point to view
 * space and turns the shuttle toward the path direction.
 */
using System;
using System.Linq;

using UnityEngine;

using com.torvinex.wolf.config;

public class PathDescription : MonoBehaviour
{
	[Serializable]
	public abstract class PathProvider
	{
		[HideInInspector]
		public string canvasLayoutConfigId;

		public abstract TimedPath GetPath();
		public abstract void FixPosition( Transform transform );

		public float GetLandingTime()
		{
			return GetPath().duration;
		}

		/// <summary>
		/// An unknown id falls back to the first configured layout and stores that layout's id, so
		/// later calls find it directly. With no layouts configured it returns null.
		/// </summary>
		public CanvasLayoutConfig GetCanvasLayoutConfig()
		{
			CanvasLayoutConfig config = Config.Shared.GetCanvasLayoutById( canvasLayoutConfigId );
			if ( config == null )
			{
				config = Config.Shared.canvasLayouts.FirstOrDefault();
				if ( config != null )
				{
					canvasLayoutConfigId = config.id;
				}
			}

			return config;
		}
	}

	[SerializeField]
	public PathProvider pathProvider;

	public GameObject shuttle;

	private float time = 0;
	[SerializeField]
	private bool play = true;
	[SerializeField]
	[Range ( 0, 1 )]
	private float ratio;

	public void Update()
	{
		pathProvider.FixPosition( transform );

		if ( play )
		{
			time += Time.deltaTime;
		}

		TimedPath path = pathProvider.GetPath();
		if ( shuttle && path != null )
		{
			Vector3[] unit = System.Array.ConvertAll( path.positions, p => ( p != null ) ? new Vector3( p.x, p.y, p.z ) : Vector3.zero ).ToArray();

			if ( play )
			{
				// The ratio loops once per landing time, so a 4-second path at time 5 gives 0.25.
				// While play is off, the inspector's ratio slider is used as it stands.
				ratio = ( time / pathProvider.GetLandingTime() ) % 1f;
			}
			Vector3 point = ShuttleNavigation.Evaluate( unit, ratio );
			point = TileViewUtils.ModelToView( point );
			shuttle.transform.position = transform.position + point;

			// Slerp towards path orientation
			Quaternion quatOrientation = ShuttleNavigation.GetPathOrientation( TileViewUtils.ViewToModel(shuttle.transform.forward), unit, ratio );

			if ( quatOrientation.IsValid() )
			{
				float rotError = Quaternion.Dot( shuttle.transform.rotation, quatOrientation );

				// Large errors close by 25% per frame. Once the dot product reaches 0.95, the
				// target rotation is applied directly.
				if ( rotError < 0.95f )
				{
					// Update rotation
					quatOrientation = Quaternion.Slerp( shuttle.transform.rotation, quatOrientation, 0.25f );
				}

				shuttle.transform.rotation = quatOrientation;
			}
		}
	}
}
