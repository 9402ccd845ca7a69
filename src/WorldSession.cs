/*
 * Base component for a world's session. It provides virtual coroutine hooks around view loading,
 * arrival and departure, and by default ends by returning home or to the last attack. It also
 * builds a determinism log. RecordLog and RecordInteractionLog stamp messages with tick,
 * random-draw count, unique index and destruction. When RecordDeterminismLogs is true, those lines
 * and run-length-compressed stack traces from RecordStack go into a buffer that replays read
 * through GetDebugLog. The battle intro helpers show a pre-battle screen before loading, hold it
 * for its minimum time, then run a camera fly-in.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using StackTrace = System.Diagnostics.StackTrace;

public class WorldSession : TileWorldComponent
{
	private const int MAX_INTERACTION_LOG_COUNT = 128;

	public WorldSession()
		: base()
	{

	}

	public virtual IEnumerator OnBeforeWorldViewLoaded()
	{
		yield break;
	}

	public virtual IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		yield break;
	}

	public virtual IEnumerator OnWorldViewArrival(WorldView worldView, SceneFlightPlan flightPlan)
	{
		yield break;
	}

	public virtual IEnumerator OnWorldViewDepature(WorldView worldView, SceneFlightPlan flightPlan)
	{
		yield break;
	}

	public virtual void OnEndOfSession()
	{
		Session.Instance.Scenes.GoToHomeOrLastAttack();
	}

	public virtual bool RecordDeterminismLogs
	{
		get { return false; }
	}

	#region repeat detection

	/// <summary>
	/// Only filled when RecordDeterminismLogs is true; stack-trace runs go on lines that begin with
	/// 'S'.
	/// </summary>
	private StringBuilder debugLog = new StringBuilder();
	private int numberOfLastTraceIndex = 0;
	/// <summary>
	/// A value of -1 means no run of repeated traces is pending.
	/// </summary>
	private int lastTraceIndex = -1;
	private bool needNewline;
	/// <summary>
	/// Keyed by list contents through StackTraceComparer; trace numbers are handed out in
	/// first-seen order.
	/// </summary>
	Dictionary<List<int>, int> stackTraces = new Dictionary<List<int>, int>(new StackTraceComparer());
	Dictionary<MethodBase, int> stackTraceMethodIndices = new Dictionary<MethodBase, int>();
	List<int> workingStackTrace = new List<int>(256);
	/// <summary>
	/// Walking a captured stack stops at the first frame of TileWorld.Tick, so frames from Tick
	/// outward are left out.
	/// </summary>
	MethodBase stopAt = typeof(TileWorld).GetMethod("Tick");
	private int interactionLogCount;

	public void RecordLog(string format, params object[] objs)
	{
		// Outside the engine the message is dropped; an error is logged about it only when
		// determinism logs are on.
		if (World != null && World.WithinEngine)
		{
			DoRecordLog(format, objs);
		}
		else if (RecordDeterminismLogs)
		{
			Logger.Error(ErrorCodes.NotError, "Trying to record log from outside TileWorld engine.");
		}
	}

	public void RecordStack(int ignoreFrames)
	{
		// The extra frame skips RecordStack itself. Consecutive identical traces are counted as
		// one run, and a different trace flushes the run before starting a new one.
		int newTraceIndex = GetStackTraceNumber(ignoreFrames + 1);

		if (lastTraceIndex == -1)
		{
			lastTraceIndex = newTraceIndex;
			numberOfLastTraceIndex = 1;
		}
		else
		{
			if (newTraceIndex == lastTraceIndex)
			{
				numberOfLastTraceIndex++;
			}
			else
			{
				FlushLastTraceCount();
				lastTraceIndex = newTraceIndex;
				numberOfLastTraceIndex = 1;
			}
		}
	}

	void FlushLastTraceCount()
	{
		if (numberOfLastTraceIndex > 0)
		{
			// Starts a new stack line with 'S'; later runs on the same line are only separated by
			// spaces.
			if (!needNewline)
			{
				debugLog.Append('S');
			}
			debugLog.Append(' ');
			// For example, a run of 3 of trace 5 appends " 3!" followed by the code for 5.
			if (numberOfLastTraceIndex > 2)
			{
				debugLog.Append(numberOfLastTraceIndex).Append('!');
			}
			debugLog.Append(GetShortNumberCode(lastTraceIndex));
			numberOfLastTraceIndex = 0;
			lastTraceIndex = -1;
			needNewline = true;
		}
	}

	public void FlushStack()
	{
		FlushLastTraceCount();
		if (needNewline)
		{
			debugLog.AppendLine();
			needNewline = false;
		}
	}

	/// <summary>
	/// Appends decoding tables ordered by number. TRCEL maps method codes to names, and TRCSTK maps
	/// each trace code to its method codes.
	/// </summary>
	public void LogStackTraces()
	{
		FlushStack();
		debugLog.AppendLine("TRCEL");
		foreach (KeyValuePair<MethodBase, int> stackTraceMethod in stackTraceMethodIndices.OrderBy(st => st.Value))
		{
			debugLog.Append(GetShortNumberCode(stackTraceMethod.Value)).Append(' ').AppendLine(stackTraceMethod.Key.DeclaringType.Name + " " + stackTraceMethod.Key.ToString());
		}
		debugLog.AppendLine("TRCSTK");
		foreach (KeyValuePair<List<int>, int> stackTrace in stackTraces.OrderBy(t => t.Value))
		{
			debugLog.Append(GetShortNumberCode(stackTrace.Value));
			foreach (int item in stackTrace.Key)
			{
				debugLog.Append(' ').Append(GetShortNumberCode(item));
			}
			debugLog.AppendLine();
		}
	}

	string GetShortNumberCode(int i)
	{
		// Encodes in base 92 with digits written as characters from code 35 upward. For example,
		// 100 has digits 1 and 8, so it becomes the characters with codes 36 then 43.
		const int scale = 92;
		int offset = 32 + 3;
		string code = string.Empty;
		while (i >= scale)
		{
			code = ((char)(offset + (i % scale))) + code;
			i /= scale;
		}
		code = ((char)(offset + i)) + code;
		return code;
	}
	int GetStackTraceNumber(int ignoreFrames)
	{
		StackTrace steakTrace = new StackTrace(ignoreFrames + 2);
		workingStackTrace.Clear();
		for (int i = 0; i < steakTrace.FrameCount; i++)
		{
			StackFrame frame = steakTrace.GetFrame(i);
			MethodBase method = frame.GetMethod();
			if (method == stopAt)
			{
				break;
			}
			int methodIndex;
			if (!stackTraceMethodIndices.TryGetValue(method, out methodIndex))
			{
				// Methods are numbered in the order first seen, so numbers depend on call order
				// within the session.
				methodIndex = stackTraceMethodIndices.Count;
				stackTraceMethodIndices[method] = methodIndex;
			}
			workingStackTrace.Add(methodIndex);
		}

		int traceIndex;
		if (!stackTraces.TryGetValue(workingStackTrace, out traceIndex))
		{
			traceIndex = stackTraces.Count;
			stackTraces[workingStackTrace] = traceIndex;
			// The dictionary keeps the list object as its key, so a fresh working list is needed
			// or the next trace would overwrite the stored key.
			workingStackTrace = new List<int>();
		}
		return traceIndex;
	}

	class StackTraceComparer : IEqualityComparer<List<int>>
	{
		#region IEqualityComparer<List<int>> Members

		public bool Equals(List<int> x, List<int> y)
		{
			if (x != null && y != null && x.Count == y.Count)
			{
				for (int i = 0, n = x.Count; i < n; i++)
				{
					if (x[i] != y[i])
						return false;
				}
				return true;
			}
			// Two nulls are equal, while null against a list is not.
			return x == null && y == null;
		}

		public int GetHashCode(List<int> obj)
		{
			int h = 0;
			for (int i = 0, n = obj.Count; i < n; i++)
			{
				h = (h << 5) | (obj[i]);
			}
			return h;
		}

		#endregion
	}

	public void RecordInteractionLog(string format, params object[] objs)
	{
		// At most 128 interaction lines are logged, and the last one is followed by "#capped". The
		// '#' prefix lets StripNonDeterministicLog remove them before replays are compared.
		if (interactionLogCount < MAX_INTERACTION_LOG_COUNT)
		{
			interactionLogCount++;
			if (World != null)
			{
				DoRecordLog("#" + format + " w" + Mathf.Abs(World.Factory.GetLastWeakIndex()), objs);
			}
			else
			{
				DoRecordLog("#" + format, objs);
			}
			if (interactionLogCount == MAX_INTERACTION_LOG_COUNT)
			{
				DoRecordLog("#capped");
			}
		}
	}

	private void DoRecordLog(string format, params object[] objs)
	{
		string res = string.Format(format, objs);

		// Lines are stamped with " @tick sRandomCount iUniqueIndex", plus " dDestruction" when a
		// battle director exists.
		if (World != null)
		{
			if (World.BattleDirector != null)
			{
				res += string.Format(" @{0} s{1} i{2} d{3}",
					World.TickNumber,
					World.Random.Count,
					World.Factory.GetLastUniqueIndex(),
					World.BattleDirector.GetDestructionDonePercent()	);
			}
			else
			{
				res += string.Format(" @{0} s{1} i{2}",
					World.TickNumber,
					World.Random.Count,
					World.Factory.GetLastUniqueIndex());
			}
		}

		// The message always reaches the BattleValidator channel; it is buffered only when
		// determinism logs are on.
		if (RecordDeterminismLogs)
		{
			FlushStack();
			debugLog.AppendLine(res);
		}
		Logger.InfoCh(LogChannels.BattleValidator, res);
	}

	public string GetDebugLog()
	{
		return debugLog.ToString();
	}

	public static string StripNonDeterministicLog(string log)
	{
		// Removes every line that starts with '#' after a newline. A '#' line at the very start of
		// the log is kept because no newline precedes it.
		return Regex.Replace(log, "\\n#.*", string.Empty);
	}
	#endregion

	protected PreBattleScreen introScreen;
	protected float introShownTime;

	protected IEnumerator BeforeBattleViewLoadedTask()
	{
		Sound.StopMusic();
		if(World.BattleSetup.BattleIntro)
		{
			introShownTime = Time.realtimeSinceStartup;
			introScreen = PreBattleScreen.Show(World.BattleSetup);
			// The loop also ends if the intro screen is destroyed, since the Unity object then
			// tests false.
			while (introScreen && !introScreen.Finished)
			{
				yield return null;
			}
		}
	}

	protected IEnumerator AfterBattleViewLoadedTask(WorldView worldView)
	{
		// Without an intro, the HUD is set, a short pause follows, and the camera fly-in starts
		// directly.
		if (!World.BattleSetup.BattleIntro)
		{
			worldView.World.DisplayBridge.SetHud(HudType.Battle, true, false);
			yield return new WaitForSeconds(0.1f);
			worldView.StartCoroutine(BattleIntroSequence(worldView));
			yield break;
		}

		World.DisplayBridge.SetHud(HudType.Battle, true, true);
		if (introScreen)
		{
			// The time is measured from when the screen was shown, so loading time counts toward
			// its minimum display time unless the player skips.
			float timeSinceIntro = Time.realtimeSinceStartup - introShownTime;
			while (!introScreen.Skipped && timeSinceIntro < introScreen.MinimumDisplayTime)
			{
				timeSinceIntro += Time.deltaTime;
				yield return null;
			}
			introScreen.FadeOut();
		}
		yield return new WaitForSeconds(0.1f);

		worldView.StartCoroutine(BattleIntroSequence(worldView));
	}

	private IEnumerator BattleIntroSequence(WorldView worldView)
	{
		var castle = World.DefensiveOwner.Castle;
		WorldView view = WorldView.Current;
		if (castle != null && view)
		{
			var cam = view.Camera;

			Vector3 pos = castle.CenterPosition;
			if (GameFeatures.Instance.Camera_BattleUseOffsets)
			{
				// With offsets on, the camera targets a point set by the world width and the
				// offset instead of the castle. For example, width 40 and offset 6 give (34, 6).
				pos = new Vector2(World.Setup.Width - GameFeatures.Instance.Camera_BattleIntroOffsetFromBottom, GameFeatures.Instance.Camera_BattleIntroOffsetFromBottom);
			}
			// Both zoom levels are fractions between minZoom and maxZoom read from the game
			// features.
			cam.CameraHeight = Mathf.Lerp(cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_BattleIntroStartZoom);
			float targetZoom = Mathf.Lerp(cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_BattleIntroEndZoom);
			cam.AnimateCameraHeight(targetZoom, GameFeatures.Instance.Camera_BattleZoomSpeed);
			cam.HardPanToPosition(pos.x, pos.y);
		}

		yield return new WaitForSeconds(1f);
		World.DisplayBridge.SetHud(HudType.Battle, true, false);
	}

	public virtual void ShowPostBattleScreen()
	{
		PostBattleManager.Show(World);
	}
}

public abstract class WorldSessionTyped<SetupType> : WorldSession where SetupType : WorldSetup
{
	protected WorldSessionTyped() :
		base()
	{

	}

	/// <summary>
	/// Casts the world's setup; if it is not a SetupType, the cast throws InvalidCastException.
	/// </summary>
	public SetupType TypedSetup { get { return ((SetupType)World.Setup); } }
}
