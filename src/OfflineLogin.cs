/*
 * On Start, discards any existing session, initialises the app and console logging, then starts a
 * debug battle against the player's own profile when BattleSelf is set, or mocked play otherwise.
 */
using UnityEngine;
using comms;

public class OfflineLogin : MonoBehaviour {

	public bool BattleSelf;

	void Start()
	{
		if ( Session.Exists )
			Session.Instance.Destroy();

		App.EnsureInit();
		WolfLogging.StartConsole();

		if ( BattleSelf )
		{
			UserProfile player = Session.Instance.InitUserProfile();

			BattleWorldSetup sceneOptions = AttackPlayerCommand.CreateDebugBattleSetup( player, false );
			sceneOptions.PopulateRewardsForBattleZone();			
			sceneOptions.BattleIntro = false;
			Session.Instance.Scenes.GoToWorldSetup( sceneOptions );
		}
		else
			Session.Instance.StartPlayingMocked(null);
	}
}
