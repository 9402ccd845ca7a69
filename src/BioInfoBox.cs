/*
 * Fills a troop info panel from a troop upgrade path. The translated description goes into the bio
 * label. When the path's identity has a class, the class name, description and icon are shown;
 * otherwise those class widgets are hidden. Every serialized widget is optional and is checked
 * before use.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class BioInfoBox : MonoBehaviour
{
        [SerializeField]
        private UILabel bioLabel;

        [SerializeField]
        private UILabel classLabel;

        [SerializeField]
        private UILabel classDescLabel;

        [SerializeField]
        private UIScalingSprite classSprite;


		public virtual void SetTroop(TroopUpgradePath troop)
		{

				if (bioLabel != null)
				{
                    bioLabel.text = Lang.Tran(TroopUtils.GetDescription(troop));
				}

                // A missing identity is treated the same as a missing class, so the class widgets
                // are hidden instead of reading through a null identity.
                TroopClass tc = troop.troopIdentity == null ? null : troop.troopIdentity.troopClass;

                if (tc != null)
                {
                    GameObjectUtils.SetActiveIfExists(classLabel, true);
                    GameObjectUtils.SetActiveIfExists(classDescLabel, true);
                    if (classLabel != null)
                    {
                        classLabel.text = Lang.Tran(tc.name);
                    }

                    if (classSprite != null)
                    {
                        // The sprite is hidden when the class has no icon, so an icon set for a
                        // previous troop does not stay visible.
                        if (tc.icon == null)
                        {
                            classSprite.gameObject.SetActive(false);
                        }
                        else
                        {
                            classSprite.gameObject.SetActive(true);
                            ResourceLoader.Instance.LoadInto(classSprite, tc.icon, true);
                        }
                    }

                    if (classDescLabel != null)
                    {
                        // The class name also serves as the key for the description translation,
                        // looked up through TranDesc.
                        classDescLabel.text = Lang.TranDesc(tc.name);
                    }
                }
                else
                {
                    GameObjectUtils.SetActiveIfExists(classLabel,false);
                    GameObjectUtils.SetActiveIfExists(classSprite, false);
                    GameObjectUtils.SetActiveIfExists(classDescLabel, false);
                }
           
		}
}
