/*
 * Replays battles in a headless simulation and compares the simulated result with the reported
 * one, either from the command line or as a server. Run parses leading options, loads a fallback
 * game config into both defaultConfigHandle and the global Config.GameHandle, then dispatches on
 * the first non-option word: the file modes read one protobuf message from disk and print an
 * In/Sim table, while http mode registers route handlers and blocks until a shutdown request. For
 * each request, Validate chooses a config: the one embedded in the request, then one cached by URL
 * (filled by background loader threads), then the fallback. It installs that config in the global
 * handle and ticks a TileWorld until its BattleDirector reaches Finished. A semaphore sized by
 * maxConcurrent bounds concurrent HTTP validations, and a list guarded by a reader-writer lock
 * tracks the worlds currently simulating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using com.torvinex.wolf.config;
using System.IO;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using JsonFx.Json;
using com.torvinex.wolf.validator;
using System.Threading;

public static class BattleValidator
{
    private const int DEFAULT_PORT = 6276;
    /// <summary>
    /// The "+" host in an HttpListener prefix matches any host name, and the port is the same as
    /// DEFAULT_PORT.
    /// </summary>
    private const string DEFAULT_HTTP = "http://+:6276/";

    /// <summary>
    /// Created only in the http branch of Run; ValidateRateLimited waits on it, so that method
    /// depends on http mode having set it up.
    /// </summary>
    static Semaphore serviceSemaphore;

    public class Options {
        public string mode = null;
        public string loadConfig = "gameconfig.bytes";
        /// <summary>
        /// Becomes both the initial and the maximum count of serviceSemaphore, and the number
        /// quoted in the 429 message.
        /// </summary>
        public int maxConcurrent = 8;
        /// <summary>
        /// How long ValidateRateLimited waits for a free semaphore slot before rejecting a request.
        /// </summary>
        public int awaitExecutorTimeoutMilliseconds = 100;
        public int validateBattleTimeoutMilliseconds = 2500;
    }

    /// <summary>
    /// Holds the config loaded at startup; Validate falls back to its Data when a request carries
    /// neither a config nor a configUrl.
    /// </summary>
    static GameConfigHandle defaultConfigHandle = new GameConfigHandle(Config.Root);

    // Performance:

    static Dictionary<string, GameConfig> configCache = new Dictionary<string, GameConfig>();
    /// <summary>
    /// One loader thread per URL, so concurrent requests for the same URL join a single download
    /// instead of starting their own.
    /// </summary>
    static Dictionary<string, Thread> configLoaders = new Dictionary<string, Thread>();

    static Options options = new Options();
    
    public static void Main(string[] args) => Run(args);

    public static void Run(string[] args)
    {
        Session.InitHeadless();
        Logger.Init(new ConsoleLogger());

        // A queue lets option parsing and mode dispatch consume arguments in order; whatever
        // follows the mode word is left for that mode, such as a file name, port or URI prefix.
        Queue<string> argList = new Queue<string>(args);

        ParseOptions(argList);

        if (options.loadConfig != null) {
            Console.WriteLine("Currently at " + Directory.GetCurrentDirectory());
            // The loaded file is the fallback for requests without a config, and the config the file modes run on.
            GameConfig loaded = defaultConfigHandle.LoadFromFile(options.loadConfig, defaultConfigHandle.Root);
            defaultConfigHandle.Set(loaded);
            // The global handle is also set here because the file modes call RunValidation
            // directly, without going through Validate's config selection.
            Config.GameHandle.Set(loaded);
        }

        // mode stays null when there are no arguments or when parsing stopped at --help or at a -c
        // with no file name, so those cases print usage.
        switch (options.mode)
        {
            case "file":
                if (argList.Any()) {
                    FileValidation(argList.Dequeue());
                }
                else {
                    Usage();
                }
                break;
            case "file-request":
                if (argList.Any()) {
                    FileReqValidateBattle(argList.Dequeue());
                }
                else {
                    Usage();
                }
                break;
            case "server-local":
                // The server object is constructed but not kept, so the mode depends on whatever
                // the constructor starts. A non-numeric port makes Convert.ToInt32 throw a
                // FormatException.
                new BattleValidatorServer(System.Net.IPAddress.Loopback, argList.Any() ? Convert.ToInt32(argList.Dequeue()) : DEFAULT_PORT);
                break;
            case "server-any":
                new BattleValidatorServer(System.Net.IPAddress.Any, argList.Any() ? Convert.ToInt32(argList.Dequeue()) : DEFAULT_PORT);
                break;
            case "http":
                string bindHttp = argList.Any() ? argList.Dequeue() : DEFAULT_HTTP;
                ManualResetEvent shutdownEvent = new ManualResetEvent(false);

                BattleValidatorHttpServer http = new BattleValidatorHttpServer(bindHttp, options, new Dictionary<string, Action<HttpListenerContext>> {
                    { "/validate.proto", BattleValidatorHttpServer.WrapProtoResponder<ReqValidateBattle, RespValidateBattle>(ValidateRateLimited) },
                    { "/validate.json", BattleValidatorHttpServer.WrapJsonResponder<ReqValidateBattle, RespValidateBattle>(ValidateRateLimited) },
                    { "/status.json", BattleValidatorHttpServer.WrapJsonResponder<BattleValidatorHttpServer.StatusInfo>(BattleValidatorHttpServer.GetStatusInfo) },
                    { "/setThreadPoolLimits.json", BattleValidatorHttpServer.WrapJsonResponder<BattleValidatorHttpServer.StatusInfo, BattleValidatorHttpServer.StatusInfo>(BattleValidatorHttpServer.SetThreads) },
                    { "/shutdown", ctx => {
                        SystemLog("Got shutdown request");
                        ctx.Response.StatusCode = 200;
                        var buffer = new StreamWriter(ctx.Response.OutputStream);
                        buffer.WriteLine("Shutting down");
                        buffer.Flush();
                        buffer.Close();
                        shutdownEvent.Set();
                    } }
                });
                // The semaphore is created before the server is started because the two validate
                // routes go through ValidateRateLimited, which waits on it.
                serviceSemaphore = new Semaphore(options.maxConcurrent, options.maxConcurrent);
                http.Run();
                SystemLog("HTTP server started on " + bindHttp + " - waiting for shutdown");
                // Keeps the main thread, and so the process, alive until the /shutdown handler
                // sets the event.
                shutdownEvent.WaitOne();
                SystemLog("Finishing main method");
                break;

            default:
                Usage();
                break;
        }
    }

    private static void ParseOptions(Queue<string> argList)
    {
        bool exitParseLoop = false;
        // Parsing stops at the first word that is not an option, so options must come before the
        // mode; for example, "-t 4 http" sets maxConcurrent to 4 and the mode to "http".
        while (argList.Any() && exitParseLoop == false)
        {
            var firstParam = argList.Dequeue();

            switch (firstParam)
            {
                case "-c":
                case "--config":
                    // A trailing -c with no file name ends parsing with mode still null, which
                    // leads to the usage text.
                    if (!argList.Any()) {
                        return;
                    }
                    options.loadConfig = argList.Dequeue();
                    continue;

                case "-a":
                case "--abort-timeout":
                    // ushort.Parse limits these values to 0 to 65535, so "70000" throws an
                    // OverflowException instead of being stored.
                    options.validateBattleTimeoutMilliseconds = ushort.Parse(argList.Dequeue());
                    continue;

                case "-t":
                case "--max-concurrent":
                    options.maxConcurrent = ushort.Parse(argList.Dequeue());
                    continue;

                case "-w":
                case "--wait-timeout":
                    options.awaitExecutorTimeoutMilliseconds = ushort.Parse(argList.Dequeue());
                    continue;

                case "-h":
                case "--help":
                    // Returning here leaves mode null, so Run prints the usage text.
                    return;

                default:
                    options.mode = firstParam;
                    exitParseLoop = true;
                    break;
            }
        }
    }

    private static void FileValidation(string filename)
    {
        RespReplay resp;
        using (var fStream = new FileStream(filename, FileMode.Open))
        {
            // A missing file makes FileMode.Open throw before any parsing happens.
            resp = raksha.ProtoItem.FromStream<RespReplay>(fStream, new raksha.RakshaRoot());
        }
        // The replay supplies layout, reported result and troop levels, and the simulation runs on
        // the config Run installed at startup.
        var result = RunValidation(resp.villageLayout, resp.battleResult, resp.troopLevels);
        PrintResults(resp.battleResult, result);
    }


    private static void FileValidationRequest(string filename)
    {
        ValidatorRequest req;
        using (var fStream = new FileStream(filename, FileMode.Open))
        {
            req = raksha.ProtoItem.FromStream<ValidatorRequest>(fStream, new raksha.RakshaRoot());
        }
        var r = Validate(req.validateBattle);
        PrintResults(req.validateBattle.battleResult, r.battleResult);
    }

    private static void FileReqValidateBattle(string filename)
    {
        ReqValidateBattle req;
        using (var fStream = new FileStream(filename, FileMode.Open))
        {
            req = raksha.ProtoItem.FromStream<ReqValidateBattle>(fStream, new raksha.RakshaRoot());
        }
        // Prints the reported result, including default-valued fields, before the simulation runs
        // so it can be compared by eye with the table below.
        Console.WriteLine("request.battleResult=" + JsonWriter.Serialize(req.battleResult, new JsonWriterSettings { PrettyPrint = true, PrintDefaults =true }));
        // Unlike FileValidation, this path goes through Validate, so a config or configUrl inside
        // the request takes precedence over the startup config.
        var result = Validate(req);
        PrintResults(req.battleResult, result.battleResult);
    }

    static void Usage()
    {
        Console.WriteLine(String.Format(@"
		Usages:
			{0} [options] file [filename]
			Parses a RespReplay and prints results to command line.

			{0} [options] server-local [port]
			Starts in server mode, listening locally for connections on port (default {1})

			{0} [options] server-any [port]
			Starts in server mode, listening on all addresses for connections on port (default {1})

			{0} [options] http [uri-prefix]
			Starts in http server mode (default uri-prefix {2})
			See http://msdn.microsoft.com/en-us/library/system.net.httplistener%28v=vs.110%29.aspx regarding URI Prefixes

			options:
				-c | --config [filename]
				Load fallback gameconfig from filename.

				-t | --max-concurrent 8 
				Max number of battles to run in parallel

				-a | --abort-timeout 2500 
				Milliseconds that a request is given before the thread is killed (and reported as error)

				-w | --wait-timeout 100
				Milliseconds that a request is given before we give up waiting for a thread pool thread to start
		", Environment.GetCommandLineArgs()[0], DEFAULT_PORT, DEFAULT_HTTP));
    }

    /// <summary>
    /// Prints the reported result in the In column and the simulated result in the Sim column.
    /// Resources are matched by type, a reported type missing from the simulation shows "Not
    /// found", and types present only in the simulation are not printed.
    /// </summary>
    private static void PrintResults(BattleResultTO r, BattleResultTO s)
    {
        Console.WriteLine("Result     \tIn\tSim");
        Console.WriteLine("attackerWon\t" + r.attackerWon + "\t" + s.attackerWon);
        Console.WriteLine("castleDestr\t" + r.castleDestruction + "\t" + s.castleDestruction);
        Console.WriteLine("destruction\t" + r.destruction + "\t" + s.destruction);
        if (r.raided != null)
        {
            foreach (var rRes in r.raided.resources)
            {
                RaidedResourceTO sRes = null;
                if (s.raided != null)
                {
                    foreach (var res in s.raided.resources)
                    {
                        if (res.type == rRes.type)
                        {
                            sRes = res;
                            break;
                        }
                    }
                }
                Console.WriteLine("raided" + rRes.type + "Mine\t" + rRes.mineAmount + "\t" + (sRes == null ? "Not found" : sRes.mineAmount.ToString()));
                Console.WriteLine("raided" + rRes.type + "Stor\t" + rRes.storageAmount + "\t" + (sRes == null ? "Not found" : sRes.storageAmount.ToString()));
            }
        }
    }

    private static GameConfig GetConfigFromUrl(string configUrl)
    {
        GameConfig cfg = null;

        bool found = false;
        // Loops until the cache holds the URL; after a loader finishes and fills the cache, the
        // next pass finds the entry and leaves the loop.
        while (!found) {
            lock (configCache) {
                found = configCache.TryGetValue(configUrl, out cfg);
            }

            if (!found) {
                Thread loader;
                lock (configLoaders) {
                    // A new loader starts only when none is registered or the previous one has
                    // finished, so a URL whose earlier download failed is tried again by the next
                    // request.
                    if (!(configLoaders.TryGetValue(configUrl, out loader) && loader.IsAlive)) {
                        loader = new Thread(url => {
                            try {
                                DoConfigDownload(url);
                            } catch (Exception e) {
                                SystemLog("Config load failed for " + url + ": " + e.Message);
                            }
                        });
                        loader.Start(configUrl);
                        // The thread is registered while configLoaders is still locked, so a
                        // second request arriving at the same time finds it and joins it instead
                        // of starting another.
                        configLoaders[configUrl] = loader;
                    }
                }
                SystemLog("Waiting for load " + configUrl);
                // Joining outside the lock lets requests for other URLs start or join their own
                // loaders in the meantime.
                loader.Join();
                lock (configCache) {
                    if (!configCache.ContainsKey(configUrl)) {
                        // A finished loader that left no cache entry means the download or
                        // deserialization threw; the loader logged the cause, and the caller gets
                        // a 502.
                        throw new ValidatorException(502, "Could not load config from " + configUrl, null);
                    }
                }
            }
        }
        SystemLog("Cached config version " + cfg.version);
        return cfg;
    }

    /// <summary>
    /// Runs on a loader thread. The finally block closes the response even when deserialization
    /// throws, and the cache is written only after deserialization succeeds.
    /// </summary>
    private static void DoConfigDownload(object configUrlObj)
    {
        string configUrl = (string)configUrlObj;
        SystemLog("Fetching config from " + configUrl);
        HttpWebRequest request = WebRequest.Create(configUrl) as HttpWebRequest;
        HttpWebResponse response = request.GetResponse() as HttpWebResponse;
        GameConfig result;
        try
        {
            SystemLog("Deserializing config");
            result = raksha.ProtoItem.FromStream<GameConfig>(response.GetResponseStream(), new raksha.RakshaRoot());
            SystemLog("Deserialized config");
        }
        finally
        {
            SystemLog("Closing response");
            response.Close();
            SystemLog("Closed response");
        }
        lock (configCache) {
            configCache[configUrl] = result;
        }
    }

    public static void SystemLog(string message)
    {
        // The "O" format gives a round-trip ISO 8601 timestamp, so log lines from concurrent
        // requests can be ordered.
        Console.WriteLine(DateTime.Now.ToString("O") + ": " + message);
    }

    public static RespValidateBattle Validate(ReqValidateBattle reqValidateBattle)
    {
        RespValidateBattle respValidateBattle = new RespValidateBattle();

        // The global handle is dropped before the request's config is chosen, so the simulation
        // below runs with the config picked here.
        Config.DropGameHandle();
        GameConfig gameConfig;

        // The choice follows a fixed order: a request carrying both an embedded config and a
        // configUrl uses the embedded config, and the URL is never fetched.
        if (reqValidateBattle.config != null) {
            gameConfig = reqValidateBattle.config;
        }
        else if (!String.IsNullOrEmpty(reqValidateBattle.configUrl)) {
            gameConfig = GetConfigFromUrl(reqValidateBattle.configUrl);
        }
        else {
            gameConfig = defaultConfigHandle.Data;
        }

        // The root is replaced only when the chosen config carries one; otherwise the handle keeps
        // whichever Root it already had.
        if (gameConfig.Root != null) {
            Config.GameHandle.Root = gameConfig.Root;
        }
        Config.GameHandle.Set(gameConfig);

        SystemLog("Starting validation");
        respValidateBattle.battleResult = RunValidation(reqValidateBattle.villageLayout, reqValidateBattle.battleResult, reqValidateBattle.troopLevels);
        SystemLog("Ended validation");
        // Reports which machine ran the simulation.
        respValidateBattle.hostname = Environment.MachineName;

        return respValidateBattle;
    }

    public static RespValidateBattle ValidateRateLimited(ReqValidateBattle reqValidateBattle) {
        RespValidateBattle respValidateBattle;

        // With the defaults of 8 slots and 100 ms, a ninth concurrent request waits up to 100 ms
        // for a slot and is rejected with a 429 if none is freed.
        if (serviceSemaphore.WaitOne(options.awaitExecutorTimeoutMilliseconds)) {
            try {
                respValidateBattle = Validate(reqValidateBattle);
            }
            finally {
                // Releasing in finally returns the slot even when Validate throws, so failed
                // requests do not use up capacity.
                serviceSemaphore.Release();
            }
        } else {
            throw new ValidatorException(429, "All " + options.maxConcurrent + " executors still busy after waiting for " + options.awaitExecutorTimeoutMilliseconds, null);
        }

        return respValidateBattle;
    }

    /// <summary>
    /// Guards runningWorlds; the count is read under the reader lock on every simulation tick,
    /// while additions and removals take the writer lock.
    /// </summary>
    private static readonly ReaderWriterLock runningWorldsLock = new ReaderWriterLock();
    private static readonly List<TileWorld> runningWorlds = new List<TileWorld>();

    private static void WithWorldWriterLock(Action act) {
        // A timeout of -1 waits indefinitely for the lock.
        runningWorldsLock.AcquireWriterLock(-1);
        try {
            act();
        } finally {
            runningWorldsLock.ReleaseWriterLock();
        }
    }

    private static int GetRunningWorldsCount() {
        runningWorldsLock.AcquireReaderLock(-1);
        int c;
        try {
            c = runningWorlds.Count;
        } finally {
            runningWorldsLock.ReleaseReaderLock();
        }
        return c;
    }

    /// <summary>
    /// Builds a world from the layout, the reported result and the troop levels, runs it to
    /// completion and returns the result the setup reads back from the world. The world stays
    /// registered in runningWorlds for the whole run, and it is removed even if the simulation
    /// throws.
    /// </summary>
    public static BattleResultTO RunValidation(VillageLayout villageLayout, BattleResultTO resultIn, TroopLevelsTO troops)
    {
        var setup = new ReplayWorldSetup(villageLayout, resultIn, troops);
        var world = new TileWorld(setup);
        world.ActionFocused = true;
        BattleResultTO result;
        try {
            WithWorldWriterLock(() => runningWorlds.Add(world));
            world.Paused = false;
            var battleDirector = world.FindComponent<BattleDirector>();

            // Starting from -1 makes the first tick always log: with one world running, the first
            // entry is "RC:1 PRC:-1".
            int lastRunningWorlds = -1;
            while (battleDirector.Stage != BattleDirectorStage.Finished)
            {
                int runningWorldsCount = GetRunningWorldsCount ();
                if (runningWorldsCount != lastRunningWorlds) {
                    // A line is written to the session's interaction log only when the number of
                    // concurrently running worlds changes, not on every tick.
                    world.WorldSession.RecordInteractionLog("RC:" + runningWorldsCount + " PRC:" + lastRunningWorlds);
                    lastRunningWorlds = runningWorldsCount;
                }
                world.Tick(Constants.WORLD_DELTA_TIME);
            }
            // The result is read before the finally block removes the world from the list.
            result = setup.PopulateToBattleResult(world);
        } finally {
            WithWorldWriterLock(() => runningWorlds.Remove(world));
        }
        return result;
    }

    public static void ReportResult(BattleResultTO battleResult, WorldSetup setupUsed)
    {
        // Replays the battle from the setup that was used and compares it with the reported
        // result. The comparison goes to the "batval" channel as an error when the winner differs,
        // a raided amount differs or is missing, or the debug logs differ once non-deterministic
        // parts are stripped; otherwise it is logged as info.
        var validatedResult = RunValidation(setupUsed.Layout, battleResult, setupUsed.GetTroopLevelsTO());
        String message = "Result     \tIn\tSim" +
            "\nattackerWon\t" + battleResult.attackerWon + "\t" + validatedResult.attackerWon +
            "\ncastleDestr\t" + battleResult.castleDestruction + "\t" + validatedResult.castleDestruction +
            "\ndestruction\t" + battleResult.destruction + "\t" + validatedResult.destruction;
        bool raidedMatches = false;
        if (battleResult.raided != null)
        {
            foreach (var rRes in battleResult.raided.resources)
            {
                RaidedResourceTO sRes = null;
                if (validatedResult.raided != null)
                {
                    foreach (var res in validatedResult.raided.resources)
                    {
                        if (res.type == rRes.type)
                        {
                            sRes = res;
                            break;
                        }
                    }
                }
                // The flag becomes true when a reported resource type is missing from the
                // simulation or either of its amounts differs; a type present only in the
                // simulation does not set it.
                if (sRes == null || (rRes.mineAmount != sRes.mineAmount) ||  (rRes.storageAmount != sRes.storageAmount))
                {
                    raidedMatches = true;
                }

                message += "\nraided" + rRes.type + "Mine\t" + rRes.mineAmount + "\t" + (sRes == null ? "Not found" : sRes.mineAmount.ToString());
                message += "\nraided" + rRes.type + "Stor\t" + rRes.storageAmount + "\t" + (sRes == null ? "Not found" : sRes.storageAmount.ToString());
            }
        }
        message += "\nIn debugInfo\t" + battleResult.debugInfo + "\nSim debugInfo\t" + validatedResult.debugInfo;
        // Both debug logs pass through StripNonDeterministicLog before they are compared, so only
        // the deterministic part of each log has to match.
        if (battleResult.attackerWon != validatedResult.attackerWon || raidedMatches || !WorldSession.StripNonDeterministicLog(battleResult.debugInfo).Equals(WorldSession.StripNonDeterministicLog(validatedResult.debugInfo)))
        {
            Logger.ErrorCh("batval", ErrorCodes.BattleValidatorFail, message);
        }
        else
        {
            Logger.InfoCh("batval", message);
        }
    }
}
