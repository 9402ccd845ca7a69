/*
 * Counts Update calls over windows of Period real-time seconds and publishes frames divided by
 * elapsed seconds through Fps and OnFpsUpdated: 120 frames in 2.0s gives 60. Start and OnEnable
 * restart the window.
 */
using System;
using UnityEngine;

public class SwitchableFpsRecorder : MonoBehaviour {

	public float Fps { get; private set;}

	private float start = 0;
	private int frames = 0;
	public float Period = 1;

	public Action<float> OnFpsUpdated;

	void Start() {
		Reset();
	}

	void OnEnable() {
		Reset();
	}

	void OnDisable() {

	}

	private void Reset() {
		start = Time.realtimeSinceStartup;
		frames = 0;
	}

	void Update() {
		float now = Time.realtimeSinceStartup;
		this.frames++;

		if (now >= start + Period) {
			this.Fps = this.frames / (now - start);
			if (this.OnFpsUpdated != null) {
				this.OnFpsUpdated(this.Fps);
			}
			Reset();
		}
	}

}
