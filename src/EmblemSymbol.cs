/*
 * Shows a player's avatar or an alliance emblem on a UI texture and, if set, on a 3D renderer,
 * sharing loaded images through the resource loader's pool. Public Setup overloads turn config ids
 * into an asset and a pool key, and the low-level overloads only queue an EmblemSetup. Update
 * hands that setup to SetUpMainTexture each frame until the loader allows a slow load;
 * SetupInternal and SetTexture then swap the shown texture and release the previous one. In an
 * auto mode, event handlers set dirtyAuto, and the next Update resolves the flag again.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

[ExecuteInEditMode]
public class EmblemSymbol : MonoBehaviour, ISerializationCallbackReceiver, Symbolic
{
    /// <summary>
    /// Picks whose flag Start binds to and keeps in sync. The My and Rival modes follow the session
    /// profile, the Canvas modes follow the defensive owner of the current world view, and Disable
    /// binds nothing.
    /// </summary>
    public enum FlagSymbolAutoMode
    {
        Disable,
        MyPersonalFlag,
        MyAllianceFlag,
        RivalAlliance,
        CanvasPersonalFlag,
        CanvasAllianceFlag
    }

    /// <summary>
    /// Goes between the pool id and the mask texture's name in the key of a baked masked copy, so
    /// masked and unmasked images never share a key.
    /// </summary>
    private const string MASK = "_MASK";

    /// <summary>
    /// Read by Start, UpdateAutoMode and OnDestroy. TeardownAutoMode switches on the value current
    /// at destroy time, so a mode changed after Start leaves the handlers of the old mode attached.
    /// </summary>
    public FlagSymbolAutoMode AutoMode;

    //foreground: light
    public Texture2D FlagLight;
    public Color FlagLightBias = Color.white;
    public UITexture InnerTexture;
    /// <summary>
    /// The texture now on display. SetTexture releases it to the pool before replacing it only when
    /// retainedUseResourcePool was true at the moment it was stored.
    /// </summary>
    private Texture retainedTexture;
    private bool retainedUseResourcePool;
    public Shader InnerEmblemShader;
    public Shader InnerAvatarShader;
    public UIScalingSprite InnerScalingSprite;//for alliance flags it is enough to have our scaling sprite
    /// <summary>
    /// Built in Awake. SetupInternal assigns the loaded pattern or avatar as the main texture;
    /// OnDestroy destroys only emblemMaterial.
    /// </summary>
    private Material emblemMaterial;
    private Material avatarMaterial;
    public Rect LightRect = new Rect(0, 0, 1, 1);
    /// <summary>
    /// SetAllianceEmblem passes this rect as both the pattern rect and the decal rect of its setup.
    /// </summary>
    public Rect EmblemRect = new Rect(0, 0, 1, 1);
    public Rect PatternRect = new Rect(0, 0, 1, 1);

    //background: flag renderer
    public Renderer TargetRenderer;
    /// <summary>
    /// When set, SetTexture gives TargetRenderer a fresh copy of this material on every call before
    /// it assigns the texture, so the asset itself is never written to.
    /// </summary>
    public Material TargetRendererMaterial;

    /// <summary>
    /// Masking needs MaskMaterial, MaskTexture and InnerTexture all set; then SetUpMainTexture
    /// shows a baked masked copy in place of the loaded image.
    /// </summary>
    public Texture2D MaskTexture;
    public Material MaskMaterial;
    /// <summary>
    /// Read only in OnDestroy, and only when a retained texture exists and the loader is still
    /// alive.
    /// </summary>
    public bool ReleaseMaskFromPoolOnDestoy = true;

    /// <summary>
    /// Event handlers set this flag and Update clears it after UpdateAutoMode runs, so several
    /// events in one frame cause a single refresh.
    /// </summary>
    private bool dirtyAuto;
    /// <summary>
    /// Lets OnDestroy skip the teardown for a component whose Start never ran, because such a
    /// component subscribed nothing.
    /// </summary>
    private bool autoModeStarted;
    /// <summary>
    /// Pool key of the last SetTexture call and the prefix of the masked copy's key; a null or
    /// empty value skips the baking step.
    /// </summary>
    private string poolId;

    private Texture2D pooledMaskedTexture;

    // mono serialization workaround
    [SerializeField]
    private UIWidget[] colour1;

    [SerializeField]
    private UIWidget[] colour2;

    [SerializeField]
    private UIWidget[] complementColour1;

    [SerializeField]
    private UIWidget[] complementColour2;

    /// <summary>
    /// currentSetup is the setup SetupInternal applied last, and the low-level Setup overloads
    /// ignore any request with its pool id. pendingSetup waits until Process succeeds.
    /// </summary>
    private EmblemSetup currentSetup;
    private EmblemSetup pendingSetup;

    /// <summary>
    /// Process sets this to false when it loads a pattern and to true when it loads an avatar, and
    /// SetTexture reads it to decide whether to retain the new texture. If one setup has both
    /// assets, the avatar's true wins.
    /// </summary>
    internal bool useResourcePool;

    /// <summary>
    /// Resolves the inner texture and builds one material per shader; an emblem with no
    /// InnerEmblemShader has no emblem material, and SetupInternal then uses the pattern texture
    /// directly.
    /// </summary>
    private void Awake()
    {
        if (InnerTexture == null)
        {
            InnerTexture = GetComponentInChildren<UITexture>();
        }

        if (InnerEmblemShader)
        {
            emblemMaterial = new Material(InnerEmblemShader);
        }

        // Falls back to the built-in unlit texture shader, so avatar setups get a material
        // whenever that shader can be found.
        if (InnerAvatarShader == null)
        {
            InnerAvatarShader = Shader.Find("Unlit/Texture");
        }

        if (InnerAvatarShader != null)
        {
            avatarMaterial = new Material(InnerAvatarShader);
        }

        if (InnerScalingSprite != null)
        {
            InnerScalingSprite = GetComponent<UIScalingSprite>();
        }
    }

    private void OnEnable()
    {

    }

    private void Start()
    {
        // Set before subscribing so OnDestroy knows a teardown is due. SetupAutoMode ends with
        // UpdateAutoMode, which queues the first setup without waiting for an event.
        autoModeStarted = true;
        SetupAutoMode();
    }

    public void OnBeforeSerialize()
    {

    }

    public void OnAfterDeserialize()
    {

    }

    private void OnDestroy()
    {
        GameObjectUtils.Destroy(emblemMaterial);

        // Teardown reads the session profile, so it is skipped when no profile exists.
        if (autoModeStarted && AutoMode != FlagSymbolAutoMode.Disable && Session.HasProfile)
        {
            TeardownAutoMode();
        }

        // Pool releases need the loader instance. If the loader is already gone, the references
        // are simply dropped.
        if (retainedTexture && ResourceLoader.HasInstance())
        {
            if (useResourcePool)
            {
                ResourceLoader.Instance.Pool.Release(retainedTexture);
            }

            if (ReleaseMaskFromPoolOnDestoy)
            {
                ResourceLoader.Instance.Pool.Release(pooledMaskedTexture);
            }
        }
    }

    /// <summary>
    /// Attaches HandleAutoFlagChange to the events that can change the flag in the current mode,
    /// then resolves the flag once. The alliance and rival handlers go on the objects present at
    /// this moment.
    /// </summary>
    private void SetupAutoMode()
    {
        Alliance myAlliance = Session.Instance.MyAlliance;
        UserProfile userProfile = Session.Instance.Profile;

        switch (AutoMode)
        {
            case FlagSymbolAutoMode.MyPersonalFlag:
                userProfile.AllianceMembershipChanged += HandleAutoFlagChange;
                userProfile.Info.FlagUpdated += HandleAutoFlagChange;

                if (myAlliance != null)
                {
                    myAlliance.Info.FlagUpdated += HandleAutoFlagChange;
                }
                break;
            case FlagSymbolAutoMode.MyAllianceFlag:
                userProfile.AllianceMembershipChanged += HandleAutoFlagChange;

                userProfile.AllianceMembershipChanged += HandleAutoFlagChange;

                if (myAlliance != null)
                {
                    myAlliance.Info.FlagUpdated += HandleAutoFlagChange;
                }
                break;
            // The rival comes from the current war contest stage. With no war or no rival, only
            // membership changes are watched.
            case FlagSymbolAutoMode.RivalAlliance:
                userProfile.AllianceMembershipChanged += HandleAutoFlagChange;

                {
                    WarContestStage war = userProfile.Contests.War;
                    Alliance rival = (war == null) ? null : war.GetRivalAlliance();
                    if (rival != null)
                    {
                        rival.Info.FlagUpdated += HandleAutoFlagChange;
                    }
                }
                break;
            // Follows the defensive owner of the world in the current WorldView. With no world
            // view, no player info or no profile, nothing is attached here.
            case FlagSymbolAutoMode.CanvasPersonalFlag:
                {
                    var world = WorldView.Current;
                    if (world != null && world.World != null)
                    {
                        var owner = world.World.DefensiveOwner;
                        if (owner.PlayerInfo != null)
                        {
                            var profile = owner.PlayerInfo.Profile;
                            if (profile != null)
                            {
                                profile.Info.FlagUpdated += HandleAutoFlagChange;
                                if (profile.Alliance != null && profile.Alliance.Info != null)
                                {
                                    profile.Alliance.Info.FlagUpdated += HandleAutoFlagChange;
                                }
                            }
                        }
                    }
                }
                break;
            case FlagSymbolAutoMode.CanvasAllianceFlag:
                {
                    var world = WorldView.Current;
                    if (world != null && world.World != null)
                    {
                        var owner = world.World.DefensiveOwner;
                        if (owner.PlayerInfo != null)
                        {
                            var alliance = owner.PlayerInfo.Alliance;
                            if (alliance != null)
                            {
                                if (alliance != null && alliance.Info != null)
                                {
                                    alliance.Info.FlagUpdated += HandleAutoFlagChange;
                                }
                            }
                            // Only the user's own base watches membership changes. For that owner
                            // UpdateAutoMode reads the alliance from the session profile.
                            if (owner.IsUserPlayer())
                            {
                                userProfile.AllianceMembershipChanged += HandleAllianceMembershipChanged;
                            }
                        }
                    }
                }
                break;
            default:
                break;
        }

        UpdateAutoMode();
    }

    /// <summary>
    /// Resolves the alliance, the rival and the world owner again, so it removes handlers from
    /// whatever objects are current when the component is destroyed.
    /// </summary>
    private void TeardownAutoMode()
    {
        var myAlliance = Session.Instance.MyAlliance;
        var userProfile = Session.Instance.Profile;

        // Removed up front for every mode because most modes attach it. For ordinary C# events,
        // removing a handler that was never added does nothing.
        userProfile.AllianceMembershipChanged -= HandleAutoFlagChange;

        switch (AutoMode)
        {
            case FlagSymbolAutoMode.MyPersonalFlag:
                userProfile.Info.FlagUpdated -= HandleAutoFlagChange;

                if (myAlliance != null)
                {
                    myAlliance.Info.FlagUpdated -= HandleAutoFlagChange;
                }
                break;
            case FlagSymbolAutoMode.MyAllianceFlag:
                if (myAlliance != null)
                {
                    myAlliance.Info.FlagUpdated -= HandleAutoFlagChange;
                }
                break;
            case FlagSymbolAutoMode.RivalAlliance:
                {
                    WarContestStage war = userProfile.Contests.War;
                    Alliance rival = (war == null) ? null : war.GetRivalAlliance();
                    if (rival != null)
                    {
                        rival.Info.FlagUpdated -= HandleAutoFlagChange;
                    }
                }

                break;
            case FlagSymbolAutoMode.CanvasPersonalFlag:
                {
                    var world = WorldView.Current;
                    if (world != null && world.World != null)
                    {
                        var owner = world.World.DefensiveOwner;
                        if (owner.PlayerInfo != null)
                        {
                            var profile = owner.PlayerInfo.Profile;
                            if (profile != null)
                            {
                                profile.Info.FlagUpdated -= HandleAutoFlagChange;
                                if (profile.Alliance != null && profile.Alliance.Info != null)
                                {
                                    profile.Alliance.Info.FlagUpdated -= HandleAutoFlagChange;
                                }
                            }
                        }
                    }
                }
                break;
            case FlagSymbolAutoMode.CanvasAllianceFlag:
                {
                    var world = WorldView.Current;
                    if (world != null && world.World != null)
                    {
                        var owner = world.World.DefensiveOwner;
                        if (owner.PlayerInfo != null)
                        {
                            var alliance = owner.PlayerInfo.Alliance;
                            if (alliance != null)
                            {
                                alliance.Info.FlagUpdated -= HandleAutoFlagChange;
                            }
                            if (owner.IsUserPlayer())
                            {
                                userProfile.AllianceMembershipChanged -= HandleAllianceMembershipChanged;
                            }
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resolves the flag owner for the current mode and queues a setup through the matching Setup
    /// overload. Disable queues nothing.
    /// </summary>
    private void UpdateAutoMode()
    {
        var myAlliance = Session.Instance.MyAlliance;
        var userProfile = Session.Instance.Profile;

        switch (AutoMode)
        {
            case FlagSymbolAutoMode.MyPersonalFlag:
                Setup(userProfile);
                break;
            case FlagSymbolAutoMode.MyAllianceFlag:
                if (myAlliance != null)
                {
                    Setup(myAlliance);
                }
                break;
            case FlagSymbolAutoMode.RivalAlliance:
                {
                    WarContestStage war = userProfile.Contests.War;
                    // A null rival makes Setup(Alliance) return at once, so the emblem shown
                    // before stays.
                    Setup(war == null ? null : war.GetRivalAlliance());
                }
                break;
            case FlagSymbolAutoMode.CanvasPersonalFlag:
                {
                    var world = WorldView.Current;
                    if (world != null && world.World != null)
                    {
                        var owner = world.World.DefensiveOwner;
                        if (owner.PlayerInfo != null && owner.PlayerInfo.Profile != null)
                        {
                            Setup(owner.PlayerInfo.Profile);
                        }
                        else
                        {
                            // Without a profile, a random personal flag seeded with this
                            // instance's hash code is shown, so refreshes of the same instance
                            // pick the same flag.
                            SetRandomFlag();
                        }
                    }
                }
                break;
            case FlagSymbolAutoMode.CanvasAllianceFlag:
                {
                    var world = WorldView.Current;
                    if (world != null && world.World != null)
                    {
                        var owner = world.World.DefensiveOwner;
                        Alliance alliance = null;
                        // For the user's own base, the alliance comes from the session profile;
                        // otherwise it comes from the owner's player info.
                        if (owner.IsUserPlayer())
                        {
                            alliance = userProfile.Alliance;
                        }
                        else if (owner.PlayerInfo != null && owner.PlayerInfo.Alliance != null)
                        {
                            alliance = owner.PlayerInfo.Alliance;
                        }

                        if (alliance != null)
                        {
                            Setup(alliance);
                        }
                        else
                        {
                            // With no alliance the texture is cleared rather than left showing an
                            // old emblem.
                            SetDisabled();
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        // Runs before the pending check, so a setup queued by UpdateAutoMode is processed in this
        // same frame.
        if (dirtyAuto)
        {
            UpdateAutoMode();
            dirtyAuto = false;
        }

        if (pendingSetup != null)
        {
            SetUpMainTexture();
        }
    }

    private void SetUpMainTexture()
    {
        // When Process returns false because the loader refused a slow load this frame,
        // pendingSetup is kept and tried again by the next Update.
        if (pendingSetup != null && pendingSetup.Process(this))
        {
            pendingSetup = null;

            if (MaskMaterial != null && MaskTexture != null && InnerTexture != null)
            {
                if (!string.IsNullOrEmpty(poolId))
                {
                    // Example: poolId "emblem-a-e1-c2--256" with a mask named "round" at size 256
                    // gives "emblem-a-e1-c2--256_MASKround-256". Symbols showing the same image,
                    // mask and size share one baked copy.
                    var id = poolId + MASK + MaskTexture.name + GetSizeId();
                    var resource = ResourceLoader.Instance.Pool.FindRetained(id) as Texture2D;
                    if (resource != null)
                    {
                        Logger.DebugCh("UI", "pooled mask texture");
                        pooledMaskedTexture = resource;
                    }
                    else
                    {
                        Logger.DebugCh("UI", "new mask texture");
                        // The bake reads InnerTexture.mainTexture, which SetupInternal has just
                        // set to the loaded image.
                        pooledMaskedTexture = UiMaskBakeUtil.ApplyMask(InnerTexture.mainTexture, MaskTexture, MaskMaterial);
                        ResourceLoader.Instance.Pool.Retain(id, pooledMaskedTexture);
                    }
                }

                InnerTexture.mainTexture = pooledMaskedTexture;
            }
        }
    }

    private void HandleAllianceMembershipChanged()
    {
        // The implicit check skips a destroyed component that an outliving session object still
        // calls. The handler only marks the flag, and the work waits for Update.
        if (this)
        {
            dirtyAuto = true;
        }
    }

    private void HandleAutoFlagChange()
    {
        if (this)
        {
            dirtyAuto = true;
        }
    }

    /// <summary>
    /// The overloads let the same method group attach to events that pass no argument, a
    /// PersonalFlag or an AllianceFlag.
    /// </summary>
    private void HandleAutoFlagChange(PersonalFlag flag)
    {
        if (this)
        {
            dirtyAuto = true;
        }
    }

    private void HandleAutoFlagChange(AllianceFlag allianceFlag)
    {
        if (this)
        {
            dirtyAuto = true;
        }
    }

    /// <summary>
    /// Shows only the flag's avatar. A missing or unknown avatar id is replaced by a random one
    /// derived from fallbackClide. Nothing is queued when the avatars feature resolves to false,
    /// which is the fallback, or when no id comes out.
    /// </summary>
    public void Setup(PersonalFlag flag, string fallbackClide = null)
    {
        if (flag != null)
        {
            var avatarsEnabled = ConfigUtils.Resolve(Config.Features.avatarsEnabled, false);
            string avatarId = flag.avatar_id;
            if (string.IsNullOrEmpty(avatarId) || Config.Shared.GetAvatarById(avatarId) == null)
            {
                avatarId = ConfigUtils.RandomAvatarId(fallbackClide);
            }
            if (!string.IsNullOrEmpty(avatarId))
            {
                if (avatarsEnabled)
                {
                    SetPersonalAvatar(avatarId);
                }
            }
        }
    }

    public void Setup(AllianceFlag flag)
    {
        if (flag != null)
        {
            // For alliance flags, the foreground id serves as the colour id.
            SetAllianceEmblem(flag.emblem_id, flag.foreground_id);
        }
    }

    public void Setup(AllianceTO alliance)
    {
        Setup(alliance == null ? null : alliance.flag);
    }

    private void SetRandomFlag()
    {
        Setup(ConfigUtils.RandomPersonalFlag(GetHashCode()));
    }

    private void SetRandomAllianceFlag()
    {
        int seed = Mathf.Abs(GetHashCode());
        Setup(ConfigUtils.RandomAllianceFlag(seed));
    }

    public void Setup(PlayerProfile profile)
    {
        if (profile != null)
        {
            Setup(profile.Info.Flag, profile.Clide);
        }
    }

    public void Setup(Alliance alliance)
    {
        if (alliance != null && alliance.Info != null)
        {
            Setup(alliance.Info.Flag);
        }
    }

    /// <summary>
    /// A null item is not checked here.
    /// </summary>
    public void Setup(PlayerLeaderBoardItemTO item)
    {
        Setup(item.player);
    }

    public void Setup(PlayerTO playerTo)
    {
        if (playerTo != null && playerTo.profile != null)
        {
            Setup(playerTo.profile.flag, playerTo.profile.clide);
        }
    }

    /// <summary>
    /// Needs the member to belong to an alliance that has info; otherwise nothing is queued.
    /// </summary>
    public void Setup(AllianceMember item)
    {
        if (item.Alliance != null && item.Alliance.Info != null)
        {
            Setup(item.Flag, item.Clide);
        }
    }

    public void Setup(UnityAsset patternLocation, FlagColour col1)
    {
        // Example: pattern id "p7" and colour id "c3" at size 128 give "emblem-p7-c3--128". A null
        // pattern writes "null", and a null colour writes nothing.
        var poolId = "emblem-" + (patternLocation == null ? "null" : patternLocation.id)
                 + "-" + (col1 == null ? null : col1.id)
                 + "-" + GetSizeId();

        var previouslyLoadedFlag = ResourceLoader.Instance.Pool.FindRetained(poolId) as Texture;

        // A texture already retained under this key is shown at once without loading. Otherwise a
        // load is queued, with a fixed default colour string when col1 is null.
        if (previouslyLoadedFlag)
        {
            SetTexture(previouslyLoadedFlag, poolId);
        }
        else
        {
            var asset = patternLocation;
            var colour = CmsConverter.ParseColor(col1 == null ? "000000" : col1.colour);
            Setup(asset, colour, new Rect(0, 0, 1, 1), null, Color.clear, new Rect(0, 0, 1, 1), poolId);
        }
    }

    private void SetAllianceEmblem(string emblemId, string colourId)
    {
        // The "emblem-a-" prefix keeps alliance keys apart from the keys of the pattern overload.
        // Unknown colour or emblem ids pass a null colour string and a null asset onward.
        var poolId = "emblem-a-"
                 + emblemId
                 + "-" + colourId
                 + "-" + GetSizeId();

        var previouslyLoadedFlag = ResourceLoader.Instance.Pool.FindRetained(poolId) as Texture;
        if (previouslyLoadedFlag)
        {
            SetTexture(previouslyLoadedFlag, poolId);
        }
        else
        {
            var col1 = Config.Shared.GetFlagColourById(colourId);
            var colour = CmsConverter.ParseColor(col1 == null ? null : col1.colour);

            var colourlless = Config.Shared.GetEmblemById(emblemId);
            var asset = colourlless == null ? null : colourlless.image;

            Setup(asset, colour, EmblemRect, null, Color.clear, EmblemRect, poolId);
        }
    }

    private void SetPersonalAvatar(string avatarId)
    {
        if (Config.Shared.GetAvatarById(avatarId) != null)
        {
            // Example: avatar "a9" at size 256 gives "avatar-p-a9--256". Unlike alliance emblems,
            // no pool lookup happens before the load is queued.
            var poolId = "avatar-p-" + avatarId
            + "-" + GetSizeId();

            var templateAvatar = Config.Shared.GetAvatarById(avatarId);
            var avatarImage = templateAvatar == null ? null : templateAvatar.image;

            Setup(avatarImage, poolId);
        }
    }

    public void SetDisabled()
    {
        // Drops any queued load first, so a pending setup cannot bring the image back.
        // SetTexture(null) also hides TargetRenderer and clears poolId.
        pendingSetup = null;
        SetTexture(null, null);
    }

    public void Setup(UnityAsset avatar, string poolId)
    {
        // Only the applied setup is compared. A request that matches just a still-pending setup
        // replaces it.
        if (currentSetup != null && currentSetup.poolId == poolId)
        {
            Logger.Info("EmblemSymbol: same poolId setup applied. ignoring.");
            return;
        }

        pendingSetup = new EmblemSetup()
        {
            avatarAsset = avatar,
            poolId = poolId
        };
    }

    public void Setup(UnityAsset pattern, Color patternColour, Rect patternRect, UnityAsset decal, Color decalColour, Rect decalRect, string poolId)
    {
        if (currentSetup != null && currentSetup.poolId == poolId)
        {
            Logger.Info("EmblemSymbol: same poolId setup applied. ignoring.");
            return;
        }

        // The given colour goes to patternColour2, which SetupInternal uses as the tint of
        // InnerTexture; patternColour1 is set to clear.
        pendingSetup = new EmblemSetup()
        {
            patternAsset = pattern,
            patternColour1 = Color.clear,
            patternColour2 = patternColour,
            patternRect = patternRect,

            decalAsset = decal,
            decalColour = decalColour,
            decalRect = decalRect,

            poolId = poolId
        };
    }

    /// <summary>
    /// Called by Process once the assets are loaded. An emblem shows its pattern texture directly,
    /// tinted by patternColour2, while an avatar goes through avatarMaterial. Avatar setups keep
    /// the white default of patternColour2, so they show untinted. currentSetup is stored before
    /// SetTexture so that later requests with the same key are ignored.
    /// </summary>
    internal void SetupInternal(EmblemSetup setup)
    {
        Material material = null;

        if (setup.avatar == null)
        {
            material = emblemMaterial;
            if (material != null)
            {
                material.mainTexture = setup.pattern;
            }
        }
        else
        {
            material = avatarMaterial;
            material.mainTexture = setup.avatar;
        }

        if (InnerTexture != null)
        {
            InnerTexture.color = setup.patternColour2;
        }
        currentSetup = setup;
        SetTexture(setup.avatar == null ? setup.pattern : material.mainTexture, setup.poolId);
    }

    private int GetSize()
    {
        // Sorts the widget into two size buckets. A 200x120 widget gives max 200 > 150, so 256; a
        // 100x150 widget gives 128; with no InnerTexture the start value of 256 stays. The bucket
        // is part of every pool key.
        int size = 256;
        if (InnerTexture)
        {
            size = Mathf.Max(InnerTexture.width, InnerTexture.height);
        }
        if (size > 150)
        {
            size = 256;
        }
        else
        {
            size = 128;
        }

        return size;
    }

    private string GetSizeId()
    {
        // The leading "-" combines with each key's own separator, so keys contain "--256" or
        // "--128".
        return "-" + GetSize();
    }

    private void SetTexture(Texture texture, string poolId)
    {
        // poolId is recorded even when the texture is unchanged. The early return stops the same
        // texture from being released and then retained again.
        this.poolId = poolId;

        if (texture != null && retainedTexture == texture)
        {
            return;
        }

        // Releases the old texture only if the pool flag was on when that texture was stored.
        if (retainedTexture && retainedUseResourcePool)
        {
            ResourceLoader.Instance.Pool.Release(retainedTexture);
        }

        retainedTexture = texture;
        retainedUseResourcePool = useResourcePool;

        if (InnerTexture)
        {
            InnerTexture.mainTexture = texture;
            // Turning the widget off and on again makes it pick up the new texture.
            InnerTexture.enabled = false;
            InnerTexture.enabled = true;
        }

        if (TargetRenderer)
        {
            if (TargetRendererMaterial)
            {
                TargetRenderer.material = new Material(TargetRendererMaterial);
            }
            // The renderer is hidden whenever the texture is null.
            TargetRenderer.enabled = texture != null;
            TargetRenderer.material.mainTexture = texture;
        }

        if (texture != null && useResourcePool)
        {
            // Retained under poolId so that other symbols find it through FindRetained. The next
            // swap or OnDestroy releases it.
            ResourceLoader.Instance.Pool.Retain(poolId, texture);
        }
    }

    /// <summary>
    /// A queued request: the asset fields name what to load, and the texture fields hold the loaded
    /// results only while Process runs.
    /// </summary>
    internal class EmblemSetup
    {
        internal UnityAsset avatarAsset;

        internal UnityAsset patternAsset;
        internal Texture2D pattern;
        internal Texture2D avatar;
        internal Color patternColour1;
        internal Color patternColour2 = Color.white;
        internal Rect patternRect;

        internal UnityAsset decalAsset;
        internal Color decalColour;
        internal Rect decalRect;

        internal string poolId;

        internal bool Process(EmblemSymbol symbol)
        {
            // The loader decides whether a slow load may run now. A false result leaves the setup
            // pending for a later frame.
            if (!ResourceLoader.Instance.TrySlowLoad())
            {
                return false;
            }

            if (patternAsset != null && pattern == null)
            {
                symbol.useResourcePool = false;
                pattern = ResourceLoader.Instance.Load(patternAsset) as Texture2D;
            }

            if (avatarAsset != null && avatar == null)
            {
                symbol.useResourcePool = true;
                avatar = ResourceLoader.Instance.Load(avatarAsset) as Texture2D;
            }

            symbol.SetupInternal(this);

            // The loaded references are dropped after the handoff. The avatar load is released to
            // the loader, while SetTexture has retained the same texture in the pool under poolId.
            pattern = null;
            if (avatar != null)
            {
                ResourceLoader.Instance.Release(avatar);
                avatar = null;
            }

            return true;
        }
    }
}
