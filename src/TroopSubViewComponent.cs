using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;

public class TroopSubViewComponent : MonoBehaviour
{
    public Transform Transform { get; private set; }

    public enum AnimatorControllerType
    {
        Canvas   = 1,
        Battle   = 2,
        UI       = 3
    }
    
    //This is set up in the inspector
    [SerializeField] public Animator modelAnimator = null;
    AnimatorStateSaver animatorStateSaver;
    
    //This is set up in the inspector
    [SerializeField] public VFXNodeHolder VFXNodeHolder = null;
    
    ICollection<GameObject> fxNodes
    {
        get { return (VFXNodeHolder != null ? VFXNodeHolder.FxNodes : null); }
    }

    private const string CHANGEFORM_PARAM_NAME = "is_transforming";
    
    private TileEntity               entity;
    private AnimationEventHook       animationEventHook;
    private Dictionary<string, AnimatorControllerParameterType> modelAnimatorParameters;
    private bool       animatorHasRunningParameter;
    private string     walkSFX             = string.Empty;
    private bool       hasEverDoneInitialTransform;

    public Action<AnimationEvent> OnSoundEvent;

    private string             prevShuttleAnimation = null;
    private ShuttleNavigation.State prevShuttleState     = ShuttleNavigation.State.Landed;

    float prePauseSpeed = 1.0f;
    bool  isPaused      = false;
    
    private GameObject trailVFX;
    private bool       currentlyMoving;

    private VFXSetTemplate vfxSet;
    private List<GameObject> continualEffects;

    #region Animation parameter and value names
    private const string PARAM_SPEED = "Speed";
    
    private const string PARAM_TRAVELLING = "Travelling";
    public const float ANIM_WALK_SPEED = 1.6425002f;
    public const string ANIM_WALK_SPEED_PARAM = "WalkSpeed";

    public const float ANIM_JOG_SPEED = 3.2571428f;
    public const string ANIM_JOG_SPEED_PARAM = "JogSpeed";

    public const float ANIM_RUN_SPEED = 8.1f;
    public const string ANIM_RUN_SPEED_PARAM = "RunSpeed";

    private const string ANIMATION_TAKEOFF = "takeoff";
    private const string ANIMATION_LANDING = "land";
    private const string ANIMATION_IDLE    = "idle";
    private const string ANIMATION_HOVER   = "fly";

    public const string TRANSFORM_TO_MAIN_PARAM = "transform_to_main";
    public const string TRANSFORM_TO_ALT_PARAM = "transform_to_alt";

    public const string TRANSFORM_TO_ALT_SPEED_PARAM = "TransformToAltSpeed";
    public const string TRANSFORM_TO_MAIN_SPEED_PARAM = "TransformToMainSpeed";

    private int    lastDebugAnimationTriggered = -1;
    private float  lastSpeed     = float.MinValue;
    private float  scaleFactor = -1f;
    #endregion

    private void Awake()
    {
        Transform = gameObject.transform;

        animationEventHook = AnimationEventHook.GetOrCreate( gameObject );

        if( modelAnimator )
            animatorStateSaver = modelAnimator.GetComponent<AnimatorStateSaver>();
    }

    void OnEnable()
    {
        InitializeAnimatorParameters();
    }

    public void SetEntity( TileEntity ent )
    {
        entity = ent;
        InitModelAnimation(ent.World.Setup.GetTroopsAnimatorControllerType());
        var template = entity.TemplateAsTroop;
        if( template != null && TroopUtils.GetView( template ) != null )
        {
            walkSFX = TroopUtils.GetView( template ).walkSFX;
        }

        UpdateAnimation();
    }

