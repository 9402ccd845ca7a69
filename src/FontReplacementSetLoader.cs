/*
 * Applies a font replacement set from an asset. When the asset cannot be loaded yet, it downloads
 * the asset's bundle behind a progress transition and tries again. completeCallback runs once on
 * either path, even when the font still cannot be applied.
 */
using System.Collections;
using UnityEngine;
using com.torvinex.wolf.config;
using System;

public class FontReplacementSetLoader : MonoBehaviour
{
	public void Load(UnityAsset customFontAsset, Action completeCallback)
	{
		if (TryApplyCustomFont(customFontAsset, completeCallback)) { return; }

		StartCoroutine(DownloadCustomFont(customFontAsset, completeCallback));
	}

    static bool TryApplyCustomFont(UnityAsset customFontAsset, Action completeCallback)
	{
		var customFonts = ResourceLoader.Instance.Load(customFontAsset) as FontReplacementSet;

		if(customFonts != null)
		{
			customFonts.Replace();

			completeCallback();

			return true;
		}

		return false;
	}

	IEnumerator DownloadCustomFont(UnityAsset customFontAsset, Action completeCallback)
	{	
		var transition = Transition.Show(TransitionType.Wolf);
		if(customFontAsset != null && customFontAsset.bundle != null)
		{
			yield return ResourceLoader.Instance.LoadBundleAsync(customFontAsset.bundle.id, 
				(progress) =>
				{
					Transition.SetText(Lang.Tran("downloading-font"));
					Transition.SetProgress(progress);
				},
				(errorStr) =>
				{
					Logger.WarnCh("asset", "Error downloading auto bundles: ", errorStr);
				});
		}
		
		// Download errors are only logged. The transition is released and the retry runs whether
		// or not the download failed.
		transition.Release();

		if(!TryApplyCustomFont(customFontAsset, completeCallback))
		{
			completeCallback();
		}
	}
}
