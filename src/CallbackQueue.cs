using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CallbackQueue<CallbackType> where CallbackType : class 
{
	class IndexedAction : IComparable<IndexedAction>
	{
		public string id;
		public int priority;
		internal int sequence;
		public CallbackType action;

		public override bool Equals(System.Object obj)
		{
			// If parameter is null return false.
			IndexedAction other = obj as IndexedAction;

			if (other != null)
			{
				// return true if they have the same id
				if (!string.IsNullOrEmpty(id) && (id == other.id))
					return true;

				// or the same callback object
				if (other.action == action)
					return true;

				return false;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public int CompareTo(IndexedAction other)
		{
			var res = 0;

			// ignore equal id
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(other.id) || id != other.id)
			{
				// otherwise order by priority, then by sequence
				res = priority - other.priority;
				if (res == 0)
				{
					res = sequence - other.sequence;
				}
			}

			return res;
		}
	}

	/// <summary>
	/// Key and value are the same object; the list serves as a sorted set.
	/// </summary>
	readonly SortedList<IndexedAction, IndexedAction> actions = new SortedList<IndexedAction, IndexedAction>();

	int sequence;

	public CallbackType Dequeue()
	{

		CallbackType callback = null;

		// Entries holding a null callback are removed and skipped.
		while ((actions.Count > 0) && callback == null)
		{
			KeyValuePair<IndexedAction, IndexedAction> first = actions.FirstOrDefault();

			if (first.Key != null)
			{
				actions.Remove(first.Key);

				callback = first.Key.action;
			}
		}

		return callback;
	}

	public void Enqueue(CallbackType callback, int priority, string id)
	{
		var actionStore = new IndexedAction()
		{
			id = id,
			action = callback,
			priority = priority,
			sequence = sequence ++
		};

		// Duplicate detection matches only on a shared id; sequence keeps
		// other entries distinct.
		if (string.IsNullOrEmpty(id) || !actions.Keys.Any(k => k.id == id))
		{
			actions.Add(actionStore, actionStore);
		}
		else
		{
			Logger.Warn("Dropping callback " + id + " because already queued");
		}
	}

	public int Count { get{ return actions.Count; } }
}