    /// <summary>
    /// Initialize the animator controller depending on type given for the type of battle this is taking place during
    /// </summary>
    /// <param name="type">Type to initialize the animation controller to: canvas, battle or UI</param>
    public void InitModelAnimation(AnimatorControllerType type)
    {
        if( modelAnimator == null )
        {
            modelAnimator = GetComponentInChildren<Animator>();
        }

        if( modelAnimator != null )
        {
            AnimatorControllerAlternatives animatorControllerAlternatives = modelAnimator.GetComponent<AnimatorControllerAlternatives>();
            if( animatorControllerAlternatives )
            {
                RuntimeAnimatorController newAnimatorController = animatorControllerAlternatives.GetController(type);
                if( newAnimatorController != null )
                {
                    modelAnimator.runtimeAnimatorController = newAnimatorController;
                }
            }

            InitializeAnimatorParameters();
        }
        else
        {
            Logger.Warn( $"Animator not found for {entity} - {gameObject.name}");
            modelAnimatorParameters = null;
        }
    }

    void InitializeAnimatorParameters()
    {
        if( modelAnimator != null && modelAnimator.gameObject.activeInHierarchy &&
           modelAnimator.runtimeAnimatorController != null )
        {
            if( !modelAnimator.isInitialized )
                modelAnimator.Rebind();

            modelAnimatorParameters = modelAnimator.parameters.ToDictionary( p => p.name, p => p.type );
        }
        else
        {
            modelAnimatorParameters = null;
        }
    }

    public void DebugCycleAnimationEvents(bool advance = true)
    {
        var canProceed = modelAnimatorParameters != null && modelAnimatorParameters.Count > 0;
        if( !canProceed ) return;
        
        string currentTarget;

        if( lastDebugAnimationTriggered >= 0 )
        {
            currentTarget = modelAnimatorParameters.Keys.ElementAtClamped( lastDebugAnimationTriggered );
            SetAnimationBoolOrTrigger( currentTarget, false );
        }

        var    prevIndex  = lastDebugAnimationTriggered;
        string nextTarget = null;
        bool   found      = false;
        int    attempts   = 0;

        do
        {
            lastDebugAnimationTriggered = ( lastDebugAnimationTriggered + (advance ? 1 : -1) ) % modelAnimatorParameters.Keys.Count;

            nextTarget = modelAnimatorParameters.Keys.ElementAtClamped( lastDebugAnimationTriggered );
            var type = modelAnimatorParameters[nextTarget];
            if( !nextTarget.StartsWith("transform") && !nextTarget.StartsWith("random") &&
                type == AnimatorControllerParameterType.Trigger )
            {
                found = true;
                break;
            }
        }
        while( prevIndex != lastDebugAnimationTriggered && ++attempts < modelAnimatorParameters.Keys.Count );

        if( !found || prevIndex == lastDebugAnimationTriggered )
            Logger.DebugCh( "asset", $"{entity} couldn't find valid animation trigger" );
        else
        {
            Logger.DebugCh( "asset", $"{entity} playing animation {lastDebugAnimationTriggered}: {nextTarget}" );

            FireAnimationTrigger( nextTarget );
        }
    }

    public void DebugDrawAnimationName()
    {
        if( lastDebugAnimationTriggered >= 0 )
        {
            var name = modelAnimatorParameters.Keys.ElementAtClamped( lastDebugAnimationTriggered );

            var pos = IsoCamera.Current.theCamera.WorldToScreenPoint( entity.ViewPosition );
            pos.y = Screen.height - pos.y;
            pos.x -= 80;
            var color = GUI.color;
            GUI.color = Color.black;
            GUI.Label( new Rect(pos, new Vector2(300, 100)), name );
            GUI.color = color;
        }
    }

    public void FireAnimationTrigger( string paramName )
    {
        SetAnimationBoolOrTrigger( paramName, true );
    }

