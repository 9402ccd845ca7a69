/*
 * Keeps the game session as a singleton MonoBehaviour that is hidden and created on first access.
 * It owns the network, scene transitions, action runner, prompts, reminders, client context and
 * the user profile. Init puts some of these objects in a managed list, which Update ticks every
 * frame and Dispose tears down. The profile setter keeps that list and the stat-change hook
 * matched to the current profile. Login runs as a coroutine, either online through LoginSequence
 * or mocked with a profile loaded locally. Stop halts the network, saves and stops coroutines
 * once, and Destroy then clears the singleton and removes the component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using com.torvinex.rpc.userservice;
using com.torvinex.wolf.config;
using com.torvinex.profiler;
using comms;

public class Session : MonoBehaviour
{
  /// <summary>
  /// Raised by the Instance getter each time it creates a new singleton, after Init has run, so
  /// subscribers receive a session that is already set up.
  /// </summary>
  public static event Action<Session> NewSession;
  public event Action Stopped;
  /// <summary>
  /// Counts the StartPlayingOnline calls that got past the already-logged-in check. It is static,
  /// so the count survives when the session is recreated.
  /// </summary>
  public static int LoginAttempts { get; private set; }

  public static string TransactionTrackingId;
  private static Session _instance;

  /// <summary>
  /// StartPlayingOnline resets the last two flags to false. OnlineAndReady needs both of them true
  /// and the network online.
  /// </summary>
  public bool PreloadAssetBundlesFinished;
  public bool AssetLoginFinished;
  public bool CommsLoginFinished;

  /// <summary>
  /// Kept so that a repeated StartPlayingOnline can stop the previous login coroutine before it
  /// starts a new one.
  /// </summary>
  private IEnumerator loginTaskEnumerator;

  public readonly NotificationsManager Notifications = new NotificationsManager();

  public readonly ChatsManager Chat = new ChatsManager();

  public readonly Alliances Alliances = new Alliances();

  public readonly SessionCallbackQueues Queues = new SessionCallbackQueues();

  public readonly SpeechBubbleManager SpeechBubbles = new SpeechBubbleManager();

  public readonly SessionClientContext Context = new SessionClientContext();

  private UserProfile _profile;

  /// <summary>
  /// Ticked by Update and disposed by Dispose. Init adds prompts, context, reminders and network to
  /// it, and the Profile setter adds the current profile.
  /// </summary>
  private List<ISessionManaged> managedItems = new List<ISessionManaged>();

  public List<LoginConflict> ProfileConflicts;

  private bool _inited;

  private RequirementContext _reqContext;

  /// <summary>
  /// A one-shot flag that SetReturningFromBattleMap sets and CollectReturnFromBattleMap reads and
  /// clears.
  /// </summary>
  private bool returningFromBattleMap;

  public SceneTransitions Scenes { get; private set; }

  public static Session Instance
  {
    get 
    {
      // The isPlaying check stops edit-mode access from spawning the object. In that case the
      // getter returns the current field, which may be null.
      if (_instance == null && Application.isPlaying)
      {
        _instance = AppUtils.GetOrCreateStaticGameObject<Session>("Session");
        _instance.hideFlags = HideFlags.HideAndDontSave;
        _instance.Init();

        Logger.Info ("Session.Instance resetting singleton ", _instance.GetHashCode().ToString("X"));
        
        if (NewSession != null)
        {
          NewSession(_instance);
        }
      }
      
      return _instance;
    }
  }

  public static bool IsHeadless { get; private set; }

  public static void InitHeadless()
  {
      IsHeadless = true;
  }

  public static bool Exists
  {
    // Unlike Instance, this never creates the singleton. It is false in headless mode and before
    // Init has finished.
    get { return !IsHeadless && (_instance != null && _instance._inited); }
  }

  public static bool HasProfile
  {
    // Reads the field directly, so it never creates the singleton.
    get { return _instance != null && _instance.Profile != null; }
  }

  public bool OnlineAndReady
  {
    get { return Network != null && Network.IsOnline() && AssetLoginFinished && CommsLoginFinished; }
  }

  public ActionsRunner Actions { get; private set; }

  public HighlightsManager Highlights { get; private set; }

  public PromptsManager Prompts { get; private set; }

  public LocalReminders Reminders { get; private set; }

  /// <summary>
  /// These pass-through properties return null while no profile is loaded.
  /// </summary>
  public Alliance MyAlliance
  {
    get { return Profile == null ? null : Profile.Alliance; }
  }

  public UserContests Contests
  {
    get { return Profile == null ? null : Profile.Contests; }
  }

  public UserQuests Quests
  {
    get { return Profile == null ? null : Profile.Quests; }
  }

  public PlayerStats Stats
  {
    get { return Profile == null ? null : Profile.Stats; }
  }

  public bool IsStopped { get; private set; }

  public UserProfile Profile
  {
    get { return _profile; }
    // Unhooks the old profile's PreStatChange and removes it from managedItems before the swap, so
    // a replaced profile gets no more Update or Dispose calls. Assigning null only detaches the
    // old profile.
    set
    {
      if (_profile != null)
      {
        _profile.Stats.PreStatChange -= HandleProfilePreStatChange;
        managedItems.Remove(_profile);
      }

      _profile = value;

      if (value != null)
      {
        _profile.Stats.PreStatChange += HandleProfilePreStatChange;
        managedItems.Add(_profile);
      }
    }
  }

  public WolfNetwork Network { get; private set; }

  private void Init()
  {
    if (_inited)
      return;

    Network = new WolfNetwork();

    // SceneTransitions is added as a component on this GameObject, so it shares the session's
    // lifetime.
    Scenes = gameObject.AddComponent<SceneTransitions>();

    Highlights = new HighlightsManager();
    Prompts = new PromptsManager();
    Actions = new ActionsRunner();
    Reminders = new LocalReminders(this);

    Context.SetSession(this);
    // Evaluation results are forwarded to the world triggers through HandleEvaluated. Each new
    // context is reported to crash detection.
    Context.Evaluated += HandleEvaluated;
    Context.OnNewContext += AppCrashDetection.MarkAppContext;

    // Highlights and Actions are not added here, so Update does not tick them.
    managedItems.Add(Prompts);
    managedItems.Add(Context);
    managedItems.Add(Reminders);
    managedItems.Add(Network);

    _inited = true;
  }

  void HandleEvaluated(List<BaseAction> obj)
  {
    if (TileWorld.Primary != null && WorldView.Current)
      TileWorld.Primary.Triggers.OnContextEvaluated();
  }

  /// <summary>
  /// Creates a profile and loads it in non-mocked mode only when none exists. Otherwise it returns
  /// the existing profile unchanged.
  /// </summary>
  public UserProfile InitUserProfile()
  {
    if (Profile == null)
    {
      Profile = new UserProfile();
      Profile.Load(false, null);
    }

    return Profile;
  }

  private void HandleProfilePreStatChange()
  {
    if (Quests != null)
      Quests.PreStateChange();
  }

  /// <summary>
  /// Built once and cached. Every access resets Target to null and sets ClientContext to the
  /// current top context, so all callers share one object that each access overwrites.
  /// </summary>
  public RequirementContext RequirementContext
  {
    get
    {
      if (_reqContext == null)
        _reqContext = new RequirementContext(Profile, null, null);

      _reqContext.Target = null;
      _reqContext.ClientContext = Context.Context;

      return _reqContext;
    }
  }

  private void Update()
  {
    // After Stop, nothing is ticked here any more.
    if (IsStopped)
      return;

    if (Quests != null)
      Quests.Update();

    // Quests are updated before the managed items on each frame.
    managedItems.ForEach((item) => { item.Update(); });

    // Timelines and event points update only outside battle. Timelines also need bundleTimelines
    // on and disableIAPs off, each resolved with a fallback of false.
    if (Profile != null && !Scenes.AtBattle())
    {
      if (Profile.Timelines != null && Config.Shared.feature.bundleTimelines.Resolve(false) && !Config.Shared.feature.disableIAPs.Resolve(false))
        Profile.Timelines.Update();
      if (Profile.EventPoints != null)
        Profile.EventPoints.Update();
    }
  }

  private void FixedUpdate()
  {
    // Unlike Update, this is not gated by IsStopped.
    HarvestStonesCommand.TryCreateAndEnqueue();
  }

  public Coroutine StartPlayingOnline(string environment, int overrideTutorialGroup = 0, bool isFirstAppLoad = false, Transition.Lock transitionLock = null)
  {
    Debug.Log("Start playing online " + environment);
    // A second login while a profile exists restarts the app and returns null instead of a
    // coroutine.
    if (Profile != null)
    {
      Logger.Error(ErrorCodes.SessionError, "Session was already logged in.");
      App.Instance.Restart(transitionLock);
      return null;
    }

    LoginAttempts++;

    CommsLoginFinished = false;
    AssetLoginFinished = false;

    // Stops the previous login attempt, so only one login coroutine runs at a time.
    if (loginTaskEnumerator != null)
      StopCoroutine(loginTaskEnumerator);

    var loginSequence = new LoginSequence { OverrideTutorialGroup = overrideTutorialGroup, IsFirstAppLoad = isFirstAppLoad};
    loginTaskEnumerator = loginSequence.LoginTask(this, environment, transitionLock);
    // The Coroutine is returned so callers can yield until the login finishes.
    return StartCoroutine(loginTaskEnumerator);
  }
  
  public Coroutine StartPlayingMocked(PrototypeConfig config = null)
  {
    if (Profile != null)
    {
      Logger.Error(ErrorCodes.SessionError, "Session was already logged in.");
      App.Instance.Restart();
      return null;
    }

    return StartCoroutine(StartPlayingMocked_Coroutine(config));
  }
  
  private IEnumerator StartPlayingMocked_Coroutine(PrototypeConfig proto)
  {
    Logger.InfoCh("config", "StartPlayingOffline environment ", EnvironmentPrefs.environment);

    // Besides marking the comms as mocked, this makes TrySave write the profile locally.
    DeviceSettings.MockedComms = true;

    var transition = Transition.Show(TransitionType.Wolf);

    var session = Session.Instance;
    session.Profile = new UserProfile();
    // Loads in mocked mode, passing the optional prototype config.
    session.Profile.Load(true, proto);
    
    WolfDevice.UpdateUsingConfig();

    //Load bundles
    if (BundleLoader.UseAssetBundles())
    {
      // Expands the preload bundle list with its dependencies, sends load progress to the
      // transition overlay and waits for the load before continuing.
      var initialBundleLoad = Instance.gameObject.AddComponent<BundleLoadingTask>();
      initialBundleLoad.ProgressUpdated += () => { Transition.SetProgress(initialBundleLoad.Progress); };

      ResourceLoader.Instance.InitializeBundleStates();
      var animBundles = BundleLoader.GetPreloadBundleNames();
      var bundleStatuses = BundleLoader.GetBundleStates(animBundles);
      var withDependencies = BundleLoader.AddBundleDependencies(bundleStatuses);
      var names = withDependencies.Select(b => b.Name);
      initialBundleLoad.SetBundleNames(names);
      initialBundleLoad.ComputeTaskWeight();

      yield return initialBundleLoad.StartLoad();
    }

    Sound.LoadUISFX();
    FactionUtils.LoadSFXForFaction();
    
    Reminders.Invalidate();

    Coroutine coroutine;
    // With a prototype config, the session goes straight into a debug battle built from the
    // profile. Otherwise it goes home or to the last attack.
    if (proto != null)
    {
      BattleWorldSetup setup = AttackPlayerCommand.CreateDebugBattleSetup(session.Profile, false, null);
      setup.PopulateRewardsForBattleZone();
      setup.BattleIntro = false;
      setup.SetPrototype(proto);
      coroutine = Instance.Scenes.GoToWorldSetup(setup, null, null);
    }
    else
    {
      coroutine = session.Scenes.GoToHomeOrLastAttack();
    }

    // The transition is released before the scene coroutine is awaited.
    transition.Release();

    yield return coroutine;
  }

  public void Pause()
  {
    // Saves before pausing the network.
    TrySave();

    if (Network != null)
      Network.Pause();
  }

  public void Resume()
  {
    // We're always disconnect before stopping. Therefore, it
    // does not make sense to call Resume on it.
    if (!IsStopped)
    {
      if (Network != null)
        Network.Resume();
    }
  }

  /// <summary>
  /// Runs once. The network is stopped first, then the profile is saved, then all coroutines
  /// (including login) and scene transitions stop, and last the flag is set and Stopped is raised.
  /// </summary>
  public void Stop()
  {
    if (!IsStopped)
    {
      if (Network != null)
        Network.StopForDestroy();

      TrySave();

      StopAllCoroutines();
      Scenes.StopForDestroy();

      IsStopped = true;

      if (Stopped != null)
        Stopped();
    }
  }

  private void TrySave()
  {
    if (Profile != null)
    {
      // The profile is written only in the editor or with mocked comms. Reminders are validated
      // whenever a profile exists.
      if (Application.isEditor || DeviceSettings.MockedComms)
      {
        Profile.Save();
      }
      Reminders.Validate();
    }
  }

  public void Destroy()
  {
    Stop();

    // Clearing the singleton makes the next Instance access build a fresh session.
    if (this == _instance)
      _instance = null;

    AppUtils.Destroy(this);
  }

  private void OnDestroy()
  {
    Dispose();
  }

  private void Dispose()
  {
    if (this == _instance)
      _instance = null;

    // Disposes every managed item, including the profile if one is set.
    managedItems.ForEach((item) => { item.Dispose(); });
  }

  public void SetReturningFromBattleMap()
  {
    returningFromBattleMap = true;
  }

  /// <summary>
  /// Read-and-clear: returns true only once after each SetReturningFromBattleMap.
  /// </summary>
  public bool CollectReturnFromBattleMap()
  {
    var wasReturningFromBattleMap = returningFromBattleMap;
    returningFromBattleMap = false;
    return wasReturningFromBattleMap;
  }

  // Tutorial
  public void SkipTutorial()
  {
    // Runs the actions of every item in the configured group. Nothing happens if the group is
    // absent.
    var group = Config.Shared.GetActionGroupById("0-fake-tutorial-finished");

    if(group != null)
    {
      foreach(var action in group.actionItems)
      {
        Actions.Run(action.actions);
      }
    }
  }

  public void ResetActionGroupDeciderForConfigReload()
  {
    if(Context != null)
    {
      //TDPL-222 This will reset the last state which recently led to a crash upon load when
      //logged in from another device
      Context.HandleNewConfig();
    }
  }

  /// <summary>
  /// Starts the coroutine and gets a callback when done.
  /// For Unity 5.5 there should be a proper way to get a callback here but as
  /// they didn't ship with this only the old way of returning a bool from the coroutine function is available.
  /// </summary>
  /// <returns>The coroutine and get callback.</returns>
  /// <param name="enumerator">Enumerator.</param>
  /// <param name="onDone">On done.</param>
  public Coroutine StartCoroutineAndGetCallback(IEnumerator enumerator, Action onDone)
  {
    return StartCoroutine(StartCoroutineAndGetCallbackTask(enumerator, onDone));
  }

  /// <summary>
  /// Steps the enumerator by hand and passes each yielded value through to Unity, so onDone runs
  /// after the last step. If the inner enumerator throws, the wrapper ends and onDone is skipped.
  /// </summary>
  private IEnumerator StartCoroutineAndGetCallbackTask(IEnumerator enumerator, Action onDone)
  {
    while (enumerator.MoveNext())
      yield return enumerator.Current;

    onDone();
  }

  public Coroutine StartCoroutineAndGetCallback(Coroutine coroutine, Action onDone)
  {
    return StartCoroutine(StartCoroutineAndGetCallbackTask(coroutine, onDone));
  }

  /// <summary>
  /// Unlike the IEnumerator overload, this only waits on a coroutine that is already running, then
  /// calls onDone.
  /// </summary>
  private IEnumerator StartCoroutineAndGetCallbackTask(Coroutine coroutine, Action onDone)
  {
    yield return coroutine;

    onDone();
  }
}
