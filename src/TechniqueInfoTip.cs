/*
 * Tooltip for a troop that shows its portrait, class, level, XP progress, and either its technique
 * description or its own description. SetTroop fills everything from the template and the player's
 * stored troop level. SetTroopTechnique also shows the technique's mana cost. Title and body text
 * go to a LabelSymbol on the same object, at index 0 and index 1.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class TechniqueInfoTip : MonoBehaviour, Symbolic
{
	public UIScalingSprite InternalTroopSprite;
	public UISprite InternalTroopClassSprite;
	public UIScalingSprite InternalTechniqueSprite;

	private TroopTemplate troopTemplate;
	private TechniqueTemplate techniqueTemplate;

	public UILabel TransformPointLabel;
	public UILabel InternalNameLabel;
	public UILabel InternalTroopLevelLabel;
	public UIProgressBar InternalTroopXpBar;
	public UILabel InternalTroopClassLabel;
	public GameObject InternalCancelButton;
	public GameObject InternalTooltipHolder;

	private BattleDirector director;
	private bool isTechnique;

	void Start()
	{
		// The tooltip stays hidden until a troop has been set.
		if (troopTemplate == null)
		{
			GameObjectUtils.SetActiveIfExists(InternalTooltipHolder, false);
		}
	}

	protected void SetText(string text, int index = 0)
	{
		LabelSymbol label = GetComponent<LabelSymbol>();
		if (label)
		{
			label.SetText(text, index);
		}
	}

	public void SetTroopTechnique(TileEntity troop)
	{
		SetTroop(troop.TemplateAsTroop, true);
		if (TransformPointLabel != null)
		{
			TransformPointLabel.text = (troop == null || troop.Technique == null) ? string.Empty : troop.Technique.GetManaCost().ToString();
			TransformPointLabel.gameObject.SetActive(true);
		}
	}

	public void SetTroop(TroopTemplate temp, bool technique)
	{
		// Repeating the same troop and mode returns early, which skips reloading the sprites and
		// text.
		if (troopTemplate == temp && isTechnique == technique) return;
		isTechnique = technique;
		troopTemplate = temp;
		if (temp != null)
		{
			techniqueTemplate = EntityConfigUtils.GetTechnique(temp);
		}

		if (InternalCancelButton)
		{
			InternalCancelButton.SetActive(false);
		}

		// Clears the title so that a template without a technique shows no leftover text.
		SetText(string.Empty);

		if (InternalNameLabel != null)
		{
			if (troopTemplate != null)
			{
				InternalNameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troopTemplate));
			}
			else
			{
				InternalNameLabel.text = string.Empty;
			}
		}

		if (troopTemplate != null)
		{
			if (InternalTroopSprite != null)
			{
				ResourceLoader.Instance.LoadInto(InternalTroopSprite, TroopUtils.GetPortrait(troopTemplate));
			}

			if (TroopUtils.GetTroopClass(troopTemplate) != null)
			{
				if (InternalTroopClassSprite != null)
				{
					ResourceLoader.Instance.LoadInto(InternalTroopClassSprite, TroopUtils.GetTroopClass(troopTemplate).icon);
				}

				if (InternalTroopClassLabel != null)
				{
					PopulateUtil.Populate(InternalTroopClassLabel, Lang.Tran(TroopUtils.GetTroopClass(troopTemplate).name));
				}
			}
		}

		if (InternalTechniqueSprite != null && techniqueTemplate != null)
		{
			ResourceLoader.Instance.LoadInto(InternalTechniqueSprite, techniqueTemplate.icon);
		}

		// The mana cost label is hidden for plain troops; SetTroopTechnique turns it back on after
		// this call.
		GameObjectUtils.SetActiveIfExists(TransformPointLabel, false);

		GameObjectUtils.SetActiveIfExists(InternalTooltipHolder, true);
		if (troopTemplate != null)
		{
			if (InternalNameLabel != null)
			{
				InternalNameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troopTemplate));
			}

			TroopLevelTO level = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(troopTemplate.id, true, true);
			if (techniqueTemplate != null)
			{
				SetText(Lang.Tran(techniqueTemplate.name));
				// The technique flag chooses the body text: the technique description at the
				// player's technique level, or the troop's own description.
				if (technique)
				{
					TechniqueLevelTemplate tlevel = EntityConfigUtils.GetTechniqueLevelTemplate(techniqueTemplate, level.techniqueLevel);
					SetText(EntityStatDisplayUtils.TranslateDescription(techniqueTemplate, tlevel, troopTemplate), 1);
				}
				else
				{
					SetText(Lang.TranDesc(EntityTemplateCommonUtils.GetName(troopTemplate)), 1);
				}
			}

			if (InternalTroopLevelLabel != null)
			{
				int capLevel = TroopUtils.GetNextCap(troopTemplate);
				// For example, level 7 with next cap 10 shows "7/10"; a cap of 0 or less shows
				// just "7".
				InternalTroopLevelLabel.text = capLevel > 0 ? (troopTemplate.level + "/" + capLevel) : troopTemplate.level.ToString();
			}
			if (InternalTroopXpBar != null)
			{
				int effectiveXp = TroopUtils.GetEffectiveXp(level);
				TroopTemplate nextLevel = TroopUtils.GetNextLevel(troopTemplate);
				// For example, 150 effective XP against 600 required gives 0.25; at max level,
				// where there is no next level, the bar is full. The float cast avoids integer
				// division.
				InternalTroopXpBar.value = (nextLevel == null) ? 1.0f : effectiveXp / (float)nextLevel.xpRequired;
			}
		}
	}

	public void HideTooltip()
	{
		GameObjectUtils.SetActiveIfExists(InternalTooltipHolder, false);
	}

	private void OnDestroy()
	{
	}
}