    public bool SetAnimationBoolOrTrigger( string paramName, bool paramValue )
    {
        bool didSet = false;
        if( modelAnimatorParameters != null )
        {
            AnimatorControllerParameterType type;
            if( modelAnimatorParameters.TryGetValue( paramName, out type ) )
            {
                switch( type )
                {
                    case AnimatorControllerParameterType.Trigger:
                        if( paramValue )
                        {
                            modelAnimator.SetTrigger( paramName );
                            didSet = true;
                        }
                        break;
                    case AnimatorControllerParameterType.Bool:
                        modelAnimator.SetBool( paramName, paramValue );
                        didSet = true;
                        break;
                    default:
                        // paramter is not a bool nor trigger
                        Logger.WarnCh("anim", "Trying to trigger parameter " + paramName + " but it is a " + type, modelAnimator);
                        break;
                }
            }

            if( didSet )
            {
                if( animationEventHook != null )
                {
                    animationEventHook.TriggerAnimationStarted(paramName);
                }
                modelAnimator.Update(0f);
            }
        }

        return didSet;
    }

    public bool SetAnimationTrigger(string paramName)
    {
        bool didSet = false;
        AnimatorControllerParameterType type;
        if( modelAnimatorParameters != null && modelAnimatorParameters.TryGetValue(paramName, out type) )
        {
            if (type == AnimatorControllerParameterType.Trigger)
            {
                modelAnimator.SetTrigger(paramName);
                didSet = true;
            }
            
            if( didSet )
            {
                if( animationEventHook != null )
                {
                    animationEventHook.TriggerAnimationStarted(paramName);
                }
                modelAnimator.Update(0f);
            }
        }

        return didSet;
    }

    public bool SetAnimationBool(string paramName, bool paramValue)
    {
        bool didSet = false;
        AnimatorControllerParameterType type;
        if( modelAnimatorParameters != null && modelAnimatorParameters.TryGetValue( paramName, out type ) )
        {
            if( type == AnimatorControllerParameterType.Bool )
            {
                modelAnimator.SetBool( paramName, paramValue );
                didSet = true;
            }

            if( didSet )
            {
                if( animationEventHook != null )
                {
                    animationEventHook.TriggerAnimationStarted( paramName );
                }

                modelAnimator.Update( 0f );
            }
        }

        return didSet;
    }

    public void UpdateAnimation()
    {
        if (entity.Navigation != null && modelAnimatorParameters != null)
        {
            if (scaleFactor == -1)
            {
                var ttb = entity.TemplateAsTroop;
                var troopView = TroopUtils.GetView(ttb);
                scaleFactor = troopView == null ? 1f : troopView.scaleFactor;
            }
            
            float entitySpeedInSeconds = entity.Navigation.CalculateSpeedInUnitsPerSecond() / scaleFactor;

            bool speedThresholdPassed = Math.Abs( entitySpeedInSeconds - lastSpeed ) > 0.1f;

            if (speedThresholdPassed)
            {
                lastSpeed = entitySpeedInSeconds;

                if (modelAnimatorParameters.ContainsKey(PARAM_SPEED))
                {
                    modelAnimator.SetFloat( PARAM_SPEED, entitySpeedInSeconds );
                }

                if (modelAnimatorParameters.ContainsKey(PARAM_TRAVELLING))
                {
                    modelAnimator.SetBool( PARAM_TRAVELLING, entity.Navigation.Travelling );
                }

                if (modelAnimatorParameters.ContainsKey(ANIM_WALK_SPEED_PARAM))
                {
                    modelAnimator.SetFloat(ANIM_WALK_SPEED_PARAM, entitySpeedInSeconds / ANIM_WALK_SPEED);
                }

                if (modelAnimatorParameters.ContainsKey(ANIM_JOG_SPEED_PARAM))
                {
                    modelAnimator.SetFloat(ANIM_JOG_SPEED_PARAM, entitySpeedInSeconds / ANIM_JOG_SPEED);
                }

                if (modelAnimatorParameters.ContainsKey(ANIM_RUN_SPEED_PARAM))
                {
                    modelAnimator.SetFloat(ANIM_RUN_SPEED_PARAM, entitySpeedInSeconds / ANIM_RUN_SPEED);
                }
            }
        }
    }

