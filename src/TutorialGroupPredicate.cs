/*
 * Passes only when the context profile is a UserProfile whose info carries the tutorial group
 * named by the requirement; other profile types fail.
 */
using System;

using com.torvinex.wolf.config;

public class TutorialGroupPredicate : Predicate<TutorialGroupRequirement> {
    public TutorialGroupPredicate(TutorialGroupRequirement requirement) :
        base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context) {
        return context.Profile is UserProfile &&
              ((UserProfile)context.Profile).Info.TutorialGroup == template.tutorialGroup;
    }
}
