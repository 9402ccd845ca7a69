/*
 * Shows one spell's icon, loaded from its template image, next to a count.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class BattleSpellCount : MonoBehaviour
{
	public UILabel CountLabel;
	public UISprite SpellIcon;

	public void SetSpellCount(SpellTemplate template, int count)
	{
		ResourceLoader.Instance.LoadInto(SpellIcon, template.uiImage);
		PopulateUtil.Populate(CountLabel, count.ToString());
	}
}
