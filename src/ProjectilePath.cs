using UnityEngine;
using com.torvinex.wolf.config;

public abstract class ProjectilePath
{
	public bool dontApplyRotation;
	
	protected ViewComponent obj;
	public abstract void Tick(float totalTime, float currentTime, TileEntity projectile);
	
	/// <summary>
	/// Must run before Tick, because Rotate works on the stored view object.
	/// </summary>
	public virtual void Init( ViewComponent entity, Vector3 startPos, Vector3 endPos, FlightPathTemplate template)
	{
		obj = entity;
	}

    protected void Rotate(Vector3 direction)
    {
        // A zero direction has no defined look rotation, so the current orientation is kept.
        if (direction != Vector3.zero)
        {
            if (!dontApplyRotation)
            {
                obj.transform.rotation = Quaternion.LookRotation(direction);
                // the transform is wrong by this axis, turning it around, thus this ugly hack.
                obj.transform.Rotate(Vector3.left, 90f, Space.Self);
            }
        }
    }
	
	/// <summary>
	/// Paths that don't override this keep the end point given to Init.
	/// </summary>
	public virtual void UpdateTargetPosition(UnityEngine.Vector3 newTargetPosition){
		// Do nothing by default
	}
}
