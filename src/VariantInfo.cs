/*
 * Shows a building variant's title in a label, translated under a key built from the lowercased
 * variant name.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class VariantInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel titleLabel;


    public void Setup(EntityVariantTemplate variant)
    {
        if (titleLabel != null)
        {
            titleLabel.text = Lang.Tran("variant-" + variant.name.ToLower() + "-title", variant.name);
        }
    }
}
