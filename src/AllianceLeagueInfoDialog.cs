/*
 * Dialog that sets up its league info panel after the base Start, falling back to a panel
 * component on the same object.
 */
using UnityEngine;

public class AllianceLeagueInfoDialog : BaseDialog
{
	[SerializeField] private AllianceLeagueInfoPanel leagueInfoPanel;

	void Awake()
	{
		if (!leagueInfoPanel)
		{
			leagueInfoPanel = GetComponent<AllianceLeagueInfoPanel>();
		}
	}

	protected override void Start()
	{
		base.Start();

		if (leagueInfoPanel)
		{
			leagueInfoPanel.Setup();
		}
	}
}
