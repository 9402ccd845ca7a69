/*
 * Shows one language flag button and, when it is clicked, switches the app to that language. The
 * current language gets a selected marker and no click handler. Any other flag stores the new
 * language, marks it as changed and restarts the app.
 */
using UnityEngine;
using com.torvinex.wolf.langconfig;

public class SettingsLanguageFlag : MonoBehaviour
{
    [SerializeField] private UISprite imageSprite;
    [SerializeField] private ButtonSymbol flagButton;
    [SerializeField] private GameObject selectedIcon;

    public void Setup(SettingsLanguageTab.ItemInfo info)
    {
        imageSprite.spriteName = info.imageName;
        flagButton.InternalNormalSprite = info.imageName;
        var valid = DeviceSettings.Language == info.language;
        selectedIcon.SetActive(valid);
        if (!valid)
        {
            // Only non-current languages get a click handler, so tapping the selected flag does
            // nothing.
            flagButton.OnClick += (button) => { ChangeLanguage(info.language); };
        }
    }

    private void ChangeLanguage(string newLanguage)
    {
        // Cached font replacements are dropped before the restart so the new language's fonts are
        // loaded.
        FontReplacementSet.Clear();
        AssignNewLanguage(newLanguage); 
    }

    private static void AssignNewLanguage(string newLanguage)
    {
        DeviceSettings.Language = newLanguage;
        DeviceSettings.LanguageChanged = true;

        App.Instance.Restart();
    }
}
