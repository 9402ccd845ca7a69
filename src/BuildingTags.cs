/// <summary>
/// Holds the tag strings found on entity templates. The named constants are the ones code checks
/// directly, and AllTags lists them along with the tags kept only as literals.
/// </summary>
public static class BuildingTags
{
	public const string Castle = "castle";
	public const string Wall = "wall";
	public const string NotMovable = "notMovable";
	public const string FallbackManaSink = "fallbackManaSink";
	public const string NotSelectableByAttacker = "notSelectableByAttacker";
	
	public static string[] AllTags = 
	{
		Castle, 
		Wall,
		"notwall",
		"ground",
		NotMovable,
		FallbackManaSink,
		NotSelectableByAttacker,
		"defence",
		"resource",
		"hidden",
		"deployable",
		"buffable",
		"outpost",
		"dronepad"
	};
}
