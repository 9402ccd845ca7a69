/*
 * Shows an amount of one resource type through a label, optional counter objects, a bar and full
 * or not-full visuals, and can keep that amount in step with a user profile. Values come in
 * through Set, SetCost or SetAmount, which clamp to Cap and then either write DisplayedAmount at
 * once or tween it with HOTween; the DisplayedAmount setter redraws the label and the bar. After
 * AutoUpdateFromProfile, resource, cap and contest events lead to UpdateForAutoProfile, which
 * reads the profile and, for Auto symbols, calls SetAmount again. The Amount and Cap setters raise
 * invalidated, which UpdateFullLabel clears each frame. SetChest, SetLabel and Hide replace the
 * number through dontShowAmount and setLabel.
 */
using com.torvinex.wolf.config;
public class ResourceAmountSymbol : UnityEngine.MonoBehaviour, Symbolic
{
    /// <summary>
    /// Half of the six-second cycle in UpdateFullLabel: a totalTime below this shows the number,
    /// and a totalTime at or above it shows the storage-full text.
    /// </summary>
    private const float fullToggleSecs = 3f;

    /// <summary>
    /// Counter objects indexed from zero. When the value fits in this array, one counter is active
    /// per unit. When it does not fit, the label shows the number instead.
    /// </summary>
    public UnityEngine.GameObject[] InternalCounters;

    /// <summary>
    /// Paired by index with InternalCounters. When the amount overflows the counters, only the
    /// first background stays active.
    /// </summary>
    public UnityEngine.GameObject[] InternalBackgroundCounters;

    public UISprite InternalSprite;

    public UILabel InternalLabel;

    [UnityEngine.Tooltip("Alternate label to show when storage is full - flashes between full and the number.")]
    public UILabel InternalFullLabel;

    public UnityEngine.GameObject VisibleWhenFull;

    public UnityEngine.GameObject VisibleWhenNotFull;

    public UnityEngine.GameObject CounterSpendTarget;

    /// <summary>
    /// Not serialized, so it is not saved with the component. It is appended after the number in
    /// both InternalLabel and InternalFullLabel.
    /// </summary>
    [System.NonSerialized]
    public string AmountPostfix = string.Empty;

    public string InternalAmountPrefix = string.Empty;

    /// <summary>
    /// When true, UpdateForAutoProfile sets Cap from the profile, may hide the object through
    /// resBarVisibility, and allows full visuals once the cap is reached. It also turns off the
    /// "profile / amount" label format.
    /// </summary>
    public bool Auto;

    /// <summary>
    /// When set, the DisplayedAmount setter deactivates the whole game object for any value of zero
    /// or less, and activates it again for values above zero.
    /// </summary>
    public bool DeactivateIfZero;

    public com.torvinex.wolf.config.ResourceType Type;

    public UILabel CapLabel;

    public UnityEngine.BoxCollider CapToggleCollider;

    /// <summary>
    /// The profile whose events this component is subscribed to. Change it only through
    /// AutoUpdateFromProfile, which detaches the handlers from the previous profile first.
    /// </summary>
    private UserProfile autoUpdatingProfile;

    /// <summary>
    /// Starts true so the first UpdateFullLabel runs. The Amount and Cap setters set it only when
    /// the value really changes.
    /// </summary>
    private bool invalidated = true;

    public bool ShowCapInValueLabel;

    public BarSymbol Bar;

    public InlineIconSymbol InlineIcon;

    private Holoville.HOTween.Tweener tweener;

    public TooltipAnchor TooltipAnchor;

    public bool TooltipEnabled = true;

    public bool TooltipCTAEnabled;

    /// <summary>
    /// Both caches start null, so the first UpdateTooltip always writes the key and the full suffix
    /// state.
    /// </summary>
    private System.Nullable<com.torvinex.wolf.config.ResourceType> cachedResourceType;

    private System.Nullable<bool> cachedCapReached;

    private float totalTime;

    /// <summary>
    /// Starts at -1, so the first SetAmount(value, cap) with any other cap writes CapLabel.
    /// </summary>
    private int cachedCap = -1;

    /// <summary>
    /// Amount read from the profile. When profileWithAmount is true it is shown before the
    /// displayed amount, as "profile / displayed".
    /// </summary>
    private int _profileAmount;

    /// <summary>
    /// True only for shard resource templates on symbols that are not Auto. It switches
    /// UpdateLabelsInternal to the "profile / displayed" format.
    /// </summary>
    private bool profileWithAmount;

    /// <summary>
    /// Suppresses the numeric label. SetChest and Hide set it, and Set and SetCost clear it.
    /// </summary>
    private bool dontShowAmount;

    /// <summary>
    /// Once SetLabel runs, every label redraw applies setLabelText again instead of the number.
    /// Nothing in this class resets it.
    /// </summary>
    private bool setLabel;

