using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using com.torvinex.wolf.config;

using UnityEngine;

using Random=System.Random;

/**
 * TileEntity. Represents any entity within the system.
 */
public class TileEntity {
    /**
     * The next command input id to use for the user controlling this entity.
     */
    public int CommandInputId;

    /** The numeric id for this entity. Unique but constant for the life of the game. */
    public int Id {get; private set;}

    /** The uid for this entity. Always positive, 0 for invalid UID. */
    public uint Uid { get { return Id >= 0 ? (uint)Id : 0; } }

    /** The template this entity was made from. */
    public readonly EntityTemplate Template;

    /// <summary>
    /// Null when the template is not a building; several checks below rely on that.
    /// </summary>
    public BuildingTemplate TemplateAsBuilding {
        get { return Template as BuildingTemplate; }        
    }

    public TroopTemplate TemplateAsTroop {
        get { return Template as TroopTemplate; }        
    }

    /** The tile world. */
    public TileWorld World {get; private set;}

    /** The tile map, for convenience. */
    public TileMap Tiles {
        get {
            return World.Tiles;
        }
    }

    /** The ability caster. */
    public AbilityCaster Caster {
        get {
            return World.AbilitiesCaster;
        }
    }

    public EffectsFactory EffectsCaster {
        get {
            return World.EffectsCaster;
        }
    }

    /** The entity's owner. */
    public readonly EntityOwner Owner;

    /** The entity's assumed owner. (Holdautocontroller may reassign). */
    public EntityOwner AssumedOwner;

    /** The list of components. */
    public readonly List<EntityComponent> Components = new List<EntityComponent>();

    /** Position info. */
    public EntityPosition Position {get; private set;}

    /** Status: health, prevents. */
    public EntityStatus Status {get; private set;}

    /** Effects currently on the entity. */
    public EntityEffects Effects {get; private set;}

    /** Abilities available to the entity. */
    public EntityAbilities Abilities {get; private set;}

    /** Navigation capability. */
    public EntityNavigation Navigation {get; private set;}

    /** Form change capability. */
    public EntityFormChange FormChange {get; private set;}

    /** Technique capability. */
    public EntityTechnique Technique {get; private set;}

    /** Entity target, if any. */
    public TileEntity TargetEntity {
        get {
            return Navigation == null ? null : Navigation.TargetEntity;
        }
    }

    /** The center position. Calling this can be slow-ish, cache the result if you want. */
    public Vector3 CenterPosition { get { return Position.Center; } }

    /** Position used to represent this in the 3D world. */
    public Vector3 ViewPosition {
        get {
            return TileViewUtils.ModelToView(Position.Center);
        }
    }

    /// <summary>
    /// While a component holds a pause, the entity is drawn at its model position with no
    /// projection.
    /// </summary>
    public Vector3 ProjectedViewPosition {
        get {
            if (pausedForComponents != null && pausedForComponents.Count > 0) {
                return ViewPosition;
            }

            if (Navigation != null) {
                return Navigation.GetProjectedViewPosition();
            } else {
                return ViewPosition;
            }
        }
    }

    /// <summary>
    /// Throws when the entity has no navigation, unlike ProjectedViewPosition.
    /// </summary>
    public Quaternion ProjectedViewOrientation {
        get {
            return Navigation.GetProjectedViewOrientation();
        }
    }

    public bool IsRemoved {get; private set;}

    /** DEBUG: whether this is selected in the level editor. */
    public bool DebugSelected;

    /** Set to false to prevent the view representing this. */
    public bool ViewRepresentable = true;

    private float _tickRate = 1f;
    public float TickRate {
        get { return _tickRate; }
        set { _tickRate = value; }
    }

    /** Whether this can be targeted. */
    public bool Targetable { get {
        // Removed entities and those without targetable health are never targetable, whatever
        // navigation says.
        return !IsRemoved &&
               Status.TargetableHealth > 0 &&
               (Navigation == null || Navigation.IsTargetable());
    } }

