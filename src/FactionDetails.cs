/*
 * Fills a faction panel from a FactionConfig. It sets the translated description, sets the
 * portrait texture only when the icon resource is a JPEG, and tints each listed widget with the
 * faction's primary colour. A null faction leaves the panel untouched.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class FactionDetails : MonoBehaviour
{
    [SerializeField]
    UILabel    description = null;

    [SerializeField]
    WeakTextureUISpriteLink portrait = null;

    [SerializeField] UIWidget[] tintWithFactionColour = null;

    public void Setup(FactionConfig faction)
    {
        if (faction != null)
        {
            if (description != null)
            {
                description.text = Lang.Tran(faction.description);
            }

            if (portrait != null && ResourceLoader.Instance.IsJPEG(faction.icon_id))
            {
                portrait.MainTextureGUID = faction.icon_id;

                portrait.Repopulate();

            }

            if (tintWithFactionColour != null)
            {
                foreach (var texture in tintWithFactionColour)
                {
                    // Every widget in the array gets the same parsed primary colour, and an empty
                    // array changes nothing.
                    Color c = CmsConverter.ParseColor(faction.primaryColour);
                    texture.color = c;
                }
            }
        }
    }
}