    private string setLabelText;

    private int _amount;

    private int _cap;

    /// <summary>
    /// The value drawn right now. During a tween it lags behind Amount, because HOTween drives the
    /// DisplayedAmount property by name.
    /// </summary>
    private int displayedAmount;

    /// <summary>
    /// The target value after clamping to Cap. DisplayedAmount can differ from it while a tween
    /// runs.
    /// </summary>
    public int Amount
    {
        get
        {
            return _amount;
        }
        private set
        {
            if (value != _amount)
            {
                _amount = value;
                invalidated = true;
            }
        }
    }

    public int Cap
    {
        get
        {
            return _cap;
        }
        private set
        {
            if (value != _cap)
            {
                _cap = value;
                invalidated = true;
            }
        }
    }

    /// <summary>
    /// Finds the sibling Bar and InlineIcon again, then applies Type through ForceSetType even if
    /// it has not changed. This refreshes the sprite, bar color and tooltip after a field is
    /// edited.
    /// </summary>
    public void OnSymbolUpdated()
    {
        if (Bar == null)
        {
            Bar = GetComponent<BarSymbol>();
        }

        if (InlineIcon == null)
        {
            InlineIcon = GetComponent<InlineIconSymbol>();
        }

        ForceSetType(Type);
    }

    /// <summary>
    /// Resolves components on the same game object when they are not assigned in the inspector, so
    /// Bar and InlineIcon can be used before Start.
    /// </summary>
    private void Awake()
    {
        if (Bar == null)
        {
            Bar = GetComponent<BarSymbol>();
        }

        if (InlineIcon == null)
        {
            InlineIcon = GetComponent<InlineIconSymbol>();
        }
    }