    private EntitySelectable _selectable;
    /** The selectable, if any. */
    public EntitySelectable Selectable { get {
        // Cached once found; a null result is searched again on each access.
        if (_selectable == null) {
            _selectable = this.FindComponent<EntitySelectable>();
        }
        return _selectable;
    } }

    private EntityBuilding _building;
    /** The building, if any. */
    public EntityBuilding Building { get {
        if (_building == null) {
            _building = this.FindComponent<EntityBuilding>();
        }
        return _building;
    } }

    /** Template of the shuttle from the NPC format with all the details of the NPC. */
    public ShuttleTemplate ShuttleTemplate { get; set; }

    /** Number of times this has fired. */
    public int ShotsFired { get; set; }

    /** Parent, if any. */
    public TileEntity ParentEntity = null;

    /** Pause viewupdate. */
    private List<EntityComponent> pausedForComponents = null;

    /** Casting modifier, if any. */
    public CastModifier CastingModifier = null;

    /** Variant, if any. */
    private string variantName;

    /** The active variant. */
    public EntityVariantTemplate Variant { get {
        return EntityConfigUtils.GetVariant(Template, VariantName);
    } }

    private float knockbackCooldown;

    private List<TileTask> tasks = new List<TileTask>();

    // Local tags for world scripts
    private bool hasTasks = false; // Optimization
    private List<string> _tags;

    #region Events

    // Not all actions are listed here.

    public event Action<TileEntity> OnSpawnedEntity;
    public event Action<EntityVariantTemplate> OnVariantChanged;
    public event Action<string> OnAnimationEvent;
    public event Action<TileEntity> Removed;

    #endregion

    /**
     * Construct an entity from the given template at the given position.
     */
    public TileEntity(
        EntityTemplate template,
        EntityOwner owner,
        int id
    ) {
        if (template == null) {
            throw new Exception("TileEntity constructed with null EntityTemplate.");
        }

        if (owner == null) {
            throw new Exception("TileEntity constructed with null EntityOwner.");
        }

        Id = id;
        Template = template;
        // Both owners start equal; only AssumedOwner may be reassigned later.
        AssumedOwner = Owner = owner;

        knockbackCooldown = 0;

        Position = new EntityPosition();
        Status = new EntityStatus(template);
        Effects = new EntityEffects();
        Abilities = new EntityAbilities();

        // Troops get form change and technique first, so they tick before position and status.
        if (template is TroopTemplate) {
            FormChange = new EntityFormChange();
            AddComponent(FormChange);

            Technique = new EntityTechnique();
            AddComponent(Technique);
        }

        AddComponent(Position);
        AddComponent(Status);
        AddComponent(Effects);
        AddComponent(Abilities);
    }

    /** Set the world, and thereby make this entity valid. */
    public void SetParent(TileWorld world) {
        if (World != null) {
            throw new Exception("TileEntity already has parent.");
        }

        World = world;

        // Owner is told only after every component has its parent, so handlers see a complete
        // entity.
        for (int ii = Components.Count, i = 0; i < ii; ++i) {
            Components[i].SetParent(this);
        }

        Owner.OnOwnedEntityAdded(this);
    }

    /** Tick. */
    public void Tick(float deltaTime) {
        // Tick rate scales all time, including knockback cooldown and tasks; 0.5 halves every
        // step.
        deltaTime *= TickRate;

        if (knockbackCooldown > 0) {
            knockbackCooldown -= deltaTime;
        }

        // While paused, only the most recently paused component and position tick; other
        // components and tasks are frozen.
        if (pausedForComponents != null && pausedForComponents.Count > 0) {
            if (pausedForComponents.Count > 0) {
                int last = pausedForComponents.Count - 1;
                pausedForComponents[last].Tick(deltaTime);
            }

            Position.Tick(deltaTime);
        } else {
            for (int ii = Components.Count, i = 0; i < ii; ++i) {
                Components[i].Tick(deltaTime);
            }

            if (hasTasks) {
                // Walked backwards so finished tasks can be removed in place.
                for (int i = tasks.Count - 1; i >= 0; --i) {
                    if (tasks[i].Tick()) {
                        tasks.RemoveAt(i);
                    }
                }

                hasTasks = tasks.Count > 0;
            }
        }
    }

