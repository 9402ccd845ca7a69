/*
 * Runs a fake battle time action by calling the predicate's setter.
 */
using com.torvinex.wolf.config;

public class FakeBattleTimeActionRunner
{
	public static void Run(FakeBattleTimeAction action)
	{
		BattleInactivePredicate.SetFakeBattleTime();
	}
}
