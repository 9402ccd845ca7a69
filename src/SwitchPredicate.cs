/*
 * Tests a story switch on the context's profile against a required on/off value, and lets callers
 * re-run that test whenever the session profile's switches change.
 */
using System;

using com.torvinex.wolf.config;

public class SwitchPredicate : Predicate<SwitchRequirement> {
    public SwitchPredicate(SwitchRequirement requirement) :
        base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context) {
        if (context == null ||
            context.Profile == null ||
            context.Profile.Info == null ||
            !(template is SwitchRequirement)) {
            return false;
        }

        // Comparing with template.value lets one requirement demand that a switch be set (true) or
        // unset (false).
        return context.Profile.Info.HasSwitch(template.switchId_id) == template.value;
    }

    public override void AttachUserRecheck(Action recheck) {
        // Without a session profile nothing is subscribed, and detaching must pass the same
        // delegate for the -= to remove it.
        if (Session.HasProfile) {
            Session.Instance.Profile.Info.SwitchesChanged += recheck;
        }
    }

    public override void DetachUserRecheck(Action recheck) {
        if (Session.HasProfile) {
            Session.Instance.Profile.Info.SwitchesChanged -= recheck;
        }
    }

    public override string GetShortMessage(RequirementContext context) {
        return Lang.Tran("require-switch", "Story progress required");
    }
}