    /** Add a component. */
    public void AddComponent(EntityComponent component, EntityComponent before = null) {
        int beforeIndex = -1;

        if (before != null) {
            beforeIndex = Components.IndexOf(before);
        }

        if (beforeIndex >= 0) {
            Components.Insert(beforeIndex, component);
        } else {
            Components.Add(component);
        }

        // Only one navigation is kept: the old one is told it is removed, dropped from the list
        // and its tasks discarded before the new one takes over.
        if (component is EntityNavigation) {
            if (Navigation != null) {
                TileLogger.Log(this, () => {
                    return string.Format(
                        "Replaced previous navigation {0} with {1}",
                        Navigation,
                        component);
                });

                Navigation.OnRemoved();
                Components.Remove(Navigation);

                tasks.RemoveAll(t => {
                    return t.Parent == Navigation;
                });
            }

            Navigation = component as EntityNavigation;
        }

        // Components can be added after init if necessary
        if (World != null) {
            component.SetParent(this);
        }
    }

    /** Find the component of the given type, if any. */
    public T FindComponent<T>() where T : EntityComponent {
        for (int ii = Components.Count, i = 0; i < ii; ++i) {
            EntityComponent component = Components[i];

            if (component is T) {
                return (T)component;
            }
        }

        return null;
    }

    /** Whether this matches the given building selector. */
    public Boolean Matches(BuildingSelector selector) {
        if (TemplateAsBuilding == null) {
            return false;
        }

        if (Selectable.Placeholder) {
            return false;
        }

        if (IsRemoved) {
            return false;
        }

        if (selector == null) {
            return true;
        }

        if (selector.upgradePath != null) {
            if (selector.upgradePath_id != TemplateAsBuilding.buildingUpgradePath_id) {
                return false;
            }
        }

        if (selector.underConstruction != BooleanOrDontCare.DontCare &&
            selector.underConstruction == BooleanOrDontCare.True != Building.WorkInProgress) {
            return false;
        }

        if (selector.readyToFinish != BooleanOrDontCare.DontCare &&
            selector.readyToFinish == BooleanOrDontCare.True != Building.CanFinishWork()) {
            return false;
        }

        if (selector.levelRange != null)  {
            int level = Building.EffectiveLevel;
            if (level < selector.levelRange.min || level > selector.levelRange.max) {
                return false;
            }
        }

        if (!String.IsNullOrEmpty(selector.tag)) {
            var tags = EntityTemplateCommonUtils.GetTags(Template);
            if (!ArrayUtils.Contains(tags, selector.tag)) {
                return false;
            }
        }

        return true;
    }

    /** Whether this matches the given entity selector. */
    public Boolean Matches(EntitySelector selector) {
        // Only the first set field among entity id, template id and building selector is tested; a
        // selector with none set never matches.
        if (selector == null) {
            return true;
        }

        if (!String.IsNullOrEmpty(selector.entityId)) {
            return selector.entityId == Id.ToString();
        } else if (!String.IsNullOrEmpty(selector.templateId)) {
            return selector.templateId == ConfigUtils.GetId(Template);
        } else if (selector.building != null) {
            return Matches(selector.building);
        }
        return false;
    }

    /** Populate all view components. */
    public void PopulateViewComponents(GameObject go) {
        for (int ii = Components.Count, i = 0; i < ii; ++i) {
            Components[i].PopulateViewComponents(go);
        }
    }

    /** Populate the entity from data stored in a LayoutEntity.  */
    public void PopulateFromLayoutTO(LayoutEntity to) {
        // Overwrites the id given to the constructor, before components read the layout.
        Id = (int)to.id;

        Components.ForEach(delegate(EntityComponent c) {
            c.PopulateFromLayoutTO(to);
        });
    }

