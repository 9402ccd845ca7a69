/*
 * A context menu that follows a chat entry's transform and offers to visit or report the player
 * passed to Set, then closes.
 */
using UnityEngine;

public class ChatMessageContextOverlay : BaseContextMenuOverlay {
	// Clide of the message owner
	private string clide;
	private com.torvinex.wolf.commands.NotificationTO srcNotification;

	public void Set (Transform t, string clide, com.torvinex.wolf.commands.NotificationTO srcNotification = null) {
		var to = t.GetComponent<UIWidget>();
		// The offset is the widget's right edge at its vertical middle. A 200 by 60 widget gives
		// (200, -30); no widget gives zero.
		Vector3 offset = new Vector3(!to ? 0 : to.width, !to ? 0f : to.height * -0.5f);
		Track(t, offset);

		this.clide = clide;
		this.srcNotification = srcNotification;
    }

	public void VisitClicked () {
		comms.GetPlayerCommand.StartVisitCoroutine(this.clide, null, true);

		Close();
	}

	public void ReportClicked () {
		ReportDialog.Show(ReportDialog.ReportType.Player, clide, srcNotification == null ? null : srcNotification);

		Close();
	}
}