    public void DisableStateSaver() 
    {
        if( animatorStateSaver )
        {
            animatorStateSaver.SetInUse( false );
        }
    }

    public void EnableStateSaver()
    {
        if( animatorStateSaver )
        {
            animatorStateSaver.SetInUse( true );
        }
    }

    public void UpdateShuttleAnimation()
    {
        if( modelAnimator != null )
        {
            ShuttleNavigation shuttle = ( ShuttleNavigation )entity.Navigation;
            string            nextState = null;
            bool              forceTransition    = false;
            switch( shuttle.state )
            {
                case ShuttleNavigation.State.EnteringToHoldingPosition:
                {
                    nextState = ANIMATION_HOVER;
                }
                    break;
                case ShuttleNavigation.State.HoldingPosition:
                {
                    nextState = ANIMATION_HOVER;
                }
                    break;
                case ShuttleNavigation.State.HoldingPositionToLand:
                {
                    nextState = ANIMATION_LANDING;
                }
                    break;
                case ShuttleNavigation.State.EnteringToLand:
                {
                    nextState = ANIMATION_HOVER;
                }
                    break;
                case ShuttleNavigation.State.Landed:
                {
                    nextState = ANIMATION_LANDING;
                }
                    break;
                case ShuttleNavigation.State.LaunchingToLeave:
                {
                    nextState = ANIMATION_TAKEOFF;
                }
                    break;
                case ShuttleNavigation.State.ReturningFromBattle:
                    {
                        nextState = ANIMATION_HOVER;
                    }
                    break;
                case ShuttleNavigation.State.LandedAtHome:
                    {
                        nextState = ANIMATION_LANDING;
                    }
                    break;
            }

            if( nextState != prevShuttleAnimation )
            {
                if( nextState == ANIMATION_LANDING )
                {
                    if( shuttle.state == ShuttleNavigation.State.EnteringToLand ||
                        shuttle.state == ShuttleNavigation.State.HoldingPositionToLand )
                    {
                        SpawnStationaryVfx( entity.World.Setup.CanvasLayout.shuttleLandingVfx,
                                            TileViewUtils.ModelToView( shuttle.GetLandingSpot() ) );
                    }
                }

                if( string.IsNullOrEmpty(nextState) )
                {
                    Stop();
                }
                else if( forceTransition )
                {
                    CrossFade( nextState );
                }
                else
                {
                    SetAnimationBoolOrTrigger( nextState, true );
                }

                prevShuttleAnimation = nextState;
            }

            if( shuttle.state != prevShuttleState )
            {
                switch( shuttle.state )
                {
                    case ShuttleNavigation.State.LaunchingToLeave:
                    {
                        SpawnStationaryVfx( entity.World.Setup.CanvasLayout.shuttleLaunchVfx,
                                            TileViewUtils.ModelToView( shuttle.GetLandingSpot() ) );
                    }
                        break;
                }

                prevShuttleState = shuttle.state;
            }
        }
    }

    private void SpawnStationaryVfx(UnityAsset asset, Vector3 position)
    {
        if( asset != null )
        {
            var prefab = ResourceLoader.Instance.Load( asset ) as GameObject;
            if( prefab )
            {
                GameObject go = Instantiate( prefab );
                go.transform.parent   = WorldView.Current.transform;
                go.transform.position = position;
                Destroy( go, 5 );
            }
        }
    }

    public void Pause( bool paused )
    {
        if( modelAnimator != null )
        {
            if( paused == true )
            {
                if( isPaused == false )
                    prePauseSpeed = modelAnimator.speed;

                modelAnimator.speed = 0;
                isPaused            = true;
                modelAnimator.Update( 0 );
            }
            else
            {
                isPaused            = false;
                modelAnimator.speed = prePauseSpeed;
                modelAnimator.Update( 0 );
            }
        }
    }

    public void StopAnimation()
    {
        Stop();
    }