    private void Start()
    {
        // When feature flags exist and battleStones is off, a Stones symbol is hidden. Without a
        // ButtonSymbol the whole object is hidden; otherwise only the label and sprite are hidden,
        // so the button stays. The return skips all setup below, profile subscription included.
        if (Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones && Type == com.torvinex.wolf.config.ResourceType.Stones)
        {
            ButtonSymbol button = gameObject.GetComponent<ButtonSymbol>();

            if (button == null)
            {
                gameObject.SetActive(value: false);
            }
            else
            {
                GameObjectUtils.SetActiveIfExists(InternalLabel, active: false);
                GameObjectUtils.SetActiveIfExists(InternalSprite, active: false);
            }

            return;
        }

        // Switches ClampContent to ShrinkContent, so a long number is shrunk to fit the label
        // rather than cut off.
        if ((bool)InternalLabel && InternalLabel.overflowMethod == UILabel.Overflow.ClampContent)
        {
            InternalLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        }

        UpdateBar();
        ForceSetType(Type);

        // The press handler goes on the tooltip anchor when it has a collider, and otherwise on
        // CapToggleCollider, never on both.
        if ((bool)TooltipAnchor && (bool)TooltipAnchor.GetComponent<UnityEngine.Collider>())
        {
            TooltipAnchor.gameObject.AddComponent<ButtonSymbolMessage>().OnPressAction = OnColliderPress;
        }
        else if ((bool)CapToggleCollider)
        {
            CapToggleCollider.gameObject.AddComponent<ButtonSymbolMessage>().OnPressAction = OnColliderPress;
        }

        // Must run before CtaEnabled is copied further down, so that a Premium symbol with IAPs
        // disabled never shows the call to action.
        if (Type == com.torvinex.wolf.config.ResourceType.Premium && ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
        {
            TooltipCTAEnabled = false;
        }

        if (!TooltipEnabled && (bool)TooltipAnchor)
        {
            TooltipAnchor.gameObject.SetActive(value: false);
        }

        if ((bool)TooltipAnchor)
        {
            TooltipAnchor.CtaEnabled = TooltipCTAEnabled;
        }

        // Subscribes to the session profile only if no profile was attached earlier, so a call to
        // AutoUpdateFromProfile made before Start takes precedence.
        if (autoUpdatingProfile == null && Session.Instance.Profile != null)
        {
            AutoUpdateFromProfile(Session.Instance.Profile);
        }
    }

    /// <summary>
    /// Clears dontShowAmount so a previous SetChest or Hide no longer suppresses the number.
    /// SetType then refreshes the sprite and tooltip if the type changed.
    /// </summary>
    public void Set(com.torvinex.wolf.config.ResourceType type, int amount, bool animated = false)
    {
        dontShowAmount = false;

        SetType(type);
        // A Premium amount of zero or less shows an empty label rather than "0". Amount, the bar
        // and the counters are left untouched on this path.
        if (Type == com.torvinex.wolf.config.ResourceType.Premium && amount <= 0 && InternalLabel != null)
        {
            displayedAmount = 0;
            InternalLabel.text = string.Empty;
        }
        else
        {
            SetAmount(amount, animated);
        }
    }

    /// <summary>
    /// A null resource shows zero without animation and keeps the current Type.
    /// </summary>
    public void SetCost(com.torvinex.wolf.config.Resource resource, bool animated = false)
    {
        dontShowAmount = false;

        if (resource != null)
        {
            SetType(resource.type);
            SetAmount(resource.amount, animated);
        }
        else
        {
            SetAmount(0, animated: false);
        }
    }

    /// <summary>
    /// Skips ForceSetType when the type is unchanged, which avoids reloading the sprite and
    /// rebuilding the tooltip.
    /// </summary>
    public void SetType(com.torvinex.wolf.config.ResourceType type)
    {
        if (Type != type)
        {
            ForceSetType(type);
        }
    }

    /// <summary>
    /// profileWithAmount is computed before UpdateForAutoProfile, so the ProfileAmount setter
    /// inside it already draws the label in the right format.
    /// </summary>
    private void ForceSetType(com.torvinex.wolf.config.ResourceType type)
    {
        Type = type;

        com.torvinex.wolf.config.ResourceTemplate resourceTemplateByType = ConfigUtils.GetResourceTemplateByType(type);

        profileWithAmount = resourceTemplateByType != null && resourceTemplateByType.isShard && !Auto;

        SetSprite(InternalSprite, type);
        UpdateForAutoProfile(animated: false);
        UpdateBarColor();
        UpdateTooltip();
    }

    /// <summary>
    /// The key is "resource-" plus the lowercased type name, e.g. a Premium type gives
    /// "resource-premium", and "-full" is appended when the cap is reached. The base key is rebuilt
    /// only when Type changes. The suffix is added or removed only when cachedCapReached flips. The
    /// call to action is always off while full.
    /// </summary>
    private void UpdateTooltip()
    {
        if (!(bool)TooltipAnchor)
        {
            return;
        }

        if (!cachedResourceType.HasValue || cachedResourceType.Value != Type)
        {
            TooltipAnchor.TooltipKey = "resource-" + Type.ToString().ToLower();
            cachedResourceType = Type;
        }

        bool capReached = IsCapReached();

        TooltipAnchor.CtaEnabled = TooltipCTAEnabled && !capReached;

        if (!cachedCapReached.HasValue || cachedCapReached.Value != capReached)
        {
            string fullSuffix = "-full";
            cachedCapReached = capReached;

            if (capReached)
            {
                TooltipAnchor.TooltipKey += fullSuffix;
            }
            else if (TooltipAnchor.TooltipKey.Contains(fullSuffix))
            {
                TooltipAnchor.TooltipKey = TooltipAnchor.TooltipKey.Replace(fullSuffix, string.Empty);
            }
        }
    }

    /// <summary>
    /// Cap is assigned first so that the inner SetAmount clamps against the new cap. For example,
    /// cap 1000 and value 1200 give an Amount of 1000. CapLabel is rewritten only when the cap
    /// differs from cachedCap.
    /// </summary>
    public void SetAmount(int value, int cap, bool animated = false)
    {
        Cap = cap;
        SetAmount(value, animated);

        if (CapLabel != null && cachedCap != cap)
        {
            CapLabel.text = "/ " + StringUtils.AddCommasToNumber(Cap);
            cachedCap = cap;
        }
    }

    private void StopTween()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }

    /// <summary>
    /// A Cap above zero clamps the value, e.g. cap 500 and value 800 give an Amount of 500. A Cap
    /// of zero or less means there is no limit. Any tween still running is stopped first, so the
    /// label does not jump back to an old target.
    /// </summary>
    public void SetAmount(int value, bool animated = false)
    {
        StopTween();

        if (Cap > 0)
        {
            Amount = UnityEngine.Mathf.Min(value, Cap);
        }
        else
        {
            Amount = value;
        }

        if (animated)
        {
            // Stops every HOTween tween on this component, including a pending BarColor tween,
            // before the new amount tween starts.
            Holoville.HOTween.HOTween.Kill(this);

            Holoville.HOTween.TweenParms tweenParms = new Holoville.HOTween.TweenParms();
            tweenParms.NewProp("DisplayedAmount", Amount);
            tweenParms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);

            // A visible bar, meaning one whose color is not clear, flashes white and then tweens
            // back to the type color once the amount tween completes. The (bool)this check skips
            // that step if the component was destroyed in the meantime.
            if (BarColor != UnityEngine.Color.clear)
            {
                BarColor = UnityEngine.Color.white;
                tweenParms.OnComplete(delegate (Holoville.HOTween.TweenEvent callbackData)
                {
                    if ((bool)this)
                    {
                        tweenParms = new Holoville.HOTween.TweenParms();
                        tweenParms.NewProp("BarColor", GetColor(Type));
                        tweenParms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);
                        tweener = Holoville.HOTween.HOTween.To(this, Config.UIConfig.resourceAnimation, tweenParms);
                    }
                });
            }

