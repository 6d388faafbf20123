/*
 * Stateless extension helpers used across the namespace: flattening a GPL tree, null-tolerant
 * hashing, formatted StringBuilder lines, random ordering, type and string checks, conversion
 * through TypeDescriptor, and JToken path lookup. Each method stands alone.
 */
using Pelvedor;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace A
{
    internal static class CommonExtensions
	{
        /// <summary>
        /// Depth-first, with each parent before its children; excludeSelf only drops the starting
        /// item, since recursive calls pass false. A child is followed only when its Parent is this
        /// very item, compared by reference. For A with children B (Parent A) and C (Parent
        /// elsewhere), the result is A followed by B's subtree.
        /// </summary>
        internal static List<GPL> Flatten(this GPL item, bool excludeSelf = false)
		{
			if (item == null)
			{
				return null;
			}
			var items = new List<GPL>();
			if (!excludeSelf)
			{
				items.Add(item);
			}
			if (item.Children != null && item.Children.Count > 0)
			{
				item.Children.ForEach(child =>
				{
					if ((object)child.Parent == (object)item)
					{
						items.AddRange(child.Flatten(false));
					}
				});
			}
			return items;
		}
		
		internal static int GetSafeHashCode(this object value)
		{
			if (value == null)
			{
				return 0;
			}
			return value.GetHashCode();
		}
		
		internal static StringBuilder AppendFormatLine(this StringBuilder builder, string format, params object[] args)
		{
			PEL.Q("builder", builder);
			StringBuilder stringBuilder = builder.AppendLine(string.Format(format, args));
			return builder;
		}
		
		/// <summary>
		/// Each element gets a random sort key; the query is deferred, so every enumeration draws
		/// new keys and can give a different order.
		/// </summary>
		internal static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
		{
			var random = new Random();
			return from q in source
				orderby random.Next()
				select q;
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
		/// Only NotSupportedException is turned into null; other converter exceptions reach the
		/// caller.
		/// </summary>
		internal static object ConvertTo(this object value, Type type)
		{
			object result;
			try
			{
				result = System.ComponentModel.TypeDescriptor.GetConverter(type).ConvertFrom(value);
			}
			catch (NotSupportedException)
			{
				result = null;
			}
			return result;
		}
		
		/// <summary>
		/// True when source is one of the types or a base type or interface of one, e.g.
		/// typeof(object) matches typeof(string).
		/// </summary>
		internal static bool IsAnyOf(this Type source, params Type[] types)
		{
			PEL.Q("Source", source);
			PEL.Q(types);
			
			foreach (Type type in types)
			{
				if (source.Equals(type) || source.IsAssignableFrom(type))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Characters that are neither upper nor lower case pass, so "" and "A1-" both give true;
		/// IsAllLower follows the same rule.
		/// </summary>
		public static bool IsAllUpper(this string value)
		{
			for (int i = value.Length; i > 0; i--)
			{
				if (char.IsLower(value[i-1]))
				{
					return false;
				}
			}
			return true;
		}

		public static bool IsAllLower(this string value)
		{
			for (int i = value.Length; i > 0; i--)
			{
				if (char.IsUpper(value[i-1]))
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// A path containing a space is wrapped as ['...'] so the whole string is read as one
		/// property name, e.g. "first name" becomes ['first name'].
		/// </summary>
		public static JToken GetToken(this JToken source, string path)
		{
			var token = path;
			
			if (token.Contains(' '))
			{
				token=string.Format("['{0}']", token);
			}
			return source.SelectToken(token);
		}
    }
}
