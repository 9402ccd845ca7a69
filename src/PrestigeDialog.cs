/*
 * Prestige announcement: SetUp starts a countdown to the points event's end and shows the prestige
 * level, which refreshes whenever event points change while the dialog is enabled.
 */
using com.torvinex.wolf.config;
using UnityEngine;
using com.torvinex.wolf.liveconfig;

public class PrestigeDialog : BasicDialog {

	[SerializeField]
	private UILabel TimeRemaining;
	[SerializeField]
	private Countdown EndTimeCountDown;
	[SerializeField]
	private UILabel PrestigeLevel;

	public void SetUp(PointsEvent currentPointsEvent) {
		if(currentPointsEvent != null) {
			EndTimeCountDown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)currentPointsEvent.eventEndTime));
		}
		OnPointsChanged();
	}

	private void OnPointsChanged(int eventPoints = 0) {
		if(PrestigeLevel != null && Session.HasProfile) {
			int level = Session.Instance.Profile.EventPoints.prestigeLevel;
			// Shown as one more than prestigeLevel, so 0 displays as Level 1.
			PrestigeLevel.text = Lang.Tran("prestige-level-long", "level", (level+1).ToString(), "Level [level]");
		}
	}

	private void OnEnable() {
		FactionUtils.PostSoundEvent("prestige");
		if(Session.HasProfile) {
			Session.Instance.Profile.EventPoints.Changed += OnPointsChanged;
		}
	}
	private void OnDisable() {
		if(Session.HasProfile) {
			Session.Instance.Profile.EventPoints.Changed -= OnPointsChanged;
		}
	}
}
