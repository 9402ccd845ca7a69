/*
 * Fills one tutorial slide panel with a translated title, a description whose emphasis markup is
 * converted, and a background image. A faction-specific image is preferred, and the item's plain
 * image is the fallback.
 */
using System.Text.RegularExpressions;
using com.torvinex.wolf.config;
using UnityEngine;

public class TutorialSlidePanel : MonoBehaviour
{
	public TutorialSlidePanel()
	{
	}

	public void Setup(TutorialSlideItem item)
	{
		this.titleLabel.text = Lang.Tran(item.title, null);
		this.descLabel.text = this.ReplaceFormatting(Lang.Tran(item.desc, null));
		UnityAsset unityAsset = (item.uiImageByFaction != null) ? FactionUtils.Resolve(item.uiImageByFaction, (UnityAsset)null) : null;
		UnityAsset unityAsset2 = (unityAsset == null) ? item.image : unityAsset;
		if (unityAsset2 != null)
		{
			WeakTextureUISpriteLink component = this.backgroundImage.GetComponent<WeakTextureUISpriteLink>();
			// When the link component exists, the asset is a JPEG and an alpha texture GUID is
			// set, the image is swapped through the link. Otherwise it is loaded straight into the
			// sprite.
			if (component && ResourceLoader.Instance.IsJPEG(unityAsset2.id) && !string.IsNullOrEmpty(component.MainTextureAlphaGUID))
			{
				component.MainTextureGUID = unityAsset2.id;
				component.Repopulate();
				component.TryPopulateAtlas();
			}
			else
			{
				ResourceLoader.Instance.LoadInto(this.backgroundImage, unityAsset2, false);
			}
		}
	}

	/// <summary>
	/// Wraps each *text* span in emphasisReplacement, so "a *b* c" becomes "a [E9A30E]b[-] c". The
	/// regex is built on first use and shared by every panel.
	/// </summary>
	private string ReplaceFormatting(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}
		string text = str;
		if (TutorialSlidePanel.emphasisRegex == null)
		{
			TutorialSlidePanel.emphasisRegex = new Regex(TutorialSlidePanel.emphasisPattern);
		}
		text = TutorialSlidePanel.emphasisRegex.Replace(str, this.emphasisReplacement);
		return text;
	}

	private static string emphasisPattern = "\\*([^*]*)\\*";

	public string emphasisReplacement = "[E9A30E]$1[-]";

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel descLabel;

	[SerializeField]
	private UISprite backgroundImage;

	private static Regex emphasisRegex;
}