    public void OnKilled()
    {
    }

    public void PlayChangeFormAnimation(float time, bool changingToAlt, bool forTechnique)
    {
        if ( entity != null && entity.TemplateAsTroop != null && modelAnimator != null )
        {
            //In some cases the baked data is set up properly, so we can figure out how long to play the animation based on the time
            float speedScale = 1f;
            var template = entity.TemplateAsTroop;
            
#if GAME || FACTION_CHANGER
            if (template.troopUpgradePath != null && !string.IsNullOrEmpty(template.troopUpgradePath.troopIdentity_id))
            {
                var baked = Config.SharedBaked.GetTroopIdentityById( template.troopUpgradePath.troopIdentity_id );
                if( baked != null )
                {
                    var targetLength = entity.World.Setup.IsPeaceful ? changingToAlt ? baked.transformToAltHeroAnimationLength : baked.transformToMainHeroAnimationLength :
                    changingToAlt ? baked.transformToAltAnimationLength : baked.transformToMainAnimationLength;

                    speedScale = targetLength / time;
                }
                else
                {
                    Logger.WarnCh( "anim", "Failed to find baked troop identity for " + template.troopUpgradePath.troopIdentity_id);
                }
            }
#endif

            //For techniques, we want to remove any scaling required by the tick rate since we're configuring a separate custom tick setup
            if (forTechnique)
            {
                if (changingToAlt && GameFeatures.Instance.Technique_TickRateEnabled)
                {
                    speedScale /= GameFeatures.Instance.Technique_TickRate;
                }
            }
            
            TriggerChangeFormAnimation(changingToAlt);
            modelAnimator.SetFloat( changingToAlt ? TRANSFORM_TO_ALT_SPEED_PARAM : TRANSFORM_TO_MAIN_SPEED_PARAM, speedScale);
            modelAnimator.Update(Time.deltaTime);
        }
    }

    public void TriggerChangeFormAnimation(bool changingToAlt)
    {
        modelAnimator.SetTrigger( changingToAlt ? TRANSFORM_TO_ALT_PARAM : TRANSFORM_TO_MAIN_PARAM );
    }

    public bool ContainsTransformAnimations()
    {
        return modelAnimator != null && modelAnimator.runtimeAnimatorController != null &&
        modelAnimator.HasParam(TRANSFORM_TO_ALT_PARAM, AnimatorControllerParameterType.Trigger) &&
        modelAnimator.HasParam(TRANSFORM_TO_MAIN_PARAM, AnimatorControllerParameterType.Trigger);
    }

    public void StopVFX()
    {
        StopTrailVFX();
        StopContinualVFX();
    }

    private void StopContinualVFX()
    {
        if( continualEffects == null )
            return;

        foreach( var fxNode in continualEffects )
        {
            VFXFadeOut.FadeOrDestroy(fxNode);
        }

        continualEffects.Clear();
    }

    private void StopTrailVFX()
    {
        if( trailVFX != null && trailVFX.GetComponent<VFXAutoReleaser>() == null )
        {
            VFXAutoReleaser releaser = trailVFX.AddComponent<VFXAutoReleaser>();
            releaser.DestroyInSecs = Time.time + 1.0f;
        }
    }

    private void TrySpawnTrailEffect()
    {
        if( trailVFX == null )
        {
            var faction = entity.Owner.Faction;
            var spawnedEffects = VFXUtils.SpawnVFXForType(vfxSet, fxNodes, VFXNodeType.VehicleTrail, faction, true);

            if( spawnedEffects.Count > 0 )
            {
                trailVFX = spawnedEffects[0];
            }
        }
    }

    public void SetVFXSet(VFXSetTemplate vfx, bool spawnImmeadiately)
    {
        StopVFX();
        vfxSet = vfx;
        CheckFXNodes(spawnImmeadiately);
    }

