/*
 * Shows a checklist of participation requirements for the current profile. Show loads the dialog
 * prefab and calls SetRequirements, which resolves each id to a predicate and evaluates it against
 * the session's RequirementContext. The description and pass state go into a fixed array of
 * RequirementStatus rows, and one of two objects then shows whether every listed requirement
 * passed.
 */
using System;
using System.Collections.Generic;

using com.torvinex.wolf.config;
using UnityEngine;

public class RequirementStatus : MonoBehaviour
{
    [SerializeField]
    private UILabel RequirementText;

    [SerializeField]
    private GameObject CheckMark;

    [SerializeField]
    private Color PassedColour;

    [SerializeField]
    private Color FailedColour;

    public void SetRequirement(string textToDisplay, bool showCheckMark)
    {
        if(RequirementText != null)
        {
            RequirementText.text = textToDisplay;
            // Passed rows take PassedColour and show the check mark; failed rows take FailedColour
            // and hide it.
            RequirementText.color = showCheckMark ? PassedColour : FailedColour;
        }

        GameObjectUtils.SetActiveIfExists(CheckMark, showCheckMark);
    }
}

public class RequirementStatusDialog : BaseDialog
{
    [SerializeField]
    private RequirementStatus[] Requirements;

    [SerializeField]
    private ButtonSymbol Button;

    [SerializeField]
    private GameObject ShowWhenPassed;

    [SerializeField]
    private GameObject ShowWhenFailed;

    public void SetRequirements(string[] requirementIds)
    {
        var requirementTemplates = new List<BasePredicate>();
        // Unknown ids are skipped. A combinator is expanded one level into its child requirements,
        // each shown as its own row.
        foreach(var id in requirementIds)
        {
            var req = Config.Shared.GetRequirementById(id);
            if(req != null)
            {
                if(req is RequirementCombinator)
                {
                    requirementTemplates.AddRange(
                        Array.ConvertAll((req as RequirementCombinator).requirements, r => BasePredicate.Create(r))
                    );
                }
                else
                {
                    requirementTemplates.Add(BasePredicate.Create(req));
                }
            }
        }

        bool allRequirementsPassed = true;
        // Predicates are matched to rows by position. Rows past the last predicate are hidden, and
        // predicates beyond the row count are neither shown nor counted in allRequirementsPassed.
        for(int i = 0; i < Requirements.Length; ++i)
        {
            var uiReqItem = Requirements[i];
            if(uiReqItem != null)
            {
                if(i < requirementTemplates.Count)
                {
                    var template = requirementTemplates[i];

                    bool passed = false;
                    // Without a profile, the row keeps the template id as its text and counts as
                    // failed.
                    var description = template.Template.id; // default if no description
                    if(Session.HasProfile)
                    {
                        RequirementContext context = Session.Instance.RequirementContext;
                        // A null description falls back to the template id.
                        description = template.GetDescription(context) ?? description;
                        passed = template.Evaluate(context);
                    }

                    allRequirementsPassed = passed ? allRequirementsPassed : false;

                    uiReqItem.SetRequirement(description, passed);
                }
                else // no data.. disable
                {
                    uiReqItem.gameObject.SetActive(false);
                }
            }
        }

        // With no resolved requirements, every row is hidden and the passed object shows, since
        // allRequirementsPassed stays true.
        GameObjectUtils.SetActiveIfExists(ShowWhenPassed, allRequirementsPassed);
        GameObjectUtils.SetActiveIfExists(ShowWhenFailed, !allRequirementsPassed);
    }

    /// <summary>
    /// Returns null when the prefab does not load or the dialog cannot be added.
    /// </summary>
    public static RequirementStatusDialog Show(string[] requirementIds)
    {
        var prefabHandle = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.requirementStatusDialog);
        if(prefabHandle == null)
        {
            return null;
        }

        var dlg = RootUI.AddDialogPrefab<RequirementStatusDialog>(prefabHandle);
        if(dlg != null)
        {
            dlg.SetRequirements(requirementIds);
            return dlg;
        }

        return null;
    }
}
