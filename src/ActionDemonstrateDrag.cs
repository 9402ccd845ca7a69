/*
 * Plays a looping tutorial animation that carries an overlay from a drag start point to a drag
 * finish point. A single shared instance is created from a configured prefab the first time Show
 * is called and is destroyed by Hide. Demonstrate restarts the loop only when a different action
 * object arrives; it then loads that action's sprite and, when the finish is a world point, places
 * a deploy target marker there. Each loop fades in and holds at the start, eases across over two
 * seconds, then releases and fades out at the finish. Both points are re-read every frame, so
 * moving highlights or buildings are followed. The session context's PreEvaluate and Evaluated
 * events let the object destroy itself when an evaluation passes with no drag action in it and no
 * Show call.
 */
using com.torvinex.wolf.config;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class ActionDemonstrateDrag : MonoBehaviour {
	private const string ANIM_FADEIN = "TutorialTroopFadeIn";
	private const string ANIM_TOUCH = "TutorialTroopHold";
	private const string ANIM_RELEASE = "TutorialTroopRelease";
	private const string ANIM_FADEOUT = "TutorialTroopFadeOut";

	/// <summary>
	/// Shared instance. OnDestroy clears it only while it still points at this object, so an older
	/// component being destroyed cannot null out a newer one.
	/// </summary>
	private static ActionDemonstrateDrag instance;

	/// <summary>If we have a sprite, we need a root GameObject we can enable/disable with it.</summary>
	[SerializeField] GameObject overlayRoot;
	/// <summary>Placeholder for setting the sprite used to render the troops being dragged</summary>
	[SerializeField] UIScalingSprite overlaySprite;

	/// <summary>
	/// Marker shown at a world finish point. This component owns it: RemoveDeployTarget destroys it
	/// before a replacement is made, and again on destroy.
	/// </summary>
	DeployTroopTargetView deployTarget;

	/// <summary>
	/// Action currently being looped. Demonstrate compares references against it, so passing the
	/// same action again leaves the running loop alone.
	/// </summary>
	DemonstrateDragAction action;

	// Invalidation checking code - attempts to work out if we're not doing anything, and destroy ourselves if so
	bool invalidated;
	bool hadDragSinceInvalidate;

	// Displaying demonstration

	public static ActionDemonstrateDrag Show(DemonstrateDragAction action) {
		// Unity's bool check treats a destroyed instance as missing, so a fresh prefab is loaded
		// after Hide or after self-destruction.
		if (!instance) {
			var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.demonstrateDragPrefab);
			var newUI = RootUI.AddPrefab(prefab);
			instance = newUI.GetComponent<ActionDemonstrateDrag>();
		}
		
		instance.Demonstrate(action);

		return instance;
	}

	public static void Hide() {
		if (instance) {
			Destroy(instance.gameObject);
			instance = null;
		}
	}
	
	public void RemoveDeployTarget()
	{
		if(deployTarget)
		{
			Destroy(deployTarget.gameObject);
			deployTarget = null;
		}
	}

	// MonoBehaviour overrides

	void Start() {
		Session.Instance.Context.PreEvaluate += HandlePreEvaluate;
		Session.Instance.Context.Evaluated += HandleEvaluated;
	}

	void OnDestroy() {
		// Session may already be gone during shutdown, so the handlers are unsubscribed only while
		// it exists.
		if (Session.Exists) {
			Session.Instance.Context.PreEvaluate -= HandlePreEvaluate;
			Session.Instance.Context.Evaluated -= HandleEvaluated;
		}

		RemoveDeployTarget();

		if (instance == this) {
			instance = null;
		}
	}

	void HandlePreEvaluate() {
		// Opens an evaluation. If neither Evaluated reports a drag action nor Show is called
		// before the next Update, Update destroys this object.
		invalidated = true;
		hadDragSinceInvalidate = false;
	}

	void HandleEvaluated(List<BaseAction> actions) {
		// If there's a DemonstrateDrag in the list of actions, then we must still have things to do :)

		if (actions != null) {
			if (actions.Exists(a => a is DemonstrateDragAction)) {
				hadDragSinceInvalidate = true;
			}
		}
	}

	void Update() {
		if (invalidated) {
			if (!hadDragSinceInvalidate) {
				Destroy(gameObject);
			}
		}
	}

	// Demonstration actions

	void Demonstrate(DemonstrateDragAction action) {
		// A Show call during an evaluation counts as proof that the demonstration is still wanted.
		if (invalidated) {
			hadDragSinceInvalidate = true;
		}

		// Same action: the running coroutine continues. Different action: the old loop stops
		// first, so two loops never drive the transform at once.
		if (this.action != action) {
			StopAllCoroutines();

			if (overlayRoot) {
				// The overlay root is visible only when the action supplies a sprite.
				// SetupDragPoint may change this again later.
				overlayRoot.SetActive(action.sprite != null);
			}
			if (overlaySprite && action.sprite != null) {
				ResourceLoader.Instance.LoadInto(overlaySprite, action.sprite, true);
			}

			// Is our drag destination a block that also is a deployment location?

			if(action.finish is WorldAbsoluteDragPoint
			   || action.finish is WorldBuildingDragPoint)
			{
				// Only world finish points get a deploy marker. The previous marker is removed
				// first, so this component holds at most one.
				RemoveDeployTarget();

				Vector3 pos = GetWorldPosition(action.finish);
				// Uses model coordinates from GetWorldPosition; for example, tile (3,4) gives
				// (3.5,4.5).
				deployTarget = DeployTroopTargetView.Create(new Vector2(pos.x, pos.y));
			}

			StartCoroutine(DemonstrateTask(action));
		}
	}

	IEnumerator DemonstrateTask(DemonstrateDragAction action) {
		// StartCoroutine runs this body up to the first yield at once, so this.action is set
		// before Demonstrate returns. Drag-point setup waits one frame.
		this.action = action;
		yield return null;

		SetupDragPoint(action.start);
		// Finish is set up second, so when both points are UI highlights its overlay-visibility
		// choice wins.
		SetupDragPoint(action.finish);
	
		while (true) {
			GetComponent<Animation>().Play(ANIM_FADEIN);
			GetComponent<Animation>().PlayQueued(ANIM_TOUCH);
			
			// Wait for FADEIN and TOUCH to complete
			while (GetComponent<Animation>().isPlaying) {
				transform.position = GetDragPointPosition(action.start);
				yield return null;
			}
			
			// Play our interpolation animation
			float t0 = Time.time;
			float t1 = t0 + 2.0f;
			// With a two-second span, tmult is 0.5, so t goes from 0 to 1.
			float tmult = 1f / (t1 - t0);
			while (Time.time < t1) {
				Vector3 p0 = GetDragPointPosition(action.start);
				Vector3 p1 = GetDragPointPosition(action.finish);
				
				float t = (Time.time - t0) * tmult;
				// Smoothstep easing. For example, t=0.25 gives 0.0625*2.5=0.15625, and t=0.5 gives
				// 0.5.
				float progress = t * t * (3 - 2 * t);
				
				transform.position = p0 + (p1 - p0) * progress;
				yield return null;
			}
			
			// Play finish release animation and wait for release & fadeout to finish
			GetComponent<Animation>().Play(ANIM_RELEASE);
			// If the last eased frame fell short of progress 1, the loop below snaps the overlay
			// onto the finish.
			GetComponent<Animation>().PlayQueued(ANIM_FADEOUT);
			
			while (GetComponent<Animation>().isPlaying) {
				transform.position = GetDragPointPosition(action.finish);
				yield return null;
			}
		}
	}

	void SetupDragPoint(DragPoint point) {
		// The overlay root ends up visible only if the highlight's UIScalingSprite was actually
		// copied. A missing highlight, a cleared flag or a missing child sprite all hide it.
		if (point is UIHighlightDragPoint) {
			UIHighlightDragPoint uiPoint = (UIHighlightDragPoint)point;
			ActionHighlightUi uiHighlight = Session.Instance.Highlights.GetHighlightNamed(uiPoint.highlightKey);
			
			// Copying needs both the point's flag and an assigned overlay sprite.
			var copySprite = uiPoint.copyScalingSpriteToOverlay && overlaySprite;
			Logger.InfoCh("actions","Drag point: ", point, "Highlight key" + uiPoint.highlightKey, "highlight", uiHighlight, "overlaySprite ", overlaySprite);
			
			if (uiHighlight == null) {
				Logger.WarnCh("actions", "Couldn't find highlight with key " + uiPoint.highlightKey);
			}
			
			if (uiHighlight) {
				if (copySprite) {
					// Copy the other UIScalingSprite's scaling
					var uiSprite = uiHighlight.GetComponentInChildren<UIScalingSprite>();
					if (uiSprite != null) {
						overlaySprite.CopySpriteFrom(uiSprite);
					} else {
						copySprite = false;
					}
				}
			}
			
			if (overlayRoot) {
				overlayRoot.SetActive(copySprite);
			}
		}
	}

	/// <summary>
	/// UI points use the highlight's position. World points go from model to view to UI space
	/// relative to this transform. A missing highlight or any other point type yields zero.
	/// </summary>
	Vector3 GetDragPointPosition(DragPoint point) {
		if (point is UIHighlightDragPoint) {
			var key = ((UIHighlightDragPoint)point).highlightKey;
			var uiHighlight = Session.Instance.Highlights.GetHighlightNamed(key);
			if (uiHighlight) {
				return uiHighlight.GetWorldPosition();
			}
		} else if (point is WorldAbsoluteDragPoint || point is WorldBuildingDragPoint) {
			Vector3 worldPos = GetWorldPosition(point);
			return TileViewUtils.UIPositionFromWorldView(TileViewUtils.ModelToView(worldPos), transform);
		}

		return Vector3.zero;
	}

	Vector3 GetWorldPosition(DragPoint point) {
		if (point is WorldAbsoluteDragPoint) {
			Position p = ((WorldAbsoluteDragPoint)point).position;
			// Adds 0.5 so the position lands in the middle of the tile rather than on its corner.
			return new Vector3(p.x + 0.5f, p.y + 0.5f, 0);

		} else if (point is WorldBuildingDragPoint) {
			BuildingSelector selector = ((WorldBuildingDragPoint)point).selector;
			// Takes the first entity in the current world that matches the selector; when nothing
			// matches, the method falls through to zero.
			TileEntity entity = WorldView.Current.World.Entities.Entities.FirstOrDefault(e => e.Matches(selector));
			if (entity != null) {
				return entity.CenterPosition;
			}
		}

		return Vector3.zero;
	}
}
