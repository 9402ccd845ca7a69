// Custom Camera so that we always aim straight down at the center of our movement area.   Allows dragging to move the
// camera as well.
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public class IsoCamera : MonoBehaviour
{
	/// <summary>
	/// The camera this component drives; when left unassigned, Awake falls back to a Camera on this
	/// GameObject and then to Camera.main.
	/// </summary>
	public Camera theCamera;
	/// <summary>
	/// While a shake is active, Update overwrites this object's local x and z with random offsets,
	/// so the shake is applied to this holder and not to theCamera's own position.
	/// </summary>
	public GameObject ShakeHolder;
	/// <summary>
	/// When this delegate is set, IsDraggable uses its result instead of asking RootUI whether
	/// touches are blocked.
	/// </summary>
	public IsoCameraDraggable IsDraggableHandle;
	public GetPanBarrierHandler GetPanBarrierHandler;

	public bool Draggable = true;	//control when our camera pans

	private bool zooming = false;

	public float dragStartedStatePixelThreshold = 20.0f;	//once we drag farther than this amount, we change dragState to be started
	
	/// <summary>
	/// The box is defined in the camera space captured in originalMatrix, and CameraCorners turns
	/// it into world space. addZoom rescales its extents between minExtents and maxExtents.
	/// </summary>
	[SerializeField] private Bounds hardBounds;
	[SerializeField] private Vector3 minExtents;

	[SerializeField] private Vector3 maxExtents;
	
	public bool canZoom = true;
	public bool canPan = true;
	public float minZoom = 2.0f;
	public float maxZoom = 24.0f;
	public float minAngle = 40.0f;
	public float maxAngle = 50.0f;
	public float UIOverlayAlpha = 0.5f;	// setting this to black causes a wash over the camera view
	public float initiaMultiplier = 0.8f;	// step off the initia power as we stop swiping (0 is instant, no slow, 1 is linear)
	public float initiaCutOff = 0.01f;	// once the speed drops by this amount, we stop entirely
	public float CameraTweenTime = 1.6f;
	public EaseType CameraTweenEaseType = EaseType.EaseInOutQuad;
	public bool IsPlaneHorizontal = true;

	/// <summary>
	/// This is the y = 0 plane with an upward normal. Every screen-to-ground ray in this class is
	/// cast against it.
	/// </summary>
	private Plane groundPlane;
	private bool startedDragging = false;
	private bool dragging = false;
	private Vector3 mouseDownScreenPos;
	/// <summary>
	/// This is the ground point under the pointer, or under the pinch midpoint, when a drag or
	/// pinch starts. Later frames move the camera so that this point stays under the finger.
	/// </summary>
	private Vector3 mouseDownPos;
	private Vector3 lastDragMousePosition;
	/// <summary>
	/// It scales each frame's drag offset; at 1 the world follows the pointer one-to-one.
	/// </summary>
	private float inverseAttrition = 1.0f;		// Set to 1/attrition factor
	/// <summary>
	/// This is a running average of the per-frame drag offsets. StopDragging decays it and adds it
	/// to smoothPos to give a fling after release.
	/// </summary>
	private Vector3 initia = Vector3.zero;
	/// <summary>
	/// While true, Update keeps handling scroll, pinch and drag input even though a pan tween is
	/// running. Only HardPanToPosition clears it.
	/// </summary>
	private bool softPanning = false;

	private float touchDistance;

	public static IsoCamera Current {get; private set;}

	/// <summary>
	/// The camera-to-world matrix captured in Awake. hardBounds and the gizmo are expressed in this
	/// fixed frame, so they do not move with the camera.
	/// </summary>
	private Matrix4x4 originalMatrix = Matrix4x4.identity;

	//used for timed shake effects
	float shakeIntensity = 0;
	float shakeDecay = 0;


	public event Action<bool> OnDragOrZoomChange;

	// things to adjust for shadow MinDistance
	[Header("Shadows")]
	public float shadowDistanceMultiplier = 1.0f;
	public float shadowMinDistanceAndroid = 65f;
	public float shadowMinDistanceiOS = 20f;
	/// <summary>
	/// Captured in Awake before OnPreCull first changes the setting, so that OnPostRender can
	/// restore it.
	/// </summary>
	float originalShadowDistance;
	
	SpecialCamera activeSpecialCamera;	//if I have a special camera zoom active, keep it here

	private bool isInBattle;

	public bool UseHudAngles = true;

	/// <summary>
	/// The shadow distance and the camera matrix are captured here, before any frame changes them.
	/// originalMatrix is read only after the camera fallback, so the fallback must run first.
	/// </summary>
	void Awake()
	{
		originalShadowDistance = QualitySettings.shadowDistance;

		if (theCamera == null)
		{
			theCamera = GetComponent<Camera>();
			if (theCamera == null)
				theCamera = Camera.main;
		
			if (theCamera != null)
				theCamera.backgroundColor = new Color(0.85f, 0.95f, 1.0f);
		}

		groundPlane = new Plane(Vector3.up, 0);
		originalMatrix = theCamera.cameraToWorldMatrix;

		// The blur component is added at runtime and given only theCamera.
		var blur = gameObject.AddComponent<CameraBackgroundUIBlur>();
		var cams = new List<Camera>();
		cams.Add(theCamera);
		blur.SetCameras(cams);

		// smoothPos starts at the current position, so the first LateUpdate does not ease the
		// camera anywhere.
		smoothPos = theCamera.transform.position;
	}

	void Start()
	{
		// CameraHeight returns -1 until this runs.
		_camHeight = ComputeCameraHeight();
	}
	
	void OnEnable()
	{
		IsoCamera.Current = this;
	}

	/// <summary>
	/// Returns the distance along the forward ray from smoothPos to the ground, not the vertical
	/// height. For example, a camera at y = 10 pitched 45 degrees down gives 10 / 0.707 ≈ 14.14.
	/// The bool result of Raycast is ignored.
	/// </summary>
	float ComputeCameraHeight()
	{
		Vector3 cameraPosition = smoothPos;
		Ray screenCenterRay = new Ray(cameraPosition, theCamera.transform.forward);

		float distance = 0.0f;
		groundPlane.Raycast(screenCenterRay, out distance);
		
		Vector3 screenCenter = screenCenterRay.GetPoint(distance);
		float cameraHeight = (cameraPosition - screenCenter).magnitude;
		
		return cameraHeight;
	}

	public void SetUpForWorldType(bool forBattle)
	{
		// Reads the x, y and z of the bounds centre from a three-element configuration array.
		hardBounds.center = new UnityEngine.Vector3(GameFeatures.Instance.Camera_ExtentsCanvasCenter[0], GameFeatures.Instance.Camera_ExtentsCanvasCenter[1], GameFeatures.Instance.Camera_ExtentsCanvasCenter[2]);

		if (forBattle)
		{
			// min zoom when in battle does not change
			minZoom = GameFeatures.Instance.Camera_HeightBattleMin;

			// On low-performance devices the low-LOD max height and extents replace the battle
			// values. The same override appears in the non-battle branch.
			if (WolfDevice.IsLowPerformance)
			{
				maxZoom = GameFeatures.Instance.Camera_HeightLowLodMax;
                hardBounds.extents = new UnityEngine.Vector3(GameFeatures.Instance.Camera_ExtentsLowLod[0], GameFeatures.Instance.Camera_ExtentsLowLod[1], GameFeatures.Instance.Camera_ExtentsLowLod[2]);
            }
			else
			{
				maxZoom = GameFeatures.Instance.Camera_HeightBattleMax;
                hardBounds.extents = new UnityEngine.Vector3(GameFeatures.Instance.Camera_ExtentsBattle[0], GameFeatures.Instance.Camera_ExtentsBattle[1], GameFeatures.Instance.Camera_ExtentsBattle[2]);
            }
		}
		else
		{
			minZoom = GameFeatures.Instance.Camera_HeightCanvasMin;

			// changes to the max based on the current mode we are in
			if (WolfDevice.IsLowPerformance)
			{
				maxZoom = GameFeatures.Instance.Camera_HeightLowLodMax;
                hardBounds.extents = new Vector3(GameFeatures.Instance.Camera_ExtentsLowLod[0], GameFeatures.Instance.Camera_ExtentsLowLod[1], GameFeatures.Instance.Camera_ExtentsLowLod[2]);
			}
			else
			{
				maxZoom = GameFeatures.Instance.Camera_HeightCanvasMax;
                hardBounds.extents = new Vector3(GameFeatures.Instance.Camera_ExtentsCanvas[0], GameFeatures.Instance.Camera_ExtentsCanvas[1], GameFeatures.Instance.Camera_ExtentsCanvas[2]);
            }
		}
		
		// The zoomed extents are used at minZoom, and the extents chosen above are used at
		// maxZoom. addZoom interpolates between the two.
		minExtents = new Vector3(GameFeatures.Instance.Camera_ExtentsZoomed[0], GameFeatures.Instance.Camera_ExtentsZoomed[1], GameFeatures.Instance.Camera_ExtentsZoomed[2]);;
		maxExtents = new Vector3(hardBounds.extents.x, hardBounds.extents.y, hardBounds.extents.z);

		isInBattle = forBattle;
	}
	
	public void Update()
	{
		if(canPan)
		{		
			// A pan tween on the transform blocks all input unless the pan was started as a soft
			// pan.
			if (!IsPanning() || softPanning)
			{
				// scrollwheel stuff
				var scrollAmount = Input.GetAxis("Mouse ScrollWheel");
				if (scrollAmount != 0.0f && Draggable)
				{
					KillTweenAnimations();
					// Scrolling the wheel up gives a positive axis value, which lowers the height
					// and so zooms in.
					addZoom(-scrollAmount * GameFeatures.Instance.Camera_ZoomFactorMouse, Vector3.zero);
				}
			
				// A pinch cancels any running pan and height tweens, cancels a special camera that
				// allows touch cancellation, stops the shake and ends one-finger dragging.
				if((Input.touchCount == 2) && IsDraggable)
				{
					KillTweenAnimations();
				
					shakeIntensity = 0.0f;
					dragging = false;
					float distance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
					Vector2 touchMidpoint = (Input.touches[0].position + Input.touches[1].position) / 2;
                    float distOnRay;
                    Ray screenCenterRay = theCamera.ScreenPointToRay(touchMidpoint);
					groundPlane.Raycast(screenCenterRay, out distOnRay);
	
					if (zooming)
					{
                        // The offset between the anchor point and the ground point now under the
                        // pinch midpoint. Adding it to the camera keeps the pinched spot under the
                        // fingers while zooming.
                        Vector3 offsetIntersect = mouseDownPos - screenCenterRay.GetPoint(distOnRay);
						// The previous finger distance minus the current one. Fingers moving from
						// 200 px to 220 px apart give -20, which lowers the height.
						float amountToAdd = touchDistance - distance;
						addZoom(amountToAdd * GameFeatures.Instance.Camera_ZoomFactorTouch, offsetIntersect);
					}
					else
					{
						// start zooming, roll off initia
						initia = Vector3.zero;
						zooming = true;
						mouseDownPos = screenCenterRay.GetPoint(distOnRay);
						UpdateDragOrZoomState ();
					}
					touchDistance = distance;
				}
				else
				{		
					// Passing the zooming flag lets a pinch that drops to one finger start a drag
					// at once, without a new button press.
					processDrag(zooming);
					var wasZooming = zooming;
					zooming = false;

					if (wasZooming)
						UpdateDragOrZoomState();
				}
			}
		}
		if (shakeIntensity > 0 && ShakeHolder)
		{
			var pos = ShakeHolder.transform.localPosition;
			// A new random offset in [-intensity, intensity] is set each frame. The range shrinks
			// linearly, so Shake(0.5, 0.25) decays at 2 units per second and ends after 0.25 s.
			pos.x = UnityEngine.Random.Range(-shakeIntensity, shakeIntensity);
			pos.z = UnityEngine.Random.Range(-shakeIntensity, shakeIntensity);
			ShakeHolder.transform.localPosition = pos;
			shakeIntensity -= shakeDecay * Time.deltaTime;
		}

		if (isInBattle == false)
		{
			UpdateSoundListener();
		}
	}

	/// <summary>
	/// The position the camera moves toward in LateUpdate. Drag, zoom, pans and bound corrections
	/// all write to it.
	/// </summary>
	Vector3 smoothPos;
	float heightVel;
	Vector3 posVel;
	Vector3 moveVel;

	/// <summary>
	/// Steps run in this order: a special camera takes over and returns early, then the height
	/// eases, then the position is applied, then the pitch follows the height. Bounds are clamped
	/// last, so the correction applies to the final pose.
	/// </summary>
	void LateUpdate()
	{
		if (activeSpecialCamera != null && activeSpecialCamera.IsRunning())
		{
			activeSpecialCamera.Update(theCamera);
			smoothPos = theCamera.transform.position;
			return;
		}

		// A positive smoothHeight marks an ease toward a target height that addZoom started;
		// assigning CameraHeight sets it back to -1.
		if (smoothHeight > 0)
		{
			SetCameraHeight(Mathf.SmoothDamp(CameraHeight, smoothHeight, ref heightVel, GameFeatures.Instance.Hud_CameraZoomSmoothTime * Time.deltaTime));
		}

		// Once a drag passes the pixel threshold, the camera snaps straight to smoothPos so it
		// follows the finger with no lag.
		if(startedDragging)
		{
			theCamera.transform.position = smoothPos;
		}
		else if (!IsPanning())
		{
			// Easing only starts while the gap is more than 0.1 units (0.01 squared).
			if((smoothPos - theCamera.transform.position).sqrMagnitude > 0.01f)
			{
				theCamera.transform.position = Vector3.SmoothDamp(theCamera.transform.position, smoothPos, ref posVel, GameFeatures.Instance.Hud_CameraPosSmoothTime * Time.deltaTime);
			}
		}
		else
		{
			// Tweening to touch - update smooth pos to follow camera pos
			smoothPos = theCamera.transform.position;
		}

		if (UseHudAngles)
			RotateCameraByHeight(CameraHeight);

		UpdateBound();
	}

	// Immediately snap to new camera pan position, for aligning on first frame
	public void JumpToSmoothPos()
	{
		theCamera.transform.position = smoothPos;
		if (UseHudAngles)
			RotateCameraByHeight(CameraHeight);
	}

	/// <summary>
	/// Sets only the pitch; yaw and roll are kept. The pitch is interpolated by normalised height:
	/// with minZoom 2 and maxZoom 24, a height of 13 gives 0.5, which is midway between the two
	/// configured angles.
	/// </summary>
	void RotateCameraByHeight(float height)
	{
		Vector3 rot = theCamera.transform.eulerAngles;
		float planeDist = Mathf.Clamp01((height - minZoom) / (maxZoom - minZoom));
		float angle = Mathf.Lerp(GameFeatures.Instance.Hud_CameraAngleMin, GameFeatures.Instance.Hud_CameraAngleMax, planeDist);
		rot.Set(angle, rot.y, rot.z);
		theCamera.transform.eulerAngles = rot;
	}

	/// <summary>
	/// Places the listener CameraHeight units short of the ground point under the screen centre,
	/// along the centre ray. CameraHeight is itself a camera-to-ground distance along the forward
	/// ray, so with a settled camera this point lies near the camera.
	/// </summary>
	void UpdateSoundListener()
	{
		var listener = Sound.SoundListener;
		if (listener)
		{
			Vector3 screenCenter = new Vector3(0.5f, 0.5f);
			Ray screenCenterRay = theCamera.ViewportPointToRay(screenCenter);

			float distance = 0.0f;
			groundPlane.Raycast(screenCenterRay, out distance);

			distance -= CameraHeight;
			listener.transform.position = screenCenterRay.GetPoint(distance);
		}
	}

	// When height isn't changed for smooth camera, used to cache current height between frames
	float _camHeight = -1f;

	public float CameraHeight
	{
		// HOTween animates this property by name through the setter below.
		get
		{
			// An immediate height change should be reflected in this value
			return _camHeight;
		}
		set
		{
			// A direct assignment overrides any ease that addZoom started.
			smoothHeight = -1f;
			SetCameraHeight(value);
		}
	}

	/// <summary>
	/// Keeps the ground point under the forward ray fixed and moves smoothPos back along the
	/// forward vector by value. With that point at (5,0,5), forward (0,-0.707,0.707) and value 10,
	/// smoothPos becomes about (5,7.07,-2.07).
	/// </summary>
	void SetCameraHeight(float value)
	{
		Vector3 cameraPosition = smoothPos;
		Ray screenCenterRay = new Ray(cameraPosition, theCamera.transform.forward);

		float distance = 0.0f;
		groundPlane.Raycast(screenCenterRay, out distance);

		Vector3 screenCenter = screenCenterRay.GetPoint(distance);
		smoothPos = screenCenter - theCamera.transform.forward * value;
		_camHeight = value;
	}
	
	/// <summary>
	/// A special camera is cancelled only when it reports that touch cancels it. Position tweens,
	/// which are keyed on the transform, and height tweens, which are keyed on this component, are
	/// both killed.
	/// </summary>
	public void KillTweenAnimations()
	{
		if (activeSpecialCamera != null && activeSpecialCamera.CancelledByTouch())
		{
			activeSpecialCamera.CancelCamera(theCamera);
		}
		
		HOTween.Kill(theCamera.transform);
		HOTween.Kill(this);
	}

	/// <summary>
	/// Kills only the height tweens; a position tween keeps running.
	/// </summary>
	public void StopZooming()
	{
		HOTween.Kill(this);
	}

	void processDrag(bool waszooming)
	{

		// Requires button 0 with at most one touch; when the button is up, the else branch stops
		// the drag on every frame.
		if (Input.GetMouseButton(0) && Input.touchCount <= 1)	// hack to prevent pinch camera messing up.
		{
			float distOnRay;
			Ray screenCenterRay = theCamera.ScreenPointToRay(Input.mousePosition);
			Vector3 screenP = Input.mousePosition;
			
			if(dragging)
			{
				shakeIntensity = 0.0f;
				groundPlane.Raycast(screenCenterRay, out distOnRay);
				if(!startedDragging)
				{
					// different states depending on amount of drag - very small drags do not trigger dragstate
					var pixelDelta = screenP - mouseDownScreenPos;
					// Movements within dragStartedStatePixelThreshold of the press do not mark a
					// drag as started, so a tap does not kill tweens or switch LateUpdate into
					// snapping.
					if(pixelDelta.magnitude > dragStartedStatePixelThreshold)
					{
						KillTweenAnimations();
						startedDragging = true;
					}
				}

				// A pointer that moved 0.1 px or less counts as holding still, and initia is
				// reset, so releasing after a pause gives no fling.
				if ((screenP - this.lastDragMousePosition).magnitude > 0.1f)
				{
					this.lastDragMousePosition = screenP;

					var offsetIntersect = this.mouseDownPos - screenCenterRay.GetPoint(distOnRay);
					// The average weights old and new equally: an initia of (2,0,0) and an offset
					// of (4,0,0) give (3,0,0).
					initia = initia * 0.5f + offsetIntersect * 0.5f;

					// The offset is added to the live transform position, not to smoothPos,
					// because LateUpdate snaps the transform to smoothPos each frame while
					// dragging.
					smoothPos = theCamera.transform.position + offsetIntersect * inverseAttrition;
				}
				else
				{
					initia = Vector3.zero;
				}
			}
			else
			{
				// A drag starts on the frame the button goes down, or on the frame after a pinch
				// ends.
				if (Input.GetMouseButtonDown(0) || waszooming)
				{
					if (IsDraggable)
					{
						shakeIntensity = 0.0f;
						initia = Vector3.zero;
						startedDragging = false;
						dragging = true;
						groundPlane.Raycast(screenCenterRay, out distOnRay);
						mouseDownScreenPos = screenP;
						lastDragMousePosition = screenP;
						this.mouseDownPos = screenCenterRay.GetPoint(distOnRay);

						UpdateDragOrZoomState();
					}
				}
			}
		}
		else
		{
			StopDragging();
		}
	}

	/// <summary>
	/// processDrag calls this on every frame without input, so initia is multiplied by
	/// initiaMultiplier once per frame. With 0.8 and a cutoff of 0.01, an initia of length 1 stops
	/// being applied after 21 frames. OnDragOrZoomChange is raised on each of these frames.
	/// </summary>
	public void StopDragging()
	{
		startedDragging = false;
		dragging = false;

		initia = initia * this.initiaMultiplier;
					
		if (initia.magnitude > initiaCutOff)
		{
			smoothPos = theCamera.transform.position + initia;
		}

		UpdateDragOrZoomState();
	}

	/// <summary>
	/// Sends the raw dragging flag, which is set before the pixel threshold is passed, so a plain
	/// press already reports true.
	/// </summary>
	void UpdateDragOrZoomState()
	{
		if (OnDragOrZoomChange != null)
			OnDragOrZoomChange(dragging || zooming);
	}

	public bool IsDraggingOrZooming
	{
		get
		{
			// Unlike the event, this property needs the drag to have passed the pixel threshold.
			return (this.dragging && this.startedDragging) || this.zooming;
		}
	}
	
	public bool HasInitia { get { return initia.magnitude > initiaCutOff; }}

	bool IsDraggable
	{
		get
		{
			return this.Draggable && ((this.IsDraggableHandle != null) ? this.IsDraggableHandle() : (RootUI.IsTouchBlockedByUI(true) == false));
		}
	}

	/// <summary>
	/// The clamped height becomes the easing target for LateUpdate. Because the starting value is
	/// the current height and not the previous target, rapid scrolling adds to wherever the ease
	/// has got to. For example, a height of 13 plus 20, with a range of 2 to 24, clamps to 24, and
	/// the bounds grow to maxExtents.
	/// </summary>
	public void addZoom(float amountToAdd, Vector3 positionOffset)
	{
		// The authoritative zoom amount is the smooth height.
		float currentHeight = this.CameraHeight;
		currentHeight += amountToAdd;
		currentHeight = Mathf.Clamp(currentHeight, minZoom, maxZoom);
		smoothHeight = currentHeight;

		// actually, maybe this was a better way to do it, using the cameraheight directly. Certainly less code to change the 
		// rotation and the extents. Not a big deal though, don't like silly logic where we
		// set the camera height then grab it again in a slightly different way.  Not DRY
		float planeDist = (smoothHeight - minZoom) / (maxZoom - minZoom);
		// smoothHeight is clamped above, so this fraction stays between 0 and 1 whenever maxZoom
		// is greater than minZoom.
		hardBounds.extents =  Vector3.Lerp(minExtents, maxExtents, planeDist);

		// Keep offset near zoom.
		smoothPos = theCamera.transform.position + positionOffset;
	}

	void OnDrawGizmos()
	{
		// In play mode the box is drawn in the captured matrix frame; in the editor it follows the
		// camera's current matrix.
		Gizmos.matrix = (Application.isPlaying) ? originalMatrix : GetComponent<Camera>().cameraToWorldMatrix;
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(hardBounds.center, hardBounds.size);
	}

	/// <summary>
	/// The vertical pass runs first, and the horizontal pass builds its own corners afterwards, so
	/// it sees the camera after the vertical correction.
	/// </summary>
	public void UpdateBound() {
		UpdateVerticalBound();
		UpdateHorizontalBound();
	}

	public void DoNothing() {
	}

	/// <summary>
	/// The lerp range is reset too, so the extents given here become the extents at maxZoom.
	/// </summary>
	public void SetHardBounds(Bounds b)
	{
		hardBounds = b;
		minExtents = new Vector3(GameFeatures.Instance.Camera_ExtentsZoomed[0], GameFeatures.Instance.Camera_ExtentsZoomed[1], GameFeatures.Instance.Camera_ExtentsZoomed[2]);;
		maxExtents = new Vector3(hardBounds.extents.x, hardBounds.extents.y, hardBounds.extents.z);
	}

	/// <summary>
	/// Compares x in the current camera space and shifts the camera along its local x. If the
	/// bound's right x is 10 and the view's right x is 12, the correction is -2. If the left edges
	/// were then -8 and -9, the left check gives -2 - 8 + 9 = -1, and the correction becomes -1.
	/// When the view is wider than the bounds, the left edge therefore takes priority.
	/// </summary>
	void UpdateHorizontalBound()
	{
		var corners = new CameraCorners(this.GetComponent<Camera>(), originalMatrix, hardBounds);

		float correctionAmount = 0.0f;
		
		float topRightXBoundVsFrustum = corners.topRightBoundScreen.x - corners.topRightFrustumScreen.x;
		if(topRightXBoundVsFrustum < 0.0f)
		{
			correctionAmount += topRightXBoundVsFrustum;
		}
		
		float bottomLeftXBoundVsFrustum = correctionAmount + corners.bottomLeftFrustumScreen.x - corners.bottomLeftBoundScreen.x;
		if(bottomLeftXBoundVsFrustum < 0.0f)
		{
			correctionAmount -= bottomLeftXBoundVsFrustum;
		}
		
		if(correctionAmount != 0.0f)
		{
			theCamera.transform.Translate(correctionAmount, 0.0f, 0.0f, Space.Self);
			smoothPos = theCamera.transform.position;
		}
	}
	
	/// <summary>
	/// Each edge check measures, along the flattened forward vector, the distance from the bound
	/// corner to the matching frustum plane. If both the top and bottom checks fail, the bottom
	/// result overrides the top one.
	/// </summary>
	void UpdateVerticalBound()
	{
		var corners = new CameraCorners(GetComponent<Camera>(), originalMatrix, hardBounds);
		var flatForward = GetFlatForward();


		float correctionAmount = 0.0f;

		float topRightYBoundVsFrustum = corners.topRightBoundScreen.y - corners.topRightFrustumScreen.y;
		if (topRightYBoundVsFrustum < 0.0f)
			correctionAmount = -DistanceFromCameraPlane(EPlane.Top, corners.topRightBoundWorld);
	
		float bottomLeftYBoundVsFrustum = corners.bottomLeftFrustumScreen.y - corners.bottomLeftBoundScreen.y;
		if (bottomLeftYBoundVsFrustum < 0.0f)
			correctionAmount = -DistanceFromCameraPlane(EPlane.Bottom, corners.bottomLeftBoundWorld);
		
		
		if (correctionAmount != 0.0f)
		{
			theCamera.transform.Translate(flatForward*correctionAmount, Space.World);
			smoothPos = theCamera.transform.position;
		}
	}
	
	/// <summary>
	/// The forward vector projected onto XZ and normalised. A camera looking straight down gives a
	/// zero vector, because Unity's Normalize leaves very small vectors at zero.
	/// </summary>
	Vector3 GetFlatForward()
	{
		var result = theCamera.transform.forward;
		result.y = 0.0f;
		result.Normalize();
		return result;
	}
	
	float DistanceFromCameraPlane(EPlane plane, Vector3 worldPoint)
	{
		var forward = theCamera.transform.forward;
		forward.y = 0.0f;
		forward.Normalize();
		
		var frustum = GeometryUtility.CalculateFrustumPlanes(theCamera);

		Ray r = new Ray(worldPoint, forward);
		float distance;
		// The bool result is ignored, so a ray that misses the plane gives the distance value that
		// Raycast reports for a miss.
		frustum[(int)plane].Raycast(r, out distance);

		return distance;
	}
	
	/// <summary>
	/// These values are indices into the array from GeometryUtility.CalculateFrustumPlanes, which
	/// is ordered left, right, bottom, top, near, far.
	/// </summary>
	enum EPlane
	{
		Bottom=2,
		Top=3
	}
	
	/// <summary>
	/// The fields ending in Screen are positions in the current camera's view space, not pixel
	/// coordinates. The frustum corners are the viewport corners projected onto a plane through the
	/// bounds centre that faces the captured camera direction.
	/// </summary>
	struct CameraCorners
	{
		public Vector3 bottomLeftFrustumWorld, topRightFrustumWorld, leftFrustumWorld, bottomLeftBoundWorld, topRightBoundWorld;
		public Vector3 bottomLeftFrustumScreen, topRightFrustumScreen, bottomLeftBoundScreen, topRightBoundScreen;
		
		public CameraCorners(Camera camera, Matrix4x4 cameraBindposeMatrix, Bounds bounds)
		{
			bottomLeftFrustumWorld = ViewportOnBound(camera, cameraBindposeMatrix, bounds, new Vector3(0,0,1));
			topRightFrustumWorld = ViewportOnBound(camera, cameraBindposeMatrix, bounds, new Vector3(1,1,1));
			leftFrustumWorld = ViewportOnBound(camera, cameraBindposeMatrix, bounds, new Vector3(-0.5f, 1.0f, 1.0f));
			bottomLeftBoundWorld = cameraBindposeMatrix.MultiplyPoint(bounds.min);
			topRightBoundWorld = cameraBindposeMatrix.MultiplyPoint(bounds.max);
			
			bottomLeftFrustumScreen = camera.worldToCameraMatrix.MultiplyPoint(bottomLeftFrustumWorld);
			topRightFrustumScreen = camera.worldToCameraMatrix.MultiplyPoint(topRightFrustumWorld);
			bottomLeftBoundScreen = camera.worldToCameraMatrix.MultiplyPoint(bottomLeftBoundWorld);
			topRightBoundScreen = camera.worldToCameraMatrix.MultiplyPoint(topRightBoundWorld);
		}
		
		/// <summary>
		/// The negated third column of a camera-to-world matrix is the camera's forward direction,
		/// because Unity cameras look down their local -z.
		/// </summary>
		static Vector3 ViewportOnBound(Camera camera, Matrix4x4 cameraBindposeMatrix, Bounds bounds, Vector3 point)
		{
			var col2 = -cameraBindposeMatrix.GetColumn(2);
			var eyeFront = new Vector3(col2.x, col2.y, col2.z);
			var plane = new Plane(eyeFront, cameraBindposeMatrix.MultiplyPoint(bounds.center));
			var ray = camera.ViewportPointToRay(point);
			float distance;
			plane.Raycast(ray, out distance);
			return ray.GetPoint(distance);
		}
	}

	public bool IsPanning()
	{
		// A tween on the transform counts as a pan whatever started it.
		return HOTween.IsTweening(theCamera.transform);
	}

	/// <summary>
	/// worldPos.y is treated as world z. The target is shifted by the ground offset between the
	/// screen centre and screenCenter + screenOffset, so it lands at screenOffset from the centre.
	/// A running special camera is cancelled whether or not it allows touch cancellation.
	/// </summary>
	public void SoftPanToPositionWithScreenOffset(Vector2 worldPos, Vector2 screenOffset, float overSeconds = -1.0f, TweenParms tweenParams = null)
	{
		if (activeSpecialCamera != null && activeSpecialCamera.IsRunning())
		{
			activeSpecialCamera.CancelCamera(theCamera);
		}
		
		softPanning = true;
		var screenCenter = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		var centerGround = TileViewUtils.GetGroundPointFromScreen(theCamera, screenCenter);
		var offsetGround = TileViewUtils.GetGroundPointFromScreen(theCamera, screenCenter + screenOffset);

		var offset = (centerGround - offsetGround);

		PanToPosition(worldPos.x + offset.x, worldPos.y + offset.y, overSeconds, -1f, tweenParams);
	}

	public void SoftPanToPosition(float targetX, float targetY, float overSeconds = -1.0f, TweenParms tweenParams = null)
	{
		softPanning = true;
		PanToPosition(targetX, targetY, overSeconds, -1, tweenParams);
	}
	
	public void HardPanToPosition(float targetX, float targetY, float overSeconds = -1, TweenParms tweenParams = null)
	{
		softPanning = false;
		PanToPosition(targetX, targetY, overSeconds, -1, tweenParams);
	}

	/// <summary>
	/// A cameraHeight of -1 or less keeps the current height. For a new height, the camera is
	/// briefly pitched for that height to get its forward vector and then restored, and the target
	/// becomes the ground point minus height × forward. Otherwise the camera is translated by the
	/// gap between the target and the current centre ground point. If IsPlaneHorizontal is false, x
	/// and y are used directly and z is kept.
	/// </summary>
	private Vector3 GetTargetCameraPosition(float targetX, float targetY, float cameraHeight, out float zoomHeight)
	{
		zoomHeight =  (cameraHeight > -1) ? cameraHeight : CameraHeight;

		Vector3 targetPos;
		if (zoomHeight != CameraHeight)
		{
			Vector3 currentEuler = theCamera.transform.eulerAngles;
			RotateCameraByHeight(zoomHeight); // Simulate camera rotation at target height
			Vector3 fwd = theCamera.transform.forward;
			theCamera.transform.eulerAngles = currentEuler; 

			targetPos = new Vector3(targetX, 0, targetY);
			targetPos -= zoomHeight * fwd;
		}
		else if (IsPlaneHorizontal)
		{
			var intersect = GetCameraCenterInGround();
			
			Vector3 translation = new Vector3(targetX, 0.0f, targetY) - intersect;
			
			targetPos = theCamera.transform.position + translation;
		}
		else
		{
			targetPos = new Vector3(targetX, targetY, theCamera.transform.position.z);
		}
		return targetPos;
	}

	public void PanToPosition(float targetX, float targetY, float overSeconds = -1.0f, float cameraHeight = -1.0f, TweenParms tweenParams = null)
	{
		if (theCamera == null)	// I don't know why this happed, it just did one time on testing branch, should not hurt, but is a bad fix.
		{
			return;
		}

		float zoomHeight;
		Vector3 targetPos = GetTargetCameraPosition(targetX, targetY, cameraHeight, out zoomHeight);

		// kill the tween on the transform
		HOTween.Kill(theCamera.transform);

		// An overSeconds of zero snaps the position, and a negative value uses CameraTweenTime. A
		// height change after a snap still animates over CameraTweenTime, because zero fails the >
		// 0 test.
		float tweenLength = ((overSeconds > 0.0f) ? overSeconds : CameraTweenTime);

		// create the tween
		if (tweenParams == null)
		{
			tweenParams = new TweenParms();
			tweenParams.Ease(CameraTweenEaseType);	
		}

		tweenParams.Prop("position", targetPos);
		
		if (overSeconds != 0.0f)
		{
			HOTween.To(theCamera.transform, tweenLength, tweenParams);
			smoothPos = targetPos;
		}
		else
		{
			theCamera.transform.position = smoothPos = targetPos;
		}

		if (zoomHeight != CameraHeight)
		{
			// Kill and restart camera hedight
			HOTween.Kill(this);
			AnimateCameraHeight(zoomHeight, tweenLength);
		}
	}

	public void SnapToPosition(float targetX, float targetY, float height)
	{
		if (theCamera)
		{
			float zoomHeight = height;
			// The position is computed for the given height, but CameraHeight itself is left
			// unchanged.
			Vector3 targetPos = GetTargetCameraPosition(targetX, targetY, height, out zoomHeight);

			// kill the tween on the transform
			HOTween.Kill(theCamera.transform);

			theCamera.transform.position = targetPos;
			smoothPos = targetPos;

			// We don't do an async camera height change - there wouldn't be a way to automatically align the
			//  culling tiles to match the new center (which would also be where the camera is snapped).
		}
	}

	public Vector3 GetCameraCenterInGround()
	{
		Vector3 screenCenter = new Vector3(0.5f, 0.5f);
		Ray screenCenterRay = theCamera.ViewportPointToRay(screenCenter);

		float distance = 0.0f;
		groundPlane.Raycast(screenCenterRay, out distance);

		return screenCenterRay.GetPoint(distance);
	}

	public Vector3 GetGroundPositionFromViewport(Vector3 viewport)
	{
		Ray viewportRay = theCamera.ViewportPointToRay(viewport);

		float distance = 0.0f;
		groundPlane.Raycast(viewportRay, out distance);

		return viewportRay.GetPoint(distance);
	}

	public void Shake(float intensity, float time)
	{
		shakeIntensity = intensity;
		// Decay is measured per second: the shake ends after time seconds.
		float decayAmount = intensity / time;
		shakeDecay = decayAmount;
	}

	/// <summary>
	/// The tween drives the CameraHeight setter. Each step cancels any addZoom ease and moves
	/// smoothPos while the ground point under the camera stays fixed.
	/// </summary>
	public TweenParms AnimateCameraHeight(float height, float time, TweenParms tweenParams = null)
	{
		if (time == 0.0f)
			this.CameraHeight = height;

		HOTween.Kill(this);
		
		// create the tween
		if (tweenParams == null)
		{
			tweenParams = new TweenParms();
			tweenParams.Ease(this.CameraTweenEaseType);	
		}
		
		tweenParams.Prop("CameraHeight", height);
		
		HOTween.To(this, time, tweenParams);

		return tweenParams;
	}
	
	/// <summary>
	/// Jumps to the given fraction of the zoom range, for example 0 to minZoom, and then animates
	/// back to the height held before the call.
	/// </summary>
	public void AnimateFromZoomPercent(float startingFovPercent, float time)
	{
		float targetFov = this.CameraHeight;
		this.CameraHeight = Mathf.Lerp(this.minZoom, this.maxZoom, startingFovPercent);

		AnimateCameraHeight(targetFov, time);
	}

	public Vector2 GetCurrentPan()
	{
        Vector3 pos = GetCameraCenterInGround();
		return new Vector2(pos.x, pos.z);
	}

	/// <summary>
	/// position.y is treated as world z. The boundaries are fractions of the screen, so on a 1000
	/// px wide screen an xBoundary of 0.1 accepts x between 100 and 900.
	/// </summary>
	public bool IsWorldPositionOnScreen(Vector3 position, float xBoundary, float yBoundary)
	{
		var screenPoint = this.theCamera.WorldToScreenPoint(new Vector3(position.x, 0, position.y));
		float hBoundaryX = Screen.width * xBoundary;
		float hBoundaryY = Screen.width * yBoundary;
		var result = screenPoint.x > hBoundaryX && screenPoint.x < Screen.width - hBoundaryX &&
			screenPoint.y > hBoundaryY && screenPoint.y < Screen.height - hBoundaryY;
		return result;
	}

	public void StopFollowingEntityForTechnique(TileEntity entity)
	{
		if (activeSpecialCamera != null && activeSpecialCamera.IsRunning())
		{
			activeSpecialCamera.StopFollowingEntity(entity, theCamera);
		}
	}

	public void StartFollowingEntityForTechnique(TileEntity entity)
	{
		if(GameFeatures.Instance.TechniqueCam_Enabled)
		{
			if (activeSpecialCamera != null && activeSpecialCamera.IsRunning())
			{
				activeSpecialCamera.CancelCamera(theCamera);
			}

			var cam = new TechniqueCamera();
			cam.StartFollowingEntity(entity, theCamera, GetCameraCenterInGround());
			activeSpecialCamera = cam;
		}
	}

	/// <summary>
	/// Edge scrolling: the step grows with how far the point is inside the margin. With a 1000 px
	/// wide screen and Hud_ScrollBound 0.1, the margin is 100 px, and x = 40 moves the camera 0.06
	/// × Hud_ScrollRate to the left along its local x.
	/// </summary>
	public void ConsiderScrolling(Vector3 position)
	{
		Vector3 screePos = this.theCamera.WorldToScreenPoint(position);
		float hBoundary = Screen.width * GameFeatures.Instance.Hud_ScrollBound;
		float vBoundary = Screen.height * GameFeatures.Instance.Hud_ScrollBound;

		if(screePos.x<hBoundary)
		{
			var amt = (hBoundary - screePos.x) / Screen.width;
			theCamera.transform.Translate(-amt * GameFeatures.Instance.Hud_ScrollRate, 0, 0);
		}
		else if(screePos.x > Screen.width - hBoundary)
		{
			var amt = (screePos.x - (Screen.width - hBoundary)) / Screen.width;
			theCamera.transform.Translate(amt * GameFeatures.Instance.Hud_ScrollRate, 0, 0);
		}

		if (screePos.y < vBoundary)
		{
			var amt = (vBoundary - screePos.y) / Screen.height;
			// The vertical edges move the camera along the flattened forward vector, so its height
			// does not change.
			theCamera.transform.Translate(GetFlatForward() * -amt * GameFeatures.Instance.Hud_ScrollRate, Space.World);
		}
		else if (screePos.y > Screen.height - vBoundary)
		{
			var amt = (screePos.y - (Screen.height - vBoundary)) / Screen.height;
			theCamera.transform.Translate(GetFlatForward() * amt * GameFeatures.Instance.Hud_ScrollRate, Space.World);
		}

		UpdateBound();
	}

	public void EditModeStarted(TileEntity entity)
	{
		// A new edit camera starts only when no special camera is running. A null entity makes it
		// centre on the castle without following it.
		if(GameFeatures.Instance.Camera_EditCamEnabled)
		{
			if (activeSpecialCamera == null || !activeSpecialCamera.IsRunning())
			{
				bool shouldFollow = true;

				if (entity == null)
				{
					entity = WorldView.Current.World.Entities.FindCastle();
					shouldFollow = false;
				}

				var edit = new EditCamera();
				edit.SetShouldFollow(shouldFollow);
				activeSpecialCamera = edit;
				activeSpecialCamera.StartFollowingEntity(entity, theCamera, GetCameraCenterInGround());
			}
                
		}
	}

	public void EditModeEnded()
	{
		if(activeSpecialCamera != null)
		{
			activeSpecialCamera.CancelCamera(theCamera, false);
		}
	}

	public void PanFromPositionToCurrent(float x, float y, float time)
	{
		// Reads the current center, snaps to the given point, then pans back to that center over
		// the given time.
		var gp = GetCameraCenterInGround();
		PanToPosition(x, y, 0.0f);
		PanToPosition(gp.x, gp.z, time);
	}

	/// <summary>
	/// -1 means no ease is active; addZoom sets the target height, and the CameraHeight setter
	/// clears it.
	/// </summary>
	float smoothHeight = -1.0f;

	/// <summary>
	/// A null entity cancels only a running close-up camera. The return value may be a different
	/// kind of special camera, or one that is no longer running.
	/// </summary>
	public SpecialCamera StartFollowingEntityForCanvasZoom(TileEntity selectedEntity)
	{
		if (selectedEntity != null)
		{
			if (activeSpecialCamera == null || !activeSpecialCamera.IsRunning())
			{
				activeSpecialCamera = new CanvasCloseUpCamera();
				activeSpecialCamera.StartFollowingEntity(selectedEntity, theCamera, GetCameraCenterInGround());
			}
            else if (activeSpecialCamera!=null && activeSpecialCamera.IsRunning() && activeSpecialCamera is CanvasCloseUpCamera)
            {
                activeSpecialCamera.StartFollowingEntity(selectedEntity, theCamera, GetCameraCenterInGround());
            }
		}
		else
		{
			if (activeSpecialCamera != null && activeSpecialCamera.IsRunning() && activeSpecialCamera is CanvasCloseUpCamera)
			{
				activeSpecialCamera.CancelCamera(theCamera, false);
			}

		}

		return activeSpecialCamera;
	}
	
	void OnPreCull()
	{
		// The shadow distance scales with the camera height and is floored at the Android minimum.
		// OnPostRender restores it after this camera renders.
		QualitySettings.shadowDistance = (shadowDistanceMultiplier * CameraHeight);
		QualitySettings.shadowDistance = Mathf.Max(QualitySettings.shadowDistance, shadowMinDistanceAndroid);
	}
	
	void OnPostRender()
	{
		QualitySettings.shadowDistance = originalShadowDistance;
	}
	
	public void StartCanvasIntro(TileEntity castle)
	{
		// Any existing special camera is cancelled, even one that is no longer running.
		if (activeSpecialCamera != null)
		{
			activeSpecialCamera.CancelCamera(theCamera);
		}
	
		activeSpecialCamera = new CanvasIntroCamera();
		activeSpecialCamera.StartFollowingEntity(castle, theCamera, GetCameraCenterInGround());
	}
	
	public bool HasActiveSpecialCamera()
	{
		return activeSpecialCamera != null && activeSpecialCamera.IsRunning();
	}
}
