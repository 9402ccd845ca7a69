/*
 * Checks requirement predicates: a battle context matched on dragging state, affordability against
 * stored resources, and date windows measured against server time, including the recheck a
 * predicate schedules when its window has not started yet.
 */
using com.torvinex.wolf.config;
using Xunit;

public class RequirementTests
{
    [Fact]
    public void BattleContextRequirementMatchesTheDraggingStateItNamesOrAny()
    {
        // Builds a predicate that requires the given dragging state in any battle stage, then
        // evaluates it against a started battle in which the player drags the given actual state.
        System.Func<BattleDraggingState, BattleDraggingState, bool> matches = (required, actual) =>
            new ContextPredicate(new ContextRequirement { context = new InBattleContext { inBattleStage = BattleDirectorStage.Any, draggingDeploy = required } })
                .Evaluate(new RequirementContext(clientContext: new InBattleContext { inBattleStage = BattleDirectorStage.Started, draggingDeploy = actual }));

        Assert.True(matches(BattleDraggingState.AnyDraggingState, BattleDraggingState.DraggingTroop));
        Assert.True(matches(BattleDraggingState.DraggingSpell, BattleDraggingState.DraggingSpell));
        Assert.False(matches(BattleDraggingState.NotDragging, BattleDraggingState.DraggingTroop));
    }

    [Fact]
    public void ACostIsAffordableUpToTheStoredAmountAndACostOfNoResourceAlways()
    {
        var resources = new StoredResources();
        resources.Set(ResourceType.Premium, 5);

        Assert.True(resources.CanAfford(ResourceType.Premium, 5));
        Assert.False(resources.CanAfford(ResourceType.Premium, 6));
        // A cost in NA is affordable at any amount, even with none stored.
        Assert.True(resources.CanAfford(ResourceType.NA, 100));
    }

    [Fact]
    public void ADateWindowThatHasEndedIsNotMet()
    {
        // Both bounds lie long before the present server time, so the window has already ended.
        var predicate = BasePredicate.Create(new DateTimeRequirement { startTime = 1000, endTime = 2000 });

        Assert.False(predicate.Evaluate(new RequirementContext()));
    }

    [Fact]
    public void ADateRequirementAttachedBeforeItsStartIsRecheckedJustAfterTheStart()
    {
        // The window opens 2000 time units after now, which the comment below treats as two
        // seconds.
        var predicate = BasePredicate.Create(new DateTimeRequirement { startTime = (ulong)ServerTime.Instance.GetCurrentTimeLong() + 2000 });
        bool rechecked = false;
        predicate.AttachUserRecheck(() => rechecked = true);

        // 120 frames are about 4 s, past the start and its extra second.
        UnityEngine.EngineLoop.Run(120);

        Assert.True(rechecked);
    }
}
