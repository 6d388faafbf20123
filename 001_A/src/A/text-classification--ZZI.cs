/*
 * Holds several small helpers that share the UXG string table and the GMI calls used for
 * reporting. A generic indexer forwards one to four string keys to a supplied delegate, and a
 * theme record compares key/value pairs by key alone. A factory builds a controller for an
 * ApplicationItem and falls back to a default type when creation fails. A request object gathers
 * named parameters and tables into a DataSet, writes it to a stream and reads a reply back. A
 * static registry maps names to numbered type slots and checks those slots against metadata,
 * reporting what is missing.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace A
{
    /// <summary>
    /// Turns indexer access into calls on the lookup delegate, so callers write x["a"] or
    /// x["a","b"] instead of building a string array. The delegate is called without a null check,
    /// so an instance built with the default J cannot be read.
    /// </summary>
    internal sealed class KXI<T0>
    {
        private Func<string[], T0> lookup;
        public KXI(Func<string[], T0> J = null)
        {
            this.lookup = J;
        }

        private T0 Resolve(params string[] keys)
        {
            return this.lookup(keys);
        }

        /// <summary>
        /// C# requires every indexer in one type to share the same IndexerName, so all four
        /// overloads carry "I" and differ only in how many keys they take.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("I")]
        public T0 this[string key]
        {
            get
            {
                T0 result = Resolve(new string[] { key });
                return result;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("I")]
        public T0 this[string key1, string key2]
        {
            get
            {
                T0 result = this.Resolve(new string[] { key1, key2 });
                return result;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("I")]
        public T0 this[string key1, string key2, string key3]
        {
            get
            {
                T0 result = this.Resolve(new string[] { key1, key2, key3 });
                return result;
            }
        }

        /// <summary>
        /// Four keys is the largest arity; Resolve itself accepts any number, but only these four
        /// overloads reach it from outside.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("I")]
        public T0 this[string key1, string key2, string key3, string key4]
        {
            get
            {
                T0 result = this.Resolve(new string[] { key1, key2, key3, key4 });
                return result;
            }
        }
    }


    /// <summary>
    /// Acts as a comparer that treats two pairs as equal when their keys match ignoring case, under
    /// the invariant culture. The values are not compared, so ("Red","#f00") and ("RED","#0f0")
    /// count as the same entry.
    /// </summary>
    internal sealed class BZI : IEqualityComparer<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Every list starts empty, so callers can add to them straight away; ThemeName and
        /// ThemeStyle stay null until they are set.
        /// </summary>
        public BZI()
        {
            Colors = new List<KeyValuePair<string, string>>();
            Images = new List<KeyValuePair<string, string>>();
            Fonts = new List<KeyValuePair<string, string>>();
            Padding = new List<KeyValuePair<string, string>>();
            Alignment = new List<KeyValuePair<string, string>>();
            Gradients = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
        }

        public bool Equals(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
        {
            return string.Equals(x.Key, y.Key, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Hashes the key with the same case-insensitive comparer that Equals uses, so pairs that
        /// Equals treats as equal always get the same hash.
        /// </summary>
        public int GetHashCode(KeyValuePair<string, string> obj)
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Key);
        }

        private string themeName;
        public string ThemeName
        {
            get
            {
                return themeName;
            }
            set
            {
                themeName = value;
            }
        }

        private string themeStyle;
        public string ThemeStyle
        {
            get
            {
                return themeStyle;
            }
            set
            {
                themeStyle = value;
            }
        }

        private List<KeyValuePair<string, string>> colors;
        public List<KeyValuePair<string, string>> Colors
        {
            get
            {
                return colors;
            }
            set
            {
                colors = value;
            }
        }

        private List<KeyValuePair<string, string>> images;
        public List<KeyValuePair<string, string>> Images
        {
            get
            {
                return images;
            }
            set
            {
                images = value;
            }
        }

        /// <summary>
        /// Each entry pairs a gradient name with its own list of key/value pairs, one level deeper
        /// than the other style lists.
        /// </summary>
        private List<KeyValuePair<string, List<KeyValuePair<string, string>>>> gradients;
        public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Gradients
        {
            get
            {
                return gradients;
            }
            set
            {
                gradients = value;
            }
        }

        private List<KeyValuePair<string, string>> fonts;
        public List<KeyValuePair<string, string>> Fonts
        {
            get
            {
                return fonts;
            }
            set
            {
                fonts = value;
            }
        }

        private List<KeyValuePair<string, string>> padding;
        public List<KeyValuePair<string, string>> Padding
        {
            get
            {
                return padding;
            }
            set
            {
                padding = value;
            }
        }

        private List<KeyValuePair<string, string>> alignment;
        public List<KeyValuePair<string, string>> Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
        }
    }


    /// <summary>
    /// Builds controller instances of T0, with J as the type used whenever the item's own
    /// controller cannot be built. J must be assignable to T0, or the fallback casts throw
    /// InvalidCastException.
    /// </summary>
    internal sealed class JZI<T0> where T0 : new()
    {
        public Type J;
        public JZI(Type type)
        {
            this.J = type;
        }

        /// <summary>
        /// item is passed by ref because a static method on the controller type may swap in a
        /// different ApplicationItem. The caller then sees the replaced item.
        /// </summary>
        public T0 I(ref ApplicationItem item)
        {
            // With no item or no controller type there is nothing to resolve, so the default type
            // is created and no controller link is set.
            if (item == null || null == item.ControllerType)
            {
                return (T0)Activator.CreateInstance(J);
            }
            System.Reflection.MethodInfo method;
            object prepared;
            try
            {
                // Looks up an optional static method, public or not, on the controller type, and
                // calls it with the item. Any result that is not a ApplicationItem is ignored. Failures here
                // are logged, and creation goes on with the current item.
                method = TDI.U(item.ControllerType, UXG.I(94780), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                if (method != null)
                {
                    object returned = method.Invoke(null, new object[] { item });
                    prepared = returned;
                    if (prepared is ApplicationItem)
                    {
                        item = prepared as ApplicationItem;
                    }
                }
            }
            catch (Exception error)
            {
                GMI logEntry = GMI.O(error);
            }
            // Reads the controller type from item after the optional swap, so a replacement item
            // decides which type is built.
            Type controllerType = item.ControllerType;
            if (item.ContentLock != null)
            {
                // When the content lock's cg_ flag is set, the item's own controller type is
                // dropped in favour of the type TDI.U finds for a fixed Guid.
                if (item.ContentLock.cg_)
                {
                    controllerType = TDI.U(Guid.Parse(UXG.I(263850)));
                }
            }
            T0 result = default(T0);
            try
            {
                // TDI.cs_.IJ creates the instance. The TypeLoadException handler has to come
                // before the general Exception handler, because C# rejects a catch that an earlier
                // catch already covers.
                result = TDI.cs_.IJ<T0>(controllerType, true);
            }
            catch (TypeLoadException)
            {
                GMI logEntry = GMI.O(UXG.I(263923));
                result = (T0)Activator.CreateInstance(J);
            }
            catch (Exception error)
            {
                // The general failure passes the widget, type name and parent ID to GMI.O along
                // with the error, then falls back to J just as the type-load case does.
                GMI logEntry = GMI.O(UXG.I(263954), item.Widget, controllerType.FullName, item.ParentID, error);
                result = (T0)Activator.CreateInstance(J);
            }
            // Only results that are KC get the item attached; this is the same item the caller
            // sees through ref, including any replacement.
            KC controller = result as KC;
            if (controller != null)
            {
                controller.ApplicationItem = item;
            }
            return result;
        }
    }


    /// <summary>
    /// Command library whose LevelOfExposure reports both public and non-public members. Its three
    /// YJ overloads are internal and marked with BPJ.
    /// </summary>
    internal sealed class IZI : ICommandMethodLibrary
    {
        public IZI()
        {
        }

        public ExposureLevel LevelOfExposure
        {
            get
            {
                return ExposureLevel.PublicAndNonPublic;
            }
        }

        public string Name
        {
            get
            {
                return UXG.I(264160);
            }
        }

        public void Initialize()
        {
        }

        [BPJ]
        internal void YJ(string target)
        {
            HX.vs(target);
        }

        /// <summary>
        /// Same as the two-argument overload with flag set to true; the third argument passed to
        /// HX.SJ is always false in both.
        /// </summary>
        [BPJ]
        internal void YJ(Guid id)
        {
            HX.SJ(id, true, false);
        }

        [BPJ]
        internal void YJ(Guid id, bool flag)
        {
            HX.SJ(id, flag, false);
        }
    }


    internal sealed class LZI : IDisposable
    {
        public Action<DataSet> J;
        public Func<System.IO.Stream, DataSet> I;
        public Action<Exception> G;
        public LZI(string name, Action<DataSet> prepare = null, Func<System.IO.Stream, DataSet> read = null, Action<Exception> error = null)
        {
            // An empty name is rejected just like a null one, both with ArgumentNullException,
            // because Name becomes the value of the request row.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            Name = name;
            this.I = read;
            this.G = error;
            this.J = prepare;
            Parameters = null;
            GotError = false;
            Timeout = TimeSpan.Zero;
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private bool gotError;
        public bool GotError
        {
            get
            {
                return gotError;
            }
            set
            {
                gotError = value;
            }
        }

        private Dictionary<string, object> parameters;
        public Dictionary<string, object> Parameters
        {
            get
            {
                return parameters;
            }
            set
            {
                parameters = value;
            }
        }

        private TimeSpan timeout;
        public TimeSpan Timeout
        {
            get
            {
                return timeout;
            }
            set
            {
                timeout = value;
            }
        }

        private DataSet data;
        public DataSet Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("Item")]
        public object this[string key]
        {
            get
            {
                // A missing key and a missing dictionary both read as null, the same result a
                // stored null would give, so readers cannot tell them apart.
                if (Parameters == null || !Parameters.ContainsKey(key))
                {
                    return null;
                }
                return Parameters[key];
            }
            set
            {
                // This key is refused because BuildRequestTable uses the same text as the column
                // that holds Name, and a parameter of that name would collide with it.
                if (key.Equals(UXG.I(265111), StringComparison.OrdinalIgnoreCase))
                {
                    throw new ApplicationException(UXG.I(265132));
                }
                if (Parameters == null)
                {
                    // The dictionary is created lazily and ignores case, so "Id" and "ID" refer to
                    // one parameter. A dictionary assigned through Parameters keeps whatever
                    // comparer it came with.
                    Parameters = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
                }
                // Setting null removes the key instead of storing it, so every value set through
                // this indexer is non-null, which BuildRequestTable relies on when it calls
                // GetType. Setting null for a key that is absent does nothing.
                if (value == null)
                {
                    if (Parameters.ContainsKey(key))
                    {
                        bool removed = Parameters.Remove(key);
                        return;
                    }
                }
                else
                {
                    Parameters[key] = value;
                }
            }
        }

        ~LZI()
        {
            C(false);
        }

        public void Dispose()
        {
            C(true);
        }

        /// <summary>
        /// Data is disposed only on an explicit Dispose. The finalizer passes false and touches
        /// nothing, because other managed objects may already be finalized by then.
        /// </summary>
        public void C(bool disposing = true)
        {
            if (disposing)
            {
                if (Data != null)
                {
                    Data.Dispose();
                    Data = null;
                }
            }
        }

        /// <summary>
        /// Fluent form of the indexer setter; for example r.C("id", 5).C("mode", null) stores id
        /// and then clears mode.
        /// </summary>
        public LZI C(string key, object value)
        {
            this[key] = value;
            return this;
        }

        /// <summary>
        /// Does nothing when the source is null or has no table with that name; otherwise the table
        /// is moved into Data by the DataTable overload.
        /// </summary>
        public LZI C(DataSet source, string tableName)
        {
            if (source != null)
            {
                if (source.Tables.Contains(tableName))
                {
                    return C(source.Tables[tableName]);
                }
            }
            return this;
        }

        public LZI C(DataTable table)
        {
            DataSet dataSet = table != null ? table.DataSet : null;
            // A table that already belongs to Data is left where it is. When both the table and
            // Data are null the two sides match as well, but Data is null, so the code goes on and
            // returns at the null-table check.
            if (dataSet == Data)
            {
                if (Data != null)
                {
                    return this;
                }
            }
            if (table != null)
            {
                if (Data == null)
                {
                    Data = new DataSet();
                }
                if (dataSet != null)
                {
                    // A DataTable can belong to only one DataSet at a time, and adding it to a
                    // second one throws, so it is detached from its current owner first.
                    dataSet.Tables.Remove(table);
                }
                // An existing table with the same name is replaced instead of causing a
                // duplicate-name error, so later calls overwrite earlier tables.
                if (Data.Tables.Contains(table.TableName))
                {
                    Data.Tables.Remove(table.TableName);
                }
                Data.Tables.Add(table);
            }
            return this;
        }

        /// <summary>
        /// Builds a one-row table with the reserved column holding Name and one column per
        /// parameter, named by the lowercased key and typed by the value's runtime type. For Name
        /// "Load" with {"Id": 5}, the columns are the reserved column and "id" (Int32), and the
        /// single row is (Load, 5).
        /// </summary>
        private DataTable BuildRequestTable()
        {
            DataTable table = new DataTable(UXG.I(265229));
            table.Columns.Add(new DataColumn(UXG.I(265111), typeof(string)));
            if (Parameters != null)
            {
                // All is used only to visit every pair; the lambda always returns true, so no pair
                // is skipped and the result is ignored.
                bool columnsAdded = Parameters.All((KeyValuePair<string, object> pair) =>
                {
                    table.Columns.Add(new DataColumn(pair.Key.ToLowerInvariant(), pair.Value.GetType()));
                    return true;
                });
            }
            DataRow row = table.NewRow();
            row[UXG.I(265111)] = Name;
            if (Parameters != null)
            {
                bool valuesSet = Parameters.All((KeyValuePair<string, object> pair) =>
                {
                    row[pair.Key.ToLowerInvariant()] = pair.Value;
                    return true;
                });
            }
            table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// J runs first with the current Data, which may still be null if no table has been added.
        /// The request table is then added, replacing any earlier one of the same name, and JGI.H
        /// writes the whole DataSet to the stream.
        /// </summary>
        public LZI C(System.IO.Stream stream)
        {
            if (this.J != null)
            {
                this.J(Data);
            }
            LZI request = C(BuildRequestTable());
            JGI.H(Data, stream, true);
            return this;
        }

        /// <summary>
        /// Reads the stream into a new DataSet. If reading fails, the partly filled set is disposed
        /// and null is returned, so callers must check for null.
        /// </summary>
        public DataSet apf(System.IO.Stream stream)
        {
            DataSet dataSet = new DataSet();
            try
            {
                JGI.H(stream, dataSet);
            }
            catch (Exception error)
            {
                GMI logEntry = GMI.O(UXG.I(265250), error.Message);
                dataSet.Dispose();
                dataSet = null;
            }
            return dataSet;
        }

        public void C(Exception error)
        {
            // The flag is set before the handler runs, so it stays true even when the handler
            // throws.
            GotError = true;
            try
            {
                if (G != null)
                {
                    G(error);
                }
            }
            catch (Exception handlerError)
            {
                // An exception from the error handler is caught and passed to GMI.IJ, so it never
                // reaches the caller.
                GMI logEntry = GMI.IJ(UXG.I(265365), handlerError.Message);
            }
        }
    }


    /// <summary>
    /// Keeps two registries, primary and secondary, that map a name (ignoring case) to a list of
    /// type slots addressed by index. cm_ and cn_ return the live dictionaries, not copies.
    /// </summary>
    internal static class ZZI
    {
        internal static Type G;
        internal static Dictionary<string, List<WZI>> cm_
        {
            get
            {
                return primaryTypes;
            }
        }

        internal static Dictionary<string, List<WZI>> cn_
        {
            get
            {
                return secondaryTypes;
            }
        }

        internal static string V = UXG.I(91074);
        internal static string R = UXG.I(91097);
        private static Dictionary<string, List<WZI>> primaryTypes = new Dictionary<string, List<WZI>>(System.StringComparer.InvariantCultureIgnoreCase);
        private static Dictionary<string, List<WZI>> secondaryTypes = new Dictionary<string, List<WZI>>(System.StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// This array starts empty and nothing in this class adds to it, so the metadata check
        /// below skips no name for being on it.
        /// </summary>
        private static string[] ignoredNames = new string[0];

        /// <summary>
        /// Pads the list with nulls up to index, then fills the slot only if it is still empty. For
        /// an empty list and index 2, the list becomes [null, null, entry]. An occupied slot is
        /// kept and false is returned, so the first registration for a slot wins.
        /// </summary>
        private static bool TryAssign(List<WZI> entries, Type type, string label, int index)
        {
            while (entries.Count <= index)
            {
                entries.Add(null);
            }
            if (entries[index] == null)
            {
                entries[index] = new WZI
                {
                    J = label,
                    I = type
                };
                return true;
            }
            return false;
        }

        internal static Type Z(string name)
        {
            return Z(name, 0);
        }

        /// <summary>
        /// Looks up a primary slot, falling back to the first filled slot of that name. A miss
        /// returns null and is reported through GMI.Q in production and GMI.IJ in every other
        /// environment.
        /// </summary>
        internal static Type Z(string name, int index)
        {
            WZI entry = Z(primaryTypes, name, index, true);
            if (entry != null)
            {
                return entry.I;
            }
            if (CEI.XJ == AMEnvironment.Production)
            {
                GMI logEntry = GMI.Q(UXG.I(265438), name, index);
            }
            else
            {
                GMI logEntry = GMI.IJ(UXG.I(265438), name, index);
            }
            return null;
        }

        /// <summary>
        /// Secondary lookup with no fallback: if only slot 1 of "x" is filled, C("x", 0) returns
        /// null, whereas Z("x", 0) on the primary registry would return slot 1.
        /// </summary>
        internal static Type C(string name, int index)
        {
            WZI entry = Z(secondaryTypes, name, index, false);
            if (entry != null)
            {
                return entry.I;
            }
            if (CEI.XJ == AMEnvironment.Production)
            {
                GMI logEntry = GMI.Q(UXG.I(265509), name, index);
            }
            else
            {
                GMI logEntry = GMI.IJ(UXG.I(265509), name, index);
            }
            return null;
        }

        /// <summary>
        /// An unknown name, or a known name whose slot is empty or out of range with no fallback,
        /// gives null. With fallback on, IsAssigned picks the lowest filled slot, and null comes
        /// back only when none is filled.
        /// </summary>
        internal static WZI Z(Dictionary<string, List<WZI>> registry, string name, int index, bool fallBackToFirst)
        {
            List<WZI> entries;
            if (registry.TryGetValue(name, out entries))
            {
                if (index < entries.Count)
                {
                    if (entries[index] != null)
                    {
                        return entries[index];
                    }
                }
                if (fallBackToFirst)
                {
                    return entries.FirstOrDefault(IsAssigned);
                }
            }
            return null;
        }

        /// <summary>
        /// Registers the type at index 0 under a fixed label taken from the string table.
        /// </summary>
        internal static void Z(Type type, string name)
        {
            Z(type, name, 0, UXG.I(84299));
        }

        internal static void Z(Type type, string name, int index, string label)
        {
            List<WZI> entries;
            if (!primaryTypes.TryGetValue(name, out entries))
            {
                entries = new List<WZI>();
                primaryTypes.Add(name, entries);
            }
            // A duplicate registration is reported but does not replace the type already held in
            // the slot.
            if (!TryAssign(entries, type, label, index))
            {
                GMI logEntry = GMI.Q(UXG.I(265586), name, index);
            }
        }

        internal static void C(Type type, string name, int index, string label)
        {
            List<WZI> entries;
            if (!secondaryTypes.TryGetValue(name, out entries))
            {
                entries = new List<WZI>();
                secondaryTypes.Add(name, entries);
            }
            if (!TryAssign(entries, type, label, index))
            {
                GMI logEntry = GMI.Q(UXG.I(265673), name, index);
            }
        }

        /// <summary>
        /// Each item's Value is used as a slot index. An index past the end of the list, or one
        /// pointing at a null slot, is collected as "value + name" text. The result is a single
        /// summary string, or null when every item is covered.
        /// </summary>
        internal static string Z(string name, List<MII.YII> items, List<WZI> registered)
        {
            List<string> missing = new List<string>();
            foreach (MII.YII item in items)
            {
                WZI entry = null;
                if (item.Value < registered.Count)
                {
                    entry = registered[item.Value];
                }
                if (entry == null)
                {
                    missing.Add(string.Format(UXG.I(216199), item.Value, item.Name));
                }
            }
            if (missing.Count > 0)
            {
                return string.Format(UXG.I(265774), name, missing.Count, string.Join(UXG.I(133534), missing));
            }
            return null;
        }

        /// <summary>
        /// Compares every metadata entry with the registries and collects three groups: entries
        /// whose primary slots are incomplete, unregistered entries that are not obsolete, and
        /// among those the entries with H set. A null metadata object is skipped with no report.
        /// </summary>
        internal static void Z(MII metadata)
        {
            if (metadata == null)
            {
                return;
            }
            List<string> unregisteredFlagged = new List<string>();
            List<string> unregistered = new List<string>();
            List<string> incomplete = new List<string>();
            try
            {
                foreach (KeyValuePair<string, MII.AII> pair in metadata.T)
                {
                    if (cm_.TryGetValue(pair.Value.Name, out List<WZI> registered))
                    {
                        List<MII.YII> items = null;
                        // Any error while reading the item list is swallowed, so an entry without
                        // that field, or without a typed item list, is simply not checked for
                        // missing slots.
                        try
                        {
                            if (pair.Value[UXG.I(145532)] != null)
                            {
                                items = pair.Value[UXG.I(145532)].DataType.Items;
                            }
                        }
                        catch { }
                        if (items != null)
                        {
                            string missing = Z(pair.Value.Name, items, registered);
                            if (missing != null)
                            {
                                incomplete.Add(missing);
                            }
                        }
                    }
                    else if (!pair.Value.IsObsolete && ignoredNames.FirstOrDefault((string ignored) => ignored.Equals(pair.Value.Name, StringComparison.InvariantCultureIgnoreCase)) == null)
                    {
                        // Unregistered entries are split on the H flag so that each group gets its
                        // own message in the final report.
                        if (pair.Value.H)
                        {
                            unregisteredFlagged.Add(pair.Value.Name);
                        }
                        else
                        {
                            unregistered.Add(pair.Value.Name);
                        }
                    }

                    if (cn_.TryGetValue(pair.Value.Name, out List<WZI> secondaryRegistered))
                    {
                        List<MII.YII> secondaryItems = null;
                        try
                        {
                            if (pair.Value[UXG.I(104755)] != null)
                            {
                                secondaryItems = pair.Value[UXG.I(104755)].DataType.Items;
                            }
                        }
                        catch { }
                        if (secondaryItems != null)
                        {
                            string secondaryMissing = Z(pair.Value.Name, secondaryItems, secondaryRegistered);
                        }
                    }
                }
            }
            finally
            {
                // Runs in finally, so a report is still produced for whatever was collected if the
                // loop throws; the exception then continues to the caller.
                List<string> messages = new List<string>();
                if (unregistered.Count > 0)
                {
                    messages.Add(string.Format(UXG.I(265835), unregistered.Count, string.Join(UXG.I(133534), unregistered)));
                }
                if (incomplete.Count > 0)
                {
                    messages.Add(string.Format(UXG.I(265884), incomplete.Count, string.Join(UXG.I(133534), incomplete)));
                }
                if (unregisteredFlagged.Count > 0)
                {
                    messages.Add(string.Format(UXG.I(265937), unregisteredFlagged.Count, string.Join(UXG.I(133534), unregisteredFlagged)));
                }
                if (messages.Count > 0)
                {
                    // All messages are joined into one GMI.IJ entry; when all three groups are
                    // empty, a single GMI.BJ entry is written instead.
                    GMI logEntry = GMI.IJ(UXG.I(265996), string.Join(UXG.I(266037), messages));
                }
                else
                {
                    GMI logEntry = GMI.BJ(UXG.I(91197), UXG.I(266042));
                }
            }
        }

        /// <summary>
        /// Used as the predicate for FirstOrDefault in the fallback lookup, where it skips the null
        /// slots left by padding.
        /// </summary>
        private static bool IsAssigned(WZI entry)
        {
            return entry != null;
        }
    }
}
