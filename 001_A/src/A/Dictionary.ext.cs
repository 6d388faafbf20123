using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace A
{
    internal static partial class EZI
    {
        internal sealed partial class YZI
        {
            public void X(string key)
            {
                EZI.V.W(FGI.R, (Pelvedor.ApplicationInfo)null);
                if (G[3] == null)
                {
                    GMI logEntry = GMI.BJ(UXG.I(464365), new object[]
                    {
                        key
                    });
                    this.W(key);
                }
            }
            public void X(string key, string value)
            {
                bool flag = false;
                object obj = default(object);
                try
                {
                    // Monitor.Enter sets the ref flag only once the lock is held, so the finally
                    // block releases only a lock this call acquired.
                    System.Threading.Monitor.Enter(obj = this.J, ref flag);
                    // A null or empty value deletes the key, and a missing key is not an error.
                    if (string.IsNullOrEmpty(value))
                    {
                        if (this.I.ContainsKey(key))
                        {
                            this.I.Remove(key);
                        }
                    }
                    else
                    {
                        // An existing key keeps its old value: X("a", "1") followed by X("a", "2")
                        // leaves "1" stored.
                        if (!this.I.ContainsKey(key))
                        {
                            this.I.Add(key, value);
                        }
                    }
                }
                finally
                {
                    if (flag)
                    {
                        System.Threading.Monitor.Exit(obj);
                    }
                }
            }
            private static string W(System.Data.DataColumn column)
            {
                return column.ColumnName;
            }
            private static bool apg(string text)
            {
                return !string.IsNullOrEmpty(text);
            }
            private sealed class AZI
            {
                private int count;
                /// <summary>
                /// Section names compare case-insensitively. The inner dictionaries use the default
                /// comparer, so keys within a section are case-sensitive.
                /// </summary>
                private Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
                public AZI()
                {
                }
                /// <summary>
                /// Returns true when the value was added or changed. Returns false when any
                /// argument is null or empty, or when the key already holds this exact value.
                /// Trace: G("s","k","1") adds it and Count becomes 1; G("S","k","1") finds the same
                /// section and value and returns false; G("s","k","2") overwrites and returns true,
                /// with Count still 1.
                /// </summary>
                public bool G(string section, string key, string value)
                {
                    if (string.IsNullOrEmpty(section) || string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
                    {
                        GMI logEntry = GMI.BJ(UXG.I(249956), UXG.I(464513), new object[]
                        {
                            (section) ?? UXG.I(86462),
                            (key) ?? UXG.I(86462),
                            (value) ?? UXG.I(86462)
                        });
                        return false;
                    }

                    if (!this.sections.ContainsKey(section))
                    {
                        this.sections.Add(section, new Dictionary<string, string>());
                    }
                    if (this.sections[section].ContainsKey(key))
                    {
                        if (this.sections[section][key] != value)
                        {
                            this.sections[section][key] = value;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        this.sections[section].Add(key, value);
                        // Count is the number of distinct keys across all sections. It grows only
                        // when a key is new, never on an overwrite.
                        Count = Count + 1;
                    }
                    return true;
                }
                public int Count
                {
                    get
                    {
                        return this.count;
                    }
                    private set
                    {
                        this.count = value;
                    }
                }
                /// <summary>
                /// Returns null instead of throwing for an unknown section. The dictionary returned
                /// is the live one, so edits made to it bypass G and Count.
                /// </summary>
                public Dictionary<string, string> this[string section]
                {
                    get
                    {
                        if (!this.sections.ContainsKey(section))
                        {
                            return null;
                        }
                        return this.sections[section];
                    }
                }
                public string this[string section, string key]
                {
                    get
                    {
                        if (this.sections.ContainsKey(section) && this.sections[section].ContainsKey(key))
                        {
                            return this.sections[section][key];
                        }
                        return null;
                    }
                }
                /// <summary>
                /// Flattens every section into target and drops the section names. When two
                /// sections share a key, the one enumerated later wins. Entries already in target
                /// stay unless a section overwrites them.
                /// </summary>
                public void G(Dictionary<string, string> target)
                {
                    MergeClosure closure = new MergeClosure();
                    closure.Target = target;
                    // All stops at the first false, so both callbacks return true to make it visit
                    // every section and every entry.
                    bool merged = this.sections.All(new Func<KeyValuePair<string, Dictionary<string, string>>, bool>(closure.MergeSection));
                }

                private sealed class MergeClosure
                {
                    public Dictionary<string, string> Target;
                    public MergeClosure()
                    {
                    }
                    public bool MergeSection(KeyValuePair<string, Dictionary<string, string>> section)
                    {
                        bool merged = section.Value.All(new Func<KeyValuePair<string, string>, bool>(this.MergeEntry));
                        return true;
                    }
                    public bool MergeEntry(KeyValuePair<string, string> entry)
                    {
                        if (this.Target.ContainsKey(entry.Key))
                        {
                            this.Target[entry.Key] = entry.Value;
                        }
                        else
                        {
                            this.Target.Add(entry.Key, entry.Value);
                        }
                        return true;
                    }
                }
            }
            private sealed class NZI
            {
                public Pelvedor.ApplicationItem J;
                public NZI() { }
                /// <summary>
                /// Sets the ApplicationItem property that TDI.U returns for the pair's key to the
                /// pair's string value. Keys with no property, or with a read-only one, are
                /// skipped. It returns true in every case, so an All over the pairs runs to the
                /// end.
                /// </summary>
                public bool I(KeyValuePair<string, string> pair)
                {
                    PropertyInfo propertyInfo = TDI.U(typeof(Pelvedor.ApplicationItem), pair.Key);
                    if (null != propertyInfo)
                    {
                        if (propertyInfo.CanWrite)
                        {
                            propertyInfo.SetValue(this.J, pair.Value, null);
                        }
                    }
                    return true;
                }
            }
            private sealed class FZI
            {
                public string J;
                public FZI() { }
                /// <summary>
                /// Prefix test against J. string.StartsWith(string) compares using the current
                /// culture.
                /// </summary>
                public bool I(string text)
                {
                    return text.StartsWith(this.J);
                }
            }
            private sealed class UZI
            {
                public string[] J;
                public UZI() { }
                /// <summary>
                /// Keeps columns whose lower-cased name is absent from J, so an entry in J must be
                /// lower case to exclude anything.
                /// </summary>
                public bool I(System.Data.DataColumn column)
                {
                    return !this.J.Contains(column.ColumnName.ToLowerInvariant());
                }
            }
        }
    }
}
