/*
 * Moves a projectile view in a straight line toward its target. Each tick it covers the share of
 * the remaining distance that the tick's time makes up of the remaining flight time.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class ProjectilePathStraight : ProjectilePath
{
	private Vector3 start;
	private Vector3 end;
	private bool firstFrame = true;
	
	public override void Init( ViewComponent entity, Vector3 startPos, Vector3 endPos, FlightPathTemplate template)
	{
		base.Init(entity, startPos, endPos, template);
		
		start = TileViewUtils.ModelToView(startPos);
		end = TileViewUtils.ModelToView(endPos);
	}
	
	
	public override void Tick(float totalTime, float currentTime, TileEntity projectile)
	{
		if( projectile != null ){
			// Fetch time since last tick.
			float delta = projectile.GetViewTimeSinceFrame();
			
			if( this.firstFrame ) {
				this.firstFrame = false;	
				obj.transform.position = start;
			}
		
			float timeInFlight = totalTime - currentTime;
			float passedTime = Mathf.Clamp(timeInFlight + delta, 0, totalTime);
			
			float passedTimeDelta = passedTime - timeInFlight;
			float timeLeftDelta = totalTime - timeInFlight;
			
			// Once the whole flight time has passed, the position is no longer changed.
			if (timeLeftDelta > 0) {
				// Example: totalTime 2, timeInFlight 1 and delta 0.25 give passedPart 0.25, a
				// quarter of the remaining gap. Reading end again every tick follows a moved
				// target.
				float passedPart = passedTimeDelta / timeLeftDelta;
				
				Vector3 flightDir = end - obj.transform.position;
				Vector3 pos = obj.transform.position + flightDir * passedPart;
				
				Vector3 newPosition = pos;
				
				flightDir = (newPosition - obj.transform.position).normalized;
					
				obj.transform.position = newPosition;
				
				Rotate( flightDir );
			}
		}
	}
	
	public override void UpdateTargetPosition(Vector3 newTargetPosition){
		end = TileViewUtils.ModelToView(newTargetPosition);
	}
}
