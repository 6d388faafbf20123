using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace Pelvedor
{
	/// <summary>
	/// Helpers for values read from feeds and lists: HTML text to plain text, dates as display
	/// text in the current culture, and look-ups that fall back to a default.
	/// </summary>
	internal static class DataExtensions
	{
		static readonly Regex HtmlTag = new Regex(@"<[^>]*>", RegexOptions.Compiled);
		static readonly Regex LineBreakTag = new Regex(@"<\s*(br|/p|/div|/li)\b[^>]*>", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		/// <summary>
		/// The text without its HTML tags; line breaks, paragraph and list ends become new lines.
		/// Entities are left as they are (see HtmlDecode). Null stays null.
		/// </summary>
		internal static string RemoveHtmlTags(this string html)
		{
			if (string.IsNullOrEmpty(html))
			{
				return html;
			}
			return HtmlTag.Replace(LineBreakTag.Replace(html, "\n"), string.Empty).Trim();
		}

		/// <summary>
		/// The name other parts of the app use for RemoveHtmlTags.
		/// </summary>
		internal static string StripHtml(this string html)
		{
			return RemoveHtmlTags(html);
		}

		/// <summary>
		/// Entities such as "&amp;amp;" and "&amp;#233;" as the characters they stand for.
		/// </summary>
		internal static string HtmlDecode(this string html)
		{
			return html == null ? null : WebUtility.HtmlDecode(html);
		}

		/// <summary>
		/// The value as text with &lt;, &gt;, &amp; and quotes written as entities; "" for no value.
		/// </summary>
		internal static string HtmlEncode(this object value)
		{
			return WebUtility.HtmlEncode(MitaDex.Global.DBString(value));
		}

		/// <summary>
		/// Date and time in the current culture.
		/// </summary>
		internal static string FormatDateNormal(DateTime value)
		{
			return value.ToString("g", CultureInfo.CurrentCulture);
		}

		internal static string FormatDatumNormaalWithoutTime(DateTime value)
		{
			return value.ToString("d", CultureInfo.CurrentCulture);
		}

		internal static string FormatTijd(DateTime value)
		{
			return value.ToString("t", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A new instance of type (which must have a parameterless constructor) as T.
		/// </summary>
		internal static T CreateInstance<T>(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}
			return (T)Activator.CreateInstance(type, true);
		}

		internal static TValue TryGetWithDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
		{
			TValue value;
			return dictionary != null && key != null && dictionary.TryGetValue(key, out value) ? value : defaultValue;
		}

		internal static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
		{
			return TryGetWithDefault(dictionary, key, defaultValue);
		}

		/// <summary>
		/// The item at index, or defaultValue when the index lies outside the list.
		/// </summary>
		internal static T GetOrDefault<T>(this IList<T> list, int index, T defaultValue = default(T))
		{
			return list != null && index >= 0 && index < list.Count ? list[index] : defaultValue;
		}

		/// <summary>
		/// Takes the handlers off the delegate one by one and returns what is left (null). The owner of the
		/// event clears its field as well, so that no subscriber is kept alive through it.
		/// </summary>
		internal static Delegate Unwire(this Delegate handler)
		{
			if (handler == null)
			{
				return null;
			}
			foreach (var subscriber in handler.GetInvocationList())
			{
				handler = Delegate.Remove(handler, subscriber);
			}
			return handler;
		}
	}
}
