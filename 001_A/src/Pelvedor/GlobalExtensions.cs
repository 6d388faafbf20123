using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pelvedor
{
	internal static class GlobalExtensions
	{
		/// <summary>
		/// Returns the subtree in depth-first pre-order, with the root included unless excludeRoot
		/// is set. Returns null for a null instance.
		/// </summary>
		internal static List<ApplicationItem> GetChildren(this ApplicationItem instance, bool excludeRoot = false)
		{
			if (instance == null)
			{
				return null;
			}
			var result = new List<ApplicationItem>();
			if (!excludeRoot)
			{
				result.Add(instance);
			}

			if (instance.Children != null && instance.Children.Count > 0)
			{
				instance.Children.ForEach(child =>
				{
					// Only children whose Parent points back to this node are followed. This skips
					// shared or re-parented items and guards against cycles in the Children lists.
					if (child.Parent == instance)
					{
						// Descendants are always included with their own root, since excludeRoot
						// applies only at the top level.
						result.AddRange(child.GetChildren());
					}
				});
			}
			return result;
		}

		/// <summary>
		/// Determines whether the instance is null.
		/// If it isn't it will return the value of the HashCode; a string's is made from its characters, so that it is the same in every run.
		/// If it is it will return 0.
		/// </summary>
		/// <param name="instance">The instance to test on.</param>
		/// <returns>Return the HashCode(). If instance is null it will return 0 instead.</returns>
		internal static int GetHashCodeSafe(this object instance)
		{
			return instance == null ? 0 : instance is string text ? HashHelper.CombineHash(text.Select(c => (int)c).ToArray()) : instance.GetHashCode();
		}

		/// <summary>
		/// Appends a line to the StringBuilder formatted by the specified formatting parameters.
		/// </summary>
		/// <param name="sb">The StringBuilder to formatt and append on.</param>
		/// <param name="frmt">The formatting options.</param>
		/// <param name="args">The arguments to use for formatting.</param>
		internal static StringBuilder AppendLine(this StringBuilder sb, string frmt, params object[] args)
		{
			Arg.NotNull("sb", sb);
			// Uses the current culture for formatting, and throws FormatException if the
			// placeholders don't match args.
			sb.AppendLine(string.Format(frmt, args));
			return sb;
		}

		/// <summary>
		/// Randomizes the specified collection.
		/// </summary>
		/// <typeparam name="t">The type of the collection.</typeparam>
		/// <param name="target">The target collection to randomize.</param>
		/// <returns>The collection randomized.</returns>
		internal static IEnumerable<t> Randomize<t>(this IEnumerable<t> target)
		{
			var random = new Random();
			// This is lazy, so each enumeration reshuffles into a different order. A new Random
			// per call may repeat sequences when called in quick succession.
			return target.OrderBy(x => random.Next());
		}

		/// <summary>
		/// Performs an action if the input is not null or empty
		/// </summary>
		/// <param name="input">Object to validate upon for emptiness</param>
		/// <param name="action">Action to invoke if condition passes as true</param>
		internal static void IfNotNullEmpty(this string input, Action<string> action)
		{
			if (action == null)
				return;

			if (!string.IsNullOrEmpty(input))
				action(input);
		}

		/// <summary>
		/// This converts a object to the expected Type using the current converter available for the instance.
		/// </summary>
		/// <param name="source">The instance to convert.</param>
		/// <param name="expectedType">The type to convert it to.</param>
		/// <returns>The converted Type.</returns>
		internal static object ConvertTo(this object source, Type expectedType)
		{
			try
			{
				// Only NotSupportedException maps to null. Other conversion failures, such as a
				// bad format, propagate to the caller.
				return System.ComponentModel.TypeDescriptor.GetConverter(expectedType).ConvertFrom(source);
			}
			catch (NotSupportedException)
			{
				return null;
			}
		}

		/// <summary>
		/// Determines whether the type is of one of the expected types. So if one of the expected types are assignable from the instance.
		/// </summary>
		/// <param name="type">The instance to check on.</param>
		/// <param name="types">The expected types to match against.</param>
		/// <returns>Returns true if one of the expected types mach the instance.</returns>
		internal static bool IsOfType(this Type type, params Type[] types)
		{
			Arg.NotNull("type", type);
			Arg.NotNull(types);
			foreach (var t in types)
			{
				// Matches when the given type is the same as, or derives from or implements, one of
				// the candidates. It does not match the other way round.
				if (type.Equals(t) || t.IsAssignableFrom(type))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the specified value contains only upper case characters.
		/// All
		/// lower case characters will cause the method to return false and no more processing
		/// of the value will occur.
		/// </summary>
		/// <param name="value">Value to process.</param>
		/// <returns>Returns true if no character is lower case, else false</returns>
		public static bool IsUpper(this string value)
		{
			// Characters without case, such as digits, count as both upper and lower. An empty
			// string returns true, and a null string throws.
			int length = value.Length;
			for (int index = 0; index < length; index++)
			{
				if (Char.IsLower(value[index]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Determines whether the specified value contains only lower case characters.
		/// All
		/// upper case characters will cause the method to return false and no more processing
		/// of the value will occur.
		/// </summary>
		/// <param name="value">Value to process.</param>
		/// <returns>Returns true if no character is upper case, else false</returns>
		public static bool IsLower(this string value)
		{
			int length = value.Length;
			for (int index = 0; index < length; index++)
			{
				if (Char.IsUpper(value[index]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Extended version of SelectToken(). "Fixed" issue in Newtonsoft JSON parser because of spaces.
		/// </summary>
		/// <param name="token">Token.</param>
		/// <param name="path">Path.</param>
		/// <returns>JToken.</returns>
		public static Newtonsoft.Json.Linq.JToken SelectTokenEx(this Newtonsoft.Json.Linq.JToken token, string path)
		{
			string newPath = path;
			//if the path contains a space we need to wrap it in ['']
			if (newPath.Contains(' '))
			{
				newPath = string.Format("['{0}']", newPath);
			}
			return token.SelectToken(newPath);
		}

	}
}
