/*
 * Runs a scripted performance test on one GameObject. Run adds a component of ConcreteType and
 * keeps it in the static instance. Its Start coroutine announces the start, attaches a
 * SwitchableFpsRecorder, opens the "TestSuite" timer and waits for the subclass's
 * StartTestSequence, in which StartTimer and EndTimer pair by name and AddPassMarker starts a new
 * report section. Each FPS sample from the recorder reaches every point in activeNodes. End,
 * reached after Start finishes, from Stop or from the STOP button, closes the suite timer, builds
 * and sends the report, then destroys the GameObject.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JsonFx.Json;

namespace com.torvinex.profiler {

	/**
	 * Performance Tester - Version 2.
	 * Allows injecting custom logic to test the performance in the target
	 * device or environment.
	 **/
	public abstract class SAAppPerformanceTester : MonoBehaviour {
		/// <summary>
		/// A measured span or a pass marker. StartTime is taken at construction, and FPS samples
		/// and peak memory accumulate until EndRecord. minFps starts at 100000 so the first sample
		/// replaces it; a point with no samples keeps min 100000 and max 0.
		/// </summary>
		public class PerformancePoint {
			public string Name { get; set; }
			public DateTime StartTime;
			public DateTime EndTime;
			public bool TimingUsed;
			public bool IsPassMarker;

			public float minFps = 100000f;
			public float maxFps = 0;
			public float accFps = 0;
			public int numFpsRecordings = 0;

			private bool ended = false;

			public int MaxMem = 0;
			public int UIDraws = 0;

			private float avgFps {
				get { return accFps / numFpsRecordings; }
			}

			/// <summary>
			/// Repeat calls return early, so the first call fixes EndTime and the final memory
			/// sample.
			/// </summary>
			public void EndRecord() {
				if (ended) {
					return;
				}
				UpdateMem();
				ended = true;
				EndTime = DateTime.UtcNow;
			}

			public void RecordFps(float fps) {
				if (ended) {
					return;
				}
				if (fps < minFps) {
					minFps = fps;
				}
				if (fps > maxFps) {
					maxFps = fps;
				}
				accFps += fps;
				numFpsRecordings += 1;
				UpdateMem();
			}

			private void UpdateMem () {
				this.MaxMem = Mathf.Max (this.MaxMem, SAAppPerformanceTester.GetMem ());
			}

			public PerformancePoint(string name) {
				this.Name = name;
				this.StartTime = DateTime.UtcNow;
			}

			/// <summary>
			/// Samples 50, 60 and 70 give 180/3 = 60; with no samples the float division 0/0 gives
			/// NaN.
			/// </summary>
			public float AverageFps {
				get { return accFps / numFpsRecordings; }
			}

			/// <summary>
			/// Rounds to the nearest millisecond, so 1234.6 gives 1235; the value is only
			/// meaningful after EndRecord sets EndTime.
			/// </summary>
			public int TimeTakenMs {
				get { return (int) Math.Round((EndTime - StartTime).TotalMilliseconds); }
			}
		}

		public interface IConfigurationProvider {
			ICollection<string> GetConfigurations();
		}

		/// <summary>
		/// Names the outer timer spanning the whole run; OnGUI leaves it out of the listed active
		/// timers.
		/// </summary>
		private const string testSuite = "TestSuite";
		/// <summary>
		/// Run and Stop test this with Unity's overloaded null check, which treats a destroyed
		/// component as absent, so Run can start again after End.
		/// </summary>
		private static SAAppPerformanceTester instance;
		private static System.Type concreteType;
		private const string SEPARATOR = ",";
		public static IConfigurationProvider ConfigurationProvider;

		public String Configuration;
		public String Username;
		public String Environment;

		public bool SendEmailReport = true;
		public bool ShowGUI = true;
		protected List<PerformancePoint> performanceNodes = new List<PerformancePoint>();
		private List<PerformancePoint> activeNodes = new List<PerformancePoint>();
		private string text;
		private SwitchableFpsRecorder fpsRecorder;

		private string currentTimer;
		private string currentMarker;

		protected SAAppPerformanceTester() {}

		/**
		 * Allows different implementations of this class.
		 **/
		public static System.Type ConcreteType {
			get {
				return concreteType;
			}
			// A type not derived from this class is logged but still stored; a null value throws
			// at IsSubclassOf.
			set {
				if (!value.IsSubclassOf(typeof(SAAppPerformanceTester))){
					Debug.LogError("ConcreteType must be a subclass of SAAppPerformanceTester.");
				}
				SAAppPerformanceTester.concreteType = value;
			}
		}

		/**
		 * Runs the performance tester.
		 **/
		public static SAAppPerformanceTester Run() {
			if (!instance) {
				GameObject go = new GameObject();
				// Unity calls Start later, not inside AddComponent, so a caller can set Username,
				// ShowGUI and the other fields on the returned instance before the test begins.
				instance = (SAAppPerformanceTester) go.AddComponent(concreteType);
				return instance;
			} else {
				Debug.LogWarning("Already running.");
				return instance;
			}
		}

		/**
		 * Stops the test prematurely.
		 **/
		public static void Stop() {
			if (instance != null) {
				instance.End();
			} else {
				Debug.LogWarning("Not running.");
			}
		}

		/**
		 * Meanwhile, the actual test scripts
		 * should be overridden in child class.
		 **/
		protected virtual IEnumerator Start() {
			// Runs synchronously up to the first yield, so the recorder and suite timer exist
			// before the subclass sequence begins.
			ProfilerMessageDispatcher.Dispatch("PerformanceTestStarted");

			SetText("Performance testing suite. Starting...");
			DontDestroyOnLoad(gameObject);

			fpsRecorder = gameObject.AddComponent<SwitchableFpsRecorder>();
			fpsRecorder.OnFpsUpdated += HandleFpsUpdated;

			// Run the test sequence
			StartTimer(testSuite, null);
			yield return StartCoroutine(StartTestSequence());

			SetText("Test concluded... Have a great day!");
			yield return new WaitForSeconds(2);
			End();
		}

		/**
		 * Called at the end of the test.
		 **/
		protected virtual void End () {
			// The suite timer is closed first so its time and memory appear in the report built
			// next.
			EndTimer (testSuite, true, null);

			/**
			 * Generate Report
			 **/
			String report = GenerateReportString ();
			SendReport (report);

			Debug.Log("Performance test ended.");
			Destroy(gameObject);

			ProfilerMessageDispatcher.Dispatch("PerformanceTestEnded");
		}

		/**
		 * Override this to add more Key-value pairs into the email report.
		 **/
		protected virtual void PopulateEmailReport(Dictionary<string, string> report){
		}

		/**
		 * Implement the actual test sequence here.
		 **/
		protected abstract IEnumerator StartTestSequence();

		protected virtual void OnGUI () {
			if (!ShowGUI) {
				return;
			}
			if (String.IsNullOrEmpty (text)) {
				return;
			}
			float verticalPadding = 0;
			GUI.Label (new Rect (0, verticalPadding, Screen.width, 52), string.Empty, "box");
			string renderText = this.text + "\n";
			// More than one active node means a timer besides the suite is open, so the open timer
			// names are shown before the FPS and memory figures.
			if (activeNodes.Count > 1) {
				renderText += string.Join (", ", activeNodes.Where (n => n.Name != testSuite).Select (a => a.Name).ToArray ()) + " | ";
			}
			renderText += fpsRecorder.Fps.ToString("0") + "fps | " + GetMem() + "mb";
			GUIStyle labelStyle = new GUIStyle ("box");
			labelStyle.fontSize = 20;
			labelStyle.fontStyle = FontStyle.Bold;
			GUILayout.Label (renderText, labelStyle, GUILayout.Width(Screen.width));

			// Stop button
			if (GUI.Button (new Rect (Screen.width - 120, verticalPadding, 120, 48), "STOP")) {
				End();
			}
		}

		/**
		 * An event that marks something as started.
		 * Measures the time until EndTimer is called with the same name.
		 **/
		protected virtual void StartTimer(String name, List<PerformancePoint> points = null) {
			// The node goes into points when given, else into performanceNodes, and always into
			// activeNodes so it receives FPS samples. currentTimer holds only the latest name, so
			// a nested timer replaces the outer name in the per-frame profiler tag.
			PerformancePoint node = new PerformancePoint (name);
			if (points != null) {
				points.Add(node);
			} else {
				performanceNodes.Add (node);
			}
			activeNodes.Add (node);
			currentTimer = name;
		}

		/**
		 * Concludes a timer that was initiated with StartTimer(name).
		 * If timingUsed is false, measured FPS is used instead.
		 * @see StartTimer
		 **/
		protected virtual void EndTimer(String name, bool timingUsed = true, List<PerformancePoint> points = null) {
			// currentTimer is cleared even when name is not found or an outer timer is still open.
			// Find closes the earliest active node with that name. The status text reads like
			// "Load: 1235ms, 210mb." or, for FPS, "Idle: 28/55/60fps, 210mb." (min/average/max).
			currentTimer = null;
			PerformancePoint perfPoint = activeNodes.Find(p => p.Name == name);
			if (perfPoint != null) {
				perfPoint.TimingUsed = timingUsed;
				perfPoint.EndRecord ();
				activeNodes.Remove (perfPoint);
				string measurement = perfPoint.MaxMem + "mb.";
				if (timingUsed) {
					measurement = perfPoint.TimeTakenMs + "ms, " + measurement;
				} else {
					measurement = String.Concat (
						perfPoint.minFps.ToString("0"),
						"/",
						perfPoint.AverageFps.ToString("0"),
						"/",
						perfPoint.maxFps.ToString("0"),
						"fps, ",
						measurement);
				}
				SetText (perfPoint.Name + ": " + measurement);
			}
		}

		public virtual void SetText (string text) {
			this.text = text;
		}

		/// <summary>
		/// A marker never enters activeNodes, so it gets no FPS samples and no EndRecord; in the
		/// report it heads the nodes that follow it. An empty name skips the profiler sample but
		/// still adds the node.
		/// </summary>
		protected virtual void AddPassMarker(string markerName) {
			if (!String.IsNullOrEmpty (markerName)) {
				Profiler.BeginSample ("@PerformanceTester." + markerName);
				Profiler.EndSample ();
			}
			PerformancePoint point = new PerformancePoint(markerName);
			point.IsPassMarker = true;
			performanceNodes.Add(point);
			SetText(markerName);
		}

		public virtual Coroutine MeasureFps(String name, float time = 5f, List<PerformancePoint> points = null) {
			return StartCoroutine(MeasureFpsCoroutine(name, time, points));
		}

		private IEnumerator MeasureFpsCoroutine(String name, float time = 5f, List<PerformancePoint> points = null) {
			StartTimer(name, points);
			yield return new WaitForSeconds(time);
			// Passing false makes the report and status text show FPS figures instead of
			// milliseconds.
			EndTimer(name, false, points);
		}

		/// <summary>
		/// The recorder calls this once per Period, and every active node, the suite timer
		/// included, gets the same sample.
		/// </summary>
		private void HandleFpsUpdated(float fps) {
			// Notify active performance points.
			int numActivePoints = activeNodes.Count;
			for (int i = 0; i < numActivePoints; i += 1) {
				activeNodes[i].RecordFps(fps);
			}
		}

		private static int GetMem () {
			// 157286400 bytes gives 150, because the result is truncated to whole megabytes.
			return (int) ((float) Profiler.GetTotalAllocatedMemory () / 1024 / 1024);
		}

		protected String GenerateReportString () {
			StringBuilder reportString = new StringBuilder ();

			Dictionary<String, String> report = new Dictionary<string, string> ();
			report.Add ("Date", DateTime.Now.ToString());
			report.Add ("deviceModel", SystemInfo.deviceModel);
			report.Add ("deviceName", SystemInfo.deviceName);
			report.Add ("systemMemorySize", SystemInfo.systemMemorySize.ToString ());
			report.Add ("graphicsMemorySize", SystemInfo.graphicsMemorySize.ToString ());
			report.Add ("graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);

			PopulateEmailReport (report);

			//header
			reportString.AppendLine (string.Empty);

			foreach (KeyValuePair<string, string> kvp in report) {
				reportString.AppendFormat ("{0}{1}{2}\n", kvp.Key, SEPARATOR, kvp.Value);
			}
			reportString.AppendLine (string.Empty);

			// Splits performanceNodes into sections that start at pass markers. For [Suite, M1, A,
			// B, M2, C], starting at 0 the next marker is at 1, giving [Suite]; from 1 it is at 4,
			// giving [M1, A, B]; from 4 none is found, so [M2, C] takes the rest.
			List<List<PerformancePoint>> lineMarkers = new List<List<PerformancePoint>> ();
			int i = 0;
			while (i < performanceNodes.Count) {
				int nextMarkerPos = performanceNodes.FindIndex (i + 1, p => p.IsPassMarker);
				if (nextMarkerPos == -1 || nextMarkerPos <= i) {
					lineMarkers.Add (performanceNodes.GetRange (i, performanceNodes.Count - i));
					break;
				} else {
					lineMarkers.Add (performanceNodes.GetRange (i, nextMarkerPos - i));
					i = nextMarkerPos;
				}
			}

			foreach (List<PerformancePoint> pointSet in lineMarkers) {
				if (pointSet.Count > 0) {
					// GetRange returned a copy, so removing the marker here leaves
					// performanceNodes intact; the marker's name becomes a section heading.
					if (pointSet [0].IsPassMarker) {
						reportString.AppendLine (pointSet [0].Name);
						pointSet.RemoveAt (0);
					}
				}
				// Within a section, the output holds all ms lines first, then min/avg/max FPS
				// triples, then an mb line and a ui line for every point, for example
				// "Load:ms,1235" and "Idle:fps,55.0".
				foreach (PerformancePoint point in pointSet) {
					if (point.TimingUsed) {
						reportString.AppendLine (point.Name + ":ms," + point.TimeTakenMs.ToString ());
					}
				}
				foreach (PerformancePoint point in pointSet) {
					if (!point.TimingUsed) {
						reportString.AppendLine (point.Name + ":minfps," + point.minFps.ToString ("0.0"));
						reportString.AppendLine (point.Name + ":fps," + point.AverageFps.ToString ("0.0"));
						reportString.AppendLine (point.Name + ":maxfps," + point.maxFps.ToString ("0.0"));
					}
				}
				foreach (PerformancePoint point in pointSet) {
					reportString.AppendLine (point.Name + ":mb," + point.MaxMem.ToString ());
				}
				foreach (PerformancePoint point in pointSet) {
					reportString.AppendLine (point.Name + ":ui," + point.UIDraws.ToString ());
				}
			}

			//footer
			reportString.AppendLine (String.Empty);
			reportString.AppendLine ("END OF REPORT. Have a good day!");

			return reportString.ToString ();
		}

		protected virtual void SendReport (string report) {
			Debug.Log (report);
			if (SendEmailReport) {
				// EscapeURL turns spaces into '+' and a literal '+' into %2B, so this replace
				// changes only spaces to %20, which mail clients read as spaces in a mailto body.
				Application.OpenURL ("mailto:?&body=" + WWW.EscapeURL (report).Replace("+","%20"));
			}
		}

		/**
		 * Used as a driver so that some points can be tagged with the current timer.
		 * Updates every frame with the current timer name.
		 * Useful in Unity Profiler to visualize things happening.
		 **/
		void Update () {
			// While a timer is current, each frame gets an empty sample named
			// "$PerformanceTester." plus its name in the Unity Profiler.
			if (currentTimer != null) {
				Profiler.BeginSample ("$PerformanceTester." + currentTimer);
				Profiler.EndSample ();
			}
		}
	}

}
