/*
 * Fills a portrait panel from many kinds of config objects, including troops, buildings, spells,
 * shop bundles, chests, quests, resources and rewards. Each SetTemplate overload stores its source
 * in the template field (the reward and resource overloads do not), copies what it needs into a
 * TemplateData value, and hands that to the private SetTemplateData. SetTemplateData writes the
 * title, description, level labels, sprite, stars, costs, faction and quantity widgets, then
 * raises OnSetup. A 3D prefab portrait, when given, is loaded asynchronously and its shaders are
 * swapped by ApplyThreeDimensionalMaterialOverrides, which lazily loads two fallback materials
 * kept in static fields shared by all panels. SnapshotThreeDimensionalToScalingSprite and
 * RestoreThreeDimensionalFromScalingSprite work as a pair through one flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using System.Linq;
using JsonFx.Json;

[RequireComponent (typeof(LabelSymbol))]
public class PortraitPanelSymbol : MonoBehaviour, Symbolic
{

    /// <summary>
    /// Set only by a successful snapshot and cleared by the restore, so
    /// RestoreThreeDimensionalFromScalingSprite does nothing unless a snapshot happened first.
    /// </summary>
    bool threeDimensionalSnapshotted = false;

    /// <summary>
    /// Raised at the end of every SetTemplateData pass, once the synchronous widgets are written;
    /// an asynchronous 3D portrait may still be loading when it fires.
    /// </summary>
    public event System.Action OnSetup;


    /// <summary>
    /// These accessors cast the stored template with "as", so each returns null when the panel last
    /// showed another kind of object or nothing. For example, after SetTemplateForShop with a
    /// time-limited override, the field holds the TimeLimitedBundle, so InAppPurchaseBundle returns
    /// null.
    /// </summary>
    public TroopTemplate TroopTemplate { get { return template as TroopTemplate; } }
    public SpellTemplate SpellTemplate { get { return template as SpellTemplate; } }
    public InAppPurchaseBundle InAppPurchaseBundle { get { return template as InAppPurchaseBundle; } }
    public TimeLimitedBundle TimeLimitedBundle { get { return template as TimeLimitedBundle; } }
    public AllianceProjectTemplate AllianceProjectTemplate { get { return template as AllianceProjectTemplate; } }

    /// <summary>
    /// Looked up with GetComponent on every read; returns null when no ButtonSymbol sits on the
    /// same GameObject.
    /// </summary>
    public ButtonSymbol Button { get { return GetComponent<ButtonSymbol>(); } }

    /// <summary>
    /// Returns the same object as CostsButton.
    /// </summary>
    public MultiCostButton MultiButton { get { return CostsButton; } }

	const string COLOR_PROPERTY_NAME = "_Color";

	/// <summary>
	/// Fetched with GetComponent on every read. Text slot 0 holds the title and slot 1 the
	/// description, as Title and Desc use them.
	/// </summary>
	LabelSymbol labels {
		get { return GetComponent<LabelSymbol> (); }
	}

	void Awake()
	{
	}

	/* ----- BEGIN ABSTRACTION ---- */

	[SymbolInternal]
	public UIScalingSprite ScalingSprite;

	[SymbolInternal]
	public UITexture FullscreenTexture;

	/// <summary>
	/// Hosts the instantiated 3D prefab. SetTemplateData deactivates it at the start of every pass,
	/// and it is reactivated only inside the asynchronous load callback.
	/// </summary>
	[SymbolInternal]
	public SAUICameraWidget ThreeDimensionalPortrait;

	/// <summary>
	/// When true, ScalingSprite is re-shown at the start of each pass and hidden again only after a
	/// 3D portrait has been set up, so a failed or absent load leaves the 2D sprite visible.
	/// </summary>
	[SymbolInternal]
	public bool ThreeDimensionalPortaitReplacesSprite;

	/// <summary>
	/// Shows the first cost and is deactivated whenever no first cost is supplied.
	/// </summary>
	[SymbolInternal]
	public ResourceAmountSymbol Cost;

	/// <summary>
	/// Shows the second cost and is deactivated whenever no second cost is supplied.
	/// </summary>
	[SymbolInternal]
	public ResourceAmountSymbol Cost2;

	[SymbolInternal]
	public UIGrid SpellsGrid;

	[SymbolInternal]
	public UISprite SpellsPrefab;

	[SymbolInternal]
	public UILabel LevelLabel;

	[SymbolInternal]
	public UILabel ShortLevelLabel;

	/// <summary>
	/// Receives either an explicit quantity string or an "x N" text built from the quantity.
	/// </summary>
	[SymbolInternal]
	public UILabel XQuantity;
    [SymbolInternal]
    public UISprite FactionIcon;

	[SymbolInternal]
	public UILabel FactionLabel;

    [SymbolInternal]
    public TroopStarComponent TroopStars;

    /// <summary>
    /// Receives the first and second costs together as one array in SetTemplateData.
    /// </summary>
    [SymbolInternal]
    public MultiCostButton CostsButton;

	/* ---- END ABSTRACTION ---- */

	object template;

	[SymbolInternal]
	public RoosterSymbol Rooster;

	/// <summary>
	/// Activated only by the TroopTemplate overload, when the troop's class has an icon; that
	/// overload deactivates it otherwise.
	/// </summary>
	[SymbolInternal]
	[SerializeField]
	private UISprite troopClassIcon;

    /// <summary>
    /// Static and therefore shared by all panels; ApplyThreeDimensionalMaterialOverrides calls the
    /// preload only while this is false.
    /// </summary>
    static bool hasPreloaded = false;

    /// <summary>
    /// Fallback material used when greyscale is requested and this material was loaded.
    /// </summary>
    static UnityEngine.Material threeDimensionalGrayScaleMaterial;
    /// <summary>
    /// Fallback material used when greyscale is off, or when the greyscale material is null.
    /// </summary>
    static UnityEngine.Material threeDimensionalMaterial;

    /// <summary>
    /// Maps one shader to another. Entries are matched by the original shader's name, not by
    /// reference.
    /// </summary>
    [Serializable]
	public class ShaderReplacement
	{
		public Shader original;
		public Shader replacement;
	}

	/// <summary>
	/// Set in the inspector. These pairs are used for the normal look, and also for greyscale when
	/// the greyscale list is null or empty.
	/// </summary>
	[SerializeField]
	private ShaderReplacement[] threeDimensionalMaterialReplacements;
	/// <summary>
	/// Set in the inspector. Used instead of the normal list only when greyscale is requested and
	/// this array has entries.
	/// </summary>
	[SerializeField]
	private ShaderReplacement[] threeDimensionalMaterialReplacementsGrayscale;

    void Update() { }

	/// <summary>
	/// Reads and writes label slot 0. The getter returns null, and the setter does nothing, when no
	/// LabelSymbol is found.
	/// </summary>
	public string Title {
		get { return labels == null ? null : labels.GetText (0); }
		set { if (labels != null) { labels.SetText (value, 0); } }
	}

	/// <summary>
	/// Reads and writes label slot 1, with the same null handling as Title.
	/// </summary>
	public string Desc {
		get { return labels == null ? null : labels.GetText (1); }
		set { if (labels != null) { labels.SetText (value, 1); } }
	}

	/// <summary>
	/// Does nothing when no ScalingSprite widget is assigned. A null argument clears the sprite
	/// name instead of loading anything.
	/// </summary>
	public void SetSprite (ScalingSprite scaleSprite)
    {
		if(ScalingSprite != null) {
			if(scaleSprite != null) {
				ResourceLoader.Instance.LoadInto(ScalingSprite, scaleSprite, true);
			} else {
				ScalingSprite.spriteName = null;
			}
		}
	}

	/// <summary>
	/// Works like the ScalingSprite overload, but forces ScaleToFit before loading. The null path
	/// clears the sprite name and leaves the mode as it was.
	/// </summary>
	public void SetSprite (UnityAsset scaleSprite)
    {
		if(ScalingSprite != null) {
			if(scaleSprite != null) {
                ScalingSprite.Mode = UIScalingSprite.ScalingMode.ScaleToFit;
				ResourceLoader.Instance.LoadInto(ScalingSprite, scaleSprite, true);
			} else {
				ScalingSprite.spriteName = null;
			}
		}
	}

	/// <summary>
	/// Plain value collected by each overload. Ready-made name and description text beat the
	/// translation ids. A non-null quantityStr beats quantity. Level labels are written whenever
	/// level is 0 or more, so overloads that must not touch them set -1. A default struct has level
	/// 0.
	/// </summary>
	internal struct TemplateData
	{
		internal string id;
		internal string nameId;

		internal string descriptionId;
        internal string name;
        internal string description;

        internal int level;
        internal string quantityStr;
        internal int quantity;
        internal string faction;

		internal int powerLevel;


		internal string spriteId;
		internal string spriteUrl;
		internal com.torvinex.wolf.config.Bounds spriteBounds;

        internal Resource costTo;
        internal Resource costTo2;

        internal UnityAsset threeDimensionalPortrait;
        internal TroopTemplate troopTemplate;
        internal float threeDimensionalScale;

        internal bool greyedOut;

		/// <summary>
		/// Ignores a null icon or an empty sprite_id and keeps any earlier sprite values, so
		/// callers can check spriteId afterwards and fall back. It never touches spriteUrl.
		/// </summary>
		public void SetScalingSprite(ScalingSprite icon)
		{
			if(icon != null && !String.IsNullOrEmpty(icon.sprite_id)) {
				this.spriteId = icon.sprite_id;
				this.spriteBounds = icon.bounds;
			}
		}

		/// <summary>
		/// Copies url, sprite id and bounds together, and only when the image passes
		/// LiveConfigUtils.IsValid. Otherwise all three keep their earlier values.
		/// </summary>
		public void SetLiveImage(LiveImage shopImage)
		{
			if(shopImage != null && LiveConfigUtils.IsValid(shopImage)) {
				this.spriteUrl = shopImage.url;
				this.spriteId = shopImage.sprite;
				this.spriteBounds = shopImage.bounds;
			}
		}
	}

	/// <summary>
	/// Shorthand builder: the sprite id and bounds come from scalingSprite, and the optional cost
	/// becomes the first cost. The second cost, quantity and 3D portrait stay at their defaults.
	/// </summary>
	void SetTemplateData(string id, string nameTran, string descriptionTran, int level, int powerLevel, ScalingSprite scalingSprite, Resource cost = null)
	{
		SetTemplateData(new TemplateData {
			id = id,
			nameId = nameTran,
			descriptionId = descriptionTran,
			level = level,
			powerLevel = powerLevel,
			spriteId = scalingSprite.sprite_id,
			spriteBounds = scalingSprite.bounds,
            costTo = cost
		});
	}

	/// <summary>
	/// The single place where widgets are written. Every widget is optional and is checked before
	/// use. The order matters only for the sprite's grayscale handling and the final OnSetup event.
	/// </summary>
	void SetTemplateData(TemplateData data)
	{
		// Renames the GameObject to the id. With an empty id the previous name is kept.
		if(!string.IsNullOrEmpty(data.id)) {
			name = data.id;
		}
		// Ready-made text wins. Otherwise nameId is translated, which is how most overloads supply
		// the title.
		Title = data.name ?? Lang.Tran(data.nameId);

		// The description is written only when label slot 1 exists.
		if(labels != null && labels.GetLabel(1) != null) {
            // With no description of either kind but a nameId, the description is derived from the
            // name id. For example, SetTemplate(TroopClass) sets only nameId, so its description
            // comes from Lang.TranDesc(nameId).
            if (string.IsNullOrEmpty(data.description ?? data.descriptionId) && !string.IsNullOrEmpty(data.nameId))
            {
                Desc = Lang.TranDesc(data.nameId);
            }
            else
            {
                Desc = data.description ?? Lang.Tran(data.descriptionId);
            }
		}

		// A feature flag chooses between a translated "Level N" text and the raw power number. For
		// example, a BattleBoost of rarity 3 with power levels off substitutes "3" for [Level].
		if(LevelLabel && data.level >= 0) {
            if (!GameFeatures.Instance.Show_PowerLevels)
            {
                LevelLabel.text = Lang.Tran("level-n", "Level", data.level.ToString(), "Level [Level]");
            }
            else
            {
                LevelLabel.text = data.powerLevel.ToString();
            }
		}

		// Short form of the level label, chosen the same way.
		if(ShortLevelLabel && data.level >= 0) {
            if (!GameFeatures.Instance.Show_PowerLevels)
            {
                ShortLevelLabel.text = Lang.Tran("level-n-short", "Level", data.level.ToString(), "Lv [Level]");
            }
            else
            {
                ShortLevelLabel.text = data.powerLevel.ToString();
            }
		}

		// Grayscale is cleaned before loading and applied after, so a greyed-out panel applies it
		// to the newly loaded sprite. When greyedOut is set, no cleaning is done first.
		if (ScalingSprite)
		{
            if (!data.greyedOut)
            {
                UIUtils.CleanGrayscale(ScalingSprite);
            }
			// Receives both the URL and the asset id, along with the bounds; the live-image path
			// sets spriteUrl, the others leave it null.
			ResourceLoader.Instance.LoadUrlOrAssetInto(ScalingSprite, data.spriteUrl, data.spriteId, data.spriteBounds);
            if (data.greyedOut)
            {
                UIUtils.Grayscale(ScalingSprite);
            }
		}
        
        

        // Stars come from troopTemplate when one is given. Otherwise they come from the stored
        // template when it is a TroopUpgradePath. In any other case the stars are left as they
        // were.
        if (TroopStars != null)
        {
            if (data.troopTemplate != null)
            {
                TroopStars.SetTroop(data.troopTemplate);
            }
            else
            {
                TroopUpgradePath troopPath = template as TroopUpgradePath;
                if (troopPath != null)
                {
                    TroopStars.SetStars(troopPath.troopStars);
                }
            }
        }
		

        if (ThreeDimensionalPortrait)
        {
            // Reset so that we don't have to worry about it in the fail cases below
            ThreeDimensionalPortrait.gameObject.SetActive(false);

            // Brings the 2D sprite back before the 3D attempt, so every exit below leaves at least
            // the sprite showing.
            if (ThreeDimensionalPortaitReplacesSprite)
            {
                GameObjectUtils.SetActiveIfExists(ScalingSprite, true);
            }

            if (data.threeDimensionalPortrait != null)
            {
                // Loaded by asset id. The callback may run after this panel has been destroyed or
                // re-filled.
                ResourceLoader.Instance.LoadAsync(data.threeDimensionalPortrait.id,
                    delegate(UnityEngine.Object prefab)
                    {
                        // Unity's overloaded null check also catches a destroyed component, so a
                        // late callback on a closed panel stops here.
                        if (this == null || prefab == null)
                        {
                            return;
                        }

                        ThreeDimensionalPortrait.gameObject.SetActive(true);
                        GameObject instanceObj = UnityEngine.Object.Instantiate<GameObject>(prefab as GameObject);
                        if (instanceObj != null)
                        {
                            // Animations are frozen for greyed-out portraits, and AlwaysAnimate
                            // keeps the live ones running even when culling would otherwise pause
                            // them.
                            var allAnimations = instanceObj.GetComponentsInChildren<Animation>();
                            if (allAnimations != null)
                            {
                                foreach (var anim in allAnimations)
                                {
                                    anim.enabled = !data.greyedOut;
                                    anim.cullingType = AnimationCullingType.AlwaysAnimate;
                                }
                            }

                            // Passes this panel so that its own inspector replacement lists apply,
                            // not only the global fallback material.
                            ApplyThreeDimensionalMaterialOverrides(instanceObj, data.greyedOut, this);

                            ThreeDimensionalPortrait.Setup(instanceObj, data.threeDimensionalScale);                            
                            // Sends the message to every component in the prefab hierarchy, with
                            // the stored template as the argument; components without a receiver
                            // are skipped silently.
                            instanceObj.BroadcastMessage("PrepareFor3DPortrait", this.template, SendMessageOptions.DontRequireReceiver);

                            // The 2D sprite is hidden only now, after the 3D instance is in place.
                            if (ThreeDimensionalPortaitReplacesSprite)
                            {
                                GameObjectUtils.SetActiveIfExists(ScalingSprite, false);
                            }

                            // Prefabs with a TroopViewComponent get a change-form animation on
                            // their active sub view, triggered with false.
                            var troopViewComponent = instanceObj.GetComponent<TroopViewComponent>();
                            if (troopViewComponent != null)
                            {
                                troopViewComponent.activeSubView.TriggerChangeFormAnimation(false);
                            }
                        }
                    });
            }
        }

        if(Cost != null)
		{
			if(data.costTo != null)
			{
				Cost.gameObject.SetActive(true);
				Cost.SetCost(data.costTo, false);
			}
			else
			{
				Cost.gameObject.SetActive(false);
			}
		}

		if(Cost2 != null) {
			if(data.costTo2 != null) {
				Cost2.gameObject.SetActive(true);
				Cost2.SetCost(data.costTo2, false);
			} else {
				Cost2.gameObject.SetActive(false);
			}
		}

        // Builds an array of zero to two costs. For example, a building with only a gold cost
        // yields a one-entry array, and no costs yields an empty array.
        if(CostsButton != null)
        {
            List<Resource> resourceList = new List<Resource>();
		    if(data.costTo != null) {
                resourceList.Add(data.costTo);
            }
		    if(data.costTo2 != null) {
			    resourceList.Add(data.costTo2);
		    }
            CostsButton.SetupCosts(resourceList.ToArray(), MultiCostButton.ButtonUse.Regular);
        }

		// The faction id is set only by the troop overload. SetFaction hides both faction widgets
		// when the lookup returns null.
		if(FactionIcon || FactionLabel) {
			SetFaction(Config.Shared.GetFactionConfigById(data.faction));
		}

        // An explicit quantity string is shown as given. Otherwise quantities of 1 or less,
        // including the default 0, pass null, and larger ones become "x N" with commas, so 1500
        // gives "x 1,500".
        if(data.quantityStr != null) {
            PopulateUtil.Activate(XQuantity, data.quantityStr);
        } else {
            PopulateUtil.Activate(XQuantity, data.quantity <= 1 ? null : Lang.Tran("x-number", "Number", StringUtils.AddCommasToNumber(data.quantity), "x [Number]"));
        }

        if (OnSetup != null)
        {
            OnSetup();
        }
	}

    /// <summary>
    /// Public and static so other code can restyle its own instances; without a panel only the
    /// fallback material's shader is applied. Each material of every renderer, including inactive
    /// ones, first looks up its shader's name in the replacement map, then falls back to the
    /// override material's shader.
    /// </summary>
    public static void ApplyThreeDimensionalMaterialOverrides(GameObject instanceObj, bool greyscale = false, PortraitPanelSymbol portraitPanelSymbol = null)
    {
        // Lazy one-time load of the shared fallback materials, on the first call.
        if (!hasPreloaded)
        {
            PreloadThreeDimensionalMaterials();
        }

        Dictionary<string, Shader> shaderLookups = null;

        ShaderReplacement[] replacements;
        if(portraitPanelSymbol != null) {
            replacements = portraitPanelSymbol.threeDimensionalMaterialReplacements;
            if(greyscale)
            {
                ShaderReplacement[] greyScaleReplacements = portraitPanelSymbol.threeDimensionalMaterialReplacementsGrayscale;
                if(greyScaleReplacements != null && greyScaleReplacements.Length > 0)
                {
                    replacements = greyScaleReplacements;
                }

            }
            if(replacements != null && replacements.Length > 0)
            {
                // The dictionary is keyed by original shader name, so each entry needs a non-null
                // original and unique names; ToDictionary throws on a duplicate key.
                shaderLookups = replacements.ToDictionary(mr => mr.original.name, mr => mr.replacement);
            }
        }

        // Example: with greyscale requested but no greyscale material loaded, the null falls
        // through to the normal override material.
        Material overrideMaterial = greyscale ? threeDimensionalGrayScaleMaterial : null;
        overrideMaterial = overrideMaterial ?? threeDimensionalMaterial;

        // Despite its name this holds a Material; only its shader is used below.
        var overrideShader = overrideMaterial;

        // Skips walking the hierarchy when there is neither a lookup map nor a fallback material.
        if (shaderLookups != null || overrideShader != null)
        {
            foreach (var renderer in instanceObj.GetComponentsInChildren<Renderer>(true))
            {
                
                // Serializes the whole lookup map for every renderer, for the debug channel.
                Logger.DebugCh("UI", "Checking shader for renderer ", renderer, "lookups", JsonFx.Json.JsonWriter.Serialize(shaderLookups));
                foreach (var material in renderer.materials)
                {
                    Shader replacementShader;
                    // A name match in the panel's map wins over the fallback shader.
                    if (shaderLookups != null && shaderLookups.TryGetValue(material.shader.name, out replacementShader))
                    {
                        Logger.DebugCh("UI", "Replacing shaders for material ", material, "to", replacementShader);
                        material.shader = replacementShader;
                    }
                    else if (overrideShader != null && overrideShader.shader != null)
                    {
                        Logger.DebugCh("UI", "Replacing shaders for material ", material, "to fallback ", overrideShader.shader);
                        material.shader = overrideShader.shader;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Either config entry may be null, which leaves the matching static field unchanged. The flag
    /// is set regardless, so the lazy load in ApplyThreeDimensionalMaterialOverrides does not run
    /// again.
    /// </summary>
    public static void PreloadThreeDimensionalMaterials()
    {
        var res = Config.Shared.uiConfig.threeDimensionalViewGreyscaleMaterial;
        if (res != null)
        {
            threeDimensionalGrayScaleMaterial = ResourceLoader.Instance.Load(res) as UnityEngine.Material;
        }

        res = Config.Shared.uiConfig.threeDimensionalViewOverrideMaterial;
        if (res != null)
        {
            threeDimensionalMaterial = ResourceLoader.Instance.Load(res) as UnityEngine.Material;
        }

        hasPreloaded = true;
    }

    /// <summary>
    /// Snapshots only when both widgets exist and the 3D portrait is active. It renders into a
    /// temporary texture sized to the sprite with a 16-bit depth buffer, shows that texture on the
    /// sprite, and swaps visibility. It returns false and changes nothing otherwise.
    /// </summary>
    public bool SnapshotThreeDimensionalToScalingSprite()
    {
        bool usesSnapshot = ThreeDimensionalPortrait && ScalingSprite && ThreeDimensionalPortrait.gameObject.activeSelf;
        if(usesSnapshot) {
            // Adds the texture holder only if the sprite does not already carry one, so repeated
            // snapshots reuse it.
            AutoReleaseTextureSprite rtSprite = NGUITools.AddMissingComponent<AutoReleaseTextureSprite>(ScalingSprite.gameObject);
            RenderTexture renderTexture = RenderTexture.GetTemporary(ScalingSprite.width, ScalingSprite.height, 16);
            ThreeDimensionalPortrait.SnapshotToRenderTexture(renderTexture);
            rtSprite.Set(renderTexture);
            ThreeDimensionalPortrait.gameObject.SetActive(false);
            ScalingSprite.gameObject.SetActive(true);
            threeDimensionalSnapshotted = true;
        }
        return usesSnapshot;
    }

    /// <summary>
    /// Only swaps visibility back. The snapshot texture stays on the sprite's texture holder.
    /// </summary>
    public void RestoreThreeDimensionalFromScalingSprite()
    {
        if(threeDimensionalSnapshotted) {
            ThreeDimensionalPortrait.gameObject.SetActive(true);
            ScalingSprite.gameObject.SetActive(false);
            threeDimensionalSnapshotted = false;
        }
    }


	/// <summary>
	/// Does nothing when neither faction widget is assigned. A null faction deactivates both
	/// widgets; otherwise the icon is loaded and the name translated.
	/// </summary>
	public void SetFaction(FactionConfig faction)
    {
		if(FactionIcon || FactionLabel) {
			bool wasDisplayed = faction != null;
			GameObjectUtils.SetActiveIfExists(FactionIcon, wasDisplayed);
			GameObjectUtils.SetActiveIfExists(FactionLabel, wasDisplayed);
			if(wasDisplayed) {
				if(FactionIcon) {
					ResourceLoader.Instance.LoadInto(FactionIcon, faction.icon, true);
				}
				if(FactionLabel) {
					PopulateUtil.Populate(FactionLabel, Lang.Tran(faction.name));
				}
			}
		}
	}    

	/// <summary>
	/// Shorthand builder for a plain asset: only the sprite id is taken, with no bounds or cost.
	/// </summary>
	void SetTemplateData(string id, string nameTran, string descriptionTran, int level, int powerLevel, UnityAsset sprite)
	{
		SetTemplateData(new TemplateData {
			id = id,
			nameId = nameTran,
			descriptionId = descriptionTran,
			level = level,
			powerLevel = powerLevel,
			spriteId = sprite.id,
		});
	}

    /// <summary>
    /// The description is translated for the given technique level and troop and passed as ready
    /// text, so it takes priority over any id. Level stays at its default of 0.
    /// </summary>
    public void SetTemplate(TechniqueTemplate template, TroopTemplate troopTemplate, int techniqueLevel)
    {
        this.template = template;

        TemplateData data = new TemplateData();
        if (template != null)
        {
            data.id = template.id;
            data.nameId = template.name;
            data.description = EntityStatDisplayUtils.TranslateDescription(template, EntityConfigUtils.GetTechniqueLevelTemplate(template, techniqueLevel), troopTemplate);
            data.SetScalingSprite(template.icon);
        }
        SetTemplateData(data);
    }

	/// <summary>
	/// Sets no description id, so SetTemplateData derives the description from the name id.
	/// </summary>
	public void SetTemplate(TroopClass template)
	{
		this.template = template;

		TemplateData data = new TemplateData();
		if (template != null) {
			data.id = template.id;
			data.nameId = template.name;
			data.spriteId = template.icon_id;
		}
        SetTemplateData(data);
	}

	public void SetTemplate(FactionConfig template)
	{
		this.template = template;

		TemplateData data = new TemplateData();
		if (template != null) {
			data.id = template.id;
			data.nameId = template.name;
			data.descriptionId = template.description;
			data.spriteId = template.icon_id;
		}
		SetTemplateData(data);
	}

	public void SetTemplate(LeagueLevelConfig template)
	{
		this.template = template;

		TemplateData data = new TemplateData();
		if (template != null) {
			data.id = template.id;
			data.nameId = template.name;
			data.spriteId = template.icon_id;
		}
		SetTemplateData(data);
	}

    /// <summary>
    /// Uses the building's own prefab first. Failing that, it takes the first shuttle entry whose
    /// template is non-null and uses that template's prefab.
    /// </summary>
    static UnityAsset ResolvePrefab(BuildingTemplate template)
    {
        UnityAsset unitPrefab = EntityTemplateCommonUtils.GetPrefab(template);
        if (unitPrefab == null && template.providesShuttles != null)
        {
            var shuttleToTake = ArrayUtils.Find(template.providesShuttles, shuttle => shuttle != null && shuttle.shuttleTemplate != null);
            if(shuttleToTake != null && shuttleToTake.shuttleTemplate != null) {
                unitPrefab = EntityTemplateCommonUtils.GetPrefab(shuttleToTake.shuttleTemplate);
            }
        }
        return unitPrefab;
    }

	/// <summary>
	/// Both level and power come from the building level. A null template sets them to -1 so the
	/// level labels are left alone. The first two costs are taken by position, and
	/// ElementAtOrDefault yields null for a missing one.
	/// </summary>
	public void SetTemplate(BuildingTemplate template, int quantity = 1, bool force3d = false, bool greyscale = false)
	{
		this.template = template;

		TemplateData data = new TemplateData();
		if (template != null) {
			data.id = template.id;
            data.nameId = DecideName(EntityTemplateCommonUtils.GetName(template), template.buildingUpgradePath);
			data.descriptionId = EntityTemplateCommonUtils.GetDescription(template);
			data.level = template.level;
			data.powerLevel = template.level;
			data.SetScalingSprite(template.uiImage);
            // The 3D scale is set only when an upgrade path exists; otherwise it stays 0.
            data.threeDimensionalPortrait = ResolvePrefab(template);
            if (template.buildingUpgradePath != null)
            {
                data.threeDimensionalScale = template.buildingUpgradePath.ui3DPortraitScale;
            }
            Resource firstCost = template.costs.ElementAtOrDefault(0);
			data.costTo = firstCost;
			Resource secondCost = template.costs.ElementAtOrDefault(1);
			data.costTo2 = secondCost;
            data.greyedOut = greyscale;
		} else {
			data.level = -1;
			data.powerLevel = -1;
		}
		data.quantity = quantity;
		SetTemplateData(data);

		// Runs after SetTemplateData, so a generated building portrait replaces the sprite just
		// loaded, whether because force3d is set or because there is no uiImage.
		if(ScalingSprite != null)
		{
			if(force3d || template.uiImage == null) {
				BuildingPortraitMaker.LoadInto(ScalingSprite, template);
			}
		}
	}

	/// <summary>
	/// Builds a combined class and troop description when the troop has an upgrade path and a named
	/// class. Power comes from TroopUtils rather than the level, and the faction id and
	/// troopTemplate feed the faction widgets and stars.
	/// </summary>
	public void SetTemplate(TroopTemplate template, bool greyedOut = false)
	{
		this.template = template;

        TemplateData data = new TemplateData();
        if (template != null)
        {
            data.id = template.id;
            data.nameId = DecideName(EntityTemplateCommonUtils.GetName(template), template.troopUpgradePath);
			data.descriptionId = EntityTemplateCommonUtils.GetDescription(template);
            if (template.troopUpgradePath != null)
            {
                TroopClass troopClass = TroopUtils.GetTroopClass(template);
                if (troopClass != null && troopClass.name != null)
                {
                    string troopClassDescription = Lang.TranDesc(troopClass.name);
                    // The translation receives class name, class description, troop name and troop
                    // description as tokens; the fallback pattern uses only the first two.
                    data.description = Lang.Tran("troop-classDescription-line", new Dictionary<string, string>() {
                        { "ClassName", Lang.Tran(troopClass.name) },
                        { "ClassDescription", troopClassDescription },
                        { "TroopName", Lang.Tran(data.nameId) },
                        { "TroopDesc", Lang.Tran(data.descriptionId) }
                    }, "[ClassName] -- [ClassDescription]");
                    data.descriptionId = null;
                }
            }

			data.level = template.level;
			data.powerLevel = TroopUtils.GetTroopPower(template);
			// The identity's portrait sprite id is preferred. Otherwise the portrait comes from
			// TroopUtils.
			if(template.troopUpgradePath != null && template.troopUpgradePath.troopIdentity != null && template.troopUpgradePath.troopIdentity.portraitSprite != null)
			{
				data.spriteId = template.troopUpgradePath.troopIdentity.portraitSprite_id;
			}
			else
			{
				data.SetScalingSprite(TroopUtils.GetPortrait(template));
			}
            Resource firstCost = template.costs.ElementAtOrDefault(0);
			data.costTo = firstCost;

            Resource secondCost = template.costs.ElementAtOrDefault(1);
			data.costTo2 = secondCost;
			if(TroopUtils.GetTroopFaction(template) != null)
			{
				data.faction = TroopUtils.GetTroopFaction(template).id;
			}
			data.threeDimensionalPortrait = EntityTemplateCommonUtils.GetPrefab(template);

			data.troopTemplate = template;
        }
		// Applied even when the template is null.
		data.greyedOut = greyedOut;
		SetTemplateData(data);

		// Populate troop class icon
		var useClassIcon = template != null && TroopUtils.GetTroopClass(template) != null && TroopUtils.GetTroopClass(template).icon != null;
		GameObjectUtils.SetActiveIfExists(troopClassIcon, useClassIcon);

		if (useClassIcon) {
			ResourceLoader.Instance.LoadInto(troopClassIcon, TroopUtils.GetTroopClass(template).icon, true);
		}
	}

	/// <summary>
	/// Passes -1 levels so the level labels keep their text, and no description id, so the
	/// description is derived from the name.
	/// </summary>
	public void SetTemplate(SpellTemplate template)
	{
		this.template = template;

		SetTemplateData(
            template == null ? null : template.id, 
			template == null ? null : template.name, 
			null, 
			-1,
			-1,
			template == null ? null : template.uiImage
		);
	}

    /// <summary>
    /// Same shape as the spell overload, with an explicit null cost.
    /// </summary>
    public void SetTemplate(ShopCategory template)
    {
        this.template = template;

        SetTemplateData(
            template == null ? null : template.id,
            template == null ? null : template.name,
            null,
            -1,
            -1,
            template == null ? null : template.uiImage,
            null
        );
    }
    
    /// <summary>
    /// The cost shown is the bundle's spend resource.
    /// </summary>
    public void SetTemplate(ResourceBundle template)
    {
        this.template = template;

        SetTemplateData(
            template == null ? null : template.id,
            template == null ? null : template.name,
            null,
            -1,
            -1,
            template == null ? null : template.uiImage,
            template == null ? null : template.GetSpendResource()
            );
    }

    /// <summary>
    /// Only the icon id is used, with no bounds.
    /// </summary>
    public void SetTemplate(CampaignGroup template)
    {
        this.template = template;

        var data = new PortraitPanelSymbol.TemplateData();
        if (template != null)
        {
            data.id = template.id;
            data.nameId = template.name;
            data.descriptionId = template.description;
            data.spriteId = template.uiIcon_id;
        }
        SetTemplateData(data);
    }

    /// <summary>
    /// Only id and name are set. The sprite id stays null and is passed that way to the loader.
    /// </summary>
    public void SetTemplate(CampaignNode template)
    {
        this.template = template;

        var data = new PortraitPanelSymbol.TemplateData();
        if (template != null)
        {
            data.id = template.id;
            data.nameId = template.name;
        }
        SetTemplateData(data);
    }

    /// <summary>
    /// Name, description and image come from faction-specific chest overrides. An empty sprite id
    /// falls back to the overrides' icon_id, and the cost comes from the matching shop item when
    /// one exists.
    /// </summary>
    public void SetTemplate(ClientChestTemplate template)
    {
        this.template = template;

        var data = new PortraitPanelSymbol.TemplateData();
        if (template != null)
        {
            ChestFactionOverrides overrides = FactionUtils.CreateChestDetailsForFaction(template);

            data.id = template.id;
            data.nameId = overrides.name;
            data.descriptionId = overrides.descr;
            data.SetScalingSprite(overrides.uiImage);
            if (string.IsNullOrEmpty(data.spriteId))
            {
                data.spriteId = overrides.icon_id;
            }

            var shopItem = ConfigUtils.GetShopChestItem(template);
            if (shopItem != null)
            {
                var cost = shopItem.cost;
                data.costTo = cost;
            }
        }
        SetTemplateData(data);
    }

	/// <summary>
	/// The stored template is the time-limited override when present. Override name and description
	/// win when non-empty. The image is the override's dialog image when valid, else the bundle's
	/// uiImage. Costs are hidden and the button shows the store price for the bundle's sku.
	/// </summary>
	public void SetTemplateForDialog(InAppPurchaseBundle template, TimeLimitedBundle timeLimitedOverride)
	{
        this.template = timeLimitedOverride ?? (object)template;
	
		var data = new PortraitPanelSymbol.TemplateData();
		if(template != null) {
			data.id = template.id;

			if(timeLimitedOverride != null) {
				data.nameId = timeLimitedOverride.nameOverride;
			}
			if(string.IsNullOrEmpty(data.nameId)) {
				data.nameId = template.bundleName;
			}

			if(timeLimitedOverride != null) {
				data.descriptionId = timeLimitedOverride.descriptionOverride;
			}
			if(string.IsNullOrEmpty(data.descriptionId)) {
				data.descriptionId = template.description;
			}
		}

		if(timeLimitedOverride != null && LiveConfigUtils.IsValid(timeLimitedOverride.bundleDialogImage)) {
			data.SetLiveImage(timeLimitedOverride.bundleDialogImage);
		} else if(template != null && template.uiImage != null) {
			data.SetScalingSprite(template.uiImage);
		}
		
		SetTemplateData(data);
        
		if(template != null) {
			// The third label slot always gets the bundle's own description, even when an override
			// description was chosen above.
			labels.SetText3(Lang.Tran(template.description));
		}
        
        if (Cost != null)
        {
            Cost.gameObject.SetActive(false);
        }

		if(Cost2!= null) {
			Cost2.gameObject.SetActive(false);
		}

        if(CostsButton != null)
        {
            CostsButton.SetText(WolfIAP.GetPriceStr(template.sku));
        }
	}

	/// <summary>
	/// Same as the dialog version, except for the image order: override shop image, then bundle
	/// uiImage, then override dialog image, then bundle buttonPortrait. The third label slot also
	/// gets the chosen description id, so an override description shows there.
	/// </summary>
	public void SetTemplateForShop(InAppPurchaseBundle template, TimeLimitedBundle timeLimitedOverride)
	{
        this.template = timeLimitedOverride ?? (object)template;
	
		var data = new PortraitPanelSymbol.TemplateData();
		if(template != null) {
			data.id = template.id;

			if(timeLimitedOverride != null) {
				data.nameId = timeLimitedOverride.nameOverride;
			}
			if(string.IsNullOrEmpty(data.nameId)) {
				data.nameId = template.bundleName;
			}

			if(timeLimitedOverride != null) {
				data.descriptionId = timeLimitedOverride.descriptionOverride;
			}
			if(string.IsNullOrEmpty(data.descriptionId)) {
				data.descriptionId = template.description;
			}
		}

		if(timeLimitedOverride != null && LiveConfigUtils.IsValid(timeLimitedOverride.shopImage)) {
			data.SetLiveImage(timeLimitedOverride.shopImage);
		} else if(template != null && template.uiImage != null) {
			data.SetScalingSprite(template.uiImage);
		} else if(timeLimitedOverride != null && LiveConfigUtils.IsValid(timeLimitedOverride.bundleDialogImage)) {
			data.SetLiveImage(timeLimitedOverride.bundleDialogImage);
		} else if(template != null && template.buttonPortrait != null) {
			data.SetScalingSprite(template.buttonPortrait);
		}
		
		SetTemplateData(data);
        
		if(template != null) {
			labels.SetText3(Lang.Tran(data.descriptionId));
		}
        
        if (Cost != null)
        {
            Cost.gameObject.SetActive(false);
        }

		if(Cost2!= null) {
			Cost2.gameObject.SetActive(false);
		}

        if(CostsButton != null)
        {
            CostsButton.SetText(WolfIAP.GetPriceStr(template.sku));
        }
	}
    
    /// <summary>
    /// Faction overrides supply name and image, and the item cost is the first cost.
    /// </summary>
    public void SetTemplate(ShopChestItem template)
    {
		ShopChestItemFactionOverrides overrides = template == null ? null : FactionUtils.CreateChestDetailsForFaction(template);
        
        this.template = template;

        SetTemplateData(
            template == null ? null : template.id, 
			overrides == null ? null : overrides.name, 
            null,
			-1,
			-1,
			overrides == null ? null : overrides.uiImage,
			template == null ? null : template.cost
        );
        // Runs after SetTemplateData and replaces the cost setup. For example, a Premium cost of
        // amount 0 turns the button into a claim button reading "Claim Now".
        if(CostsButton != null && template.cost != null && template.cost.type == ResourceType.Premium && template.cost.amount == 0)
        {
			CostsButton.SetupCosts(null, MultiCostButton.ButtonUse.Claim);
			CostsButton.SetText(Lang.Tran("shop-button-claim", "Claim Now"));
        }
    }

    /// <summary>
    /// Name and description fall back to the upgrade path. Level and power both use the project
    /// level, or -1 when the template is null.
    /// </summary>
    public void SetTemplate(AllianceProjectTemplate template)
    {
        this.template = template;

        SetTemplateData(
            template == null ? null : template.id, 
            template == null ? null : DecideName(template.name, template.upgradePath), 
            template == null ? null : DecideDescription(template.description, template.upgradePath), 
            template == null ? -1 : template.level, 
            template == null ? -1 : template.level, 
            template == null ? null : template.uiImage, 
            template == null ? null : template.resourceRequired
        );
    }

	/* ----- BEGIN Rewards BEGIN ----- */

    public void SetTemplate(BaseReward template, int quantity = 1, bool forceAmount = true)
    {
        // Dispatches on the runtime type. An unmatched type leaves the panel unchanged. A chest's
        // own quantity is multiplied by the given one, so 3 chests with quantity 2 shows 6.
        if (template is CurrencyReward)
        {
            SetTemplate((CurrencyReward)template, quantity, forceAmount);
        }
        else if (template is BattleBoosterReward)
        {
            SetTemplate((BattleBoosterReward)template, quantity);
        }
        else if (template is AllianceRoleReward)
        {
            SetTemplate((AllianceRoleReward)template);
        }
        else if (template is ChestReward)
        {
            SetTemplate((ChestReward)template, ((ChestReward)template).quantity * quantity);
        }
        else if (template is BuildingReward)
        {
            SetTemplate((BuildingReward)template, quantity);
        }
        else if (template is SwitchReward)
        {
            SetTemplate((SwitchReward)template);
        }
        else if (template is TroopSparkReward)
        {
            Logger.Error(ErrorCodes.Reward, "TroopSparkReward is deprecated");
        }
        else if (template is TroopUnlockReward)
        {
            SetTemplate((TroopUnlockReward)template, quantity);
        }
        else if (template is PlayerXPReward)
        {
            SetTemplate((PlayerXPReward)template, quantity);
        }
        else if (template is RefillStonesReward)
        {
            SetTemplate((RefillStonesReward)template);
        }
        else if (template is AllianceLeagueLevelReward)
        {
            SetTemplate((AllianceLeagueLevelReward)template);
        }
    }

    /// <summary>
    /// Only a ready-made title is set. The empty id keeps the GameObject name, and level stays at
    /// its default of 0.
    /// </summary>
    public void SetTemplate(AllianceLeagueLevelReward template)
    {
        SetTemplateData(new TemplateData
        {
            name = Lang.Tran("reward-title-leaguelevel", "League Promotion"),
        });
    }

    /// <summary>
    /// Needs an upgrade path and its level-1 troop. If either is missing it logs an error and
    /// returns without touching the panel. Quantity 0 shows the duplicate spark amount; any other
    /// quantity is shown as a plain number without the "x".
    /// </summary>
    public void SetTemplate(TroopUnlockReward template, int quantity)
    {
        TroopUpgradePath troopUpgradePath = template.troopUpgradePath;
        if(troopUpgradePath == null)
        {
            Logger.Error(ErrorCodes.TroopMissing, "Missing upgrade path " + template.troopUpgradePath_id);
            return;
        }

        TroopTemplate troopTemplate = TroopUtils.GetTroopLevel(troopUpgradePath, 1);
        if(troopTemplate == null)
        {
            Logger.Error(ErrorCodes.TroopMissing, "Missing level 1 troop for upgrade path" + template.troopUpgradePath_id);
            return;
        }

        var data = new PortraitPanelSymbol.TemplateData
        {
            id = troopUpgradePath.id,
            name = Lang.Tran(troopUpgradePath.troopIdentity.name),
            descriptionId = troopUpgradePath.troopIdentity.description,
            quantityStr = quantity == 0 ? TroopUtils.GetDuplicateSparkAmount(troopUpgradePath).ToString() : quantity.ToString()
        };
		data.SetScalingSprite(troopTemplate.troopUpgradePath.portrait);
        
        SetTemplateData(data);
    }

    public void SetTemplate(BuildingReward template, int quantity)
    {
        
        // Forwards to the BuildingTemplate overload with default 3D and greyscale flags.
        this.SetTemplate(template.building, quantity);
    }

    public void SetTemplate(CurrencyReward template, int quantity, bool forceAmount = true)
    {
        
        // Forwards the reward's resource; forceAmount decides whether the title includes the
        // amount.
        this.SetTemplate(template.resource, quantity, forceAmount);
    }

    /// <summary>
    /// Uses fixed translation ids and the Stones resource portrait.
    /// </summary>
    public void SetTemplate(RefillStonesReward template)
    {
        var data = new TemplateData
        {
            id = "stones-refill",
            nameId = "stones-refill-title",
            descriptionId = "stones-refill-description"
        };


		ResourceTemplate stonesTemplate = ConfigUtils.GetResourceTemplateByType(ResourceType.Stones);
        
        data.SetScalingSprite(stonesTemplate.portrait);
        
        SetTemplateData(data);
    }

    public void SetTemplate(PlayerXPReward template, int quantity)
    {
        // Wraps the XP amount in a resource and forces the amount into the title.
        this.SetTemplate(ConfigUtils.CreateResource(ResourceType.PlayerXp, template.xp), quantity, true);
    }

    /// <summary>
    /// With forceAmount the title becomes the amount plus the resource name; for example, 2500 of a
    /// resource gives "2,500" substituted for [Number]. Without it the resource's name id is used.
    /// Levels are set to -1, and quantity feeds the "x N" label.
    /// </summary>
    public void SetTemplate(Resource template, int quantity, bool forceAmount)
    {

        var data = new TemplateData();
        if (template != null)
        {
            data.id = template.type.ToString();
            if(!forceAmount) {
                data.nameId = WolfLang.GetNameId(template.type);
            }
            else
            {
                data.name = Lang.Tran("number-of-resource", new Dictionary<string,string>() 
                                                          { 
                                                              { "Number", StringUtils.AddCommasToNumber(template.amount) },
                                                              { "Resource", WolfLang.GetName(template.type) }
                                                          },
                                      "[Number] [Resource]"
                    );
            }
            data.descriptionId = WolfLang.GetDescId(template.type);

            // Event points take their image from the current visible points event, preferring the
            // icon image over the portrait image.
            if(template.type == ResourceType.EventPoints)
            {
                PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
                if(pointsEvent != null)
                {
                    var pointsVisual = pointsEvent.pointsVisual;
                    if(pointsVisual != null)
                    {
                        var resourceImage = pointsVisual.iconImage ?? pointsVisual.portraitImage;
                        if(resourceImage != null && LiveConfigUtils.IsValid(resourceImage))
                        {
                            data.SetLiveImage(resourceImage);
                        }
                    }
                }
            }

            // If missing any of the overrides, get fall back to good old config resource portraits
            if(string.IsNullOrEmpty(data.spriteId) && string.IsNullOrEmpty(data.spriteUrl))
            {
                ScalingSprite resourcePortrait = ResourceAmountSymbol.GetPortrait(template.type);
                data.SetScalingSprite(resourcePortrait);
            }

            // Second fallback: the resource's icon asset id, when the portrait gave no sprite.
            if(string.IsNullOrEmpty(data.spriteId) && string.IsNullOrEmpty(data.spriteUrl))
            {
                UnityAsset resourceIconAsset = ResourceAmountSymbol.GetIconAsset(template.type);
                if(resourceIconAsset != null)
                {
                    data.spriteId = resourceIconAsset.id;
                }
            }
        }
        data.level = -1;
        data.powerLevel = -1;
        data.quantity = quantity;
        
        SetTemplateData(data);
    }
    
    public void SetTemplate(BattleBoosterReward template, int quantity)
    {
        // Forwards the reward's boost with the quantity.
        this.SetTemplate(template.boost, quantity);
    }

    public void SetTemplate(AllianceRoleReward template)
    {
        // Forwards the reward's role.
        this.SetTemplate(template.role);
    }

    /// <summary>
    /// Name and description ids are chosen by the player's profile gender. Levels are -1.
    /// </summary>
    public void SetTemplate(AllianceRole template)
    {
        bool isFemale = Session.Instance.Profile.IsFemale;
        SetTemplateData(
            template == null ? null : template.id, 
            template == null ? null : AllianceUtils.GetNameIdSingular(template, isFemale), 
            template == null ? null : AllianceUtils.GetDescId(template, isFemale),
            -1,
            -1,
            template == null ? null : template.icon
        );
    }

    /// <summary>
    /// The id comes from chestId_id even when the chest itself is unresolved. Name, description and
    /// image are set only when the chest resolves.
    /// </summary>
    public void SetTemplate(ChestReward template, int quantity)
    {

        var data = new PortraitPanelSymbol.TemplateData();
        if (template != null)
        {
            data.id = template.chestId_id;
            if (template.chestId != null)
            {
                ChestFactionOverrides overrides = FactionUtils.CreateChestDetailsForFaction(template.chestId);
                
                data.nameId = overrides.name;
                data.descriptionId = overrides.descr;

                data.SetScalingSprite(overrides.uiImage);
            }
        }
        data.quantity = quantity;
        data.level = -1;
        data.powerLevel = -1;
        
        SetTemplateData(data);
    }

    /// <summary>
    /// Rarity is used for both level and power. The image falls back to image_id when uiImage
    /// yields no sprite. Quantity is set only for a non-null boost.
    /// </summary>
    public void SetTemplate(BattleBoost boost, int quantity = 1)
    {
        this.template = boost;

        var data = new PortraitPanelSymbol.TemplateData();
        if (boost != null)
        {
            data.id = boost.id;
            data.nameId = boost.name;
            data.descriptionId = boost.description;
            data.level = boost.rarity;
            data.powerLevel = boost.rarity;
            data.SetScalingSprite(boost.uiImage);
            if(string.IsNullOrEmpty(data.spriteId)) {
                data.spriteId = boost.image_id;
            }
            data.quantity = quantity;
        }


        
        SetTemplateData(data);
    }

    public void SetTemplate(SwitchReward template)
    {
        // Picks the first quest whose showSwitch equals the reward's switch. With no match the
        // quest overload receives null and fills an empty panel.
        this.SetTemplate(Config.Shared.quests.FirstOrDefault(q => q.showSwitch == template.playerSwitch));
    }

    /// <summary>
    /// Uses only id, name, description id and icon id.
    /// </summary>
    public void SetTemplate(QuestTemplate template)
    {
        this.template = template;

        var data = new PortraitPanelSymbol.TemplateData();
        if (template != null)
        {
            data.id = template.id;
            data.nameId = template.name;
            data.descriptionId = template.desc;
            data.spriteId = template.icon_id;
        }
        SetTemplateData(data);
    }

	/* ----- END Rewards END ----- */

    string DecideName(string name, BuildingUpgradePath upgradePath)
    {
        // A non-empty name is swapped for the upgrade path's name only when a level label exists
        // and that name has a translation. For example, with LevelLabel assigned and a translated
        // path name, the path name is returned. An empty name falls back to the path name, or
        // null.
        if(!String.IsNullOrEmpty(name))
        {
            if(upgradePath != null)
            {
                if(ShortLevelLabel != null || LevelLabel != null)
                {
                    if(Lang.HasTran(upgradePath.name))
                    {
                        return upgradePath.name;
                    }
                }
                return name;
            }
            return name;
        }
        return upgradePath != null ? upgradePath.name : null;
    }

    string DecideName(string name, TroopUpgradePath upgradePath)
    {
        // Same rule as the building version, using the troop identity's name, and requiring the
        // identity to be non-null.
        if(!String.IsNullOrEmpty(name))
        {
            if(upgradePath != null && upgradePath.troopIdentity != null)
            {
                if(ShortLevelLabel != null || LevelLabel != null)
                {
                    if(Lang.HasTran(upgradePath.troopIdentity.name))
                    {
                        return upgradePath.troopIdentity.name;
                    }
                }
                return name;
            }
            return name;
        }
        return (upgradePath == null || upgradePath.troopIdentity == null) ? null : upgradePath.troopIdentity.name;
    }
    
    string DecideDescription(string description, BuildingUpgradePath upgradePath)
    {
        // A non-empty description wins. Otherwise the upgrade path's description is used, or null.
        if (!string.IsNullOrEmpty(description))
        {
            return description;
        }
        if (upgradePath != null)
        {
            return upgradePath.description;
        }
        return null;
    }

	/// <summary>
	/// Does nothing without a ScalingSprite. Turning gray off calls UnsetGrayscale, unlike
	/// SetTemplateData, which calls CleanGrayscale.
	/// </summary>
	public void SetGrayScale(bool gray)
    {
		if(ScalingSprite != null)
        {
			if(gray)
            {
				UIUtils.Grayscale(ScalingSprite);
			}
            else
            {
				UIUtils.UnsetGrayscale(ScalingSprite);
			}
        }
	}
}