    /** Whether this can suitably populate a LayoutTO. */
    public Boolean CanPopulateLayoutTO() {
        // Buildings placed inside another building are saved through their parent, not on their
        // own.
        return !IsRemoved && Building != null && Building.PlacementParent == null;
    }

    /** Populate a LayoutEntity from the current entity state. */
    public void PopulateToLayoutTO(LayoutEntity to) {
        // Negative ids are written as 0.
        to.id = Uid;
        to.owner = Owner.PlayerInfo.Index;

        if(Template is TroopTemplate) {
            to.type = LayoutEntityType.Troop;
            to.entityId = ((TroopTemplate)Template).id;
        }
        else if (Template is BuildingTemplate) {
            to.type = LayoutEntityType.Building;
            to.entityId = ((BuildingTemplate)Template).id;
        }

        Components.ForEach(delegate(EntityComponent c) {
            c.PopulateToLayoutTO(to);
        });
    }

    /** Remove this from the game by setting a flag.  Doesn't actually remove this until the frame has finished. */
    public void Remove() {
        // Only flags the entity; on-destroy abilities fire at once, and real removal happens later
        // through OnRemoved.
        if (!IsRemoved) {
            IsRemoved = true;

            // Walls and buildings without defensive value never damage the stronghold.
            CastAbilities(Abilities.CastCustomAbilityImmediately, GetAbilitiesOnDestroy(), CastData.CreateSelfCast(this));

            // If building destroyed, do damage to stronghold
            if (World.AttackerState != null &&
                TemplateAsBuilding != null &&
                !EntityConfigUtils.IsWall(TemplateAsBuilding) &&
                TemplateAsBuilding.defensiveValue > 0) {
                World.DoDamageToStrongholdForDestroyedBuilding();
            }
        }
    }

    /** Immediate. */
    public void ProjectileWithinProximity(CastData castData) {
        CastAbilities(Abilities.CastProjectileWithinProximityAbility, GetAbilitiesProjectileWithinProximity(), castData);
    }

    private void CastAbilities(Action<AbilityTemplate, CastData> cast, AbilityTemplate[] abilities, CastData castData) {
        if (abilities.Length > 0) {
            foreach (AbilityTemplate ability in abilities) {
                if (ability != null) {
                    cast(ability, castData);
                }
                else { 
                   Logger.WarnCh("config", ConfigUtils.GetId(Template) + " contains a null ability");
                }
            }
        }
    }

    /** Called from the world to actually remove this from the game. */
    public void OnRemoved() {
        // Components are torn down before the owner and listeners hear of the removal.
        for (int ii = Components.Count, i = 0; i < ii; ++i) {
            Components[i].OnRemoved();
        }

        Owner.OnOwnedEntityRemoved(this);

        if (this.Removed != null) {
            this.Removed(this);
        }
    }

    /** Remove this from the world immediately, outside of the world tick. */
    public void RemoveImmediately() {
        if (!IsRemoved) {
            Remove();

            // Inside the engine tick the list cannot be changed, so the entity stays flagged but
            // is not taken out.
            if (!World.WithinEngine) {
                World.Entities.Entities.Remove(this);
                OnRemoved();

                // Negative ids are left out of determinism logs.
                if (World.WorldSession.RecordDeterminismLogs && Id >= 0) {
                    World.WorldSession.RecordLog("REMOVE IMMEDIATE " + DeterministicString());
                }
            } else {
                Logger.ErrorCh("tileworld", ErrorCodes.TileWorld, "You can not use entity.RemoveImmediately from within Tick().");
            }
        }
    }

    /** Start an asynchronous task. */
    public TileTask StartTask(IEnumerator enumerator, EntityComponent source) {
        var result = new TileTask(this, enumerator, source);
        tasks.Add(result);
        hasTasks = true;
        return result;
    }

    /** Local tags, used for scripting. */
    public List<string> Tags {
        get {
            InitLocalTags();
            return _tags;
        }
    }

    public void AddTag(string tag) {
        InitLocalTags();
        _tags.Add(tag);
    }

