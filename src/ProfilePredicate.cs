/*
 * Checks tri-state profile conditions: a valid name, a flag, alliance membership and an optional
 * window on registration age. The name, flag and alliance checks read the context profile. The
 * registration window reads the session profile against server time. Messages are produced only
 * when alliance membership is constrained.
 */
using System;
using com.torvinex.wolf.config;

public class ProfilePredicate : Predicate<ProfileRequirement>
{
    public ProfilePredicate(ProfileRequirement requirement) : base(requirement)
    {
        
    }

    public override bool Evaluate(RequirementContext context)
    {
        var profile = context.Profile;
        // The registration window is checked only when one is configured and a session profile
        // exists; otherwise that check is skipped rather than failed.
        if (this.template.registered != null && Session.HasProfile)
        {
            var registrationTime = DateUtils.UnixTimeStampToDateTime(Session.Instance.Profile.RegistrationTime);
            if (!IsSuccessRegistered(registrationTime))
                return false;
        }

        return IsSuccess(this.template.hasName, PlayerInfo.IsNameValid(profile.Name)) &&
               IsSuccess(this.template.hasFlag, profile.Info.Flag != null) &&
               IsSuccess(this.template.hasAlliance, profile.AllianceMembership != null);
    }

    /// <summary>
    /// Any duration type not listed here maps to zero, which puts the bound at the current server
    /// time.
    /// </summary>
    private TimeSpan DurationToTimespan(Duration duration)
    {
        switch (duration.type)
        {
            case DurationType.Hours:
                return TimeSpan.FromHours(duration.amount);
            case DurationType.Milliseconds:
                return TimeSpan.FromMilliseconds(duration.amount);
            case DurationType.Minutes:
                return TimeSpan.FromMinutes(duration.amount);
            case DurationType.Seconds:
                return TimeSpan.FromSeconds(duration.amount);
        }

        return TimeSpan.Zero;
    }

    /// <summary>
    /// Each bound is now minus its duration: newerThan needs registration at or after that point,
    /// olderThan at or before it. With 24 hours on both, an account registered 3 hours ago passes
    /// newerThan and fails olderThan. A missing bound counts as satisfied.
    /// </summary>
    private bool IsSuccessRegistered(DateTime registrationTime)
    {
        var newerThanSatisfied = true;
        var olderThanSatisfied = true;
        var registered = this.template.registered;
        if (registered != null)
        {
            
            if (registered.newerThan != null)
            {
                var diff = DurationToTimespan(this.template.registered.newerThan);
                var newerThan = ServerTime.Instance.GetCurrentTime().Subtract(diff);
                newerThanSatisfied = newerThan <= registrationTime;

            }
            if (registered.olderThan != null)
            {
                var diff = DurationToTimespan(this.template.registered.olderThan);
                var olderThan = ServerTime.Instance.GetCurrentTime().Subtract(diff);
                olderThanSatisfied = olderThan >= registrationTime;
            }
        }
        return newerThanSatisfied && olderThanSatisfied;
    }

    /// <summary>
    /// True requires the client-side condition to hold and False requires it not to hold. DontCare
    /// always passes.
    /// </summary>
    private bool IsSuccess(BooleanOrDontCare v, bool client)
    {
        const bool server = true;

        if (v == BooleanOrDontCare.True)
            return client == server;
        if (v == BooleanOrDontCare.False)
            return client != server;

        return true;
    }

    private bool Matters(BooleanOrDontCare v)
    {
        return v != BooleanOrDontCare.DontCare;
    }

    /// <summary>
    /// Only an alliance constraint yields a message; this returns null when the constraint is on
    /// name or flag alone.
    /// </summary>
    public override string GetShortMessage(RequirementContext context)
    {
        if (Matters(this.template.hasAlliance))
            return Lang.Tran("alliance-required", "You need to be in an alliance.");

        return null;
    }

    public override string GetDescription(RequirementContext context)
    {
        if (Matters(this.template.hasAlliance))
            return Lang.Tran("alliance-required-description", "Join an alliance");

        return null;
    }
}
