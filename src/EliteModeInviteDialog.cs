using UnityEngine;
using com.torvinex.wolf.config;
using Fabric.Traversal;

public class EliteModeInviteDialog : BaseDialog
{
	public void JoinClicked()
	{
		Session.Instance.Contests.EliteMode.ShowMainDialog();
	}
}
