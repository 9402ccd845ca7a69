/*
 * Shows a captured or supplied texture as a full-screen backdrop and blurs it in place. BlurIn
 * lazily builds the UITexture, a parallax BackgroundUIAcclerometer and the blur material, then
 * shows the texture and runs one blur pass. Update fades the tint in and grows the parallax,
 * repeating the blur each frame below high detail. BlurOut fades alpha out, then deactivates the
 * object and drops the texture. A RenderTexture held here is released and destroyed when it is
 * replaced, faded out, cleared, or when the component is destroyed.
 */
using System;
using UnityEngine;

public class BackgroundUIBlur : MonoBehaviour
{
	private Texture texture;

	private Material material;

	private UITexture uiTexture;

	private BackgroundUIAcclerometer accelBackground;

	private float blurInTime;

	private int inOutDirection;

	private Color Tint = new Color(0.5f, 0.5f, 0.5f, 1f);

	public BackgroundUIBlur()
	{
	}

	private void EnsureInit()
	{
		if (this.uiTexture)
		{
			return;
		}
		this.uiTexture = base.gameObject.AddComponent<UITexture>();
		this.uiTexture.transform.localPosition = new Vector3(0f, 0f, 1000f);
		// Very low depth so other widgets draw above the backdrop.
		this.uiTexture.depth = -10000;
		this.accelBackground = base.gameObject.AddComponent<BackgroundUIAcclerometer>();
		this.accelBackground.SetToScreenSize(0.03f);
		if (!this.material)
		{
			this.material = new Material(Shader.Find("TorviNex/BlurPass"));
		}
	}

	public void BlurIn(Texture newTexture)
	{
		this.EnsureInit();
		if (newTexture != this.texture)
		{
			this.CleanSourceTexture();
			this.texture = newTexture;
			this.uiTexture.mainTexture = newTexture;
		}
		base.gameObject.SetActive(true);
		this.blurInTime = 0f;
		this.inOutDirection = 1;
		this.uiTexture.color = Color.white;
		this.accelBackground.SetMultiplier(0f);
		this.accelBackground.ResetInput();
		this.DoBlurPass(GameFeatures.Instance.UI_BlurSpread);
	}

	private void Update()
	{
		if (this.inOutDirection > 0)
		{
			// Fade-in lasts at least 0.25 seconds, whatever RootUI asks for.
			float fadeInTime = Mathf.Max(0.25f, RootUI.Instance.BackgroundFadeIn);
			if (this.blurInTime < fadeInTime)
			{
				if (WolfDevice.GeneralLOD != ELODLevel.High)
				{
					this.DoBlurPass(GameFeatures.Instance.UI_BlurSpread);
				}
				this.blurInTime += Time.deltaTime;
				if (this.blurInTime >= fadeInTime)
				{
					this.blurInTime = fadeInTime;
					this.inOutDirection = 0;
				}
				float multiplier = BackgroundUIAcclerometer.EaseInOut(0f, 1f, Mathf.Clamp(this.blurInTime / fadeInTime, 0f, 1f));
				this.accelBackground.SetMultiplier(multiplier);
			}
			this.uiTexture.color = Color.Lerp(Color.white, this.Tint, this.blurInTime / fadeInTime);
		}
		else if (this.inOutDirection < 0)
		{
			if (this.uiTexture && this.uiTexture.alpha > 0f)
			{
				// Alpha falls by 3 per second, so a full fade-out takes about a third of a second;
				// parallax strength reaches 0 once alpha is at or below 0.5.
				float alpha = this.uiTexture.alpha - Time.deltaTime * 3f;
				Color color = Color.Lerp(this.Tint, Color.white, alpha);
				color.a = alpha;
				this.uiTexture.color = color;
				this.accelBackground.SetMultiplier(Mathf.InverseLerp(0.5f, 1f, this.uiTexture.alpha));
				return;
			}
			this.inOutDirection = 0;
			base.gameObject.SetActive(false);
			this.CleanSourceTexture();
		}
	}

	private void DoBlurPass(float spread = 1f)
	{
		if (this.texture is RenderTexture)
		{
			RenderTexture renderTexture = (RenderTexture)this.texture;
			this.material.SetFloat("Spread", spread);
			RenderTexture previousActive = RenderTexture.active;
			RenderTexture.active = renderTexture;
			// Each pass blurs down into a half-size temporary and copies back, so repeated passes
			// keep softening the same image. A 480 by 270 source uses a 240 by 135 temporary.
			RenderTexture temporary = RenderTexture.GetTemporary((int)((float)renderTexture.width * 0.5f), (int)((float)renderTexture.height * 0.5f), 0);
			Graphics.Blit(renderTexture, temporary, this.material);
			renderTexture.DiscardContents();
			Graphics.Blit(temporary, renderTexture);
			RenderTexture.ReleaseTemporary(temporary);
			RenderTexture.active = previousActive;
		}
	}

	public void BlurOut()
	{
		// Before BlurIn or GetOrCreateRenderSource has run there is nothing to fade, so the call
		// does nothing.
		if (!this.uiTexture)
		{
			return;
		}
		this.inOutDirection = -1;
	}

	public void BlurOutImmediate()
	{
		if (!this.uiTexture)
		{
			return;
		}
		this.inOutDirection = 0;
		base.gameObject.SetActive(false);
		this.CleanSourceTexture();
	}

	public RenderTexture GetOrCreateRenderSource()
	{
		this.EnsureInit();
		// A texture is created only when the current one is missing or not a RenderTexture. It is
		// a quarter of the screen (480 by 270 on a 1920 by 1080 screen) with a 16-bit depth
		// buffer.
		if (this.texture == null || !(this.texture is RenderTexture))
		{
			this.texture = RenderTexture.GetTemporary((int)((float)Screen.width * 0.25f), (int)((float)Screen.height * 0.25f), 16);
			this.uiTexture.mainTexture = this.texture;
		}
		return this.texture as RenderTexture;
	}

	private void OnDestroy()
	{
		this.CleanSourceTexture();
		if (this.material)
		{
			UnityEngine.Object.Destroy(this.material);
		}
	}

	private void CleanSourceTexture()
	{
		if (this.uiTexture)
		{
			this.uiTexture.mainTexture = null;
		}
		if (this.texture is RenderTexture)
		{
			((RenderTexture)this.texture).Release();
			UnityEngine.Object.Destroy(this.texture);
		}
		this.texture = null;
	}
}
