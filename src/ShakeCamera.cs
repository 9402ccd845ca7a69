/*
 * Triggers one screen shake at Scale once DelaySeconds has elapsed, restarting the countdown on
 * Start and on each OnInit.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class ShakeCamera : ViewComponent {
	
	public float DelaySeconds;
	
	public ScreenShakeScale Scale;
	
	private float left = -1f;
	
	private void Start() {
		left = DelaySeconds;
	}
	
	public override void OnInit() 
	{
		base.OnInit();
		left = DelaySeconds;
	}
	
	// Update is called once per frame
	private void Update() {
		// A zero or negative delay never shakes, and after firing, left stays at or below zero
		// until reset.
		if (left > 0f) {
			left -= Time.deltaTime;
			
			if (left <= 0f) {				
                BuildingViewComponent.DoShake(Scale);				
			}
		}
	}
}
