/*
 * Collects error reports with device and session details and ships each one to a logstash server
 * over TCP as a newline-terminated JSON line. ErrorCh filters and deduplicates errors, then
 * ReportLog adds the standard fields. ReportLog also queues the bytes under a size cap and saves
 * the newest report to a crash log file, then TrySend starts a coroutine. That coroutine runs
 * LogstashLoggerTask on a background thread, which drains the shared queue with growing pauses
 * between writes; after a failure it waits and retries. Once the queue is empty, the crash log
 * file is deleted, and a file left by an earlier run is re-queued when the singleton is built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Net.Sockets;
using JsonFx.Json;
using UnityEngine;
using com.torvinex.wolf.config;

public class LogstashLogger : Loggable
{
	/// <summary>
	/// Relative to Application.persistentDataPath; it holds only the most recent report, since each
	/// write replaces the whole file.
	/// </summary>
	private const string CRASH_LOG_FILE = "crashlog/crashlog.bytes";
	private static LogstashLogger _instance;
	private static object fileLock = new object();

	public int ServerPort = 9999;
	public string ServerHostname = "client-logstash.example";
	private string crashlogFile;

	/// <summary>
	/// Kept across reports; once set, a null or empty id never clears it.
	/// </summary>
	private static string lastBattleId = null;
	//Exposing a flag to allow, in short term, turning off backend ingest during backend downtime
	public static bool SendOnError = true;

	/// <summary>
	/// Shared between the main thread and the LogstashLoggerTask worker; every access locks on the
	/// queue itself.
	/// </summary>
	Queue<byte[]> queuedMessages = new Queue<byte[]>();
	/// <summary>
	/// Non-null while the send coroutine is running, which keeps TrySend from starting a second
	/// one.
	/// </summary>
	private LogstashLoggerTask task;

	/// <summary>
	/// Created on first access, and the constructor then re-queues any report left on disk.
	/// </summary>
	public static LogstashLogger Instance
	{
		get
		{
			if (_instance == null)
				_instance = new LogstashLogger();

			return _instance;
		}
	}

	public static void SetLastBattleId(string battleId)
	{
		if (!string.IsNullOrEmpty(battleId))
		{
			lastBattleId = battleId;
		}
	}

	private LogstashLogger()
	{
		try
		{
			lock (fileLock)
			{
				var crashlogFilename = GetCrashLogFilename();
				// A report from a run that ended before the queue drained is sent again; a failure
				// here only prints to the console, so construction still completes.
				if (File.Exists(crashlogFilename))
				{
					var bytes = File.ReadAllBytes(crashlogFilename);
					EnqueueMessageBytes(bytes);
				}
			}
		}
		catch (Exception exception)
		{
			System.Console.WriteLine("Failed to reload old crashlog: " + exception);
		}
	}

	/// <summary>
	/// Falls back to a freshly constructed Globals when game config has not loaded yet, such as
	/// when the singleton is built before sync, so the queue cap and throttle values always come
	/// from some Globals.
	/// </summary>
	private static com.torvinex.wolf.config.Globals GetGlobals()
	{
		com.torvinex.wolf.config.Globals globals;
		if (Config.GameHandle.HasData)
		{
			globals = Config.GameHandle.Data.globals;
		}
		else
		{
			globals = new com.torvinex.wolf.config.Globals();
		}

		return globals;
	}

	/// <summary>
	/// A null or empty message becomes empty; three newlines and the collated log history are then
	/// appended before reporting.
	/// </summary>
	public void SendMessageWithJBLog(string messageStr, Dictionary<string, string> fields = null)
	{
		if (string.IsNullOrEmpty(messageStr))
		{
			messageStr = string.Empty;
		}

		messageStr = messageStr + "\n\n\n" + LogCollator.GetInstance().GetCollatedLogs(true);

		ReportLog(messageStr, fields);
	}

	internal bool AnyMessagesToSend()
	{
		bool any;
		lock (queuedMessages)
		{
			any = queuedMessages.Count > 0;
		}

		return any;
	}

	/// <summary>
	/// Returns null rather than throwing on an empty queue; the worker treats null as the end of
	/// its batch.
	/// </summary>
	internal byte[] DequeueMessageBytes()
	{
		byte[] data;
		lock (queuedMessages)
		{
			if (queuedMessages.Count > 0)
			{
				data = queuedMessages.Dequeue();
			}
			else
			{
				data = null;
			}
		}

		return data;
	}

	/// <summary>
	/// Admits data only if the queued bytes plus this message stay strictly below
	/// logstashMaximumQueueSizeKB * 1024. For example, with a 64 KB cap (65536 bytes), 60000 queued
	/// bytes plus a 6000-byte message gives 66000, so the new message is dropped and the older ones
	/// stay.
	/// </summary>
	internal void EnqueueMessageBytes(byte[] data)
	{
		bool queued;
		long size = 0L;
		lock (queuedMessages)
		{
			foreach (var q in queuedMessages)
			{
				if (q != null)
				{
					size += q.LongLength;
				}
			}

			size += data.LongLength;

			queued = size < GetGlobals().logstashMaximumQueueSizeKB * 1024;
			if (queued)
			{
				queuedMessages.Enqueue(data);
			}
		}

		if (!queued)
		{
			Console.Error.WriteLine("LogstashLogger: Dropping " + data.LongLength +
				" bytes message because too much (" + size + " bytes) would be queued");
		}
	}

	/// <summary>
	/// The standard fields are added into the caller's dictionary. If serialization fails, nothing
	/// is queued or saved, but TrySend still runs so earlier messages get sent.
	/// </summary>
	public void ReportLog(string message, Dictionary<string, string> fields)
	{
		if (fields == null)
			fields = new Dictionary<string, string>();

		AddStandardFields(fields);

		var bytes = ConvertMessageToBytes(message, fields);
		if (bytes != null)
		{
			EnqueueMessageBytes(bytes);
			// Saving after queuing keeps the file at the newest report, which the constructor
			// replays if the app stops before the send coroutine deletes it.
			WriteMessageToDisk(bytes);
		}

		TrySend();
	}

	private string GetCrashLogFilename()
	{
		if (this.crashlogFile == null)
		{
			// Creates the crashlog directory the first time so later WriteAllBytes calls have a
			// folder; the path is cached afterwards.
			this.crashlogFile = Path.Combine(Application.persistentDataPath, CRASH_LOG_FILE);
			Directory.CreateDirectory(Path.GetDirectoryName(this.crashlogFile));
		}

		return this.crashlogFile;
	}

	private static byte [] ConvertMessageToBytes(string messageStr, Dictionary<string, string> fields)
	{
		byte[] data = null;
		try
		{
			string wholeLog;
			var message = new Dictionary<string, object>() {
				{ "@message", messageStr },
				{ "@fields", fields }
			};
			wholeLog = JsonWriter.Serialize(message);
			data = Encoding.UTF8.GetBytes(wholeLog + '\n');
		}
		catch (Exception exception)
		{
			UnityEngine.Debug.LogWarning("Failed to serialize log message: " + exception);
		}


		return data;
	}

	internal void WriteMessageToDisk(byte[] bytes)
	{
		try
		{
			lock (fileLock)
			{
				var crashlogFilename = GetCrashLogFilename();
				File.WriteAllBytes(crashlogFilename, bytes);
			}
		}
		catch (Exception exception)
		{
			UnityEngine.Debug.LogWarning("Failed to save crashlog: " + exception);
		}
	}

	/// <summary>
	/// Unity runs a new coroutine up to its first yield before StartCoroutine returns, so task is
	/// already set when the queue is non-empty.
	/// </summary>
	private void TrySend()
	{
		if (this.task == null)
		{
			Session.Instance.StartCoroutine(LoggerTask());
		}
	}

	/// <summary>
	/// Loops until the queue is empty. Each pass starts a fresh LogstashLoggerTask on its own
	/// thread, so the throttle interval restarts at its initial value, and polls the thread every
	/// 0.25 s without blocking frames.
	/// </summary>
	private System.Collections.IEnumerator LoggerTask()
	{
		var globals = GetGlobals();
		while (AnyMessagesToSend())
		{
			task = new LogstashLoggerTask(ServerHostname, ServerPort, globals.logstashMessageThrottleInitial,
				globals.logstashMessageThrottleMultiple, this);
			var taskThread = new Thread(task.Run);
			taskThread.Start();

			while (taskThread.IsAlive)
			{
				yield return new UnityEngine.WaitForSeconds(0.25f);
			}

			// A failed pass leaves unsent messages queued; waiting logstashSendErrorWaitTime
			// seconds spaces out the reconnect attempts.
			if (!string.IsNullOrEmpty(task.ErrorMessage))
			{
				Logger.WarnCh("net", task.ErrorMessage);
				yield return new UnityEngine.WaitForSeconds(globals.logstashSendErrorWaitTime);
			}
		}

		// Clearing task lets the next ReportLog start a new coroutine.
		task = null;

		// The queue is empty, so the saved report has been sent and is no longer needed.
		try
		{
			lock (fileLock)
			{
				File.Delete(GetCrashLogFilename());
			}
		}
		catch (Exception exception)
		{
			UnityEngine.Debug.LogWarning("Failed to remove crashlog: " + exception);
		}
	}

	/// <summary>
	/// getField runs each getter inside try, so a throwing property becomes "ERROR: " plus its
	/// message and null becomes "NULL"; setField does the same for an already computed string.
	/// Existing keys are overwritten.
	/// </summary>
	private void AddStandardFields(Dictionary<string, string> fields)
	{
		Action<string, Func<string>> getField = (name, get) =>
		{
			string value;
			try
			{
				value = get();
				if (value == null)
				{
					value = "NULL";
				}
			}
			catch (Exception e)
			{
				value = "ERROR: " + e.Message;
			}
			fields[name] = value;
		};

		Action<string, string> setField = (name, str) =>
		{
			string value;
			try
			{
				value = str;
				if (value == null)
				{
					value = "NULL";
				}
			}
			catch (Exception e)
			{
				value = "ERROR: " + e.Message;
			}
			fields[name] = value;
		};

		try
		{
			var env = AppConfig.Selected();
			if (env != null)
				fields["environment"] = env.logEnv;
			else
				fields["environment"] = "unknown";
		}
		catch (Exception )
		{
			fields["environment"] = "unknown";
		}

		// Config versions are added only once that config has data, so reports sent before sync
		// omit them.
		if (Config.GameHandle.HasData)
		{
			getField("cmsVersion", () => Config.Shared.version);
		}

		if (Config.LangHandle.HasData)
		{
			getField("langVersion", () => Config.LangConfig.version);
		}

		getField("clientVersion", () => "1.28.0.13061");

		if (Session.Exists)
		{
			var profile = Session.Instance.Profile;
			if (profile != null)
			{
				setField("sessionStatus", "has profile");
				getField("clide", () => profile.Clide);
				getField("name", () => profile.Name);
				getField("castleLevel", () => profile.CastleLevel.ToString());
				if (profile.Resources != null)
				{
					// Adds one field per resource type, named by appending the key's text to
					// "resource".
					foreach (var resource in profile.Resources.ResourcesByType)
						getField("resource" + resource.Key, () => resource.Value.ToString());
				}
			}
			else
			{
				setField("sessionStatus", "no profile");
			}
		}
		else
		{
			setField("sessionStatus", "no session");
		}

		getField("clientDate", () => DateTime.Now.ToString("O"));
		getField("clientUtcDate", () => DateTime.UtcNow.ToString("O"));
		getField("clientServerTime", () => ServerTime.Instance.GetCurrentTime().ToString("O"));
		getField("clientServerTimeOffset", () => ServerTime.Instance.serverTimeMsOffset.ToString());

		getField("deviceType", () => "" + SystemInfo.deviceType);
		getField("deviceModel", () => WolfDevice.Model);
		getField("deviceName", () => SystemInfo.deviceName);
		getField("deviceOS", () => SystemInfo.operatingSystem);
		getField("devicePlatform", () => UnityEngine.Application.platform.ToString());
		getField("processorType", () => SystemInfo.processorType);

		getField("graphicsDeviceID", () => "" + SystemInfo.graphicsDeviceID);
		getField("graphicsDeviceName", () => SystemInfo.graphicsDeviceName);
		getField("graphicsDeviceVendor", () => SystemInfo.graphicsDeviceVendor);
		getField("graphicsDeviceVendorID", () => "" + SystemInfo.graphicsDeviceVendorID);

		getField("systemMemorySize", () => "" + SystemInfo.systemMemorySize);
		getField("graphicsMemorySize", () => "" + SystemInfo.graphicsMemorySize);

		if (Session.Exists)
		{
			getField("clientContext", () => Session.Instance.Context.GetContextTrackingString());
		}

		if (lastBattleId != null)
		{
			getField("lastBattleId", () => lastBattleId);
		}
		// Any exception from the network's fields, including from reaching Session.Instance, is
		// recorded as networkStatus instead of aborting the report.
		try
		{
			Session.Instance.Network.AddLogFields(fields);
		}
		catch (Exception e)
		{
			setField("networkStatus", "Error: " + e);
		}
	}

	#region Loggable

	public void Init()
	{
		UnityEngine.Debug.LogWarning("Initializing LogstashLogger");
	}

	/// <summary>
	/// The non-error Loggable methods have empty bodies; only Error and ErrorCh produce reports.
	/// </summary>
	public void Log(params object[] objects)
	{
	}

	public void Debug(params object[] objects)
	{
	}

	public void Warn(params object[] objects)
	{
	}

	public void Info(params object[] objects)
	{
	}

	/// <summary>
	/// Passes a null channel, so no "channel" field is added.
	/// </summary>
	public void Error(int errorCode, params object[] objects)
	{
		ErrorCh(null, errorCode, objects);
	}

	public void LogCh(string channel, params object[] objects)
	{
	}

	public void DebugCh(string channel, params object[] objects)
	{
	}

	public void InfoCh(string channel, params object[] objects)
	{
	}

	public void WarnCh(string channel, params object[] objects)
	{
	}

	/// <summary>
	/// Only the latest code is kept, so only back-to-back repeats are suppressed: codes A, A, B, A
	/// send A, B, A.
	/// </summary>
	public static int LastErrorCode { get; private set; }

	/// <summary>
	/// Filters in order: the SendOnError gate, ignored message text, then the code (-1 is replaced
	/// by a hash of the joined message), ignored codes and the repeat check. LastErrorCode changes
	/// only when the earlier filters pass.
	/// </summary>
	public void ErrorCh(string channel, int errorCode, params object[] objects)
	{
		if (!SendOnError)
			return;

		// Each argument is concatenated onto string.Empty, so null arguments become empty text and
		// a trailing field dictionary is also rendered into the message.
		string message = string.Join(" ", Array.ConvertAll(objects, o => string.Empty + o));

		if (WolfLogging.IsIgnoredError(message))
		{
			return;
		}

		errorCode = errorCode == -1 ? Logger.CreateErrorHash(message) : errorCode;
		if (WolfLogging.IsIgnoredErrorCode(errorCode))
		{
			return;
		}

		if (LastErrorCode == errorCode)
			return;
		else
			LastErrorCode = errorCode;

		var fields = new Dictionary<string, string>();

		// A trailing Dictionary<string, string> argument supplies extra fields; errorCode and
		// channel are written after it and override same-named keys.
		if (objects != null && objects.Length > 0 && objects[objects.Length - 1] is Dictionary<string, string>)
		{
			foreach (var pair in (Dictionary<string, string>)objects[objects.Length - 1])
				fields[pair.Key] = pair.Value;
		}

		fields["errorCode"] = errorCode.ToString();
		if (channel != null)
			fields["channel"] = channel;

		SendMessageWithJBLog(message + "\n\n", fields);
	}

	#endregion
}

/// <summary>
/// Handles one connection's worth of sending; LoggerTask creates one per pass and runs Run on a
/// background thread.
/// </summary>
public class LogstashLoggerTask
{
	private string hostname;
	private int port;
	/// <summary>
	/// Grows after every message, starting from logstashMessageThrottleInitial for each task.
	/// </summary>
	private int intervalMilliseconds;
	private float intervalMultiple;
	private LogstashLogger logger;

	public LogstashLoggerTask(string hostname, int port, int initialMessageIntervalMilliseconds, float messageIntervalMultiple, LogstashLogger logstashLogger)
	{
		this.hostname = hostname;
		this.port = port;
		this.intervalMilliseconds = initialMessageIntervalMilliseconds;
		this.intervalMultiple = messageIntervalMultiple;
		this.logger = logstashLogger;
	}

	/// <summary>
	/// Set only when Run fails; LoggerTask reads it after the thread ends to decide whether to wait
	/// before retrying.
	/// </summary>
	public string ErrorMessage { get; private set; }

	/// <summary>
	/// Connects once, then dequeues and writes messages until DequeueMessageBytes returns null, so
	/// messages queued meanwhile go out on the same connection.
	/// </summary>
	public void Run()
	{
		byte[] bytesToEnqueueOnFailure = null;
		try
		{
			TcpClient client = new System.Net.Sockets.TcpClient();
			Console.WriteLine(DateTime.UtcNow.ToString("O") +
				" LogstashLoggerTask: Connecting to " + hostname + ":" + port);

			client.Connect(hostname, port);

			Console.WriteLine(DateTime.UtcNow.ToString("O") +
				" LogstashLoggerTask: Connected to " + hostname + ":" + port + " " + client);

			string clientHash = client.GetHashCode().ToString("x");

			using (var stream = client.GetStream())
			using (var writer = new BinaryWriter(stream))
			{
				while (true)
				{
					var bytes = logger.DequeueMessageBytes();
					if (bytes == null)
						break;

					// Held until the flush succeeds so a failed write puts this message back in
					// the queue, at the back and under the size cap again.
					bytesToEnqueueOnFailure = bytes;

					var length = bytes.Length;
					Console.WriteLine(DateTime.UtcNow.ToString("O") +
						" LogstashLoggerTask: Writing " +
						length + " bytes on " +
						clientHash + " to " + hostname + ":" + port);

					// The byte[] overload of BinaryWriter.Write sends the raw bytes with no length
					// prefix, so the trailing newline is the only delimiter.
					writer.Write(bytes);
					writer.Flush();

                    // Cleared before the sleep so a later failure does not resend a message
                    // already flushed.
                    bytesToEnqueueOnFailure = null;
                    Console.WriteLine(DateTime.UtcNow.ToString("O") +
						" LogstashLoggerTask: Wrote " +
						length + " bytes on " +
						clientHash + " to " + hostname + ":" + port +
						" throttling for " + intervalMilliseconds + "ms");

					Thread.Sleep(intervalMilliseconds);

					// Example: an initial 100 ms with a multiple of 1.5 gives sleeps of 100, 150,
					// 225, then 338 ms (the ceiling of 337.5).
					intervalMilliseconds = Mathf.CeilToInt(intervalMultiple * intervalMilliseconds);
				}

				writer.Close();
			}

			client.Close();

			Console.WriteLine(DateTime.UtcNow.ToString("O") + " LogstashLoggerTask: Connection " + clientHash + " closed");

		}
		catch (Exception exception)
		{
			ErrorMessage = "Error writing to logstash: " + exception;
			Console.Error.WriteLine(DateTime.UtcNow.ToString("O") + " " + ErrorMessage);
			// Messages flushed before the failing one are not requeued.
			if (bytesToEnqueueOnFailure != null)
				logger.EnqueueMessageBytes(bytesToEnqueueOnFailure);

			return;
		}
	}
}
