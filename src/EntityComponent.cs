/*
 * Base class for the parts attached to a TileEntity. A component gets its parent through
 * SetParent, then reaches the entity's world, map, position, template and sibling components
 * through pass-through properties. Tick, view population, layout population and OnRemoved default
 * to doing nothing, so subclasses override only what they need. Before SetParent, Entity returns
 * null and most other properties dereference the null parent.
 */
using System;
using System.Collections;
using UnityEngine;
using com.torvinex.wolf.config;

public abstract class EntityComponent
{
	/// <summary>
	/// Assigned only through SetParent.
	/// </summary>
	private TileEntity _entity;

	protected EntityComponent ()
	{
	}

	public TileEntity Entity {
		get {
			return _entity;
		}
	}

	public EntityTemplate Template {
		get {
			return _entity.Template;
		}
	}

	/// <summary>
	/// The `as` cast yields null when the template is of another kind, so callers check the result
	/// before use.
	/// </summary>
	public BuildingTemplate TemplateAsBuilding {
		get {
			return Template as BuildingTemplate;
		}
	}

	/// <summary>
	/// Null for non-troop templates; the subclasses here guard on this before reading troop
	/// configuration.
	/// </summary>
	public TroopTemplate TemplateAsTroop {
		get {
			return Template as TroopTemplate;
		}
	}

	public TileWorld World {
		get {
			return _entity.World;
		}
	}

	public AbilityCaster Caster {
		get {
			return this.World.AbilitiesCaster;
		}
	}

	public EffectsFactory EffectsCaster {
		get {
			return this.World.EffectsCaster;
		}
	}

	public TileMap Tiles {
		get {
			return _entity.Tiles;
		}
	}

	public EntityPosition Position {
		get {
			return _entity.Position;
		}
	}

	public EntityStatus Status {
		get {
			return this.Entity.Status;
		}
	}

	public EntityEffects Effects {
		get {
			return this.Entity.Effects;
		}
	}
	
	public EntityAbilities Abilities {
		get {
			return this.Entity.Abilities;
		}
	}
	
	public EntityOwner Owner {
		get {
			return this.Entity.Owner;
		}
	}
	
	public EntityOwner AssumedOwner {
		get {
			return this.Entity.AssumedOwner;
		}
	}

	public EntityNavigation Navigation {
		get {
			return this.Entity.Navigation;
		}
	}
	
	public EntityBuilding Building {
		get {
			return this.Entity.Building;
		}
	}

	/// <summary>
	/// The center of the entity's position.
	/// </summary>
	/// <value>The position to use.</value>
	public Vector3 CenterPosition {
		get {
			return Position.Center;
		}
	}

	/// <summary>
	/// 	The entity we're currently heading to, if navigation is present, otherwise always null.
	/// </summary>
	public virtual TileEntity TargetEntity {
		get {
			EntityNavigation nav = this.Navigation;
			return nav == null ? null : nav.TargetEntity;
		}
	}

	public virtual bool Busy {
		get {
			return this.Status.Busy;
		}
	}

	public virtual void SetParent(TileEntity parent)
	{
		// Setting the same parent again is allowed. A different parent, null included, throws once
		// one is set.
		if (_entity != null && _entity != parent) {
			throw new Exception ("Component already has parent. " + this);
		}
		
		_entity = parent;
	}

	public virtual void Tick(float deltaTime)
	{
	}

	public virtual void PopulateViewComponents(GameObject go)
	{
	}

	public virtual void PopulateFromLayoutTO(LayoutEntity to) 
	{
	}

	public virtual void PopulateToLayoutTO(LayoutEntity to)
	{
	}

	public virtual void OnRemoved()
	{
	}

	/// <summary>
	/// The task runs on the parent entity with this component passed along as its owner.
	/// </summary>
	public TileTask StartTask(IEnumerator enumerator)
	{
		return _entity.StartTask (enumerator, this);
	}
	
	public override string ToString()
	{
		// Falls back to the default object text when unparented or template-less; otherwise it
		// formats as "[EntityMinion <template id>:<entity id>]".
		return _entity == null || Template == null ? base.ToString() : string.Format ("[{0} {1}:{2}]", this.GetType().Name, ConfigUtils.GetId(Template), _entity == null ? "?" : _entity.Id.ToString());
	}
}
