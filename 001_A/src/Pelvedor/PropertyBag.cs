/*
 * Case-insensitive string dictionary for composing queries and headers. Constructors copy from
 * other collections, optionally keeping only keys with a given prefix, and From factories wrap
 * them or parse "key=value" text. Its indexer returns null for a missing key and deletes the entry
 * when null is assigned, so the chainable Add, AddIf, Remove and Clear methods never store null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Easy container type, use to compose queries, headers etc.
	/// </summary>
	internal class PropertyBag : Dictionary<string, string>
	{
		public static readonly PropertyBag Empty = new PropertyBag ();

		public PropertyBag() : base(StringComparer.OrdinalIgnoreCase) {
		}

		/// <summary>
		/// Add here resolves to PropertyBag.Add(string, object), so null values are skipped and
		/// repeated keys overwrite instead of throwing.
		/// </summary>
		public PropertyBag(NameValueCollection src) : this() {
			foreach (var key in src.AllKeys)
				Add (key, src [key]);
		}

		public PropertyBag(PropertyBag src) : this() {
			foreach (var key in src.Keys)
				Add (key, src [key]);
		}

		/// <summary>
		/// Keeps only keys that start with filter and strips the prefix: with filter "x-", the key
		/// "x-id" becomes "id". StartsWith is case-sensitive here, so "X-id" is skipped despite the
		/// bag's comparer.
		/// </summary>
		public PropertyBag(NameValueCollection src, string filter) : this() {
			foreach (var key in src.AllKeys)
				if (key.StartsWith (filter))
					this.Add (key.Remove (0, filter.Length), src [key]);
		}

		public PropertyBag(PropertyBag src, string filter) : this() {
			foreach (var key in src.Keys)
				if (key.StartsWith (filter))
					this.Add (key.Remove (0, filter.Length), src [key]);
		}

		public PropertyBag(Dictionary<string,string> src) : this() {
			foreach (var kvp in src)
				Add (kvp.Key, kvp.Value);
		}

		/// <summary>
		/// Froms the nameValueCollection.
		/// </summary>
		/// <returns>The note.</returns>
		/// <param name="src">Source.</param>
		public static PropertyBag From(NameValueCollection src, string filter = null)
		{
			// A null source gives null, an empty source gives a new empty bag, and an empty filter
			// copies every key.
			if (src == null)
				return null;
			if (src.Count < 1)
				return new PropertyBag ();
			if (string.IsNullOrEmpty (filter))
				return new PropertyBag (src);
			return new PropertyBag (src, filter);
		}

		/// <summary>
		/// Clones the specified src, and optionally filters.
		/// </summary>
		/// <returns>The note.</returns>
		/// <param name="src">Source.</param>
		/// <param name="filter">Filter.</param>
		public static PropertyBag From(PropertyBag src, string filter = null)
		{
			if (src == null)
				return null;
			if (src.Count < 1)
				return new PropertyBag ();
			if (string.IsNullOrEmpty (filter))
				return new PropertyBag (src);
			return new PropertyBag (src, filter);
		}

		/// <summary>
		/// Example: "a=1; b:2;c" splits into "a=1", " b:2" and "c", which gives a="1", b="2" and
		/// c="". A line whose separator is at position 0, such as "=x", becomes a key with an empty
		/// value.
		/// </summary>
		public static PropertyBag From(string value, string lineseperators = ";\n\r", string cellseperators = "=:") {
			var result = new PropertyBag ();
			if (string.IsNullOrEmpty(value))
				return result;
			var cells = cellseperators.ToCharArray();
			Array.TrueForAll (value.Split (lineseperators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries), (line) => {
				int index = line.IndexOfAny (cells);
				if (index < 1)
					result.Add (line.Trim(), string.Empty);
				else
					result.Add (line.Substring (0, index).Trim(), line.Substring (index + 1).Trim ());
				return true;
			});
			return result;
		}

		/// <summary>
		/// Hides the base indexer so that reading a missing key gives null instead of throwing, and
		/// assigning null removes the key.
		/// </summary>
		public new string this [String key] {
			get {
				if (!this.ContainsKey (key))
					return null;
				return base [key];
			}
			set {
				if (value == null) {
					if (this.ContainsKey (key))
						base.Remove (key);
				} else {
					if (!this.ContainsKey (key))
						base.Add (key, value);
					else
						base [key] = value;
				}
			}
		}

		/// <summary>
		/// Add the specified key & raw value pair.
		/// Value will be converted to string by calling ToString() on it
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public PropertyBag Add(string key, object value)
		{
			if (value != null)
				this [key] = value.ToString ();
			return this;
		}

		/// <summary>
		/// The condition is always evaluated; a null value is skipped even when it returns true.
		/// </summary>
		public PropertyBag AddIf(Func<bool> condition, string key, object value)
		{
			if (condition () && value != null)
				this [key] = value.ToString ();
			return this;
		}

		public PropertyBag AddIf(bool condition, string key, object value)
		{
			if (!condition)
				return this;
			if (value != null)
				this [key] = value.ToString ();
			return this;
		}

		public PropertyBag Remove(string key)
		{
			this [key] = null;
			return this;
		}

		public PropertyBag Clear ()
		{
			base.Clear ();
			return this;
		}

		/// <summary>
		/// Example: a bag holding a=1 and b=2 gives "a,1\nb,2\n" in dictionary enumeration order;
		/// values are neither quoted nor escaped.
		/// </summary>
		public string ToCsv (string lineseperator="\n", string columnseperator=",")
		{
			var builder = new StringBuilder ();
			this.All (kvp => {
				builder.Append(kvp.Key);
				builder.Append(columnseperator);
				builder.Append(kvp.Value);
				builder.Append(lineseperator);
				return true;
			});
			return builder.ToString();
		}
	}
}
