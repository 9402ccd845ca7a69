/// <summary>
/// View component specific to castle entities.
/// </summary>
public class CastleViewComponent : ViewComponent
{
    /// <summary>
    /// Subscribes only if a battle director exists at init time; OnRelease makes the same check
    /// before unsubscribing.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();

        if (TileWorld.Primary.BattleDirector != null)
        {
            TileWorld.Primary.BattleDirector.StageChanged += BattleDirectorOnStageChanged;
        }
    }

    private void BattleDirectorOnStageChanged(com.torvinex.wolf.config.BattleDirectorStage battleDirectorStage)
    {
        // On Started, plays "activate" on the building's active sub-view with ClampForever, so the
        // final pose holds.
        if (battleDirectorStage == com.torvinex.wolf.config.BattleDirectorStage.Started)
        {
            BuildingViewComponent buildingViewComponent = GetComponent<BuildingViewComponent>();
            if (buildingViewComponent != null && buildingViewComponent.ActiveSubView != null)
            {
                buildingViewComponent.ActiveSubView.PlayAnimation("activate",
                    UnityEngine.WrapMode.ClampForever, false, null, false);
            }
        }
    }

    /// <summary>
    /// Mirrors the OnInit subscription so that the director stops calling into a released view.
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();

        if (TileWorld.Primary.BattleDirector != null)
        {
            TileWorld.Primary.BattleDirector.StageChanged -= BattleDirectorOnStageChanged;
        }
    }
}
