/*
 * Shows one prompt step of an action sequence as an NGUI overlay. Create loads the step's prefab,
 * and Set stores the sequence and its current PromptAction. Start adds a tap catcher when the step
 * is tappable, plays the start sound and calls RePopulate. RePopulate positions the content, fills
 * the labels with translated and emphasis-formatted strings, can run a typewriter on the first
 * label, starts the loop sound and restarts the coroutine that loads the portrait model into the
 * camera widget. A tap speeds up a playing animation, finishes the typewriter, or closes the
 * prompt (or dims it when keepCharacter is set) and advances the sequence. Closing waits one frame
 * and plays the fade-out clip if there is one; OnFadedOut runs the onClosed actions and then
 * destroys the object.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

using com.torvinex.wolf.config;

public class ActionPromptOverlay : MonoBehaviour, IActionPrompt {
    /// <summary>
    /// Taps that come sooner than this many real-time seconds after the typewriter starts are
    /// swallowed without finishing it, so an early double tap does not skip the text.
    /// </summary>
    private const float MIN_TYPEWRITER_TIME = 0.4f; //seconds

    private const string HOLOGRAM_SFX = "hologram";
    private PromptAction promptAction;
    private ActionSequence sequence;
    [SerializeField] private List<UILabel> labels;
    [SerializeField] private GameObject nameContainer;
    [SerializeField] private AnimationClip fadeOutClip;
    [SerializeField] private Transform offsetContainer;
    [SerializeField] private GameObject tapToContinueGO;
    [SerializeField] private SAUICameraWidget cameraWidget;
    [SerializeField] private bool clampScreen;
    [SerializeField] private UISprite darkBackground;
    [SerializeField] private GameObject textPanels;
    [SerializeField] private string startSound;
    [SerializeField] private string loopSound;
    [SerializeField] private FactionSpecificComponent factionSpecific;
    [SerializeField] private GameObject contentContainer;
    public bool keepCharacter;
    public bool speakingRemotely;

    // Typewriter effect
    public bool mayUseTypewriterEffect = true;
    /// <summary>
    /// Time.realtimeSinceStartup when the typewriter text was last assigned;
    /// HandleClickedBackground compares it against MIN_TYPEWRITER_TIME.
    /// </summary>
    private float typewriterStarted;

    /// <summary>
    /// Child prefab last loaded into the camera widget; SetupCameraWidgetTask reloads the portrait
    /// only when the current action's prefab differs from this.
    /// </summary>
    private UnityAsset previousChildPrefab;

    /// <summary>
    /// Matches text wrapped in single asterisks; group 1 is the inner text, which
    /// emphasisReplacement inserts as $1.
    /// </summary>
    private static readonly string emphasisPattern = @"\*([^*]*)\*";
    /// <summary>
    /// NGUI colour markup, so "Go *now*" becomes "Go [FFCC00]now[-]".
    /// </summary>
    public string emphasisReplacement = "[FFCC00]$1[-]";

    //For remote greetings
    private static readonly Color darkTint = NGUIMath.HexToColor(0xAEAEAEFF);

    /// <summary>
    /// Set when PerformClose first runs; it blocks repeat closes, prevents reuse in TryRepopulate
    /// and changes how a tap is handled.
    /// </summary>
    protected bool closed;
    /// <summary>
    /// Built on first use by ReplaceFormatting and shared by all instances.
    /// </summary>
    private static Regex emphasisRegex;
    /// <summary>
    /// Handle to the running portrait setup coroutine, so a repopulate can stop it before it starts
    /// another.
    /// </summary>
    private IEnumerator setupCameraWidgetTaskRunning = null;

    /// <summary>
    /// Server time taken in Start and compared with the context's last invalidation in
    /// GetsClosedByContextInvalidation.
    /// </summary>
    private DateTime startTime;

    private TroopViewComponent viewComponent;

    /// <summary>
    /// The prompt action.
    /// </summary>
    public PromptAction PromptAction {
        get { return promptAction; }
    }

    public virtual void Set(ActionSequence sequence) {
        promptAction = GetPromptAction(sequence);
        this.sequence = sequence;
    }

    /// <summary>
    /// Reuses this overlay for the sequence's new step instead of creating another. This works only
    /// while the overlay is open and the new step has the same prefab and the same tappable flag,
    /// because the tap catcher is built once in Start. Returns false, with a warning, when the
    /// current step is not a PromptAction.
    /// </summary>
    public virtual bool TryRepopulate(ActionSequence sequence) {
        PromptAction newAction = GetPromptAction(sequence);
        if(newAction == null) {
            Logger.WarnCh("Null action in sequence", new object[] { sequence });
            return false;
        }


        if(!closed && promptAction!=null && promptAction.prefab == newAction.prefab && promptAction.tappable == newAction.tappable) {
            Set(sequence);
            RePopulate();
            return true;
        }

        return false;
    }

    public static PromptAction GetPromptAction(ActionSequence sequence) {
        return sequence.Current as PromptAction;
    }

    /// <summary>
    /// Loads the current step's prefab, adds it under the root UI and activates it. Returns null
    /// when the prefab cannot be loaded, or after logging an error when the prefab lacks this
    /// component.
    /// </summary>
    public static ActionPromptOverlay Create(ActionSequence sequence) {
        var promptAction = sequence.Current as PromptAction;
        UnityEngine.Object prefab = ResourceLoader.Instance.Load(promptAction.prefab);
        if(prefab == null) {
            return null;
        }
        var actionPromptOverlay = RootUI.AddPrefab<ActionPromptOverlay>(prefab);

        if(actionPromptOverlay) {
            actionPromptOverlay.gameObject.SetActive(true);
            actionPromptOverlay.Set(sequence);
        }
        else {
            Logger.ErrorCh("actions", ErrorCodes.Actions, "Prompt action prefab does not have ActionPromptOverlay component for: " + prefab);
        }
        return actionPromptOverlay;
    }

    /// <summary>
    /// Only a step that both pauses and waits for a tap holds deployment back; RePopulate advances
    /// every other step on its own.
    /// </summary>
    public bool BlocksDeployment() {
        return promptAction.pause && promptAction.tappable;
    }

    protected virtual void Start() {
        // Recorded before the null check, so the invalidation comparison has a time even when
        // there is no action.
        startTime = ServerTime.Instance.GetCurrentTime();

        if(promptAction == null) {
            return;
        }

        // Adds an invisible widget at depth -1000, anchored to this overlay and given a collider
        // that resizes with it, so a press anywhere behind the content reaches
        // HandlePressedBackground.
        if(promptAction.tappable) {
            var go = NGUITools.AddChild(gameObject);
            var pressWidget = go.AddComponent<UIWidget>();           
            pressWidget.depth = -1000;

            go.AddComponent<BoxCollider>();
            go.AddComponent<ButtonSymbolMessage>().OnPressAction = HandlePressedBackground;

            pressWidget.autoResizeBoxCollider = true;
            pressWidget.SetAnchor(this.gameObject, 0, 0, 0, 0);
        } else {
            GameObjectUtils.SetActiveIfExists(darkBackground, false);
        }

        PlayStartSound();
        RePopulate();
    }

    //This needs to be called if we're setting things dynamically
    public void MarkLabelsLocalisationExempts() {
        // RePopulate gives exempt labels their string as it is, skipping Lang.Tran and the name
        // replacements.
        foreach(var label in labels) {
            label.localisationExempt = true;
        }
    }

    private void HandlePressedBackground(bool pressed) {
        if(pressed) {
            HandleClickedBackground();
        }
    }

    /// <summary>
    /// Each tap is handled in order, and whichever stage applies uses it up. While the overlay's
    /// animation plays, it runs at ten times speed. While any label's typewriter is active, the
    /// typewriter is finished, unless less than MIN_TYPEWRITER_TIME has passed (a tap 0.2 s after
    /// the start does nothing). Only otherwise does the prompt close or go to the background and
    /// the sequence advance.
    /// </summary>
    private void HandleClickedBackground() {
        if(!closed && GetComponent<Animation>() && GetComponent<Animation>().isPlaying) {
            GetComponent<Animation>()[GetComponent<Animation>().clip.name].normalizedSpeed = 10f;
            return;
        }

        var performedCloseAction = false;

        foreach(var label in labels) {
            var tw = label.GetComponent<TypewriterEffect>();
            if(tw != null && tw.isActive) {
                if(Time.realtimeSinceStartup - typewriterStarted >= MIN_TYPEWRITER_TIME) {
                    tw.Finish();
                }
                performedCloseAction = true;
            }
        }

        if(!performedCloseAction) {
            if(keepCharacter) {
                SendToBackground();
            } else {
                Close();
            }

            // Null once RePopulate has already advanced a non-pausing step, so a tap does not
            // advance that step a second time.
            if(sequence != null) {
                sequence.Next();
            }
        }
    }

    /// <summary>
    /// Keeps the overlay on screen but behind others: it lowers the first child panel's depth by
    /// one, hides the text panels and greys the portrait. BringToForeground reverses each of these,
    /// so the two calls are meant to be paired.
    /// </summary>
    private void SendToBackground() {

        UIPanel panel = this.gameObject.GetComponentInChildren<UIPanel>();
        if(panel != null) {
            panel.depth = panel.depth - 1;
        }
        GameObjectUtils.SetActiveIfExists(textPanels, false);

        TintPortrait(darkTint);
    }

    private void TintPortrait(Color color) {
        UITexture portrait = FindRenderTexture();
        if(portrait != null) {
            portrait.color = color;
        }
    }

    private UITexture FindRenderTexture() {
        if(cameraWidget != null) {
            var texture = cameraWidget.gameObject.GetComponentInChildren<UITexture>();
            return texture;
        }
        return null;
    }

    /// <summary>
    /// Raises the panel depth by one to mirror SendToBackground, restores the portrait tint and
    /// replays the start sound.
    /// </summary>
    public void BringToForeground() {
        UIPanel panel = this.gameObject.GetComponentInChildren<UIPanel>();
        if(panel != null) {
            panel.depth = panel.depth + 1;
        }

        GameObjectUtils.SetActiveIfExists(textPanels, true);

        TintPortrait(Color.white);

        PlayStartSound();
    }

    public virtual void Close() {
        StartCoroutine(CloseNextFrame());
    }

    /// <summary>
    /// Delays the close by one frame; until then the object stays alive and closed stays false.
    /// </summary>
    private IEnumerator CloseNextFrame() {
        yield return null;
        PerformClose();
    }

    private void PerformClose() {
        Logger.InfoCh("prompts", "Closing prompt " + name + ": ", this);
        // The flag means only the first of several Close calls fades the overlay and stops the
        // loop sound.
        if(!closed) {
            closed = true;

            var animationComponent = GetComponent<Animation>();
            // Without an Animation component or a fade-out clip, OnFadedOut runs straight away;
            // otherwise only the clip is started here.
            if(animationComponent && fadeOutClip) {
                animationComponent.clip = fadeOutClip;
                animationComponent.Play();
            } else {
                OnFadedOut();
            }

            if(!string.IsNullOrEmpty(loopSound)) {
                Sound.PostStopEvent(loopSound, gameObject);
            }
        }
    }

    public void OnFadedOut() {
        // Runs each onClosed entry that has no requirement or whose requirement evaluates true
        // against the session's requirement context, then destroys the overlay.
        if(promptAction != null && promptAction.onClosed != null && promptAction.onClosed.Length > 0) {
            var requirementContext = Session.Instance.RequirementContext;
            foreach(var actionItem in promptAction.onClosed) {
                if(actionItem.requirement == null || BasePredicate.Create(actionItem.requirement).Evaluate(requirementContext)) {
                    Session.Instance.Actions.Run(actionItem.actions);
                }
            }
        }

        Destroy(gameObject);
    }

    private void RePopulate() {
        var profile = Session.Instance.Profile;

        // Replacements for the strings.
        var pairs = new Dictionary<string, string>();

        if(offsetContainer) {
#region Positioning
            // Viewport values are fractions of the root UI size, where zero means unused, and
            // offsets are added in UI units. For example, viewportX 0.25 on a 1024-wide root with
            // offsetX 10 gives x = 266.
            var pos = Vector3.zero;
            if(promptAction.viewportX != 0) {
                pos.x = RootUI.Instance.Width * promptAction.viewportX;
            }
            if(promptAction.viewportY != 0) {
                pos.y = RootUI.Instance.Height * promptAction.viewportY;
            }

            pos.x += promptAction.offsetX;
            pos.y += promptAction.offsetY;
            offsetContainer.localPosition = pos;

            if(clampScreen) {
                // Keeps the container inside the screen with a 10-unit margin after the offsets
                // are applied.
                UIUtils.ClampWithinScreen(offsetContainer, 10f);
            }
#endregion
        }

#region Setting labels
        // Replacement values passed to Lang.Tran for labels that are not exempt; the alliance
        // entries are added only when the profile has an alliance.
        if(profile != null) {
            pairs["playerName"] = profile.Name;
            var alliance = profile.Alliance;
            if(alliance != null) {
                pairs["allianceName"] = alliance.Name;
                pairs["roleName"] = AllianceUtils.GetLocalisedRoleSingular(profile.AllianceMembership.Role, profile.IsFemale);
            }
        }
        var strings = promptAction.strings;
        // strings[i] goes to labels[i]. A label exactly one past the last string keeps its text,
        // and any further labels are cleared. For example, 4 labels and 2 strings fill labels 0
        // and 1, leave label 2 unchanged and empty label 3.
        for(int i = 0, ic = labels.Count; i < ic; i++) {
            var label = labels[i];
            if(label) {
                if(i < strings.Length) {
                    var labelText = ReplaceFormatting(label.localisationExempt ? strings[i] : Lang.Tran(strings[i], pairs));

                    // Only the first label can animate. The effect holds the full text, the label
                    // starts empty, and the tap-to-continue object appears when typing finishes.
                    if(i == 0 && GameFeatures.Instance.UI_TypewriterEffect && mayUseTypewriterEffect) {
                        var tw = label.gameObject.AddMissingComponent<TypewriterEffect>();
                        tw.onFinished.Add(new EventDelegate(() => {
                            GameObjectUtils.SetActiveIfExists(tapToContinueGO, true);
                        }));
                        tw.keepFullDimensions = true;
                        tw.fadeInTime = 0.15f;
                        tw.delayOnPeriod = 0.2f;
                        tw.charsPerSecond = 50;

                        tw.FullText = labelText;
                        typewriterStarted = Time.realtimeSinceStartup;
                        label.text = string.Empty;
                    } else {
                        label.text = labelText;
                    }
                } else if(i == strings.Length) {
                    continue; // If we have one less text than name then the nameContainer is probably hidden.
                } else {
                    label.text = string.Empty;
                }
            }
        }
#endregion

        if(factionSpecific != null) {
            var faction = FactionUtils.ResolveFaction(promptAction.faction);
            factionSpecific.SetForFaction(faction);
        }

        // A remote speaker switches the loop sound to the hologram event, which replaces the
        // inspector value for the rest of this overlay's life.
        speakingRemotely = promptAction.speakingRemotely;

        if(speakingRemotely) {
            loopSound = HOLOGRAM_SFX;
        }

        // PerformClose stops this loop sound.
        if(!string.IsNullOrEmpty(loopSound)) {
            Sound.PostEvent(loopSound, gameObject);
        }
        // Stops any earlier portrait setup so that two loads do not compete for the camera widget.
        if(setupCameraWidgetTaskRunning != null) {
            StopCoroutine(setupCameraWidgetTaskRunning);
        }
        setupCameraWidgetTaskRunning = SetupCameraWidgetTask();
        StartCoroutine(setupCameraWidgetTaskRunning);

        // With the typewriter feature on, the object stays off here, and the typewriter's finish
        // callback turns it on.
        GameObjectUtils.SetActiveIfExists(tapToContinueGO, promptAction.tappable && !GameFeatures.Instance.UI_TypewriterEffect);

        // If we don't have a pause. Continue to next step automatically.
        // Example of this is recruiting back camera focus.
        if(sequence != null ) {
            // A step that does not both pause and wait for a tap advances at once. The reference
            // is then dropped so a later tap does not advance the sequence again.
            if(!promptAction.tappable || !promptAction.pause) {
                Logger.InfoCh("actions", "ActionPromptOverlay.RePopulate run next sequence " , sequence);
                sequence.Next();
                sequence = null;
            }
        }
    }

    /// <summary>
    /// Rebuilds the portrait only when the child prefab has changed. It hides the content and the
    /// camera widget, loads the prefab asynchronously and places an instance in the widget, using
    /// remote transparency and the remote shader when the speaker is remote. The widget is shown
    /// again only if this succeeded. The idle animation count and the optional trigger are applied
    /// on every run, including when the model is kept.
    /// </summary>
    private IEnumerator SetupCameraWidgetTask() {

        if(promptAction.childPrefab != previousChildPrefab) {
            viewComponent = null;
            if(cameraWidget) {
                bool success = false;

                //Turn off container so that it does not init the troop view until we're ready
                if(contentContainer != null) {
                    contentContainer.SetActive(false);
                }

                cameraWidget.gameObject.SetActive(false);

                if(promptAction.childPrefab != null) {
                    GameObject prefab = null;

                    yield return ResourceLoader.Instance.LoadAsync(promptAction.childPrefab.id,
                        (prefabObj) => {
                            // Verify prefab still exists.
                            if(this) {
                                prefab = prefabObj as GameObject;
                            }
                        });

                    // The prefab stays null if loading failed or the overlay was destroyed during
                    // the load, and then the widget stays hidden.
                    if(prefab != null) {
                        var childObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                        if(childObject != null) {
                            cameraWidget.Setup(childObject, 1f, speakingRemotely ? GameFeatures.Instance.Prompt_RemoteTransparency : 1f);
                            childObject.transform.Translate(new Vector3(promptAction.childOffsetX, promptAction.childOffsetY));
                            cameraWidget.TextureRenderMode = true;

                            // Setup idle animations for troops
                            viewComponent = childObject.GetComponent<TroopViewComponent>();
                            if(viewComponent != null) {
                                viewComponent.activeSubView.InitModelAnimation(TroopSubViewComponent.AnimatorControllerType.UI);
                            }

                            if(speakingRemotely) {
                                MaterialUtils.SetRemoteShader(childObject);
                            }

                            success = true;
                        }
                    }

                    // Recorded after the load attempt whether it succeeded or not, so the next
                    // repopulate does not request the same prefab again.
                    previousChildPrefab = promptAction.childPrefab;
                }

                if(contentContainer != null) { //turn container back on
                    contentContainer.SetActive(true);
                }

                if(success) {
                    cameraWidget.gameObject.SetActive(true);
                    cameraWidget.ContinuousRenderToTextureOverride = true;
                    TintPortrait(Color.white);
                }
            }
        }
        if(viewComponent != null && viewComponent.activeSubView != null && viewComponent.activeSubView.modelAnimator != null) {
            viewComponent.MainSubView.modelAnimator.SetIntIfExists("numIdleAnims", 1); // 1 index based of 2.
            if(!string.IsNullOrEmpty(promptAction.prefabAnimationTrigger)) {
                viewComponent.activeSubView.modelAnimator.SetTriggerIfExists(promptAction.prefabAnimationTrigger);
            }
        }
    }

    /// <summary>
    /// Returns empty for null or empty input; otherwise replaces each asterisk-wrapped run with the
    /// emphasisReplacement markup.
    /// </summary>
    private string ReplaceFormatting(string str) {
        if(string.IsNullOrEmpty(str)) {
            return string.Empty;
        }

        var contentStr = str;

        if(emphasisRegex == null) {
            emphasisRegex = new Regex(emphasisPattern);
        }

        contentStr = emphasisRegex.Replace(str, emphasisReplacement);

        return contentStr;
    }

    public bool IsValid() {
        return this != null; // Obviously we can't do IsValid on this object if the object is destroyed.
    }

    // Prompt action overlays only get invalidated if they were started before the invalidation.
    public bool GetsClosedByContextInvalidation() {
        return startTime <= Session.Instance.Context.lastInvalidatedAt; // if the creation has happened before the invalidation then it should be invalidated.
    }

    public bool IsClosed() {
        return closed;
    }

    public void AddCloseEvent(System.Action action) {
    }

    /// <summary>
    /// Lists each prompt string on its own line after a fixed header, for log output.
    /// </summary>
    public override string ToString() {
        string str = "Action Prompt Overlay: ";
        if(promptAction != null && promptAction.strings != null) {
            foreach(var si in promptAction.strings) {
                str += "\n" + si;
            }
        }
        return str;
    }

    private void PlayStartSound() {
        if(!string.IsNullOrEmpty(startSound)) {
            Sound.PostEvent(startSound);
        }
    }
}
