using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Dictionaries and lists in one step: add, remove or fetch-or-create and get the element back;
	/// null-safe emptiness; walks that skip nulls or go backwards.
	/// </summary>
	internal static class CollectionExtensions
	{
		/// <summary>Stores the value under the key (replacing one there) and returns it.</summary>
		internal static TValue AddAndReturn<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			dictionary[key] = value;
			return value;
		}

		/// <summary>Removes the key and returns the value it had, or default when it was not there.</summary>
		internal static TValue RemoveAndReturn<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			TValue value;
			if (dictionary.TryGetValue(key, out value))
			{
				dictionary.Remove(key);
				return value;
			}
			return default(TValue);
		}

		/// <summary>The value under the key; when there is none, the created one, stored under the key.</summary>
		internal static TValue GetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> create)
		{
			TValue value;
			if (!dictionary.TryGetValue(key, out value))
			{
				value = create();
				dictionary[key] = value;
			}
			return value;
		}

		/// <summary>As above, with the key handed to the creator.</summary>
		internal static TValue GetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> create)
		{
			TValue value;
			if (!dictionary.TryGetValue(key, out value))
			{
				value = create(key);
				dictionary[key] = value;
			}
			return value;
		}

		/// <summary>The value under the key updated by update; when there is none, the created one, stored.</summary>
		internal static TValue UpdateOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Action<TValue> update, Func<TValue> create)
		{
			TValue value;
			if (dictionary.TryGetValue(key, out value))
			{
				update(value);
				return value;
			}
			value = create();
			dictionary[key] = value;
			return value;
		}

		/// <summary>Removes every entry that matches and returns how many went.</summary>
		internal static int RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> match)
		{
			var keys = dictionary.Where(match).Select(entry => entry.Key).ToList();
			foreach (var key in keys)
			{
				dictionary.Remove(key);
			}
			return keys.Count;
		}

		/// <summary>The element at the position, when there is one that is not null; else the created one, put there
		/// (the list grows with nulls up to the position).</summary>
		internal static T GetOrCreate<T>(this IList<T> list, int position, Func<T> create) where T : class
		{
			if (position < list.Count && list[position] != null)
			{
				return list[position];
			}
			while (list.Count <= position)
			{
				list.Add(null);
			}
			return list[position] = create();
		}

		/// <summary>Removes the element at the index and returns it.</summary>
		internal static T RemoveAtAndReturn<T>(this IList<T> list, int index)
		{
			var item = list[index];
			list.RemoveAt(index);
			return item;
		}

		/// <summary>Adds the item unless the list holds it already; true when added.</summary>
		internal static bool AddUnique<T>(this IList<T> list, T item)
		{
			if (list.Contains(item))
			{
				return false;
			}
			list.Add(item);
			return true;
		}

		internal static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
		{
			return items == null || !items.Any();
		}

		/// <summary>True when there are no items; a null sequence counts as empty.</summary>
		internal static bool IsEmpty<T>(this IEnumerable<T> items)
		{
			return items == null || !items.Any();
		}

		/// <summary>Index of the first item the match accepts, or -1 when none does.</summary>
		internal static int IndexOf(this System.Collections.IList items, Func<object, bool> match)
		{
			for (int i = 0; i < items.Count; i++)
				if (match(items[i]))
					return i;
			return -1;
		}

		/// <summary>Index of the first item the match accepts, or -1 when none does.</summary>
		internal static int IndexOf<T>(this List<T> items, Predicate<T> match)
		{
			return items.FindIndex(match);
		}

		/// <summary>Inserts the item at the index (appended when the index is past the end) and returns it.</summary>
		internal static T Add<T>(this List<T> items, int index, T item)
		{
			items.Insert(Math.Max(0, Math.Min(index, items.Count)), item);
			return item;
		}

		/// <summary>Calls the action for each item that is not null.</summary>
		internal static void ForEachNotNull<T>(this IEnumerable<T> items, Action<T> action) where T : class
		{
			foreach (var item in items.ToList())
			{
				if (item != null)
				{
					action(item);
				}
			}
		}

		/// <summary>Calls the action with index and item from the last element down to the one at downTo, so the
		/// action may remove the element it is given.</summary>
		internal static void ForEachReverse<T>(this IList<T> list, Action<int, T> action, int downTo = 0)
		{
			for (int i = list.Count - 1; i >= downTo; i--)
			{
				action(i, list[i]);
			}
		}
	}
}
