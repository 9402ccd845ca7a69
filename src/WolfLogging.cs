/*
 * Gathers the game's logging and debug tooling. WolfLogging wires up the logger backends, forwards
 * Unity errors and SwrveLog messages into Logger and sets up the in-game console. The smaller
 * classes supply channel names, an FPS and memory overlay, a troop animation test panel and a
 * logger that passes only debug output to Unity. Unity errors go through a fixed order of filters
 * before some become error incidents.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using comms;
using UnityEngine;
using JsonFx.Json;
using com.torvinex.apelink;
using com.torvinex.profiler;

/// <summary>
/// Created by StartConsole; the constructor calls RegisterBindings, and the private helpers set the
/// tick rate and fetch the primary world's editor.
/// </summary>
public class DebugKeyBindings
{
    public DebugKeyBindings( )
    {
        RegisterBindings ( );
    }

    private void RegisterBindings( )
    {
    }

    private void SetTickRate( float value )
    {
        // The value is applied in two places: Unity's global time scale, and the current world
        // view's Debug tick rate multiplier when a world view exists.
        Time.timeScale = value;
        if ( WorldView.Current )
        {
            WorldView.Current.AddTickRateMultiplier ( TickRateModifier.Debug, value );
        }
    }

    private WorldEditor GetWorldEditor( )
    {
        return TileWorld.Primary == null ? null : TileWorld.Primary.Editor;
    }
}

/// <summary>
/// Channel tags passed as the first argument to the *Ch logging calls; the values differ from the
/// field names in places, for example Network is "net" while Comms is "comms".
/// </summary>
public class LogChannels
{
    public const string Config = "config";
    public const string UI = "UI";
    public const string Comms = "comms";
    public const string CommsQueue = "commQ";
    public const string TileWorld = "tileworld";
    public const string Resource = "resource";
    public const string Persistence = "persist";
    public const string Audio = "audio";
    public const string Analytics = "analytics";
    public const string Alliance = "alliance";
    public const string Notification = "notification";
    public const string Reward = "reward";
    public const string Asset = "asset";
    public const string Contests = "contests";
    public const string Actions = "actions";
    public const string Newsfeed = "newsfeed";
    public const string Plugins = "plugins";
    public const string Tooltips = "tooltips";
    public const string Prompts = "prompts";
    public const string Particles = "particles";
    public const string Social = "social";
    public const string IAP = "iap";
    public const string IAPTimeline = "timeline";
    public const string LocalisationAudit = "loc_audit";
    public const string Localisation = "loc";
    public const string BattleValidator = "batval";
    public const string Troops = "troops";
    public const string Network = "net";
    public const string Animation = "anim";
    public const string Loading = "load";
    public const string Attribution = "attribution";
    public const string PromoCode = "promoCode";
    public const string Pooling = "pools";
    public const string LiveEvents = "liveevent";
}

/// <summary>
/// Debug overlay switched by Toggle; it records FPS and samples every memory recorder whenever the
/// FPS value updates.
/// </summary>
public class PerformanceMonitor : MonoBehaviour
{
    private static PerformanceMonitor instance;

    private SwitchableFpsRecorder fpsRecorder;
    public MemoryRecorder[] memoryRecorders = {new HeapUsedRecorder ( ), new TotalReservedRecorder ( ), new MonoHeapUsedRecorder ( ), new MonoHeapSizeRecorder ( )};

    public static bool Toggle( )
    {
        if ( instance )
        {
            // Destroy removes only the component and leaves the MemoryMonitor object in place;
            // Unity applies it after the current frame's update.
            UnityEngine.Object.Destroy ( instance );
        }
        else
        {
            instance = AppUtils.GetOrCreateStaticGameObject<PerformanceMonitor> ( "MemoryMonitor" );
        }
        return instance;
    }

    private void Start( )
    {
        fpsRecorder = instance.gameObject.AddMissingComponent<SwitchableFpsRecorder> ( );
        fpsRecorder.OnFpsUpdated+= HandleFpsUpdated;
    }

    private void HandleFpsUpdated(float fps)
    {
        // Memory is sampled only on FPS updates, so Current and Max change at the FPS recorder's
        // rate and not every frame.
        for ( int i = 0, length = memoryRecorders.Length; i<length; i++ )
        {
            MemoryRecorder memoryRecorder = memoryRecorders[i];
            memoryRecorder.Capture( );
        }
    }

    public void OnGUI( )
    {
        if ( DeviceSettings.ShowPerformance )
        {
            // Covers the bottom fifth of the screen, inset by a tenth on each side: on 1920x1080
            // the area is x 192, y 864, 1536 by 216.
            GUILayout.BeginArea ( new Rect ( Screen.width*0.1f, Screen.height*0.8f, Screen.width*0.8f, Screen.height*0.2f ) );
            StringBuilder builder = new StringBuilder();
            builder.Append( "FPS: " + fpsRecorder.Fps.ToString ( "F1" ) );
            for ( int i = 0, length = memoryRecorders.Length; i<length; i++ )
            {
                MemoryRecorder memoryRecorder = memoryRecorders[i];
                builder.Append( " " + memoryRecorder.ShortKey+":"+memoryRecorder.Current.ToString ( "F1" ) +"("+memoryRecorder.Max.ToString ( "F1" ) + ")" );
            }
            GUILayout.Label ( builder.ToString ( ) );
            GUILayout.Label ( "Device class: " + LODUtils.ToString ( WolfDevice.GeneralLOD ) );
            GUILayout.EndArea ( );
        }
    }
}

/// <summary>
/// Debug panel added to the App object; it steps the animation events of every
/// TroopSubViewComponent under the current world view and draws their names.
/// </summary>
public class TroopBattleAnimationTester : MonoBehaviour
{
    public static TroopBattleAnimationTester Create( )
    {
        var go = App.Instance.gameObject;
        return go.AddMissingComponent<TroopBattleAnimationTester> ( );
    }

    public void OnGUI( )
    {
        var world = WorldView.Current;
        if ( world == null ) return;
        GUILayout.BeginArea ( new Rect ( 300, 200, Screen.width - 300, 300 ) );
        GUILayout.BeginHorizontal ( );
        bool prev = GUILayout.Button ( "< Prev", GUILayout.Width ( 120 ), GUILayout.Height ( 80 ) );
        bool next = GUILayout.Button ( "Next >", GUILayout.Width ( 120 ), GUILayout.Height ( 80 ) );
        GUILayout.FlexibleSpace ( );
        bool closed = GUILayout.Button ( "Close", GUILayout.Width ( 120 ), GUILayout.Height ( 80 ) );

        // If both buttons report true, next wins, because next is the direction passed to
        // DebugCycleAnimationEvents.
        bool cycle = next || prev;
        var troops = world.GetComponentsInChildren<TroopSubViewComponent> ( );
        foreach ( var troop in troops )
        {
            if ( cycle )
                troop.DebugCycleAnimationEvents ( next );
            troop.DebugDrawAnimationName ( );
        }

        GUILayout.EndVertical ( );
        GUILayout.EndArea ( );

        // Removes only this component; the App object itself stays.
        if ( closed )
            Destroy ( this );
    }
}

/// <summary>
/// Init registers the backends with Logger and hooks Unity and SwrveLog output; StartConsole sets
/// up the console tooling once, while no JBConsole instance exists.
/// </summary>
public class WolfLogging
{
    /// <summary>
    /// Held while the console is visible; null when no transition is shown for it.
    /// </summary>
    private static Transition.Lock transitionLock;
    public static void Init( )
    {
        // LogstashLogger is a shared instance, while the other two backends are created here.
        Loggable[] loggables = new Loggable[]
        {
            new JBConsoleLogger(),
            new ConsoleLogger(),
            LogstashLogger.Instance,
        };

        Logger.Init ( loggables );
        Logger.ListenForUnityLogs ( ExtraUnityLogHandler );

        SwrveLog.OnLog += SwrveLog_OnLog;
    }

    private static void SwrveLog_OnLog( SwrveLog.SwrveLogType type, object message, string tag)
    {
        switch ( type )
        {
            case SwrveLog.SwrveLogType.Info:
                Logger.LogCh ( LogChannels.Analytics, message );
                break;
            case SwrveLog.SwrveLogType.Warning:
                Logger.WarnCh( LogChannels.Analytics, message );
                break;
            // Error-level SwrveLog messages are logged as warnings, the same as Warning; any other
            // type is dropped.
            case SwrveLog.SwrveLogType.Error:
                Logger.WarnCh( LogChannels.Analytics, message );
                break;
            default:
                break;
        }
    }
    
    public static void StartConsole( )
    {
        if ( !JBConsole.instance )
        {
            JBConsole.Start ( true );
            JBConsole.instance.Visible = false;

            JBLogger.instance.RecordStackTrace = false;

            // Visibility changes switch touch controls and a transition overlay through
            // HandleOnVisiblityChanged.
            JBConsole.instance.OnVisiblityChanged += HandleOnVisiblityChanged;

            JBCVisibleOnPress.RegisterToConsole( );

            var email = JBCEmail.RegisterToConsole ( "devteam+log@studio.example", "Insert Bug Name Here" );
            email.Inverted = true;
            new DebugConsoleMenus( );
            new DebugKeyBindings();

            // Initialise comes before the RegisterModule calls because those go through
            // ApeLink.Instance; its argument is true on non-debug builds.
            ApeLink.Initialise ( !Debug.isDebugBuild );
            ApeLink.Instance.RegisterModule ( new ApeLinkSceneInspectorModule ( ) );
            ApeLink.Instance.RegisterModule ( new ApeLinkJBConsoleModule ( ) );
            ApeLink.Instance.RegisterModule ( new ApeLinkBaseEditorModule ( ) );
            ApeLink.Instance.RegisterModule ( new ApeLinkProfilerModule ( ) );
            SAAppPerformanceTester.ConcreteType = typeof ( WolfPerformanceTester );
        }
    }

    private static void HandleOnVisiblityChanged( )
    {
        // The null checks on the lock mean repeated visible or hidden notifications neither stack
        // transitions nor release one twice.
        if ( JBConsole.instance.Visible )
        {
            if(RootUI.Exists) RootUI.Instance.TouchControlsEnabled = false;
            if(transitionLock == null) transitionLock = Transition.Show( TransitionType.QuickLoad );
        }
        else
        {
            if(RootUI.Exists) RootUI.Instance.TouchControlsEnabled = true;
            if ( transitionLock != null )
            {
                transitionLock.Release ( );
                transitionLock = null;
            }
        }
    }

    /// <summary>
    /// Prefixes the body with the device header and a newline: "crash" becomes the header lines,
    /// "*****", a newline and then "crash".
    /// </summary>
    private static string PostFormatter(string body)
    {
        string newBody = GetDeviceHeaderInfo();

        newBody += "\n" + body;
        return newBody;
    }

    private static string GetDeviceHeaderInfo( )
    {
        string header = string.Empty;
        // Any exception, such as from a null Session.Instance or Config.Shared, keeps the lines
        // already appended and adds a failure marker, so a partial header is still returned.
        try
        {
            header+= "Device Type: " + SystemInfo.deviceType + "\n";
            header+= "Device Model: " + WolfDevice.Model + "\n";
            header+= "Device Name: " + SystemInfo.deviceName + "\n";
            header+= "Device OS: " + SystemInfo.operatingSystem + "\n";
            if ( Session.Instance.Profile != null )
            {
                header+= "Clide: " + Session.Instance.Profile.Clide + "\n";
            }
            header+= "Environment: " + EnvironmentPrefs.environment + "\n";
            header += "App Version: 1.28.0.13061\n";
            header+= "CMS Version: " + Config.Shared.version + "\n";
            header+= "Lang Version: " + Config.LangConfig.version + "\n";
            header += "*****";
        }
        catch(Exception e)
        {
            header += "FAILED TO GET DEVICE INFO.\n";
        }
        return header;
    }


    private static void ExtraUnityLogHandler( string logString, string stackTrace, LogType type )
    {
        // We only handle errors and exceptions here 
        if ( type == LogType.Error || type == LogType.Exception )
        {
            // Filters run in a fixed order: ignored messages are dropped first, EGL and Fabric
            // messages are then logged with their own codes, and only what remains can become an
            // incident.
            if ( !IsIgnoredError ( logString ) )
            {
                string unityLogString = Logger.CreateUnityLogString ( logString, stackTrace, type );
                // The hash comes from unityLogString rather than logString, so entries in
                // passableUnityErrorCodes must match the hash of that combined string.
                int errorCode = Logger.CreateErrorHash ( unityLogString );

                if ( IsEglError ( logString ) )
                {
                    Logger.Error ( ErrorCodes.EGL_Error, "Egl Error: " + logString );
                }
                else if ( IsFabricError ( logString ) )
                {
                    Logger.Error ( ErrorCodes.Net, logString );
                }
                else if ( Config.Shared == null || Config.Globals == null || !Config.Globals.passableUnityErrorCodes.Contains ( errorCode ) ) // If config has not been load, or this error code is not in white list, then throw
                {
                    // Reached when config is not loaded or the hash is not listed as passable; the
                    // incident is thrown without being logged as an error, and its two flags come
                    // from message prefixes.
                    var errorIncident = new ErrorIncident( errorCode, null, unityLogString );
                    errorIncident.LogAsError = false;
                    errorIncident.ReleatedToAppIntegrity = IsAppIntegrityError(logString);
                    errorIncident.ReleatedToWriteProblem = IsWriteError(logString);
                    App.Instance.Errors.Throw(errorIncident);
                }
            }
        }
    }

    /// <summary>
    /// False while config or its globals are not loaded: the null-conditional chain yields null,
    /// which ?? turns into false.
    /// </summary>
    public static bool IsIgnoredErrorCode( int errorCode )
    {
        return Config.Shared?.globals?.ignoredErrorCodes.Contains ( errorCode ) ?? false;
    }

    public static bool IsIgnoredError( string message )
    {
        return message.StartsWith( "Stale touch detected" ) ||
               message.Contains ( "invalid seek position" );
    }

    public static bool IsAppIntegrityError(string message)
    {
        return message.StartsWith ( "Inflate Error:" );
    }

    public static bool IsEglError( string message )
    {
        return message.Contains ( "EGL_BAD_NATIVE_WINDOW" ) || message.Contains("[EGL]");
    }

    public static bool IsFabricError( string message )
    {
        return message.StartsWith ( "Fabric:" );
    }

    /// <summary>
    /// Only prefixes are checked, so an exception name that appears later in the message does not
    /// count.
    /// </summary>
    public static bool IsWriteError(string message)
    {
        return message.StartsWith("IOException") ||
               message.StartsWith("UnauthorizedAccessException") ||
               message.StartsWith("Failed to open file at path");
    }
}

/// <summary>
/// Loggable that forwards only Debug and DebugCh output to the Unity console and ignores every
/// other level; the channel is never used.
/// </summary>
public class DebugToLogger : Loggable
{
    public void Init( ) { }
    public void Log( params System.Object[ ] objects ) { }
    public void Debug( params System.Object[ ] objects ) { DebugCh ( null, objects); }
    public void Warn( params System.Object[ ] objects ) { }
    public void Info( params System.Object[ ] objects ) { }
    public void Error( int errorCode, params System.Object[ ] objects ) { }

    public void LogCh( string channel, params System.Object[ ] objects ) { }
    public void DebugCh( string channel, params System.Object[ ] objects )
    {
        if ( !Session.IsHeadless )
        {
            // The last Unity object among the arguments, if any, becomes the log context.
            object unityObjectInObjects = objects.LastOrDefault(o => o is UnityEngine.Object);
					
            // Concatenating with an empty string turns null arguments into empty text instead of
            // throwing, so ("hp", null, 5) becomes "hp  5".
            string result = string.Join( " ", Array.ConvertAll( objects, o => string.Empty + o ) );

            // The flag is cleared for the Debug.Log call and then set back to its earlier value,
            // not forced to true.
            bool temp = Logger.UnityLogsToLogger;
            Logger.UnityLogsToLogger = false;

            if(unityObjectInObjects != null)
            {
                UnityEngine.Debug.Log( result, (UnityEngine.Object)unityObjectInObjects );
            }
            else
            {
                UnityEngine.Debug.Log( result );
            }

            Logger.UnityLogsToLogger = temp;
        }
    }
    public void InfoCh( string channel, params System.Object[ ] objects ) { }
    public void WarnCh( string channel, params System.Object[ ] objects ) { }
    public void ErrorCh( string channel, int errorCode, params System.Object[ ] objects ) { }
}
