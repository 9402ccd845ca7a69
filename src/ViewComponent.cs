/// <summary>
/// Base view behaviour tied to a TileEntity, with empty virtual lifecycle hooks and Removable true
/// unless overridden.
/// </summary>
public class ViewComponent : UnityEngine.MonoBehaviour 
{
    public virtual bool Removable {
        get {
            return true;
        }
    }
    public TileEntity Entity;

    public virtual void OnUpdate() {}

    public virtual void OnInit() {}

    public virtual void OnRelease() {}
    
    public virtual void OnKilled() {}

}