    public void UpdateVFX( bool isMoving )
    {
        if( isMoving != currentlyMoving )
        {
            if( !isMoving )
            {
                StopTrailVFX();
            }
            else if( isMoving )
            {
                TrySpawnTrailEffect();
            }

            currentlyMoving = isMoving;
        }
    }

    private void CheckFXNodes(bool spawnImmeadiately)
    {
        var footStep = gameObject.GetComponent<FootstepEffectSpawner>();
        if( footStep != null )
        {
            footStep.ClearFeet();
        }

        if ( fxNodes != null )
        {
            foreach (var fxNode in fxNodes)
            {
                VFXNodeType nodeType = VFXNodeType.NoType;
                if( VFXUtils.GetNodeTypeFromNodeId(fxNode.name, out nodeType) && nodeType == VFXNodeType.TroopWalk )
                {
                    if( footStep == null )
                    {
                        footStep = gameObject.AddComponent<FootstepEffectSpawner>();
                        footStep.OnSpawnVFX += SpawnFootstepVFX;
                    }

                    footStep.AddFoot( fxNode );
                }
            }

            if (spawnImmeadiately)
            {
                StartVFX();
            }
        }
    }

    public void StartVFX()
    {
        if (vfxSet == null)
        {
            return;
        }
        
        FactionConfig faction = null;
        if (entity != null)
        {
            faction = entity.Owner.Faction;
        }
        
        StopContinualVFX();
        continualEffects = VFXUtils.SpawnVFXForType(vfxSet, fxNodes, VFXNodeType.Continual, faction, false);
    }

    public void ReceivedAttack(EntityStatus status, AttackData attackData)
    {
        if( attackData != null )
        {
            FactionConfig faction = attackData.Attacker.Owner.Faction;
            UnityAsset asset = null;
            GameObject go    = null;

            if( VFXUtils.FindAssetAndNodeByString( vfxSet, fxNodes, attackData.Type, faction, out asset, out go ) )
            {
                Model model = EntityModelFactory.Instance.GetModelForAsset( asset, go.transform.position, true );
                if( model != null )
                {
                    Attachment.AttachTo( model.gameObject, go.transform );
                }
            }
        }
    }

    private void SpawnFootstepVFX(GameObject node)
    {
        //If zoomed less than a certain figure, just don't show the VFX
        if( WorldView.Current != null && WorldView.Current.Camera != null &&
            WorldView.Current.Camera.CameraHeight < GameFeatures.Instance.Camera_ShowFootStepVfx )
        {
            FactionConfig faction = entity.Owner.Faction;
            UnityAsset asset = null;

            var nodes = VFXNodeHolder != null ? VFXNodeHolder.FxNodes : null;
            if( VFXUtils.FindAssetByType( vfxSet, nodes, VFXNodeType.TroopWalk, faction, out asset ) )
            {
                EntityModelFactory.Instance.GetModelForAsset( asset, node.transform.position, true );
            }
            
            if (!string.IsNullOrEmpty(walkSFX))
                Sound.PostEvent(walkSFX, node);
        }
    }

    public void OnDestroy()
    {
        var footStep = Transform.parent.gameObject.GetComponent<FootstepEffectSpawner>();
        if( footStep != null )
        {
            footStep.ClearFeet();
            footStep.OnSpawnVFX -= SpawnFootstepVFX;
        }
    }

    void Play()
    {
        if( modelAnimator )
        {
            modelAnimator.enabled = true;
        }

        animationEventHook.TriggerAnimationStarted( String.Empty );
    }

    void Stop()
    {
        if( modelAnimator )
        {
            modelAnimator.enabled = false;
        }

        animationEventHook.TriggerAnimationStopped();
    }

    void CrossFade( string targetAnimation )
    {
        animationEventHook.TriggerAnimationStarted( targetAnimation );
    }

    public void MakeSound( AnimationEvent animationEvent )
    {
        if( OnSoundEvent != null )
        {
            OnSoundEvent( animationEvent );
        }
    }
}
