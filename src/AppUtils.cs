/*
 * Shared static helpers: Unity object lifetime, clamped and fallback lookups, a procedurally
 * filled test texture, and version strings. CompareVersions and GetSprintName both parse through
 * ParseVersion, so a non-numeric part counts as 0 in both. Both rate-game methods read the same
 * config link and treat an empty result as absent.
 */
using com.torvinex.wolf.config;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Random = System.Random;


public static class AppUtils
{
	public static T ElementAtClamped<T>(this ICollection<T> collection, int index)
	{
		// Clamps the index first, so -5 returns the first element and 99 on a three-item
		// collection returns the last.
		return collection.ElementAt(Mathf.Clamp(index, 0, collection.Count - 1));
	}

	public static T GetOrCreateStaticGameObject<T>(string gameObjectName) where T: Component
	{
		// The leading slash limits the search to root-level objects with this name.
		var item = GameObject.Find("/" + gameObjectName);
		T result = null;

		if (item) {
			result = item.GetComponent<T>();
		}
		else {
			item = new GameObject(gameObjectName);
		}

		// Adds the component and marks the object persistent when it was just created or lacked
		// the component. A found object that already has the component is returned as it is,
		// without being marked again.
		if (item && !result)
		{
			result = item.AddComponent<T>();

			GameObject.DontDestroyOnLoad(item);
		}

		return result;
	}

	public static void Destroy<T>(T obj) where T : Component
	{
		var go = obj.gameObject;

		// Destroy takes effect at the end of the frame, so the rename stops name lookups in the
		// meantime, such as the one in GetOrCreateStaticGameObject, from matching the dying
		// object.
		go.name = "_ZZ_Destroyed_" + go.name + "_ZZ_DESTROYED_";

		GameObject.Destroy(go);
	}

	public static Texture2D GenerateRandomTexture()
	{
		var t = new Texture2D(128, 128);
		var pixels = new Color32[64 * 64 * 4];
		var colors = new Color32[7];

		for (var i = 0; i < colors.Length; ++i) {
			colors[i] = new Color32((byte) UnityEngine.Random.Range(0, 256), (byte) UnityEngine.Random.Range(0, 256), (byte) UnityEngine.Random.Range(0, 256), (byte) UnityEngine.Random.Range(0, 256));
		}

		var currIndex = 0;

		for (uint x = 0; x < t.width; ++x) {
			var xOffset = (x & 1) << 6;
			var xShift = x >> 1;

			for (uint y = 0; y < t.height; ++y) {
				var yOffset = (y & 1) << 6;
				var yShift = y >> 1;
				var background = colors[currIndex];
				// Each pixel adds the previous palette entry into the next one with byte
				// wraparound and stores the sum back, so the seven colours keep drifting.
				currIndex = (currIndex + 1) %colors.Length;
				var current = colors[currIndex];
				current.r += background.r;
				current.g += background.g;
				current.b += background.b;
				current.a += background.a;

				// The 64*64*4 buffer holds 128x128 pixels. Each coordinate's low bit picks a
				// 64-wide half and the rest of its bits give the offset, so x=3, y=2 lands at row
				// 65, column 1, index 8321.
				pixels[((xOffset + xShift) << 7) + yOffset + yShift] = current;
				colors[currIndex] = current;
			}
		}

		t.SetPixels32(pixels);

		return t;
	}

	public static void MarkNoICloud(string path)
	{}

	//returns the last element before the predicate first fails. Ex. collection = {1,2,3} predicate = (val) => { return val < 3; } return=2;
	public static T GetElementAtLastPassedPredicate<T>(T[] elements, System.Predicate<T> predicate)
	{
		var currentItem = elements[0];

		foreach (var item in elements)
		{
			if (!predicate(item))
				break;

			currentItem = item;
		}

		return currentItem;
	}

	public static T GetFromMainOrFallback<T>(IList<T> main, IList<T> fallback, int index) where T : class
	{
		var returnValue = default(T);

		if (index < main.Count)
			returnValue = main[index];

		// A null entry in main, or an index past its end, falls through to fallback; the result is
		// null when neither list has a value.
		if (returnValue == null && index < fallback.Count)
			returnValue = fallback[index];

		return returnValue;
	}
	
	public static bool HasRateGameURL()
	{
		return !string.IsNullOrEmpty(ConfigUtils.Resolve(Config.Globals.rateGameLink));
	}

	public static void GoToRateGameURL()
	{
		var rateGameUrl = ConfigUtils.Resolve(Config.Globals.rateGameLink);
		if (!string.IsNullOrEmpty(rateGameUrl))
			Application.OpenURL(rateGameUrl);
	}

	public static bool IsValid(this Quaternion quat)
	{
		return quat.x != 0 || quat.y != 0 || quat.z != 0 || quat.w != 0;
	}

	public static int CompareVersions(string version1str, string version2str)
	{
		var version1 = ParseVersion(version1str);
		var version2 = ParseVersion(version2str);

		for (var i = 0; i < version1.Length && i < version2.Length; i++)
		{
			// A positive result means version2 is newer: "1.2.3" against "1.4" returns 4 - 2 = 2.
			var result = version2[i] - version1[i];
			if (result != 0)
				return result;
		}

		// When the shared prefix is equal, the longer string counts as newer, so "1.2" against
		// "1.2.0" returns 1.
		return version2.Length - version1.Length;
	}

	public static int[] ParseVersion(string versionStr)
	{
		return Array.ConvertAll(versionStr.Trim().Split('.'), (str) => {
			int value;
			int.TryParse(str, out value);

			return value;
		});
	}

	public static SprintName GetSprintName(string versionStr)
	{
		var versionParts = ParseVersion(versionStr);
		var sprintName = SprintName.Unknown;

		// The second number picks the sprint: "1.18.4" gives Chromedome, and values outside the
		// enum give Unknown.
		if (versionParts != null && versionParts.Length > 1 && Enum.IsDefined(typeof(SprintName), versionParts[1]))
		{
			sprintName = (SprintName)versionParts[1];
		}

		return sprintName;
	}

	public enum SprintName
	{
		Unknown = 0,
		Afterburner = 16,
		Bonecrusher = 17,
		Chromedome = 18,
		Devastator = 19,
		Eject = 20,
		Fastlane = 21,
		Galvatron = 22,
		Huffer = 23,
		Inferno = 24,
	}
}
