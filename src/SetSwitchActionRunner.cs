/*
 * Sets a profile switch; only when the value changes does it track a tutorial.switch analytics
 * event and invalidate the session context.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class SetSwitchActionRunner
{
	public void Run(SetSwitchAction action)
	{
		var key = action.key_id;
		var value = action.value;
		var changed = Session.Instance.Profile.Info.SetSwitch(key, value);
		if (changed)
		{
			var event_name = "tutorial.switch";
			var parameters = new Dictionary<string,string>();
			parameters.Add("ig_item_group", key);
			parameters.Add("ig_item", value.ToString());
			Analytics.TrackEvent(event_name, parameters);

			Session.Instance.Context.InvalidateContext();
		}
	}
}
