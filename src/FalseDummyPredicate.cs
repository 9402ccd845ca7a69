/*
 * A predicate that always fails with a fixed message. Its Act shows that message in a dialog with
 * an OK button and reports Cancelled when the dialog is declined. It has no template and a
 * constant id.
 */
using System;
using com.torvinex.wolf.config;

internal class FalseDummyPredicate : BasePredicate
{
    private string message;

    public FalseDummyPredicate(string message)
    {
        this.message = message;
    }

    public override bool Evaluate(RequirementContext context)
    {
        return false;
    }

    public override string GetShortMessage(RequirementContext context)
    {
        return message;
    }

    public override void Act(RequirementContext context, Action<RequirementActionResult> callback)
    {
        var requirement = new RequirementDialogData();
        requirement.Title = GetShortMessage(context);

        requirement.CTA = Lang.Tran("button-ok");

        requirement.Callback = delegate (bool actioned)
        {
            var actionResult = new RequirementActionResult();
            actionResult.Cancelled = !actioned;
            callback(actionResult);
        };

        RequirementDialog.Show(requirement);
    }

    public override string GetId()
    {
        return "FalseDummyPredicate";
    }

    /// <summary>
    /// No template backs this predicate, so callers reading Template get null.
    /// </summary>
    public override RequirementTemplate Template
    {
        get { return null; }
    }
}
