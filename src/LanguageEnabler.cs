/*
 * On Awake, activates the object when the current language is listed and deactivates it otherwise,
 * or the reverse when invert is set.
 */
using System;
using UnityEngine;

public class LanguageEnabler : MonoBehaviour
{
	[SerializeField]
	[Tooltip("Languages for which to enable this object")]
	private string[] languages;

	[SerializeField]
	[Tooltip("Disable the component if one of the languages matches instead of enable")]
	private bool invert;
	
	private void Awake()
	{
		bool hasLang = languages != null && ArrayUtils.Contains(languages, Lang.CurrentLanguage);
		bool enable = hasLang ^ invert;
		if (gameObject.activeSelf != enable)
			gameObject.SetActive(enable);
	}
}
