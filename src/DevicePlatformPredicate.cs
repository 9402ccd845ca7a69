/*
 * Passes only when the app runs on the platform named by the requirement, and only iOS and Android
 * can ever pass.
 */
using System;
using com.torvinex.wolf.config;

//=================================================================================================

public class DevicePlatformPredicate : Predicate<DevicePlatformRequirement>
{
    //--------------------------------------------------------------------------------------------------

	public DevicePlatformPredicate(DevicePlatformRequirement requirement) : base(requirement)
	{}
	
    //--------------------------------------------------------------------------------------------------

	public override bool Evaluate(RequirementContext context)
	{
		// StandAlone, UnknownPlatform and any other value fail. Editor runs report editor
		// platforms, so they match neither iOS nor Android.
		switch(template.Platform)
		{
			case DevicePlatform.IOS:
				return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer;
			case DevicePlatform.Android:
				return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android;
			case DevicePlatform.StandAlone:
			case DevicePlatform.UnknownPlatform:
			default:
				return false;
		}
	}
}
