/*
 * Fills labels from translation keys, pairing keys, labels and exemption flags by index, and lets
 * callers set a label's text and toggle a matching background. Translation runs in Awake when the
 * translator already has data or in the editor; otherwise it waits for ConfigChanged, and
 * OnDestroy detaches that handler.
 */
using UnityEngine;

public class LabelSymbol : MonoBehaviour, Symbolic
{
	public string[] TranslationKeys;
	public UILabel[] InternalLabels;
	public GameObject[] InternalBackgrounds;
	public bool[] locValidationExempts;

	public void Awake()
	{
		if(SALang.Translator != null && SALang.Translator.HasData || Application.isEditor)
		{
			ApplyTranslations();
		}
		else
		{
			// The listener is attached only on this branch, so labels translated in Awake are not
			// translated again on a later ConfigChanged.
			ConnectLanguageListener();
		}
	}

	private void OnDestroy()
	{
		DisconnectLanguageListener();
	}

	private void ConnectLanguageListener()
	{
		if (SALang.Translator != null)
		{
			SALang.Translator.ConfigChanged += this.ApplyTranslations;
		}
	}
	
	private void DisconnectLanguageListener()
	{
		if (SALang.Translator != null)
		{
			SALang.Translator.ConfigChanged -= this.ApplyTranslations;
		}
	}
		
	private void ApplyTranslations()
	{
		if (TranslationKeys != null && InternalLabels != null)
		{
			// Only pairs up to the shorter array are handled; a null label or an empty key leaves
			// the label unchanged.
			for (int i = 0, count = Mathf.Min(TranslationKeys.Length, InternalLabels.Length); i < count; i++)
			{
				UILabel label = InternalLabels[i];
				if (label != null)
				{
					if (locValidationExempts.Length > i && locValidationExempts[i])
					{
						label.localisationExempt = true;
					}

					string key = TranslationKeys[i];
					if (!string.IsNullOrEmpty(key))
					{
						label.text = SALang.Tran(key);
					}
				}
			}
		}
	}

	public void SetText(string text, int index = 0)
	{
		if (InternalLabels != null && InternalLabels.Length > index)
		{
			UILabel label = InternalLabels[index];
			if (label != null)
			{
				label.text = text;
			}

			if (InternalBackgrounds.Length > index)
			{
				GameObject bg = InternalBackgrounds[index];
				if(bg)
				{
					// The background is shown only while the text is non-empty.
					bg.SetActive(!string.IsNullOrEmpty(text));
				}
			}
		}
	}

	public void SetText2(string text)
	{
		SetText(text, 1);
	}

	public void SetText3(string text)
	{
		SetText(text, 2);
	}

	public string GetText(int index = 0)
	{
		UILabel label = GetLabel(index);
		return label ? label.text : null;
	}

	public UILabel GetLabel(int index = 0)
	{
		// An index past the end returns null instead of throwing.
		return InternalLabels != null && index < InternalLabels.Length ? InternalLabels[index] : null;
	}
}