    public void RemoveTag(string tag) {
        InitLocalTags();
        _tags.Remove(tag);
    }

    /// <summary>
    /// An empty or null filter accepts every entity.
    /// </summary>
    public Boolean HasAnyOptionalTag(ICollection<string> optionaltags) {
        if (optionaltags == null || optionaltags.Count == 0) {
            return true;
        }

        List<string> tags = Tags;
        for (int i = tags.Count - 1; i >= 0; --i) {
            if (optionaltags.Contains(tags[i])) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Local tags start as a copy of the template tags, so adding or removing them never changes
    /// the template.
    /// </summary>
    private void InitLocalTags() {
        if (_tags == null) {
            _tags = new List<string>(EntityTemplateCommonUtils.GetTags(Template));
        }
    }

    public override string ToString() {
        if (Position != null) {
            Vector3 pos = Position.Center;
            return string.Format(
                "[{0}:{1} @ {2} 0x{3:X}]",
                ConfigUtils.GetId(Template),
                Id,
                pos.z != 0 ? pos.ToString() : string.Format("{0},{1}", pos.x.ToString("0.0"), pos.y.ToString("0.0")),
                GetHashCode()
            );
        }
        else {
            return base.ToString();
        }
    }

    /** Debug string delivering just deterministic information. */
    public string DeterministicString() {
        return string.Format(
            "[{0}:{1} @ {2} targeting {3}]",
            ConfigUtils.GetId(Template),
            Id,
            Position != null ? string.Format("{0},{1}", Position.Center.x.ToString("0.0"), Position.Center.y.ToString("0.0")) : "positionless",
            TargetEntity == null ? "none" : ConfigUtils.GetId(TargetEntity.Template)
        );
    }

    /////////////////////////////////
    // Hacky stuff
    /////////////////////////////////

    /** Whether this entity can dodge projectiles. */
    public bool CanDodge() {
        return EntityTemplateCommonUtils.GetDodgeChance(Template) > 0;
    }

    /** Given a projectile headed towards this entity, attempt to dodge it. */
    public bool TryDodge(TileEntity projectile) {
        // Consumes world randomness, so calling it changes later random results in the world.
        return World.Random.Chance(EntityTemplateCommonUtils.GetDodgeChance(Template));
    }

    public void ReplaceStatus(EntityStatus status) {
        Status = status;
    }

    public Boolean IsEnterring() {
        EntityEntrance entrance = this.FindComponent<EntityEntrance>();
        return entrance != null && entrance.IsEnterring();
    }

    /** Called by ability caster. */
    public void SpawnedEntity(TileEntity spawn) {
        if (OnSpawnedEntity != null) {
            OnSpawnedEntity(spawn);
        }
    }

    public void PauseForComponent(EntityComponent comp) {
        if (pausedForComponents == null) {
            pausedForComponents = new List<EntityComponent>();
        }

        bool paused = pausedForComponents.Contains(comp);

        // A component already paused but not last is moved to the end, keeping the most recent
        // pause on top.
        if (paused && pausedForComponents[pausedForComponents.Count - 1] != comp) {
            // ERROR: There is an inconsistency due to paused ordering.

            pausedForComponents.Remove(comp);
            paused = false;
        }

        if (!paused) {
            pausedForComponents.Add(comp);
        }
    }

    public void UnpauseForComponent(EntityComponent comp) {
        if(pausedForComponents == null) {
            pausedForComponents = new List<EntityComponent>();
        }

        if(pausedForComponents.Contains(comp)) {
            pausedForComponents.Remove(comp);
        }
    }

    public float GetViewTimeSinceFrame() {
        float extraDelta = Time.time - World.AppTimeAtTick;
        extraDelta *= TickRate;
        return extraDelta;
    }

    /** Get the abilities for this entity. */
    public AbilityTemplate[] GetAbilities() {
        return EntityConfigUtils.GetAbilities(Template, VariantName);
    }

    /** Get the abilities when this entity is destroyed. */
    public AbilityTemplate[] GetAbilitiesOnDestroy() {
        return EntityConfigUtils.GetAbilitiesOnDestroy(Template, VariantName);
    }

    /** Get the abilities when stuff is projected within proximitiy to this entity. */
    public AbilityTemplate[] GetAbilitiesProjectileWithinProximity() {
        return EntityConfigUtils.GetAbilitiesProjectileWithinProximity(Template, VariantName);
    }

    /** Get the passive effects. */
    public EffectTemplate[] GetPassiveEffects() {
        return EntityConfigUtils.GetPassiveEffects(Template, VariantName);
    }

    /** The name of the variant in use, if any. */
    public string VariantName {
        get {
            return variantName;
        }

        set {
            // An unknown non-empty name is ignored with a warning; null or empty clears the
            // variant.
            if (!string.IsNullOrEmpty(value) && EntityConfigUtils.GetVariant(Template, value) == null) {
                Logger.Warn(string.Format("Variant '{0}' cannot be found. Doing nothing.", value));
                return;
            }

            variantName = value;

            if (OnVariantChanged != null) {
                OnVariantChanged(Variant);
            }
        }
    }

    /// <summary>
    /// View-only number: id plus up to seven hex digits taken from the player's Clide, seeding a
    /// fresh random in 0..49999. For example "a1b2c3d4e5" keeps "a1b2c3d"; if parsing fails the
    /// value added is 0.
    /// </summary>
    public int GetSingleDeterministicRandomNumberForView() {

        int formula = Id;
        if (Owner != null && Owner.PlayerInfo != null) {
            string clideHex = Owner.PlayerInfo.Clide ?? "OFFLINE";

            StringBuilder strippedHexTagform = new StringBuilder();
            int hexCount = 0;
            foreach (char c in clideHex) {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f')) {
                    strippedHexTagform.Append(c);
                    if (++hexCount > 6) {
                        break;
                    }
                }
            }

            int parsedInt = 0;
            Int32.TryParse(strippedHexTagform.ToString(), System.Globalization.NumberStyles.HexNumber, null, out parsedInt);
            formula += parsedInt;
        }

        System.Random random = new System.Random(formula);
        return random.Next(0, 50000);
    }

    /** Whether this entity can avoid knockback. */
    public bool CanAvoidKnockback() {
        TroopTemplate template = TemplateAsTroop;
        if(template != null) {
            TroopClass troopClass = TroopUtils.GetTroopClass(template);
            // A successful avoid starts the cooldown, so the next knockback in that window lands.
            if(troopClass != null && troopClass.canAvoidKnockback && knockbackCooldown <= 0) {
                knockbackCooldown = troopClass.avoidKnockbackCooldown;
                return true;
            }
        }
        return false;
    }

    private BooleanOrDontCare isWall = BooleanOrDontCare.DontCare;

    /** Whether the entity is a wall. Caches first call thereafter. */
    public bool IsWall() {
        // Computed once; the template never changes, so the answer is fixed.
        if (isWall == BooleanOrDontCare.DontCare) {
            if (TemplateAsBuilding != null && EntityConfigUtils.IsWall(TemplateAsBuilding)) {
                isWall = BooleanOrDontCare.True;
            } else {
                isWall = BooleanOrDontCare.False;
            }
        }

        return isWall == BooleanOrDontCare.True;
    }

    /** Trigger an animation event. */
    public void TriggerAnimationEvent(string parameter) {
        if (OnAnimationEvent != null) {
            OnAnimationEvent(parameter);
        }
    }

    private float distFromCastle = -1;

    /** Gets the distance between this entity and the castle. */
    public float GetDistanceFromCastle() {
        // -1 means not yet measured; it stays -1 and is retried while no castle exists.
        if (distFromCastle == -1 && World != null && World.Entities != null) {
            var castle = World.Entities.FindCastle();

            if (castle != null) {
                distFromCastle = (castle.CenterPosition - CenterPosition).magnitude;
            }
        }

        return distFromCastle;
    }
}
