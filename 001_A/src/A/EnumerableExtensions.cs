/*
 * Extension helpers for widget trees, strings, types, JSON paths and random ordering. Flatten
 * walks an ApplicationItem tree depth-first through FlattenClosure, which calls Flatten again for
 * each child. RandomKey backs Shuffle with one Random that is shared and used under a lock.
 */
using Pelvedor;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace A
{
    internal static partial class EnumerableExtensions
    {
        /// <summary>
        /// One instance serves every caller, and RandomKey locks on it because Random is not
        /// thread-safe.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// Returns the root, unless excludeSelf is set, followed by each subtree in pre-order. A
        /// null root gives null rather than an empty list. excludeSelf applies only to the root,
        /// because children are flattened with false.
        /// </summary>
        internal static List<ApplicationItem> Flatten(this ApplicationItem widget, bool excludeSelf = false)
        {
            FlattenClosure closure = new FlattenClosure();
            closure.Root = widget;
            if (closure.Root == null)
            {
                return null;
            }
            closure.Result = new List<ApplicationItem>();
            if (!excludeSelf)
            {
                closure.Result.Add(closure.Root);
            }
            if (closure.Root.Children != null)
            {
                if (closure.Root.Children.Count > 0)
                {
                    closure.Root.Children.ForEach(new Action<ApplicationItem>(closure.AddDescendants));
                }
            }
            return closure.Result;
        }
        internal static int SafeHashCode(this object value)
        {
            if (value == null)
            {
                return 0;
            }
            return value.GetHashCode();
        }
        internal static StringBuilder AppendFormatLine(this StringBuilder builder, string format, params object[] args)
        {
            Guard.NotNull(UXG.I(465108), builder);
            builder.AppendLine(string.Format(format, args));
            return builder;
        }
        /// <summary>
        /// Each element gets a random int as its sort key. OrderBy is deferred, so enumerating the
        /// result again produces a new order.
        /// </summary>
        internal static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
        {
            return 
                Enumerable.OrderBy(source, new Func<T, int>(EnumerableExtensions.RandomKey<T>));
        }
        internal static void IfNotEmpty(this string value, Action<string> action)
        {
            if (action == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(value))
            {
                action(value);
            }
        }
        /// <summary>
        /// Returns null when the converter raises NotSupportedException. Any other exception from
        /// the conversion propagates to the caller.
        /// </summary>
        internal static object ConvertTo(this object value, Type type)
        {
            try
            {
                return TypeDescriptor.GetConverter(type).ConvertFrom(value);
            }
            catch (NotSupportedException)
            {
            }
            return null;
        }
        /// <summary>
        /// True when type equals a candidate or is assignable from it, meaning the candidate
        /// derives from or implements type. typeof(Stream).IsAnyOf(typeof(MemoryStream)) is true,
        /// while typeof(MemoryStream).IsAnyOf(typeof(Stream)) is false.
        /// </summary>
        internal static bool IsAnyOf(this Type type, params Type[] candidates)
        {
            Guard.NotNull(UXG.I(82667), type);
            OQI.J(candidates);
            for (int index = 0; index < candidates.Length; )
            {
                Type candidate;
                // The index advances only when neither test matches, so a match returns before the
                // increment.
                if (!type.Equals(candidate = candidates[index]))
                {
                    if (!type.IsAssignableFrom(candidate))
                    {
                        index++;
                        continue;
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only lower-case letters fail the test, so digits, punctuation and the empty string pass:
        /// "A1-B" returns true. IsLowerCase mirrors this with upper-case letters.
        /// </summary>
        public static bool IsUpperCase(this string text)
        {
            int length = text.Length;
            int index = 0;
            while (index < length)
            {
                if (char.IsLower(text[index]))
                    return false;
                index++;
            }
            return true;
        }
        public static bool IsLowerCase(this string text)
        {
            int length = text.Length;
            int index = 0;
            while (index < length)
            {
                if (char.IsUpper(text[index]))
                    return false;
                index++;
            }
            return true;
        }
        public static JToken SelectPath(this JToken token, string path)
        {
            string selector = path;
            // A path containing a space is wrapped in a format string before it reaches
            // SelectToken. Paths without spaces pass through unchanged.
            if (selector.Contains(' '))
            {
                selector = string.Format(UXG.I(465113), selector);
            }
            return token.SelectToken(selector);
        }
        private static int RandomKey<T>(T item)
        {
            lock (random)
            {
                return random.Next();
            }
        }
        private sealed class FlattenClosure
        {
            public List<ApplicationItem> Result;
            public ApplicationItem Root;
            public FlattenClosure()
            {
            }
            public void AddDescendants(ApplicationItem child)
            {
                // Only children whose Parent points back at this root are included. Any other
                // entry in Children is skipped together with its subtree.
                if (child.Parent == this.Root)
                {
                    this.Result.AddRange(EnumerableExtensions.Flatten(child, false));
                }
            }
        }
    }
}
