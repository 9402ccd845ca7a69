/*
 * Shows FAQ categories from config as a table, sorted by their order field and filtered by each
 * category's requirement. When there are no categories or no dialog prefab is configured, Show
 * skips the dialog and starts a general feedback mail.
 */
using com.torvinex.wolf;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

public class ContactUsDialog : BaseDialog
{
    [SerializeField]
    private ContactUsItem itemPrefab;

    [SerializeField]
    private SAPooledUITable table;

    protected override void Start()
    {
        base.Start();

        if (table && itemPrefab)
        {
            // The config array is copied to a list, so sorting does not reorder the shared config.
            var org = Config.Shared.faqCategories.ToList();
            // Ascending order: orders 3, 1, 2 become 1, 2, 3.
            org.Sort((a, b) => a.order - b.order);

            var filtered = new List<FaqCategory>();

            foreach (var cat in org)
            {
                if (cat != null)
                {
                    // A category with no requirement is always listed.
                    if (cat.requirement == null || Requirements.Eval(cat.requirement))
                    {
                        filtered.Add(cat);
                    }
                }
            }

            table.Populate(itemPrefab, filtered);
        }
    }

    public static void Show()
    {
        if (Config.Shared.faqCategories.Length > 0 && Config.Shared.uiConfig.faqCategoriesDialog != null)
        {
            var resource = ResourceLoader.Instance.Load(Config.Shared.uiConfig.faqCategoriesDialog);
            RootUI.AddDialogPrefab(resource);
        }
        else
        {
            ContactUsCommand.StartSendTask(null);
        }
    }
}
