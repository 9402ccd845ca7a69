/*
 * Checks the device's country against the requirement's allowed country states.
 */
using System;
using com.torvinex.wolf.config;
using comms;

//=================================================================================================

public class CountryPredicate : Predicate<CountryRequirement>
{
    //--------------------------------------------------------------------------------------------------

	public CountryPredicate(CountryRequirement requirement) : base(requirement)
	{}

    //--------------------------------------------------------------------------------------------------
	
	public override bool Evaluate(RequirementContext context)
	{
		// The two-letter ISO 3166 country code is mapped to a locale code, and LiveConfigHandle
		// decides whether it is valid for the template's states. The context is not used.
		var locale = LocaleKeyMap.GetLocaleCode(SyncCommand.GetCountryCode2LetterIso3166());

		var matched = LiveConfigHandle.CountryValid(locale, template.countryStates);
    	
        return matched;
	}
}
