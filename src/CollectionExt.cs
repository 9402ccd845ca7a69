using System.Collections.Generic;

public static class CollectionExt
{
	/// <summary>
	/// Converts an Dictionary&lt;string, List&lt;string&gt;&gt; to a Dictionary&lt;string, List&lt;string&gt;&gt; (maps go in opposite directions)
	/// </summary>
	/// <returns>flipped map</returns>
	public static Dictionary<U, List<T>> FlipMultiMap<T, U>(this Dictionary<T, List<U>> inputDictionary)
	{
		var outputMap = new Dictionary<U, List<T>>();

		foreach (var keyAndValue in inputDictionary)
		{
			if (keyAndValue.Value != null)
			{
				foreach (var value in keyAndValue.Value)
				{
					outputMap.Ensure(value).Add(keyAndValue.Key);
				}
			}
		}
		return outputMap;
	}

	/// <summary>
	/// Same as the list version, but a key appears once per value.
	/// </summary>
	public static Dictionary<U, HashSet<T>> FlipMultiMap<T, U>(this Dictionary<T, HashSet<U>> inputDictionary)
	{
		var outputMap = new Dictionary<U, HashSet<T>>();

		foreach (var keyAndValue in inputDictionary)
		{
			if (keyAndValue.Value != null)
			{
				foreach (var value in keyAndValue.Value)
				{
					outputMap.Ensure(value).Add(keyAndValue.Key);
				}
			}
		}

		return outputMap;
	}

	/// <summary>
	/// Returns the stored value, first adding a new V under the key if absent, so callers can fill
	/// it in place.
	/// </summary>
	public static V Ensure<K, V>(this Dictionary<K, V> dict, K key) where V : new()
	{
		V val;
		if (!dict.TryGetValue(key, out val))
		{
			dict.Add(key, val = new V());
		}

		return val;
	}

	/// <summary>
	/// Save version of <see cref="HashSet<K>.UnionWith"/>, calls Add for all items rather than accessing MemberWise layout.
	/// Should be used in situations where the hashset may expand during the operation.
	/// </summary>
	public static void AddRange<K>(this HashSet<K> set, IEnumerable<K> toAdd)
	{
		foreach (var item in toAdd)
		{
			set.Add(item);
		}
	}
}
