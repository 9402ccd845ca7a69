/*
 * Picks items at random in proportion to their integer weights. The constructor sorts the items by
 * weight and stores running totals, and Evaluate draws a number in 1..total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class DropTable<T>
{
	List<TableEntry> sortedEntries;

	public DropTable(IEnumerable<T> sourceItems, Func<T, int> chanceGetter)
	{
		sortedEntries = new List<TableEntry>();

		foreach (var item in sourceItems)
		{
			sortedEntries.Add(new TableEntry { item = item });
		}

		// sort the entries from smallest to greatest
		sortedEntries.Sort((l, r) => chanceGetter(l.item) - chanceGetter(r.item));

		var i = 0; // temporary counter
		for (var index = 0; index < sortedEntries.Count; index++)
		{
			var entry = sortedEntries[index];
			// Entries are reference objects, so this writes the running total into the list
			// itself, e.g. weights 1 and 3 give totals 1 and 4.
			entry.cumulativeChance = i = chanceGetter(entry.item) + i;
		}
	}

	public T Evaluate()
	{
		// Range's upper bound is exclusive, so adding 1 gives 1..total. With totals 1 and 4, a
		// roll of 1 picks the first item and 2 to 4 pick the second.
		var chance = UnityEngine.Random.Range(0, sortedEntries[sortedEntries.Count - 1].cumulativeChance) + 1;

		foreach (var entry in sortedEntries)
		{
			if (chance <= entry.cumulativeChance)
			{
				return entry.item;
			}
		}

		return sortedEntries[sortedEntries.Count - 1].item;
	}

	class TableEntry
	{
		public T item;
		public int cumulativeChance;
	}
}
