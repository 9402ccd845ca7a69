/*
 * Swaps the default UI fonts for this asset's fonts and restores them on Clear. Static fields
 * record the active set and the original dynamic fonts, so one set applies at a time, and Replace
 * undoes the previous set before applying its own.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class FontReplacementSet : ScriptableObject
{
	public const string ASSET_NAME = "FontReplacementSet";

	public const string BUNDLE_PREFIX = "font-";

	[SerializeField] UIFont[] fonts;
	
	static FontReplacementSet currentFontSet;

	static Font[] backupFonts;

	#region Public Methods

	public void Replace()
	{
		if (currentFontSet == this)
		{
			return;
		}

		if (currentFontSet != null)
		{
			Clear();
		}

		var repCount = fonts.Length;

		var defFonts_id = Config.SharedBaked.uiConfig.defaultUIFonts_id;

		var defCount = defFonts_id.Length;

		Logger.DebugCh("asset", "FontReplacementSet.Replace " + string.Join(",", defFonts_id));

		// Originals are captured only on the first Replace and reused by every later Clear,
		// indexed in the same order as the default font list.
		var firstTime = backupFonts == null;
		if (firstTime)
		{
			backupFonts = new Font[defCount];
		}

		for (var i = 0; i < defCount; i++)
		{
			var prefab = (GameObject)ResourceLoader.Instance.Load(defFonts_id[i]);
			var uifont = prefab.GetComponent<UIFont>();
			if (firstTime)
			{
				backupFonts[i] = uifont.dynamicFont;
			}

			// Default fonts beyond the length of this set's array get no replacement assigned.
			if (i < repCount)
			{
				uifont.replacement = fonts[i];
			}
		}

		currentFontSet = this;
	}

	public static void Clear()
	{
		if (currentFontSet != null)
		{
			var defFonts = Config.Shared.uiConfig.defaultUIFonts;
			for (int i = 0, edefFontsMax = defFonts.Length; i < edefFontsMax; ++i)
			{
				var prefab = (GameObject)ResourceLoader.Instance.Load(defFonts[i]);
				var uifont = prefab.GetComponent<UIFont>();
				uifont.replacement = null;
				uifont.dynamicFont = backupFonts[i];
				uifont.material = uifont.dynamicFont.material; // Manually sync to new font (otherwise it stays the replacement)
			}

			currentFontSet = null;
		}
	}

	#endregion
}
