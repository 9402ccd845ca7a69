/*
 * Mirrors the loader's state in a label: cleared once loaded, translated offline text on failure.
 */
using comms;

using UnityEngine;

public class DailyLeaderboardResultDialog : BaseDialog
{
	public DailyLeaderboardLoader Loader;
	public UILabel LoadingScreen;

	public void Awake()
	{
		Loader.Loaded += () => LoadingScreen.Activate(string.Empty);
		Loader.Failed += () => LoadingScreen.Activate(Lang.Tran("offline"));
	}
}
