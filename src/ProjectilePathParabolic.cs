/*
 * Moves a projectile view from start to end along a vertical parabola. Each tick, horizontal
 * motion closes a share of the remaining gap to the target, while height is read from a quadratic
 * fitted once in Init. The focus height must be set with SetFocusHeight before Init, because the
 * parabola is only computed there.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class ProjectilePathParabolic : ProjectilePath
{
	private Vector3 start;
	private Vector3 end;
	private Vector3 startXY;
	private Vector3 endXY;
	
	private float lastTimeInFlight;
	private float totalDist;
	
	//real world values
	private float focusHeight;
	
	//parabolic
	private float A,B,C;
	private bool firstFrame = true;
	
	public override void Init( ViewComponent entity, Vector3 startPos, Vector3 endPos, FlightPathTemplate template)
	{
		base.Init(entity, startPos, endPos, template);
	
		start = TileViewUtils.ModelToView(startPos);
		end = TileViewUtils.ModelToView(endPos);
	
		startXY = new Vector3(start.x, 0, start.z);
		endXY = new Vector3(end.x, 0, end.z);
		
		RecalculateParabola();
	}

	public override void Tick(float totalTime, float currentTime, TileEntity projectile)
	{
		if( projectile != null ) {
			// Fetch time since last tick.
			float delta = projectile.GetViewTimeSinceFrame();
	
			if( this.firstFrame ) {
				this.firstFrame = false;	
				obj.transform.position = startXY;
			}

			float timeInFlight = totalTime - currentTime;
			// Example: totalTime 2, currentTime 1 and delta 0.5 give passedTime 1.5. The clamp
			// keeps it between 0 and the full flight time.
			float passedTime = Mathf.Clamp(timeInFlight + delta, 0, totalTime); // total fly time
			
			float passedTimeDelta = passedTime - lastTimeInFlight;
			float timeLeftDelta = totalTime - lastTimeInFlight;
			lastTimeInFlight = passedTime;
			if (timeLeftDelta > 0) {
				// With lastTimeInFlight 1 and passedTime 1.5, passedPart is 0.5/1, so half the
				// remaining horizontal gap is covered. Re-aiming at endXY every tick lets the
				// projectile follow a moved target.
				float passedPart = passedTimeDelta / timeLeftDelta;

				// Update position in XY
				Vector3 flightDirXY = endXY - obj.transform.position;
				Vector3 posXY = obj.transform.position + flightDirXY * passedPart;
			
				// Apply parabola to adjust height
				float passedDist = totalDist * (passedTime / totalTime);
				// Height uses the time share of the fitted distance: totalDist 10 at half the
				// flight time gives x 5, where the curve reaches focusHeight.
				float passedHeight = A * passedDist * passedDist + B * passedDist + C;
			
				Vector3 newPosition = posXY;
				newPosition.y = passedHeight;
				
				flightDirXY = (newPosition - obj.transform.position).normalized;
			
				obj.transform.position = newPosition;
				
				Rotate( flightDirXY );

			}
		}
	}
	
	private void RecalculateParabola() {
		totalDist = Vector3.Distance(endXY, startXY);
		float startEndDistHalf = totalDist * 0.5f;

		A = 0; 
		B = 0; 
		C = 0;
		
		// Fits the curve through (0, start height), (midpoint, focus height) and (totalDist, end
		// height).
		CalcParabolaEquasion(0,		start.y, 	startEndDistHalf, 	focusHeight, 	totalDist, 		end.y, out A, out B, out C);
	}

	public static void CalcParabolaEquasion(
		float x1, float y1,
		float x2, float y2,
		float x3, float y3, 
		out float A, out float B, out float C)
	{
		// If two x values are equal, as when totalDist is 0, denom is 0 and the float divisions
		// give infinity or NaN instead of throwing.
		float denom 	= (x1 - x2) * (x1 - x3) * (x2 - x3);
		A				= (x3 * (y2 - y1) + x2 * (y1 - y3) + x1 * (y3 - y2)) / denom;
		B	 			= (x3*x3 * (y1 - y2) + x2*x2 * (y3 - y1) + x1*x1 * (y2 - y3)) / denom;
		C	 			= (x2 * x3 * (x2 - x3) * y1 + x3 * x1 * (x3 - x1) * y2 + x1 * x2 * (x1 - x2) * y3) / denom;		
	}
	
	public void SetFocusHeight(float focusHeight) {
		this.focusHeight = focusHeight;
	}
	
	/// <summary>
	/// Only the horizontal target moves; the fitted height curve is kept as it was.
	/// </summary>
	public override void UpdateTargetPosition(Vector3 newTargetPosition){
		// update end position based on the new target position of the target
		end = TileViewUtils.ModelToView(newTargetPosition);
		endXY = new Vector3(end.x, 0f, end.z);
	}
}