            tweener = Holoville.HOTween.HOTween.To(this, Config.UIConfig.resourceAnimation, tweenParms);

            // When the value fits, counters below it pop in from zero scale if they are inactive
            // or still tweening. Active counters at or above it scale up to 3x, fade, and are
            // deactivated when the scale tween finishes. For example, with 5 counters, 2 active
            // and a value of 4, counters 2 and 3 pop in.
            if (InternalCounters != null)
            {
                for (int i = 0; i < InternalCounters.Length; i++)
                {
                    UnityEngine.GameObject counter = InternalCounters[i];
                    if (value <= InternalCounters.Length)
                    {
                        if (i < value)
                        {
                            if (!counter.activeSelf || Holoville.HOTween.HOTween.IsTweening(counter))
                            {
                                counter.transform.localScale = UnityEngine.Vector3.zero;
                                counter.SetActive(value: true);
                                TweenAlpha.Begin(counter, 0.1f, 1f);
                                TweenScale.Begin(counter, 0.25f, UnityEngine.Vector3.one);
                            }
                        }
                        else if (counter.activeSelf)
                        {
                            TweenScale tweenScale = TweenScale.Begin(counter, 0.5f, new UnityEngine.Vector3(3f, 3f, 1f));
                            TweenAlpha.Begin(counter, 0.5f, 0f);
                            if (CounterSpendTarget != null)
                            {
                                // The target's world position is converted into the space of the
                                // counter's parent, so the position given to the tween matches the
                                // counter's own coordinates.
                                TweenPosition.Begin(counter, 0.5f, counter.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(CounterSpendTarget.transform.position));
                            }

                            tweenScale.AddOnFinished(delegate
                            {
                                counter.SetActive(value: false);
                            });
                        }
                    }
                    else
                    {
                        // When the value is larger than the counter count, the counters are set
                        // without animation.
                        UpdateCounters(value);
                    }
                }
            }
        }
        else
        {
            DisplayedAmount = value;
            UpdateCounters(value);
        }

        // Both paths end here, so the tooltip and the full or not-full visuals always match the
        // new Amount.
        UpdateTooltip();
        UpdateStorageVisuals();
    }

    /// <summary>
    /// Only Auto symbols can show the full state. Other symbols always keep VisibleWhenNotFull
    /// active.
    /// </summary>
    private void UpdateStorageVisuals()
    {
        bool isCapReached = IsCapReached();
        bool isFull = isCapReached && Auto;

        ShowFull(isFull);
    }

    /// <summary>
    /// Public so callers can force the full or not-full state. InternalFullLabel is refreshed only
    /// when VisibleWhenFull exists.
    /// </summary>
    public void ShowFull(bool isFull)
    {
        if ((bool)VisibleWhenFull)
        {
            VisibleWhenFull.SetActive(isFull);

            if ((bool)InternalFullLabel)
            {
                InternalFullLabel.text = StringUtils.AddCommasToNumber(Amount) + AmountPostfix;
            }
        }

        if ((bool)VisibleWhenNotFull)
        {
            VisibleWhenNotFull.SetActive(!isFull);
        }

        UpdateFullLabel();
    }

    /// <summary>
    /// Does nothing unless Amount or Cap changed since the last pass. On a full Auto symbol it adds
    /// this frame's deltaTime to totalTime, modulo 6, and shows the number below fullToggleSecs or
    /// the storage-full text from there on, with CapLabel emptied.
    /// </summary>
    private void UpdateFullLabel()
    {
        if (!invalidated)
        {
            return;
        }

        invalidated = false;

        if ((bool)VisibleWhenFull && VisibleWhenFull.activeSelf && (bool)InternalFullLabel && IsCapReached() && Auto)
        {
            totalTime += UnityEngine.Time.deltaTime;
            totalTime %= 6f;

            if (totalTime < fullToggleSecs)
            {
                InternalFullLabel.text = StringUtils.AddCommasToNumber(Amount);
            }
            else
            {
                InternalFullLabel.text = Lang.Tran("storage-full");
            }

            if (CapLabel != null)
            {
                CapLabel.text = string.Empty;
            }
        }

        UpdateTooltip();
    }

    /// <summary>
    /// Runs every frame, but UpdateFullLabel returns at once unless invalidated is set.
    /// </summary>
    private void Update()
    {
        UpdateFullLabel();
    }

    /// <summary>
    /// Returns true when Amount is at or above a positive Cap. For example, cap 100 with amount 100
    /// gives true, while a cap of 0 always gives false.
    /// </summary>
    private bool IsCapReached()
    {
        return Cap > 0 && !(Amount < Cap);
    }

    /// <summary>
    /// Sets counters without animation and kills their tweens. A value larger than the counter
    /// count, with a label present, is treated as 1 and shows only the first background. For
    /// example, 3 counters and a value of 7 leave counter 0 and background 0 active, and the label
    /// carries the number. A value of 2 activates counters 0 and 1 and all backgrounds.
    /// </summary>
    private void UpdateCounters(int value)
    {
        if (InternalCounters == null)
        {
            return;
        }

        bool showAllBackgrounds = true;
        if (value > InternalCounters.Length && InternalLabel != null)
        {
            value = 1;
            showAllBackgrounds = false;
        }

        for (int i = 0; i < InternalCounters.Length; i++)
        {
            UnityEngine.GameObject internalCounter = InternalCounters[i];
            Holoville.HOTween.HOTween.Kill(internalCounter);
            internalCounter.SetActive(i < value);

            if (InternalBackgroundCounters != null && i < InternalBackgroundCounters.Length)
            {
                InternalBackgroundCounters[i].SetActive(showAllBackgrounds || i < value);
            }
        }
    }

    /// <summary>
    /// HOTween animates this property by name. Each step redraws the label and the bar, and applies
    /// DeactivateIfZero.
    /// </summary>
    public int DisplayedAmount
    {
        get
        {
            return displayedAmount;
        }
        set
        {
            displayedAmount = value;
            UpdateLabelsInternal();
            UpdateBar();

            if (DeactivateIfZero)
            {
                base.gameObject.SetActive(value > 0);
            }
        }
    }

    /// <summary>
    /// Setting it redraws the label, because the "profile / displayed" format shows this value.
    /// </summary>
    private int ProfileAmount
    {
        get
        {
            return _profileAmount;
        }
        set
        {
            _profileAmount = value;
            UpdateLabelsInternal();
        }
    }

    /// <summary>
    /// The number is shown when there are no counters or when DisplayedAmount exceeds their count;
    /// otherwise the counters stand for it and the label is hidden. Formats: profileWithAmount with
    /// profile 30 and displayed 100 gives "30 / 100", and ShowCapInValueLabel gives "displayed /
    /// cap". The prefix and postfix wrap either format. InlineIcon is repositioned because the
    /// label width may have changed.
    /// </summary>
    private void UpdateLabelsInternal()
    {
        if ((bool)InternalLabel)
        {
            if (!setLabel)
            {
                if (!dontShowAmount && (InternalCounters == null || InternalCounters.Length == 0 || DisplayedAmount > InternalCounters.Length))
                {
                    string text = StringUtils.AddCommasToNumber(displayedAmount);
                    if (!profileWithAmount)
                    {
                        if (ShowCapInValueLabel)
                        {
                            text = text + " / " + StringUtils.AddCommasToNumber(Cap);
                        }
                    }
                    else
                    {
                        text = StringUtils.AddCommasToNumber(_profileAmount) + " / " + text;
                    }

                    InternalLabel.text = InternalAmountPrefix + text + AmountPostfix;
                    InternalLabel.gameObject.SetActive(value: true);
                }
                else if (InternalCounters != null && InternalCounters.Length > 0)
                {
                    InternalLabel.gameObject.SetActive(value: false);
                }
            }
            else
            {
                SetLabel(setLabelText);
            }
        }

        if ((bool)InlineIcon)
        {
            InlineIcon.Reposition();
        }
    }

    /// <summary>
    /// Without a positive Cap the maximum equals the displayed amount, so the bar is drawn full.
    /// </summary>
    private void UpdateBar()
    {
        if ((bool)Bar)
        {
            Bar.SetValue(DisplayedAmount, (Cap > 0) ? Cap : DisplayedAmount);
        }
    }

    private void UpdateBarColor()
    {
        BarColor = GetColor(Type);
    }

    /// <summary>
    /// Returns clear when there is no bar. Setting clear hides the main bar object, and any other
    /// color shows it. HOTween also tweens this property by name.
    /// </summary>
    public UnityEngine.Color BarColor
    {
        get
        {
            return (!Bar || !Bar.InternalMainBar) ? UnityEngine.Color.clear : Bar.InternalMainBar.color;
        }
        set
        {
            if ((bool)Bar)
            {
                UIWidget internalMainBar = Bar.InternalMainBar;

                if ((bool)internalMainBar)
                {
                    internalMainBar.color = value;
                    if (value == UnityEngine.Color.clear)
                    {
                        internalMainBar.gameObject.SetActive(value: false);
                    }
                    else
                    {
                        internalMainBar.gameObject.SetActive(value: true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handlers on the old profile are removed before new ones are added, so events are never
    /// received twice. Passing null only unsubscribes, as OnDestroy does. Morale symbols follow
    /// contest stage changes and are refreshed at once through the War stage handler. Other types
    /// are refreshed directly. Without an EntitiesOwner, no cap events arrive.
    /// </summary>
    public void AutoUpdateFromProfile(UserProfile profile)
    {
        if (autoUpdatingProfile != null)
        {
            autoUpdatingProfile.Resources.Changed -= AutoUpdateProfileOnResourceAmountChanged;

            if (autoUpdatingProfile.EntitiesOwner != null)
            {
                autoUpdatingProfile.EntitiesOwner.StorageCapChanged -= AutoUpdateProfileOnResourceCapChanged;
            }

            autoUpdatingProfile.Contests.StageChanged -= HandleContestStageChanged;
        }

        autoUpdatingProfile = profile;

        if (autoUpdatingProfile != null)
        {
            autoUpdatingProfile.Resources.Changed += AutoUpdateProfileOnResourceAmountChanged;

            if (autoUpdatingProfile.EntitiesOwner != null)
            {
                autoUpdatingProfile.EntitiesOwner.StorageCapChanged += AutoUpdateProfileOnResourceCapChanged;
            }

            if (Type == com.torvinex.wolf.config.ResourceType.Morale)
            {
                autoUpdatingProfile.Contests.StageChanged += HandleContestStageChanged;
                HandleContestStageChanged(com.torvinex.wolf.config.ContestType.War);
            }
            else
            {
                UpdateForAutoProfile(animated: false);
            }
        }
    }

    /// <summary>
    /// Guards against events from the profile reaching a destroyed component. Only War stage
    /// changes matter here, and only for Morale symbols.
    /// </summary>
    private void HandleContestStageChanged(com.torvinex.wolf.config.ContestType contestType)
    {
        if (!this)
        {
            return;
        }

        if (Type == com.torvinex.wolf.config.ResourceType.Morale)
        {
            if (contestType == com.torvinex.wolf.config.ContestType.War)
            {
                UpdateForAutoProfile(animated: false);
            }
        }
    }

    /// <summary>
    /// Applies the current Amount again under the new cap, so a lower cap can reduce Amount through
    /// clamping.
    /// </summary>
    private void AutoUpdateProfileOnResourceCapChanged()
    {
        if (autoUpdatingProfile != null)
        {
            int newCap = autoUpdatingProfile.Resources.GetCap(Type);
            if (newCap != Cap)
            {
                SetAmount(Amount, newCap);
            }
        }
    }

    /// <summary>
    /// Ignores changes to other resource types. Changes to its own type animate toward the new
    /// total.
    /// </summary>
    private void AutoUpdateProfileOnResourceAmountChanged(com.torvinex.wolf.config.ResourceType type, int total, int delta)
    {
        if (Type == type)
        {
            UpdateForAutoProfile(animated: true);
        }
    }

    /// <summary>
    /// Morale symbols stay hidden unless a war stage is in progress. Symbols that are not Auto only
    /// update ProfileAmount. For Auto symbols, an amount of zero or less looks up the
    /// resBarVisibility entry for this type and hides the object if its requirement fails;
    /// otherwise Cap, CapLabel and the amount are refreshed. The parent SpreadElements then lays
    /// out its children again, because visibility may have changed.
    /// </summary>
    private void UpdateForAutoProfile(bool animated)
    {
        if (!this)
        {
            return;
        }

        if (autoUpdatingProfile != null)
        {
            int profileAmount;

            if (Type == com.torvinex.wolf.config.ResourceType.Morale)
            {
                if (!(autoUpdatingProfile.Contests.War is WarStageInProgress))
                {
                    gameObject.SetActive(value: false);
                    return;
                }

                gameObject.SetActive(value: true);
                profileAmount = autoUpdatingProfile.Contests.War.GetPlayerMorale(autoUpdatingProfile);
            }
            else
            {
                profileAmount = autoUpdatingProfile.Resources.Get(Type);
            }

            ProfileAmount = profileAmount;

            if (Auto)
            {
                bool active = true;
                if (profileAmount <= 0)
                {
                    com.torvinex.wolf.config.ResBarVisibility resBarVisibility =
                        ArrayUtils.Find<com.torvinex.wolf.config.ResBarVisibility>(Config.Globals.resBarVisibility, delegate (com.torvinex.wolf.config.ResBarVisibility r)
                        {
                            return r.type == Type;
                        });

                    if (resBarVisibility != null && resBarVisibility.requirement != null && !Requirements.Eval(resBarVisibility.requirement))
                    {
                        active = false;
                    }
                }

                if (active)
                {
                    gameObject.SetActive(value: true);
                    Cap = autoUpdatingProfile.Resources.GetCap(Type);

                    if (CapLabel != null)
                    {
                        CapLabel.text = "/ " + StringUtils.AddCommasToNumber(Cap);
                    }

                    SetAmount(profileAmount, animated);
                }
                else
                {
                    gameObject.SetActive(value: false);
                }

                SpreadElements spreadElements = GetComponentInParent<SpreadElements>();

                if ((bool)spreadElements)
                {
                    spreadElements.Spread();
                }
            }
        }
    }

    /// <summary>
    /// Acts only on a press, with a positive Cap and no CapLabel. The coroutine is restarted, so
    /// repeated presses restart the five-second window.
    /// </summary>
    private void OnColliderPress(bool pressed)
    {
        if (pressed && Cap > 0 && !CapLabel)
        {
            StopCoroutine("DisplayCapTask");
            StartCoroutine("DisplayCapTask");
        }
    }

    /// <summary>
    /// Assigning displayedAmount back to DisplayedAmount forces a label redraw, first with " / cap"
    /// and then without it after five seconds.
    /// </summary>
    private System.Collections.IEnumerator DisplayCapTask()
    {
        totalTime = 0f;
        ShowCapInValueLabel = true;
        DisplayedAmount = displayedAmount;

        yield return new UnityEngine.WaitForSeconds(5f);

        ShowCapInValueLabel = false;
        DisplayedAmount = displayedAmount;
    }

    /// <summary>
    /// Kills the tweens and unsubscribes from the profile, so no tween or profile event reaches the
    /// destroyed component.
    /// </summary>
    public void OnDestroy()
    {
        StopTween();

        if (InternalCounters != null)
        {
            for (int i = 0; i < InternalCounters.Length; i++)
            {
                Holoville.HOTween.HOTween.Kill(InternalCounters[i]);
            }
        }

        AutoUpdateFromProfile(null);
    }

    /// <summary>
    /// For EventPoints, it logs a warning and tries the icon of the visible points event, looking
    /// in Shared first and then SharedBaked. If no icon is found, or for any other type, it falls
    /// back to the resource template icon. It returns null when neither exists.
    /// </summary>
    public static com.torvinex.wolf.config.UnityAsset GetIconAsset(com.torvinex.wolf.config.ResourceType type)
    {
        com.torvinex.wolf.config.UnityAsset unityAsset = null;

        if (type == com.torvinex.wolf.config.ResourceType.EventPoints)
        {
            Logger.WarnCh("UI", "Cannot get EventPoints icon through this method. Do something else.");
            com.torvinex.wolf.liveconfig.PointsEvent currentVisiblePointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();

            if (currentVisiblePointsEvent != null && currentVisiblePointsEvent.pointsVisual != null && currentVisiblePointsEvent.pointsVisual.iconImage != null)
            {
                unityAsset = Config.Shared.GetUnityAssetById(currentVisiblePointsEvent.pointsVisual.iconImage.sprite) ?? Config.SharedBaked.GetUnityAssetById(currentVisiblePointsEvent.pointsVisual.iconImage.sprite);
            }
        }

        if (unityAsset == null)
        {
            com.torvinex.wolf.config.ResourceTemplate resourceTemplateByType = ConfigUtils.GetResourceTemplateByType(type);
            if (resourceTemplateByType != null)
            {
                unityAsset = resourceTemplateByType.icon;
            }
        }

        return unityAsset;
    }

    /// <summary>
    /// Same lookup as GetIconAsset, but it returns the portrait sprite.
    /// </summary>
    public static com.torvinex.wolf.config.ScalingSprite GetPortrait(com.torvinex.wolf.config.ResourceType type)
    {
        com.torvinex.wolf.config.ScalingSprite scalingSprite = null;

        if (type == com.torvinex.wolf.config.ResourceType.EventPoints)
        {
            Logger.WarnCh("UI", "Cannot get EventPoints portrait through this method. Do something else.");
            com.torvinex.wolf.liveconfig.PointsEvent currentVisiblePointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
            
            if (currentVisiblePointsEvent != null && currentVisiblePointsEvent.pointsVisual != null && currentVisiblePointsEvent.pointsVisual.portraitImage != null)
            {
                scalingSprite = Config.Shared.GetScalingSpriteById(currentVisiblePointsEvent.pointsVisual.portraitImage.sprite) ?? Config.SharedBaked.GetScalingSpriteById(currentVisiblePointsEvent.pointsVisual.portraitImage.sprite);
            }
        }

        if (scalingSprite == null)
        {
            com.torvinex.wolf.config.ResourceTemplate resourceTemplateByType = ConfigUtils.GetResourceTemplateByType(type);
            if (resourceTemplateByType != null)
            {
                scalingSprite = resourceTemplateByType.portrait;
            }
        }

        return scalingSprite;
    }

    /// <summary>
    /// A Custom type leaves the sprite untouched. EventPoints loads through LiveConfigUtils and
    /// changes nothing when no event is visible. Any other type enables the sprite and loads its
    /// icon, or disables the sprite when there is no icon.
    /// </summary>
    public static void SetSprite(UISprite sprite, com.torvinex.wolf.config.ResourceType type)
    {
        if (!(bool)sprite)
        {
            return;
        }

        if (type != com.torvinex.wolf.config.ResourceType.Custom)
        {
            if (type == com.torvinex.wolf.config.ResourceType.EventPoints)
            {
                com.torvinex.wolf.liveconfig.PointsEvent currentVisiblePointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
                if (currentVisiblePointsEvent != null)
                {
                    LiveConfigUtils.LoadIcon(currentVisiblePointsEvent.pointsVisual, sprite);
                }
            }
            else
            {
                com.torvinex.wolf.config.UnityAsset iconAsset = GetIconAsset(type);
                if (iconAsset != null)
                {
                    sprite.enabled = true;
                    ResourceLoader.Instance.LoadInto(sprite, iconAsset);
                }
                else
                {
                    sprite.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Parses the template's hex barColor. It returns clear when the template or the color is
    /// missing, which the BarColor setter turns into a hidden bar.
    /// </summary>
    public static UnityEngine.Color GetColor(com.torvinex.wolf.config.ResourceType type)
    {
        UnityEngine.Color result;
        com.torvinex.wolf.config.ResourceTemplate resourceTemplateByType = ConfigUtils.GetResourceTemplateByType(type);
        if (resourceTemplateByType != null && resourceTemplateByType.barColor != null)
        {
            result = StringUtils.GetColorFromHexString(resourceTemplateByType.barColor);
        }
        else
        {
            result = UnityEngine.Color.clear;
        }

        return result;
    }

    /// <summary>
    /// Switches to the Custom type with a zero amount and dontShowAmount set, so later redraws do
    /// not overwrite the chest name. The full label is hidden.
    /// </summary>
    public void SetChest(com.torvinex.wolf.config.ChestReward chest)
    {
        if ((bool)InternalSprite)
        {
            if (chest != null)
            {
                InternalSprite.enabled = true;
                ResourceLoader.Instance.LoadInto(InternalSprite, Config.UIConfig.chestIcon);
            }
            else
            {
                InternalSprite.enabled = false;
            }
        }

        if ((bool)InternalLabel)
        {
            SetType(com.torvinex.wolf.config.ResourceType.Custom);
            displayedAmount = 0;
            dontShowAmount = true;
            PopulateUtil.Activate(InternalLabel, (chest != null) ? ConfigUtils.GetChestName(chest.chestId_id) : Lang.Tran("chest-none", "No chest"));
        }

        GameObjectUtils.SetActiveIfExists(InternalFullLabel, active: false);
    }

    /// <summary>
    /// Uses the faction-specific chest details. The label shows the translated name, empty text
    /// when there is no name, or "No chest" when there are no details. Type is assigned directly,
    /// so unlike the other overload the bar color, tooltip and profile refresh are not run again.
    /// </summary>
    public void SetChest(com.torvinex.wolf.config.ClientChestTemplate chest)
    {
        com.torvinex.wolf.config.ChestFactionOverrides chestDetails = null;

        if (chest != null)
        {
            chestDetails = FactionUtils.CreateChestDetailsForFaction(chest);
        }

        if ((bool)InternalSprite)
        {
            if (chestDetails != null && chestDetails.icon != null)
            {
                InternalSprite.enabled = true;
                ResourceLoader.Instance.LoadInto(InternalSprite, chestDetails.icon);
            }
            else
            {
                InternalSprite.enabled = false;
            }
        }

        if ((bool)InternalLabel)
        {
            Type = com.torvinex.wolf.config.ResourceType.Custom;
            displayedAmount = 0;
            dontShowAmount = true;
            InternalLabel.text = ((chestDetails == null) ? Lang.Tran("chest-none", "No chest") : ((chestDetails.name != null) ? Lang.Tran(chestDetails.name) : string.Empty));
        }

        GameObjectUtils.SetActiveIfExists(InternalFullLabel, active: false);
    }

    /// <summary>
    /// The text persists through setLabel, and every later label redraw applies it again in place
    /// of the number.
    /// </summary>
    public void SetLabel(string str)
    {
        if ((bool)InternalLabel)
        {
            setLabel = true;
            setLabelText = str;
            PopulateUtil.Activate(InternalLabel, str);
        }
    }

    /// <summary>
    /// dontShowAmount keeps later redraws from showing the number. Show does not clear it; Set and
    /// SetCost do.
    /// </summary>
    public void Hide()
    {
        GameObjectUtils.SetActiveIfExists(InternalLabel, active: false);
        GameObjectUtils.SetActiveIfExists(InternalSprite, active: false);
        dontShowAmount = true;
    }

    public void Show()
    {
        GameObjectUtils.SetActiveIfExists(InternalLabel, active: true);
        GameObjectUtils.SetActiveIfExists(InternalSprite, active: true);
    }
}
