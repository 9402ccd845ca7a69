/// <summary>
/// Base of the world's parts. The world hands itself on through SetWorld when the component is
/// added, ticks it once per world tick in the order the components were added, and tells it when
/// the layout's entities are in and when its world becomes or stops being the primary one.
/// </summary>
public abstract class TileWorldComponent
{
	public TileWorld World { get; private set; }

	public WorldSetup Setup {
		get {
			return World.Setup;
		}
	}

	public WorldEntityOwners Owners {
		get {
			return World.Owners;
		}
	}

	public TileMap Tiles {
		get {
			return World.Tiles;
		}
	}

	public EffectsFactory EffectsCaster {
		get {
			return World.EffectsCaster;
		}
	}

	public virtual void SetWorld(TileWorld world)
	{
		World = world;
	}

	public virtual void Tick(float deltaTime)
	{
	}

	public virtual void InitialEntitiesPopulated()
	{
	}

	public virtual void OnPromotedToPrimaryWorld()
	{
	}

	public virtual void OnDemotedFromPrimaryWorld()
	{
	}
}
