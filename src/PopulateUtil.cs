using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.langconfig;

/// <summary>
/// Static methods to get a UILabel and set its text.  Handles nulls gracefully and means we don't have to do the null
/// checks all over the place when refreshing a UI.
/// </summary>
public static class PopulateUtil
{
	/// <summary>
	/// Sets label.text to the result of the content function.
	/// </summary>
	public static void Populate(this UILabel label, Func<string> content) {
		if (label)
			label.text = content();
	}
	
	/// <summary>
	/// Sets label.text to Translation resolved with the specified default
	/// </summary>
	public static void Tran(UILabel label, string langKey, string fallback = null) {
		// The translation is resolved even when the label is null.
		Populate(label, Lang.Tran(langKey, fallback));
	}

	/// <summary>
	/// Sets label.text to content.
	/// </summary>
	public static void Populate(this UILabel label, string content) {
		if (label)
			label.text = content;
	}
	
	/// <summary>
	/// Sets label.text to a comma-delineated representation of num.
	/// </summary>
	public static void Populate(this UILabel label, int num) {
		if (label)
			label.text = StringUtils.AddCommasToNumber(num);
	}

	public static void Populate(this UILabel label, TimeSpan timeSpan) {
		if (label)
			label.text = DateUtils.CreateFriendlyTimeSpanString(timeSpan, string.Empty, false);
	}

	/// <summary>
	/// Sets the label.text to the translation.
	/// </summary>
	public static void Populate(this UILabel label, Translation content) {
		Populate(label, Lang.Tran(content));
	}

	public static void PopulateAlliance(UILabel label, string roleId, int castleLevel) {
		if (label) {
			string castleLevelString = Lang.Tran("levelNum", "level", castleLevel.ToString());
			string innerText = Lang.Tran("level-and-role", new Dictionary<string,string> {
				{ "RoleName", AllianceUtils.GetLocalisedRoleSingular(roleId) },
				{ "Level", castleLevelString }
			}, "[Level] [RoleName]");          
			label.text = innerText;
		}
	}
	
	/// <summary>
	/// A null or empty content hides the label and leaves its old text in place.
	/// </summary>
	public static void Activate(this UILabel label, string content) {
		if (label) {
			if (!string.IsNullOrEmpty(content)) {
				label.text = content;
				label.gameObject.SetActive(true);
			} else {
				label.gameObject.SetActive(false);
			}
		}
	}
	
	public static void Activate(this UISprite sprite, string content) {
		if (sprite) {
			if (!string.IsNullOrEmpty(content)) {
				ResourceLoader.Instance.LoadInto(sprite, content, true);
				sprite.gameObject.SetActive(true);
			} else {
				sprite.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The content function is not called when the sprite is missing.
	/// </summary>
	public static void Activate(this UISprite sprite, Func<string> content) {
		if (sprite) {
			Activate(sprite, content());
		}
	}
}
