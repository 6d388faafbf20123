using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace A
{
	/// <summary>
	/// Case-insensitive dictionary used to store named values or arguments as strings.
	/// </summary>
	internal sealed class ArgumentDictionary : Dictionary<string, string>
	{
		/// <summary>
		/// One shared instance; entries set on it are seen by every user of Empty.
		/// </summary>
		public static readonly ArgumentDictionary Empty = new ArgumentDictionary();

		/// <summary>
		/// Keys differing only in case collapse into one entry, and the last value set wins.
		/// </summary>
		public ArgumentDictionary() : base(StringComparer.OrdinalIgnoreCase) { }

		public ArgumentDictionary(NameValueCollection source) : this()
		{
			foreach (var key in source.AllKeys)
			{
				// Set skips null values, so keys with a null value are not copied.
				var result = this.Set(key, source[key]);
			}
		}

		public ArgumentDictionary(ArgumentDictionary source) : this()
		{
			foreach (var key in source.Keys)
			{
				var result = this.Set(key, source[key]);
			}
		}

		public ArgumentDictionary(NameValueCollection source, string prefix) : this()
		{
			foreach (var key in source.AllKeys)
			{
				// Prefix matching is case-sensitive, unlike lookups. A key equal to the prefix
				// becomes an empty-string key.
				if (key.StartsWith(prefix))
				{
					var result = this.Set(key.Remove(0, prefix.Length), source[key]);
				}
			}
		}

		public ArgumentDictionary(ArgumentDictionary source, string prefix) : this()
		{
			foreach (var key in source.Keys)
			{
				if (key.StartsWith(prefix))
				{
					var result = this.Set(key.Remove(0, prefix.Length), source[key]);
				}
			}
		}

		public ArgumentDictionary(Dictionary<string, string> source) : this()
		{
			foreach (var pair in source)
			{
				var result = this.Set(pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Creates an ArgumentDictionary from a NameValueCollection, by picking up only keys beginning with the prefix (which is removed) when one is given.
		/// Returns null if null was passed.
		/// </summary>
		public static ArgumentDictionary From(NameValueCollection source, string prefix = null)
		{
			if (source == null) return null;
			if (source.Count < 1) return new ArgumentDictionary();
			return string.IsNullOrEmpty(prefix) ? new ArgumentDictionary(source) : new ArgumentDictionary(source, prefix);
		}

		/// <summary>
		/// Creates an ArgumentDictionary from another one, by picking up only keys beginning with the prefix (which is removed) when one is given.
		/// </summary>
		public static ArgumentDictionary From(ArgumentDictionary source, string prefix = null)
		{
			if (source == null) return null;
			if (source.Count < 1) return new ArgumentDictionary();
			return string.IsNullOrEmpty(prefix) ? new ArgumentDictionary(source) : new ArgumentDictionary(source, prefix);
		}

		/// <summary>
		/// Creates an ArgumentDictionary from a string, typically parsing a parameters string like semi-colon separated datas, with colon separating keys and values, like  "truevalue=#DEC3D2; falsevalue=#F4ECCD; recalculateonvisualparentvisible=false". 
		/// First argument is the string to parse. 
		/// Second argument is the character(s) separating parameters. Default is "semi-colon, carriage return or line feed".
		/// Third argument is the character(s) separating keys from values. Default is "colon or equal".
		/// </summary>
		public static ArgumentDictionary Parse(string text, string separators = ";\n\r", string keyValueSeparators = "=:")
		{
			var result = new ArgumentDictionary();

			if (string.IsNullOrEmpty(text))
				return result;

			var keyValueChars = keyValueSeparators.ToCharArray();

			// TrueForAll only drives the loop, since the delegate always returns true. Later
			// duplicate keys overwrite earlier ones.
			var allParsed = Array.TrueForAll(text.Split(separators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries),
							delegate(string item) {
								int index = item.IndexOfAny(keyValueChars);

								// With no separator, or one at position 0, the trimmed item
								// becomes a key with an empty value. Only the first separator
								// splits, so "a = b:c" gives a → "b:c".
								if (index < 1)
									result.Set(item.Trim(), string.Empty);
								else
									result.Set(item.Substring(0, index).Trim(), item.Substring(index + 1).Trim());

								return true;
							});

			return result;
		}

		/// <summary>
		/// Hides the base indexer: a missing key reads as null, and assigning null removes the key.
		/// </summary>
		new public string this[string key] {
			get {
				if (!ContainsKey(key)) return null;
				return base[key];
			}
			set {
				if (value == null) {
					if (ContainsKey(key)) {
						var removed = Remove(key);
					}
				} else {
					if (!ContainsKey(key))
						Add(key, value);
					else base[key] = value;
				}
			}
		}

		/// <summary>
		/// Null values are ignored and never remove a key; Unset does that.
		/// </summary>
		public ArgumentDictionary Set(string key, object value)
		{
			if (value != null) this[key] = value.ToString();
			return this;
		}

		public ArgumentDictionary Set(Func<bool> condition, string key, object value)
		{
			if (condition()) if (value != null) this[key] = value.ToString();
			return this;
		}

		public ArgumentDictionary Set(bool condition, string key, object value)
		{
			if (condition == false) return this;
			if (value != null) this[key] = value.ToString();
			return this;
		}

		public ArgumentDictionary Unset(string key)
		{
			this[key] = null;
			return this;
		}

		public ArgumentDictionary Reset()
		{
			Clear();
			return this;
		}

		public string ToText(string lineSeparator = "\n", string valueSeparator = ",")
		{
			var builder = new StringBuilder();


			// By default each pair is written as "key,value\n", unescaped, with a trailing line
			// separator.
			var allAppended = this.All(
				delegate(KeyValuePair<string, string> pair) {
					builder.Append(pair.Key);
					builder.Append(valueSeparator);
					builder.Append(pair.Value);
					builder.Append(lineSeparator);
					return true;
				});

			return builder.ToString();
		}
	}
}
