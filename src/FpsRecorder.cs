/*
 * Samples memory figures and frame rate and sends them to analytics. Each MemoryRecorder reads one
 * Profiler value in MiB and keeps its latest and peak readings. FpsRecorder's Update captures
 * every recorder each memoryInterval seconds and averages frames over updateInterval seconds,
 * reporting the fps together with the memory values. A new session context requests an extra
 * capture and report one second later, after which the fps window restarts.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MemoryRecorder
{
	public abstract string Key { get; }
	public abstract string ShortKey { get; }

	public float Max;
	public float Current;

	protected abstract float GetValue();

	/// <summary>
	/// Only the peak is cleared; Current keeps its last reading until the next Capture.
	/// </summary>
	public void Reset()
	{
		Max = 0;
	}

	public void Capture()
	{
		Current = GetValue();
		if (Current > Max)
		{
			Max = Current;
		}
	}
}

public class HeapUsedRecorder : MemoryRecorder
{
	protected override float GetValue()
	{
		// 1048576 is 1024 × 1024, so the byte count becomes MiB.
		return Profiler.usedHeapSize / 1048576.0F;
	}

	public override string Key { get { return "prf_heap_used"; } }
	public override string ShortKey { get { return "HU"; } }
}

public class TotalReservedRecorder : MemoryRecorder
{
	protected override float GetValue()
	{
		return (float)Profiler.GetTotalReservedMemory() / 1048576.0F;
	}

	public override string Key { get { return "prf_total_reserved"; } }
	public override string ShortKey { get { return "TR"; } }
}

public class MonoHeapUsedRecorder : MemoryRecorder
{
	protected override float GetValue()
	{
		return (float)Profiler.GetMonoUsedSize() / 1048576.0F;
	}

	public override string Key { get { return "prf_mono_heap_used"; } }
	public override string ShortKey { get { return "MU"; } }
}

public class MonoHeapSizeRecorder : MemoryRecorder
{
	protected override float GetValue()
	{
		return (float)Profiler.GetMonoHeapSize() / 1048576.0F;
	}

	public override string Key { get { return "prf_mono_heap_size"; } }
	public override string ShortKey { get { return "MS"; } }
}

public class FpsRecorder : MonoBehaviour
{
	int frames;
	float lastTime;
	float captureAt;

	/// <summary>
	/// Seconds over which frames are averaged; a value of zero or less skips fps counting and
	/// reporting.
	/// </summary>
	float updateInterval = 120f;
	protected float fps;

	public float memoryInterval = 10f;
	float lastMemoryTime;
	public MemoryRecorder[] memoryRecorders =
	{
		new HeapUsedRecorder (),
		new TotalReservedRecorder (),
		new MonoHeapUsedRecorder (),
		new MonoHeapSizeRecorder ()
	};
	
	void Start()
	{
		lastTime = Time.realtimeSinceStartup;
		lastMemoryTime = Time.realtimeSinceStartup;

		// Subscribed only when a session exists, and removed the same way in OnDestroy.
		if (Session.Exists)
		{
			Session.Instance.Context.OnNewContext += CaptureAfter1s;
		}
	}

    public void ResetMemory()
    {
        for (int i = 0, emax = memoryRecorders.Length; i < emax; ++i)
        {
            var record = memoryRecorders[i];
	        record.Reset();
        }
    }

	void OnDestroy()
	{
		if (Session.Exists)
		{
			Session.Instance.Context.OnNewContext -= CaptureAfter1s;
		}
	}

	void CaptureAfter1s(com.torvinex.wolf.config.ClientContext ctxt)
	{
		// A captureAt of zero means no pending request, so the one-second delay is stored as an
		// absolute time.
		captureAt = Time.realtimeSinceStartup + 1.0f;
	}

	void Update()
	{
		var now = Time.realtimeSinceStartup;
        if ((memoryInterval > 0 && now >= lastMemoryTime + memoryInterval) || //each "memoryInterval" seconds
			(captureAt != 0 && now >= captureAt)) //or when asked
        {
	        // Memory is captured before the fps check, so a report sent in this same frame carries
	        // fresh values.
	        for (int i = 0, emax = memoryRecorders.Length; i < emax; ++i)
	        {
		        var record = memoryRecorders[i];
	            record.Capture();
	        }
	        lastMemoryTime = now;
        }

		if (updateInterval > 0)
		{
			++frames;

			if (now >= lastTime + updateInterval || (captureAt != 0 && now >= captureAt))
			{
				// Guards the division against zero elapsed time.
				if (now > lastTime)
				{
					// e.g. 7200 frames over 120 s gives 60.
					fps = (frames / (now - lastTime));
					frames = 0;
					lastTime = now;
					if (fps != 0)
					{
						ReportFps();
					}

					// Clearing the request here also stops the memory branch above from firing on
					// every later frame.
					captureAt = 0;
				}
			}
		}
	}

	public void AddMemoryParameters(Dictionary<string, string> parameters)
	{
		for (int i = 0, emax = memoryRecorders.Length; i < emax; ++i)
		{
			var record = memoryRecorders[i];
		    // Each recorder adds two entries: its key with the latest value, and its key plus
		    // "_max" with the peak.
		    parameters[record.Key] = record.Current.ToString();
		    parameters[record.Key + "_max"] = record.Max.ToString();
		}
	}

	/// <summary>
	/// Virtual, so a subclass can replace what is sent with each report.
	/// </summary>
	protected virtual void ReportFps()
	{
		var parameters = new Dictionary<string, string>()
		{
			{ "prf_timing", fps.ToString() }
		};
		AddMemoryParameters(parameters);
		Analytics.AddDeviceParams(parameters);

		var frameworkTracking = Session.Instance.Context.GetContextTrackingString();
		if(!string.IsNullOrEmpty(frameworkTracking)) 
		{
			parameters["app_funnel_page"] = frameworkTracking;
		}

		Analytics.TrackEvent("performance.track.fps", parameters);
	}

}
