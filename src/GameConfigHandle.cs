/*
 * Wraps the game configuration held by the base handle. Baked resource paths are lowercased, and
 * the cache counts as expired when the app version changes. Outside headless sessions, each config
 * passed to Set has its Unity asset and bundle arrays replaced by the baked config's, and two
 * private fields are nulled by reflection. A profile requirement for alliance membership is
 * cached, found in or appended to the config's requirements, and dropped on every Set so the next
 * call searches the new data.
 */
using System;
using com.torvinex.wolf.config;
using raksha;


public class GameConfigHandle : ConfigHandle<GameConfig> {
	
	private ProfileRequirement inAllianceRequirement;

    public GameConfigHandle(RakshaRoot root)
        : base(root)
    {
        new StringKeyStringValuePair();
    }

	public override string GetBakedResourcePath () {
		return base.GetBakedResourcePath().ToLower();
	}

	protected override bool IsCacheExpired () {
		return App.Instance.DidAppVersionChange();
	}
	
	public override void Set (GameConfig config) {
		// Cleared before base.Set so a requirement found in the previous config is never returned
		// for the new one.
		inAllianceRequirement = null;
		
		base.Set(config);

        if (!Session.IsHeadless)
        {
            GameConfig baked = BakedConfig;

            if (_data != null && baked != null)
            {
                _data.unityAssets = baked.unityAssets;
                _data.unityAssetBundles = baked.unityAssetBundles;
                ClearPrivateField("unityAssetsById", _data);
                ClearPrivateField("unityAssetBundlesById", _data);
            }
        }
	}


    private void ClearPrivateField(string fieldName, object instance)
    {
        // The field must exist as a non-public instance field of the runtime type; otherwise
        // GetField yields null and SetValue throws.
        var fieldInfo = instance.GetType().GetField(fieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic); 
        fieldInfo.SetValue(instance, null);
    }

	public ProfileRequirement GetOrCreateInAllianceRequirement () {
		if (inAllianceRequirement == null) {
			// Matches a ProfileRequirement that needs an alliance, doesn't care about flag or
			// name, and has no registered condition.
			inAllianceRequirement = (ProfileRequirement)ArrayUtils.Find(Data.requirements, (RequirementTemplate r) => {
				ProfileRequirement pr = r as ProfileRequirement;
                
				return pr != null && pr.hasAlliance == BooleanOrDontCare.True &&
						pr.hasFlag == BooleanOrDontCare.DontCare &&
						pr.hasName == BooleanOrDontCare.DontCare &&
						pr.registered == null;
			});

			if (inAllianceRequirement == null) {
				// The id is the current tick count as a string, and appending to Data.requirements
				// lets later searches on this config find it.
				ArrayUtils.AddToArray(ref Data.requirements, inAllianceRequirement = new ProfileRequirement {
						id = DateTime.Now.Ticks.ToString(),
						hasAlliance = BooleanOrDontCare.True,
						hasFlag = BooleanOrDontCare.DontCare,
						hasName = BooleanOrDontCare.DontCare
				});
				
				Logger.WarnCh("config", "Failed to find in-alliance requirement, so made our own - " + inAllianceRequirement.id);
			}
		}
		
		return inAllianceRequirement;
	}	
}
