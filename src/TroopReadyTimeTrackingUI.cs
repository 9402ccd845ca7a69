/*
 * Keeps a UI label positioned over a 3D troop container and counts down until that troop can be
 * used again. Setup records what to track and, only when troop return time is enabled and the
 * troop is unavailable, fixes a ready time from server time. Update refreshes the countdown each
 * frame until it reaches zero. LateUpdate moves the label to the container's screen position.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

	public class TroopReadyTimeTrackingUI : MonoBehaviour
	{
		private Troop3DContainer Troop3DContainer;
		private Transform TrackingTransform;
		private Camera TrackingCamera;
		
		[SerializeField]
		private UILabel readyTimeLabel;
		
		private DateTime? readyTime;
		private TroopTemplate troop;
		
		public void Setup(Troop3DContainer troop3dContainer, Camera camera)
		{
			Track(troop3dContainer, camera);
			// A label assigned in the inspector wins; otherwise a UILabel on this object is used.
			readyTimeLabel = readyTimeLabel ?? gameObject.GetComponent<UILabel>();
			troop = troop3dContainer.CurrentTroop;
			
			GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
			
			if(readyTimeLabel != null && troop != null) {
				readyTimeLabel.text = string.Empty;
				if(TroopReturnTimeUtil.IsReturnTimeEnabled() && TroopReturnTimeUtil.CanTroopBeUsed(troop.troopUpgradePath) == false) {
					// The ready time is server now plus the troop's remaining time. The countdown
					// then compares against server time, not the local clock.
					readyTime = ServerTime.Instance.GetCurrentTime()+TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath);
					GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
				}
			}
			
		}
	
		private void Track (Troop3DContainer troop3dContainer, Camera camera) {
			this.Troop3DContainer = troop3dContainer;
			this.TrackingTransform = this.Troop3DContainer.transform;
			this.TrackingCamera = camera;
		}
		
		protected void Update()
		{
			if(readyTimeLabel != null) {
				if(readyTime != null) {
					var timeUntilReady = readyTime.Value - ServerTime.Instance.GetCurrentTime();
					if(timeUntilReady > TimeSpan.Zero) {
						readyTimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(timeUntilReady, string.Empty, false);
						GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
					}
					else {
						// Once the time passes, readyTime is cleared so later frames skip the
						// countdown, and the label is hidden.
						readyTime = null;
						readyTimeLabel.text = string.Empty;
						GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
					}
				}
			}
		}
	
		protected virtual void LateUpdate() {
			// Placed in LateUpdate so it uses the container's position after this frame's Update
			// calls.
			if (TrackingTransform != null && TrackingCamera != null) {
				this.transform.position = TileViewUtils.UIPositionFromView(TrackingCamera, TrackingTransform.position, this.transform);
			}
		}
	}
