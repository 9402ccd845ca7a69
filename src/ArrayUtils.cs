/*
 * Extension wrappers over System.Array searches, plus mutators that take the array by ref and
 * reallocate it with Array.Resize, so the caller's variable ends up pointing at a new array. A
 * null source in the mutators only logs a warning on the config channel; RemoveFromArrayIf then
 * leaves it untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ArrayUtils
{
	public static void ForEach<T>(this T[] arr, Action<T> action)
	{
		foreach (var item in arr)
		{
			action(item);
		}
	}

	public static IEnumerator<T> GetEnumeratorT<T>(this T[] arr)
	{
		return ((IEnumerable<T>)arr).GetEnumerator();
	}

	public static bool Exists<T>(this T[] arr, System.Predicate<T> match)
	{
		return Array.Exists(arr, match);
	}

	public static T Find<T>(this T[] arr, System.Predicate<T> match)
	{
		return Array.Find(arr, match);
	}

	public static T[] FindAll<T>(this T[] arr, System.Predicate<T> match)
	{
		return Array.FindAll(arr, match);
	}

	public static bool Contains<T>(this T[] arr, T match)
	{
		return Array.IndexOf(arr, match) >= 0;
	}

	public static int IndexOf<T>(this T[] arr, T match)
	{
		return Array.IndexOf(arr, match);
	}

	public static void ClearArray<T>(ref T[] source)
	{
		if (source == null)
			Logger.WarnCh("config", "ClearArray called with null array");

		// Array.Resize on a null reference creates a new empty array, so the caller is left with a
		// zero-length array either way.
		Array.Resize(ref source, 0);
	}

	public static void RemoveIndexFromArray<T>(ref T[] source, int index)
	{
		if (source == null)
			Logger.WarnCh("config", "RemoveFromArray called with null array");

		var newLength = source.Length - 1;

		// Shifts the tail left over the removed slot before truncating: [a,b,c,d] at index 1
		// becomes [a,c,d,d], then [a,c,d]. Removing the last index skips the copy.
		if (index < newLength)
			Array.Copy(source, index + 1, source, index, source.Length - index - 1);

		Array.Resize(ref source, newLength);
	}

	public static void RemoveFromArray<T>(ref T[] source, T toRemove)
	{
		if (source == null)
			Logger.WarnCh("config", "RemoveFromArray called with null array");

		// Only the first occurrence is removed.
		var index = Array.IndexOf(source, toRemove);

		if (index >= 0)
			RemoveIndexFromArray(ref source, index);
	}

	public static void RemoveFromArrayIf<T>(ref T[] source, System.Predicate<T> test)
	{
		if (source == null)
		{
			Logger.WarnCh("config", "RemoveFromArrayIf called with null array");
		}
		else if (test == null)
		{
			Logger.WarnCh("config", "RemoveFromArrayIf called with invalid test");
		}
		else
		{
			var keptCount = 0;

			// Compacts the kept items toward the front in their original order: [1,2,3,4] with an
			// is-even test becomes [1,3].
			for (int i = 0, count = source.Length; i < count; i++)
			{
				if (!test(source[i]))
					source[keptCount++] = source[i];
			}

			Array.Resize(ref source, keptCount);
		}
	}

	public static void RemoveFromArray<T>(ref T[] source, List<T> toRemove)
	{
		if (source == null)
			Logger.WarnCh("config", "RemoveFromArray called with null array");

		if (toRemove == null || toRemove.Count == 0)
			return;

		var remaining = new List<T>(source);

		// List.Remove drops one matching item per entry, so source [a,a,b] minus [a] leaves [a,b].
		for (var i = 0; i < toRemove.Count; i++)
			remaining.Remove(toRemove[i]);

		Array.Resize(ref source, remaining.Count);

		for (var i = 0; i < remaining.Count; i++)
			source[i] = remaining[i];
	}

	public static void AddToArray<T>(ref T[] source, T toAdd)
	{
		if (source == null)
			Logger.WarnCh("config", "AddToArray called with null array");

		// For value types this check never matches, so every value is appended.
		if (toAdd == null)
			return;

		var oldLength = source.Length;
		Array.Resize(ref source, oldLength + 1);
		source[oldLength] = toAdd;
	}

	public static void AddToArray<T>(ref T[] source, T[] toAdd)
	{
		if (source == null)
			Logger.WarnCh("config", "AddToArray called with null array");

		if (toAdd == null || toAdd.Length == 0)
			return;

		var oldLength = source.Length;
		var newLength = source.Length + toAdd.Length;
		Array.Resize(ref source, newLength);
		Array.Copy(toAdd, 0, source, oldLength, toAdd.Length);
	}

	public static void AddToArray<T>(ref T[] source, IEnumerable<T> toAdd)
	{
		// Materialises the sequence and reuses the array overload; List and array arguments bind
		// to their own overloads instead.
		if (toAdd != null)
			AddToArray(ref source, toAdd.ToArray());
	}

	public static void AddToArray<T>(ref T[] source, List<T> toAdd)
	{
		if (source == null)
			Logger.WarnCh("config", "AddToArray called with null array");

		if (toAdd == null || toAdd.Count == 0)
			return;

		var oldLength = source.Length;
		var newLength = source.Length + toAdd.Count;
		Array.Resize(ref source, newLength);

		for (int i = 0, count = toAdd.Count; i < count; i++)
			source[oldLength + i] = toAdd[i];
	}

	public static Array InsertInArray(Array array, object newObject, int position = -1)
	{
		// Works on untyped arrays by reading the element type at runtime.
		var elementType = array.GetType().GetElementType();
		var length = array.GetLength(0);
		var result = Array.CreateInstance(elementType, length + 1);

		// -1 appends at the end. Any other position copies the prefix, places the object, then
		// shifts the rest up one, so [a,b,c] at position 1 gives [a,X,b,c].
		if (position == -1)
		{
			array.CopyTo(result, 0);
			result.SetValue(newObject, length);
		}
		else
		{
			if (position > 0)
				Array.Copy(array, 0, result, 0, position);

			result.SetValue(newObject, position);

			if (position < length)
				result.SetValue(newObject, length);

			Array.Copy(array, position, result, position + 1, length - position);
		}

		return result;
	}
}
