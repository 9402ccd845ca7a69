using System;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.config;

public class ProjectilePathRocket : ProjectilePath
{
	private FlightPathRocket template;
	
	private float[] heightPathUnused;
	private Vector2[] heightPath;
	private Vector2[] flightPath;
	
	private float focusHeight;
	
	/// <summary>
	/// Null until the first positioned tick, so that tick sets no rotation.
	/// </summary>
	private Vector3? lastPos;
	
	public override void Init( ViewComponent entity, Vector3 startPos, Vector3 endPos, FlightPathTemplate temp)
	{
		base.Init(entity, startPos, endPos, temp);
	
		template = temp as FlightPathRocket;
		
		// actual values
		focusHeight = template.peakHeight;
		
		float distToEnemy = -1f;
		
		if( entity!=null && entity.Entity != null){
			ProjectileTemplate projTemplate = entity.Entity.Template as ProjectileTemplate;
			if( projTemplate != null ){
				// if height is 0, it flies on surface and does not need any special treatment
				// (otherwise we can not use the focus height distance stated in template, 
				// because the template in test cases is always some dummy values)
				if( focusHeight > 0f ){
					float focusHeightUpperBound = projTemplate.focusHeightDistance;
					
					if( distToEnemy < 0f ) 
						distToEnemy = Vector3.Distance(startPos, endPos);
					
					// The peak shrinks linearly inside focusHeightDistance. Example: limit 10 and
					// distance 5 halve the peak.
					if( distToEnemy < focusHeightUpperBound && focusHeightUpperBound>0f) {
						// Scale the focus height down, relative to the distance.
						focusHeight *= distToEnemy / focusHeightUpperBound;
					}
				}				
			}
		}

		CalcPaths(startPos, endPos);
	}
	
	private void CalcPaths(Vector3 startPos, Vector3 endPos){

		Vector3 startEndDir = endPos - startPos;
		float startEndDist = startEndDir.magnitude;
		Vector3 startEndDirNormalized = startEndDir.normalized;
		float riseDistance = template.riseDistance;	// Total distance of the path rising, in units.
		float dropDistance = template.dropDistance;	// Total distance of the path falling, in units.
		float focusHeight = this.focusHeight;	// Peak height of the path.

		// Scale down when the distance to the enemy is low;
		if ( startEndDist < (riseDistance + dropDistance) ) {
			// How much of the full path (in absolute world space) do we have room for?
			// A rocket that is close to its target can only fly so high, if moving asymptotically towards the target the whole time.
			float scaleDown = startEndDist / (riseDistance + dropDistance);
			focusHeight *= scaleDown;	// Can only fly so high.
			riseDistance = startEndDist * 0.5f;
			dropDistance = startEndDist * 0.5f;
		}
		
		List<Vector2> flightPath = new List<Vector2>();
		List<Vector2> heightPath = new List<Vector2>();
		
		// One node per world unit from the start. Example: distance 3.5 gives i = 0..4, with the
		// last node past endPos.
		for( int i=0; i<startEndDist + 1; ++i)
		{
			// XY plane path
			Vector3 curNode = startPos + startEndDirNormalized * i;
			// Each node is offset by up to ±variance on model x and y.
			curNode.x = curNode.x + UnityEngine.Random.Range(-template.variance, template.variance);
			curNode.y = curNode.y + UnityEngine.Random.Range(-template.variance, template.variance);

			flightPath.Add( new Vector2(curNode.x, curNode.y) );

			// Z coordinate
			float heightScaleMult = 1f;
			// The multiplier ramps 0 to 1 over riseDistance and 1 to 0 over the last dropDistance.
			// At i = 0 it is 0, so the height is exactly startPos.z.
			if(i<riseDistance)
				// closer to beginning
				heightScaleMult = i/riseDistance;
			else if( (startEndDist - i) < dropDistance )
				// closer to end
				heightScaleMult = (startEndDist - i)/dropDistance;
			
			float realHeight = startPos.z + (focusHeight + UnityEngine.Random.Range(-template.variance, template.variance)) * heightScaleMult;
			// x holds the node index, so both splines share the same parameter t.
			heightPath.Add( new Vector2(i, realHeight) );
		}
		
		this.heightPath = heightPath.ToArray();
		this.flightPath = flightPath.ToArray();
	}
	
	public override void Tick(float totalTime, float currentTime, TileEntity projectile)
	{
		if( flightPath != null && heightPath != null && projectile != null){
			// Fetch time since last tick.
			float delta = projectile.GetViewTimeSinceFrame();
			// currentTime counts down, and subtracting the frame delta moves it forward to this
			// frame.
			currentTime -= delta;
			
			// Calculate our position along the path.
			float t = (totalTime - currentTime) / totalTime;
			
			// Past totalTime, t exceeds 1 and the rocket is no longer moved.
			if( t <=1 ){
				
				// Maps 0..1 onto node indices. Example: 5 nodes and t 0.5 give 2.
				t *= flightPath.Length-1;
				
				Vector2 posXY = Spline.CatmullRomWithOvershoot(flightPath,
					t,
					1,
					1);
				
				Vector2 posZ = Spline.CatmullRomWithOvershoot(heightPath,
					t,
					1,
					1);
				
				// Model x,y map to view x,z and path height to view y, without
				// TileViewUtils.ModelToView.
				Vector3 position = new Vector3(
					posXY.x,
					posZ.y,
					posXY.y
				);
				
				obj.transform.position = position;
				// A direction needs two positions, so the first tick only records one.
				if (lastPos.HasValue) {
					Rotate(position - lastPos.Value);
				}
				lastPos = position;
			}
		}
		
	}

	protected virtual void RenderDebugPath()
	{
	}
}
