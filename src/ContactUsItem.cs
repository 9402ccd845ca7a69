/*
 * One row in the FAQ category table: Populate stores the category and fills title, description and
 * image. A click on the row's ButtonSymbol passes the stored category to
 * ContactUsCategoryDialog.Show.
 */
using com.torvinex.wolf;
using UnityEngine;
using com.torvinex.wolf.config;

[RequireComponent(typeof(ButtonSymbol))]
public class ContactUsItem : MonoBehaviour, SATablePopulatable<FaqCategory>
{
    [SerializeField]
    private UILabel titleLbl;

    [SerializeField]
    private UILabel descLbl;

    [SerializeField]
    private UIScalingSprite image;

    private ButtonSymbol button;
    private FaqCategory category;

    private void Awake()
    {
        // RequireComponent ensures the button is present, so the click handler can be attached in
        // Awake.
        button = GetComponent<ButtonSymbol>();

        if(button)
        {
            button.OnClick += HandleOnClick;
        }
    }

    public void Populate(FaqCategory data)
    {
        if (data == null)
        {
            // Null data leaves the row's previous category and text unchanged.
            return;
        }

        category = data;

        PopulateUtil.Populate(titleLbl, Lang.Tran(data.title));
        PopulateUtil.Populate(descLbl, Lang.Tran(data.desc));

        if (image)
        {
            ResourceLoader.Instance.LoadInto(image, data.image, true);
        }
    }

    private void HandleOnClick(ButtonSymbol obj)
    {
        // A row that was never populated ignores clicks.
        if(category != null)
        {
            ContactUsCategoryDialog.Show(category);
        }
    }
}
