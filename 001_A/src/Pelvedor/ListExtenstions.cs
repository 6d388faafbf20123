using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Extension methods for IEnumerable
	/// </summary>
	internal static class ListExtenstions
	{
		/// <summary>
		/// Distincts by specified key selector.
		/// </summary>
		/// <typeparam name="TSource">The type of the t source.</typeparam>
		/// <typeparam name="TKey">The type of the t key.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="keySelector">The key selector.</param>
		/// <returns>A filtered query.</returns>
		internal static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			// Keeps the first element seen for each key and preserves source order. The work is
			// done lazily during enumeration.
			HashSet<TKey> seenKeys = new HashSet<TKey>();
			foreach (TSource element in source)
			{
				if (seenKeys.Add(keySelector(element)))
				{
					yield return element;
				}
			}
		}

		/// <summary>
		/// Trace a diagnostic.
		/// </summary>
		/// <param name="log">The log.</param>
		/// <param name="msg">The message.</param>
		/// <param name="args">The args.</param>
		internal static void Add(this IList<string> log, string msg, params object[] args)
		{
			// With no args, msg is added verbatim, so braces in it are not treated as
			// placeholders.
			if (args == null)
			{
				log.Add(msg);
				return;
			}

			log.Add(string.Format(msg, args));
		}

		/// <summary>
		/// Adds a message to log if the condition is true.
		/// </summary>
		/// <param name="log">Log to add to.</param>
		/// <param name="condition">Condition to math.</param>
		/// <param name="msg">Diag message.</param>
		/// <param name="args">Args in diag message.</param>
		internal static void AddIf(this IList<string> log, bool condition, string msg, params object[] args)
		{
			if (condition)
			{
				log.Add(msg, args);
			}
		}

		/// <summary>
		/// Adds the specified value to the list.
		/// </summary>
		/// <typeparam name="T">The Type of the Set to create a list.</typeparam>
		/// <param name="instance">The list instance.</param>
		/// <param name="condition">The condition to match for the value being added.</param>
		/// <param name="value">The value to add.</param>
		/// <returns>The instance.</returns>
		internal static List<T> AddIf<T>(this List<T> instance, bool condition, T value)
		{
			Arg.NotNull("instance", instance);
			if (condition)
			{
				instance.Add(value);
			}
			return instance;
		}
	}
}
