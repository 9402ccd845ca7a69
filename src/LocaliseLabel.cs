using UnityEngine;
using System;

[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
public class LocaliseLabel : MonoBehaviour {
	public string Key;
	public bool ADAMise;

	/// <summary>
	/// Applies the text immediately when language data exists or in the editor, then removes the
	/// component; otherwise it stays and waits for the language config to change.
	/// </summary>
	private void Awake() {
		if (Config.LangHandle.HasData || Application.isEditor) {
			ApplyText();
			Destroy(this);
		} else { 
			ConnectLanguageListener();
		}
	}

	private void OnDestroy() {
		DisconnectLanguageListener();
	}

	private void ConnectLanguageListener() {
		Config.LangHandle.ConfigChanged += ApplyText;
	}

	private void DisconnectLanguageListener() {
		Config.LangHandle.ConfigChanged -= ApplyText;
	}

	private void ApplyText() {
		if (!string.IsNullOrEmpty(Key)) {
			UILabel label = GetComponent<UILabel>();
			if (label) {
				// The label's current text serves as the fallback when the key has no translation.
				string liveText = SALang.Tran(Key, string.IsNullOrEmpty(label.text) ? null : label.text);
				if (ADAMise)
					liveText = liveText.ToUpper(SALang.Culture);

				label.text = liveText;
			}
		}
	}
}
