/*
 * Dialog whose join button opens the elite mode main dialog.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class EliteModeInviteDialog : BaseDialog
{
	public void JoinClicked()
	{
		Session.Instance.Contests.EliteMode.ShowMainDialog();
	}
}
