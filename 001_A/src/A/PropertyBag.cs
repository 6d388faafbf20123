/*
 * Stores string values under case-insensitive string keys in a dictionary with chainable setters.
 * Assigning null through the indexer removes a key, and reading a missing key gives null instead
 * of throwing. Set stores a value's ToString text. The constructors and Create copy from a
 * NameValueCollection, another bag or a Dictionary, and can keep only the keys with a given
 * prefix, stripping that prefix. Parse reads key/value text, and Format writes entries out as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace A
{
  internal sealed class PropertyBag : Dictionary<string, string>
  {
    /// <summary>
    /// Shared instance that is an ordinary mutable bag, so anything set on it is seen by every user
    /// of Empty.
    /// </summary>
    public static readonly PropertyBag Empty = new PropertyBag();

    public PropertyBag() : base(StringComparer.OrdinalIgnoreCase)
    {
    }

    public PropertyBag(NameValueCollection source) : this()
    {
      foreach (string key in source.AllKeys)
        Set(key, source[key]);
    }

    public PropertyBag(PropertyBag source) : this()
    {
      foreach (string key in source.Keys)
        Set(key, source[key]);
    }

    /// <summary>
    /// StartsWith(string) here is culture-sensitive and case-sensitive, unlike key lookups.
    /// Example: prefix "db." turns "db.host" into "host" but skips "DB.port".
    /// </summary>
    public PropertyBag(NameValueCollection source, string prefix) : this()
    {
      foreach (var item in source.AllKeys)
        if (item.StartsWith(prefix))
          Set(item.Remove(0, prefix.Length), source[item]);
    }

    public PropertyBag(PropertyBag source, string prefix) : this()
    {
      foreach (var item in source.Keys)
        if (item.StartsWith(prefix))
          Set(item.Remove(0, prefix.Length), source[item]);
    }

    public PropertyBag(Dictionary<string, string> source) : this()
    {
      foreach (var item in source)
        Set(item.Key, item.Value);
    }

    /// <summary>
    /// A null source gives null, an empty one a new empty bag, and a null or empty prefix a plain
    /// copy.
    /// </summary>
    public static PropertyBag Create(NameValueCollection source, string prefix = null)
    {
      if (source == null)
        return null;
      if (source.Count < 1)
        return new PropertyBag();
      if (string.IsNullOrEmpty(prefix))
        return new PropertyBag(source);
      return new PropertyBag(source, prefix);
    }

    public static PropertyBag Create(PropertyBag source, string prefix = null)
    {
      if (source == null)
        return null;
      if (source.Count < 1)
        return new PropertyBag();
      if (string.IsNullOrEmpty(prefix))
        return new PropertyBag(source);
      return new PropertyBag(source, prefix);
    }

    /// <summary>
    /// Splits the text on any separator character, drops empty pieces and splits each piece at its
    /// first assignment character, trimming both sides. Example: "a=1; b:2;c" gives a→1, b→2 and
    /// c→"" (empty). A piece whose first assignment character is at index 0, such as "=x", becomes
    /// the key "=x" with an empty value. "a=b=c" gives a→"b=c", and a later duplicate key
    /// overwrites an earlier one.
    /// </summary>
    public static PropertyBag Parse(string text, string separators = ";\n\r", string assignments = "=:")
    {
      PropertyBag result = new PropertyBag();
      if (string.IsNullOrEmpty(text))
        return result;
      char[] assignmentChars = assignments.ToCharArray();
      bool all = text.Split(separators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).All(item =>
      {
        int num = item.IndexOfAny(assignmentChars);
        if (num < 1)
          result.Set(item.Trim(), string.Empty);
        else
          result.Set(item.Substring(0, num).Trim(), item.Substring(num + 1).Trim());
        return true;
      });
      return result;
    }

    public string this[string key]
    {
      get
      {
        if (!ContainsKey(key))
          return null;
        return base[key];
      }
      set
      {
        if (value == null)
        {
          if (ContainsKey(key))
            base.Remove(key);
          return;
        }
        if (!ContainsKey(key))
        {
          base.Add(key, value);
          return;
        }
        base[key] = value;
      }
    }

    /// <summary>
    /// A null value is ignored rather than removing the key; Unset removes it.
    /// </summary>
    public PropertyBag Set(string key, object value)
    {
      if (value != null)
        this[key] = value.ToString();
      return this;
    }

    /// <summary>
    /// The condition is evaluated on every call, even when value is null.
    /// </summary>
    public PropertyBag SetIf(Func<bool> condition, string key, object value)
    {
      if (condition())
        if (value != null)
          this[key] = value.ToString();
      return this;
    }

    public PropertyBag SetIf(bool condition, string key, object value)
    {
      if (!condition)
        return this;
      if (value != null)
        this[key] = value.ToString();
      return this;
    }

    public PropertyBag Unset(string key)
    {
      this[key] = null;
      return this;
    }

    public PropertyBag Reset()
    {
      Clear();
      return this;
    }

    /// <summary>
    /// Writes key, valueSeparator, value and lineSeparator for each entry in dictionary order, so
    /// the output ends with a line separator. With the defaults, a→1 gives "a,1\n". Parse with its
    /// defaults would not read this back, since ',' is not one of its assignment characters.
    /// </summary>
    public string Format(string lineSeparator = "\n", string valueSeparator = ",")
    {
      StringBuilder builder = new StringBuilder();
      bool all = this.All(pair =>
      {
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
