/// <summary>
/// Fields named after the attribution JSON keys, filled by Attribution through JsonFx; Attribution
/// reads only promoCode.
/// </summary>
public class AttributionData
{
	public string user_agent;
	public string date;
	public long timestamp;
	public string network;
	public string network_id;
	public string network_key;
	public string legacy_tracker_id;
	public string campaign;
	public string tier;
	public string tracker;
	public string tracker_id;
	public string site;
	public string country;
	public string attribution_action;
	public string promoCode;
	public string ko_click_id;
}
