/*
 * Shows a technique's name, level-specific description and icon, or hides itself when the troop
 * has no technique.
 */
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Troop technique panel.
/// </summary>
public class TroopTechniquePanel : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel = null;

    [SerializeField]
    private UILabel descriptionLabel = null;

    [SerializeField]
    private UIScalingSprite icon = null;

    /// <summary>
    /// When technique is non-null, troopLevel must be non-null as well, since its technique level
    /// selects the description's level template and its template is passed to the description.
    /// </summary>
    public void Setup(TechniqueTemplate technique, TroopLevelTO troopLevel)
    {
        bool showUi = technique != null;
        gameObject.SetActive(showUi);

        if(showUi)
        {
            PopulateUtil.Populate(nameLabel, Lang.Tran(technique.name));

            TechniqueLevelTemplate techniqueLevel = EntityConfigUtils.GetTechniqueLevelTemplate(technique, troopLevel.techniqueLevel);

            descriptionLabel.text = EntityStatDisplayUtils.TranslateDescription(technique,
                                                                                techniqueLevel,
                                                                                TroopUtils.GetTemplate(troopLevel));
            if(this.icon != null)
            {
                // The icon is hidden when the technique has none, and LoadInto is still called in
                // that case.
                GameObjectUtils.SetActiveIfExists(this.icon, technique.icon != null);
                ResourceLoader.Instance.LoadInto(this.icon, technique.icon);
            }
        }
    }
}
