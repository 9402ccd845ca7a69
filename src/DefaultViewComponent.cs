/// <summary>
/// Simple view component that merely matches the view position to the entity's position.
/// </summary>
public sealed class DefaultViewComponent : ViewComponent
{
    /// <summary>
    /// Lerp factor for tracking the entity.
    /// </summary>
    public float LerpFactor = 0.33f;

    /// <summary>
    /// A physical radius of r scales x and z to 2r. Example: r=1.5 gives a scale of 3.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();

        com.torvinex.wolf.config.BuildingTemplate bcom = Entity.TemplateAsBuilding;
        if(bcom != null)
        {
            float radius = EntityTemplateCommonUtils.GetPhysicalRadius(bcom);
            if(radius != 0.5f)
            {
                float diameter = radius * 2f;
                transform.localScale = new UnityEngine.Vector3(diameter, 1, diameter);
            }
        }
    }

    /// <summary>
    /// Moves a third of the remaining distance each frame at time scale 1. This depends on frame
    /// rate and stops when the game is paused.
    /// </summary>
    private void Update()
    {
        if(Entity != null)
        {
            transform.position += (Entity.ViewPosition - transform.position)
                                  * LerpFactor * UnityEngine.Time.timeScale;
        }
    }
}
