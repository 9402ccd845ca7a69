/*
 * Base for deploy radius cursors. Update turns the mouse position into a deploy point. The point
 * is valid only with at most one touch, and when UI covers the touch, only if the subclass allows
 * passing through. UpdatePosition then moves the circle and the overlay. Deployed and Cancelled
 * destroy the cursor and tell the overlay the outcome, except that a deploy with HasSpent set
 * destroys the overlay instead.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DeployRadiusView : MonoBehaviour {
	public Transform MaxObj;
	public DeployOverlayUI OverlayUIPrefab;
	public bool HasSpent;
	protected DeployOverlayUI overlayUI;
	private float Scale = 1f;
	private float _Range = 6f;
	public float Range { get { return _Range; } private set { _Range = value; } }

	protected virtual void Update () {
		if ( !WorldView.Current || TileWorld.Primary == null ) 
			return;
		
		var worldPoint = TileWorld.Primary.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, false);
		var valid = Input.touchCount <= 1;
		if (valid && RootUI.IsTouchBlockedByUI())
		{
			valid = CheckIfCanPassThroughUI();
		}
		
		UpdatePosition(worldPoint, valid);
	}

	protected virtual bool CheckIfCanPassThroughUI()
	{
		return false;
	}

	protected virtual void UpdatePosition(Vector3 worldPoint, bool valid) {
		transform.position = TileViewUtils.ModelToView(worldPoint);
		if (overlayUI)
			overlayUI.UpdatePosition(worldPoint, valid);
	}
	
	public DeployOverlayUI GetOrCreateOverlay() {
		// The overlay is created under the root UI once, and only when a prefab is set.
		if (!overlayUI && OverlayUIPrefab)
			overlayUI = RootUI.AddPrefab<DeployOverlayUI>(OverlayUIPrefab.gameObject);
		return overlayUI;
	}

	public virtual void Deployed() {
		SetHighlightEntities(null);
		if ( overlayUI ) {
			if ( HasSpent )
			{
				Destroy(overlayUI.gameObject);
			}
			else
			{
				overlayUI.Deployed();
			}
		}
		Destroy( gameObject );
	}

	public virtual void Cancelled() {
		SetHighlightEntities(null);
		if (overlayUI)
			overlayUI.Cancelled();
		Destroy( gameObject );
	}

	protected void SetRange( float max ) {
		Range = max;
		/*
		 * Hide if max is 0 (human troop building deploy circle). 
		 */
		if ( MaxObj ) {
			// Radii below 1 hide the circle; otherwise its scale comes from GetScale, so a range
			// of 6 scales it by (6 - 0.5) * 2 = 11.
			if (Range < 1 ) {
		        MaxObj.gameObject.SetActive(false); 
			}
			else {
				MaxObj.gameObject.SetActive(true);
				MaxObj.localScale = Vector3.one * Scale * GetScale(Range);
			}
		}
    }
	
	protected void SetColor(Color color)
    {
        if (MaxObj != null)
        {
            // Color and sprite changes are applied to every sprite renderer under MaxObj.
            var sprites = MaxObj.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in sprites)
            {
                sr.color = color;
            }
        }
    }

	protected void SetSprite(Sprite sprite)
	{
        if (MaxObj != null)
        {
            var sprites = MaxObj.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in sprites)
            {
                sr.sprite = sprite;
            }
        }
    }

    private float GetScale(float radius)
    {
        return (radius - 0.5f) * 2;
    }

	protected void SetHighlightEntities(List<TileEntity> entities)
	{
    }
}
