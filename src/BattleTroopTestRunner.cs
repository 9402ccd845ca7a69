/// <summary>
/// The debug console's troop battle: goes to a test battle world built on the blank campaign level.
/// </summary>
public static class BattleTroopTestRunner
{
	public static void Run()
	{
		Session.Instance.Scenes.GoToWorld(TestModeUtils.CreateTestBattleWorld(), Transition.Show(TransitionType.Battle), null);
	}
}
