/*
 * Gives a shared toolkit for resolving widget types, navigating the item tree, and deriving
 * filtered, sorted, grouped or limited views of CMS lists. A static type registry maps widget type
 * GUIDs to CLR types and caches reflection lookups. List views are built as derived lists through
 * CreateDerived, so the list passed in is not the one that gets filtered, sorted or grouped. Key
 * chains (dot paths, with an optional '!' field suffix) are resolved by walking relations from
 * list to list, and results are cached per path on the starting list. Template items are cloned
 * under a parent, with "{{" placeholders resolved against a CMS row; RegenerateEditWidget and
 * BuildEditWidget use this to rebuild edit widgets for the row named by the ParentDataRows
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using A;
using Pelvedor.StaticResources;

namespace Pelvedor.Utilities.ExtensionMethods
{
    internal static class ComponentModel
    {
        /// <summary>
        /// Layout and identity keys that placeholder substitution in CloneTemplate and
        /// RegenerateEditWidget leaves untouched. They are compared case-insensitively, so "top"
        /// and "TOP" are skipped as well.
        /// </summary>
        private static readonly string[] ReservedKeys = { "Top", "Left", "Bottom", "Right", UITCommonAttributeConstants.SelectedLayoutId, "Id", "Parent" };
        /// <summary>
        /// FlattenHierarchy makes inherited public and protected static members visible. This is
        /// what lets InitializeCommonAttributes find a CommonAttributes method declared on a base
        /// widget class.
        /// </summary>
        internal static readonly BindingFlags AllStaticMembers = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        internal static readonly BindingFlags AllInstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Static plus instance, public plus non-public, but without FlattenHierarchy. Every
        /// property and method lookup through the registry uses this set.
        /// </summary>
        internal static readonly BindingFlags AllMembers = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Created during type initialisation, so it is normally non-null; EnsureInitialized only
        /// replaces it if it has been set to null. Every lookup in this class goes through this
        /// single shared instance.
        /// </summary>
        private static NZL typeRegistry = new NZL();
        /// <summary>
        /// Resolved once from the service locator when the class is first initialised. A later
        /// change to that registration is not seen by GetOrCreateCmsList or RemoveCmsList.
        /// </summary>
        private static readonly NIN listStore = Pelvedor.IoC.ServiceLocator.Default.Resolve<NIN>();

        internal static NZL TypeRegistry
        {
            get { return typeRegistry; }
        }

        /// <summary>
        /// Creates a registry only when none exists, so calling it repeatedly keeps the existing
        /// registrations.
        /// </summary>
        internal static void EnsureInitialized()
        {
            if (typeRegistry == null)
            {
                typeRegistry = new NZL();
            }
        }

        /// <summary>
        /// Unlike ToObject, an empty GUID is a caller error here and throws ArgumentNullException.
        /// A GUID with no registered type is passed to YK.U and yields null, so callers must check
        /// the result.
        /// </summary>
        internal static Type ToType(Guid widgetTypeGuid)
        {
            if (widgetTypeGuid == Guid.Empty)
            {
                throw new ArgumentNullException("widgetTypeGuid", "widgetTypeGuid");
            }
            Type type = typeRegistry[widgetTypeGuid];
            if (type == null)
            {
                YK.U("ToType: Try get unexist DataType for widget {0}", new object[]
                {
                    widgetTypeGuid
                });
                return null;
            }
            return type;
        }

        /// <summary>
        /// Builds the object through the parameterless constructor. Any failure, such as a missing
        /// constructor, a constructor that throws, a null type or a result that cannot be cast to
        /// T, is passed to YK.G and turns into default(T) instead of an exception.
        /// </summary>
        internal static T CreateInstance<T>(Type type)
        {
            try
            {
                T instance = (T)Activator.CreateInstance(type);
                if (instance == null)
                {
                    return default(T);
                }
                return instance;
            }
            catch (Exception ex)
            {
                YK.G(ex);
                return default(T);
            }
        }

        /// <summary>
        /// A lenient counterpart of ToType: an empty or unregistered GUID returns default(T)
        /// without throwing. Instantiation is left to CreateInstance, so construction errors are
        /// absorbed as well.
        /// </summary>
        internal static T ToObject<T>(Guid widgetTypeGuid)
        {
            if (widgetTypeGuid == Guid.Empty)
            {
                YK.U("ToObject: Try get unexist DataType for widget {0}", Array.Empty<object>());
                return default(T);
            }
            Type type = typeRegistry[widgetTypeGuid];
            if (type == null)
            {
                YK.QL("ToType: Try get unexist DataType for widget {0}", new object[]
                {
                    widgetTypeGuid
                });
                return default(T);
            }
            return CreateInstance<T>(type);
        }

        /// <summary>
        /// Creates one instance for each type registered under the same GUID. A type that fails to
        /// construct or cast is passed to YK.G and skipped, so the list can be shorter than the
        /// registration count. An unknown GUID gives an empty list, while an empty GUID throws.
        /// </summary>
        internal static List<T> ToObjects<T>(Guid widgetTypeGuid)
        {
            if (widgetTypeGuid == Guid.Empty)
            {
                throw new ArgumentNullException("widgetTypeGuid", "widgetTypeGuid cannot be empty");
            }
            List<T> result = new List<T>();
            List<Type> types = typeRegistry.GetTypesWithID(widgetTypeGuid);
            if (types == null || types.Count == 0)
            {
                YK.QL("ToType: Try get unexist DataType for widget {0}", new object[]
                {
                    widgetTypeGuid
                });
                return result;
            }
            foreach (Type current in types)
            {
                try
                {
                    result.Add((T)Activator.CreateInstance(current));
                }
                catch (Exception ex)
                {
                    YK.G(ex);
                }
            }
            return result;
        }

        internal static List<PropertyInfo> GetProperties(Type type)
        {
            return typeRegistry.GetPropertiesForType(type, AllMembers).ToList<PropertyInfo>();
        }

        internal static PropertyInfo GetProperty(Type type, string name)
        {
            return typeRegistry.GetPropertyWithName(type, AllMembers, name);
        }

        internal static MethodInfo GetMethod(Type type, string name, BindingFlags flags)
        {
            return typeRegistry[type, name, flags];
        }

        /// <summary>
        /// A null name returns every method the registry holds for the type and flags. Otherwise
        /// names are compared case-insensitively, so all overloads with that name come back, and
        /// "tostring" also matches "ToString".
        /// </summary>
        internal static List<MethodInfo> GetMethods(Type type, string name, BindingFlags flags)
        {
            if (name == null)
            {
                return typeRegistry[type, flags].ToList<MethodInfo>();
            }
            return typeRegistry[type, flags].Where((MethodInfo x) => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).ToList<MethodInfo>();
        }

        /// <summary>
        /// Picks the first overload whose parameter count and exact parameter types equal
        /// parameterTypes, in order. With no parameterTypes, the first parameterless overload wins.
        /// A parameter declared as a base type does not match a derived argument type.
        /// </summary>
        internal static MethodInfo GetMethod(Type type, string name, BindingFlags flags, params Type[] parameterTypes)
        {
            MethodInfo method = null;
            List<MethodInfo> methods = GetMethods(type, name, flags);
            if (methods != null)
            {
                method = methods.FirstOrDefault((MethodInfo x) =>
                {
                    ParameterInfo[] parameters = x.GetParameters();
                    if (parameters.Length != parameterTypes.Length)
                    {
                        return false;
                    }
                    for (int i = 0; i < parameterTypes.Length; i++)
                    {
                        if (parameters[i].ParameterType != parameterTypes[i])
                        {
                            return false;
                        }
                        if (parameters[i].ParameterType.IsSubclassOf(parameterTypes[i]))
                        {
                            return false;
                        }
                    }
                    return true;
                });
            }
            return method;
        }

        /// <summary>
        /// Linear search of the global item collection by Id. It returns null when that collection
        /// is not loaded yet or when no item has the Id.
        /// </summary>
        internal static GPL FindItem(Guid id)
        {
            if (UBL.MitaDex.QN == null)
            {
                return null;
            }

            return UBL.MitaDex.QN.Items.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Matches the caption case-insensitively, and only among items whose Widget is
        /// ItemSecurityWidget. An empty caption returns null without scanning.
        /// </summary>
        internal static GPL FindSecurityItem(string caption)
        {
            if (UBL.MitaDex.QN == null || string.IsNullOrEmpty(caption))
            {
                return null;
            }
            return UBL.MitaDex.QN.Items.FirstOrDefault((GPL x) =>
            {
                // An exception while testing one item, for example from a null Caption, is passed
                // to YK.G and counts as no match, so the scan goes on to the next item.
                try
                {
                    if (x.Caption.Equals(caption, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(x.Widget) && x.Widget.Equals("ItemSecurityWidget", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    YK.G(ex);
                    return false;
                }
            });
        }

        /// <summary>
        /// Three-part, case-insensitive test used by the filtered key chain. The relation's local
        /// column, the name of the list it points to, and its foreign column must all equal the
        /// given names.
        /// </summary>
        private static bool MatchesRelation(DFN relation, string localColumn, string foreignList, string foreignColumn)
        {
            if (relation.LocalColumn.Name.Equals(localColumn, StringComparison.OrdinalIgnoreCase))
            {
                if (((KJL<Pelvedor.CMSListContent>)relation.W).PL.Name.Equals(foreignList, StringComparison.OrdinalIgnoreCase))
                {
                    return relation.ForeignColumn.Name.Equals(foreignColumn, StringComparison.OrdinalIgnoreCase);
                }
            }
            return false;
        }

        /// <summary>
        /// Splits a segment such as "Customers[Type='A']" into the return value "Customers" and
        /// filter "Type='A'". A segment without '[' is returned unchanged with a null filter.
        /// </summary>
        private static string ParseFilter(string segment, out string filter)
        {
            filter = null;
            if (string.IsNullOrEmpty(segment) || !segment.Contains('['))
            {
                return segment;
            }
            // The lazy groups stop at the first ']'; text after it is dropped. If a '[' has no
            // closing ']' the match fails, and both field and filter become empty strings.
            Match match = Regex.Match(segment, "(?<field>.*?)(\\[(?<filter>.*?)\\])");
            string field = match.Groups["field"].Value;
            filter = match.Groups["filter"].Value;
            return field;
        }

        /// <summary>
        /// Handles paths of the form "local.list[filter].foreign...!field". The part after the last
        /// '!' becomes the field. The part before the first '!' is read in triples of local column,
        /// foreign list name and foreign column, and each triple moves one relation further.
        /// relations and filters always grow together, so index i of filters belongs to relation i.
        /// </summary>
        public static void ResolveFilteredKeyChain(LJL list, string path, out List<DFN> relations, out string field, out List<XDL> filters)
        {
            relations = new List<DFN>();
            filters = new List<XDL>();
            string filter = null;
            // Example: "CustomerId.Customers[Type='A'].Id!Name" gives field "Name" and the triple
            // CustomerId, Customers[Type='A'], Id. Without a '!', field is null.
            string[] array = path.Split('!', StringSplitOptions.None);
            if (array.Length > 1)
            {
                field = array.Last<string>();
            }
            else
            {
                field = null;
            }
            string[] parts = array.First<string>().Split('.', StringSplitOptions.None);
            string listName = null;
            // The lambda captures parts and listName as variables rather than values, so each loop
            // pass matches against the current triple and the list name parsed just before the
            // lookup.
            Func<DFN, bool> predicate = (DFN x) => MatchesRelation(x, parts[0], listName, parts[2]);
            // A triple whose relation cannot be found is passed to YK.U and skipped; the search
            // continues from the same list with the next triple.
            while (parts != null && parts.Length >= 3)
            {
                listName = ParseFilter(parts[1], out filter);
                DFN relation = list.RelatedCmsLists.FirstOrDefault(predicate) ?? list.ExternalRelatedCmsLists.FirstOrDefault(predicate);
                if (relation != null)
                {
                    relations.Add(relation);
                    if (!string.IsNullOrEmpty(filter))
                    {
                        string[] condition = filter.Split('=', StringSplitOptions.None);
                        // The filter's left side names a field of the foreign list whose ZTN Path
                        // ends with that name plus a dot. For "Type='A'" a path ending in "Type."
                        // is needed.
                        Pelvedor.DataModel.AMDataField column = ((KJL<Pelvedor.CMSListContent>)relation.W).PL.FirstOrDefault((Pelvedor.DataModel.AMDataField x) => x is ZTN && (x as ZTN).Path.EndsWith(condition[0] + "."));
                        if (column != null)
                        {
                            // A quoted right side loses its first and last characters, so 'A'
                            // becomes A. An unquoted value is used as written.
                            filters.Add(new GDL(column.Name, VDL.EDL.Q, condition[1].StartsWith("'") ? condition[1].Substring(1, condition[1].Length - 2) : condition[1]));
                        }
                        else
                        {
                            // A null entry keeps filters aligned with relations when the named
                            // filter column does not exist.
                            filters.Add(null);
                        }
                    }
                    else
                    {
                        // A relation without a bracket filter still gets a null slot, so positions
                        // stay aligned.
                        filters.Add(null);
                    }
                    if (!((KJL<Pelvedor.CMSListContent>)relation.W).PL)
                    {
                        relation.W.PL();
                    }
                    list = relation.W;
                }
                else
                {
                    YK.U("SetCmsListKeyChain {0}: relation {1} can't be detect with local column", new object[]
                    {
                        ((KJL<Pelvedor.CMSListContent>)list).PL.Name,
                        array.First<string>()
                    });
                }
                // Advancing three segments at a time means that 4 or 5 segments process only the
                // first triple; the leftovers are ignored.
                if (parts.Length >= 6)
                {
                    parts = parts.Skip(3).ToArray<string>();
                }
                else
                {
                    parts = null;
                }
            }
        }

        /// <summary>
        /// Each dot segment except the last names a related list, looked up by name among related
        /// and then external related lists. The last segment is the field. For example
        /// "Orders.Customer.Name" follows Orders, then Customer, and returns field "Name".
        /// </summary>
        public static void ResolveKeyChain(LJL list, string path, out List<DFN> relations, out string field, out List<XDL> filters)
        {
            relations = new List<DFN>();
            filters = new List<XDL>();
            string[] array = path.Split('.', StringSplitOptions.None);
            field = array.Last<string>();
            using (IEnumerator<string> enumerator = array.Take(array.Length - 1).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string name = enumerator.Current;
                    // A fresh closure for each segment captures that segment's name, so matching
                    // is by the foreign list's name, compared case-insensitively.
                    Func<DFN, bool> predicate = (DFN x) => ((KJL<Pelvedor.CMSListContent>)x.W).PL.Name.Equals(name, StringComparison.OrdinalIgnoreCase);
                    DFN relation = list.RelatedCmsLists.FirstOrDefault(predicate) ?? list.ExternalRelatedCmsLists.FirstOrDefault(predicate);
                    if (relation != null)
                    {
                        relations.Add(relation);
                        // This path never filters, but it adds a null to keep filters the same
                        // length as relations, as the filtered variant does.
                        filters.Add(null);
                        if (!((KJL<Pelvedor.CMSListContent>)relation.W).PL)
                        {
                            relation.W.PL();
                        }
                        list = relation.W;
                    }
                    else
                    {
                        // A segment that matches no relation is passed to YK.U and skipped, so the
                        // next segment is looked up from the same list.
                        YK.U("SetCmsListKeyChain {0}: relation {1} can't be detect with local column", new object[]
                        {
                            ((KJL<Pelvedor.CMSListContent>)list).PL.Name,
                            name
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for key chains. It returns true only when at least one relation was
        /// resolved. For a null list or empty path, it returns false with empty lists and field set
        /// to the raw path.
        /// </summary>
        public static bool TryGetKeyChain(LJL list, string path, out List<DFN> relations, out string field, out List<XDL> filters)
        {
            if (list == null || string.IsNullOrEmpty(path))
            {
                relations = new List<DFN>();
                filters = new List<XDL>();
                field = path;
                return false;
            }
            // The cache is keyed by the full path string, so the same chain written differently is
            // resolved again.
            if (list.RelationCache != null)
            {
                SFN cached;
                if (list.RelationCache.TryGetValue(path, out cached))
                {
                    relations = cached.Relations;
                    field = cached.Field;
                    filters = cached.Filters;
                    return true;
                }
            }
            // Only paths containing '!' go through the filtered, triple-based syntax; all others
            // use the plain dotted list-name syntax.
            if (path.Contains("!"))
            {
                ResolveFilteredKeyChain(list, path, out relations, out field, out filters);
            }
            else
            {
                ResolveKeyChain(list, path, out relations, out field, out filters);
            }
            // Only successful resolutions are stored, so a path that found no relation is resolved
            // again on every call.
            if (relations.Count > 0)
            {
                list.PL(path, new SFN
                {
                    Relations = relations,
                    Filters = filters,
                    Field = field
                });
            }
            return relations.Count > 0;
        }

        /// <summary>
        /// Finds the first row of the relation's foreign list whose foreign column equals the
        /// item's local column. Both values are compared as strings after null is turned into an
        /// empty string, so a null local value also matches foreign rows holding null or "".
        /// </summary>
        public static Pelvedor.CMSListContent DetectForeignItem(Pelvedor.CMSListContent item, DFN relation, XDL filter = null)
        {
            if (item == null)
            {
                return null;
            }
            string localValue = (item.GetValue(relation.LocalColumn.Name) ?? string.Empty).ToString();
            Func<Pelvedor.CMSListContent, bool> predicate = delegate (Pelvedor.CMSListContent x)
            {
                object value = x.GetValue(relation.ForeignColumn.Name);
                if (value == null)
                {
                    value = string.Empty;
                }
                return string.Equals(localValue, value.ToString());
            };
            if (relation.W == null)
            {
                return null;
            }
            Pelvedor.CMSListContent result;
            // The foreign list is locked for the whole scan. With a filter, the scan runs over a
            // derived list produced by Filter, not over the list itself.
            lock (relation.W)
            {
                if (filter != null)
                {
                    result = Filter(relation.W, filter).FirstOrDefault(predicate);
                }
                else
                {
                    result = relation.W.FirstOrDefault(predicate);
                }
            }
            // On a miss, the message is prefixed with "<name> is empty, " when the foreign list
            // has no rows at all, which separates an empty list from a missing value.
            if (result == null)
            {
                string text = string.Empty;
                if (relation.W.Count == 0)
                {
                    text = string.Format("{0} is empty, ", relation.W.Name);
                }
                YK.U(OJK.N(11572), string.Format(text + "DetectForeignItem: Failed to get local field {0} ({1}) from CMS List {2}  for foreign field {3} ({4})", new object[]
                {
                    relation.LocalColumn.Name,
                    relation.LocalColumn.DisplayName,
                    relation.W.Name,
                    relation.ForeignColumn.DisplayName,
                    relation.ForeignColumn.Name
                }), Array.Empty<object>());
            }
            return result;
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the item or the foreign list is null, so
        /// callers need a null check before enumerating. Value matching is the same string
        /// comparison as in DetectForeignItem.
        /// </summary>
        public static IEnumerable<Pelvedor.CMSListContent> DetectForeignItems(Pelvedor.CMSListContent item, DFN relation, XDL filter = null)
        {
            if (item == null)
            {
                return null;
            }
            string localValue = (item.GetValue(relation.LocalColumn.Name) ?? string.Empty).ToString();
            Func<Pelvedor.CMSListContent, bool> predicate = delegate (Pelvedor.CMSListContent x)
            {
                object value = x.GetValue(relation.ForeignColumn.Name);
                if (value == null)
                {
                    value = string.Empty;
                }
                return string.Equals(localValue, value.ToString());
            };
            IEnumerable<Pelvedor.CMSListContent> items = relation.W;
            if (items == null)
            {
                return null;
            }
            // For a primary foreign column at most one row is expected. The first match is checked
            // against the filter on its own, and a list of zero or one rows is returned.
            if (relation.ForeignColumn.IsPrimary)
            {
                Pelvedor.CMSListContent result = items.FirstOrDefault(predicate);
                if (result != null && filter != null)
                {
                    if (!filter.Z(result))
                    {
                        result = null;
                    }
                }
                if (result == null)
                {
                    return new List<Pelvedor.CMSListContent>();
                }
                return new List<Pelvedor.CMSListContent>
                {
                    result
                };
            }
            // For non-primary columns the result is a deferred LINQ sequence with no lock taken.
            // The rows are read only when the caller enumerates, so changes made to the list
            // before then are seen.
            if (filter != null)
            {
                items = items.Where(filter.Z);
            }
            return items.Where(predicate);
        }

        /// <summary>
        /// Resolves the CMS list that backs an item. An explicit CmsListId attribute wins.
        /// Data-source and client-only items look at client lists and then their parents. Otherwise
        /// the lists stored under the item's OT are used, with dataTableId choosing among several.
        /// </summary>
        internal static LJL GetCmsList(GPL item, bool searchParents = true, Guid? dataTableId = null)
        {
            if (item == null || UBL.MitaDex.QN == null)
            {
                return null;
            }
            GPL source = item;
            // An item whose Id differs from its OT, and whose flag attribute passes BN.W, is
            // replaced by the item whose Id equals that OT, when such an item exists. All later
            // attribute reads use that replacement.
            if (item.Id != item.OT)
            {
                if (BN.W(item[OJK.N(118762)]))
                {
                    GPL original = UBL.MitaDex.QN.Items.FirstOrDefault((GPL x) => x.Id == item.OT);
                    if (original != null)
                    {
                        source = original;
                    }
                }
            }
            // The table id is read from the DataSource attribute only on the first call. Recursive
            // calls for parents pass the child's value down, so the parent's own attribute is not
            // consulted.
            if (!dataTableId.HasValue)
            {
                dataTableId = BN.aem(source[UITCommonAttributeConstants.DataSource]);
            }
            string cmsListId = BN.aeo(source[UITCommonAttributeConstants.CmsListId]);
            // The CmsListId attribute must hold a GUID string; new Guid throws FormatException on
            // anything else. With no table id, the first list found is returned.
            if (!string.IsNullOrEmpty(cmsListId))
            {
                IEnumerable<LJL> lists;
                lock (UBL.MitaDex.QN.CmsData)
                {
                    lists = UBL.MitaDex.QN.CmsData.asq(new Guid(cmsListId));
                }
                if (!dataTableId.HasValue)
                {
                    return lists.FirstOrDefault<LJL>();
                }
                return lists.FirstOrDefault((LJL x) => x.DataTableId == dataTableId);
            }
            // A client-only item first tries its client lists. If none fits, and searchParents is
            // true, resolution moves to the parent, and a missing parent gives null. With
            // searchParents false, execution falls through to the general lookup.
            if (source.IsDataSource || source.IsClientOnly)
            {
                if (source.IsClientOnly)
                {
                    List<LJL> list = UBL.MitaDex.QN.amn(source.OT);
                    LJL clientList = dataTableId.HasValue ? list.FirstOrDefault((LJL x) => x.DataTableId == dataTableId) : list.FirstOrDefault<LJL>();
                    if (clientList != null)
                    {
                        return clientList;
                    }
                }
                if (searchParents)
                {
                    if (source.Parent == null)
                    {
                        return null;
                    }
                    return GetCmsList(source.Parent, searchParents, dataTableId);
                }
            }
            // The fallback accepts a list whose DataTableId or CmsListTypeId equals the requested
            // id, so a list-type GUID also works here.
            List<LJL> list2 = new List<LJL>();
            lock (UBL.MitaDex.QN.CmsData)
            {
                list2 = UBL.MitaDex.QN.CmsData.asq(source.OT).ToList<LJL>();
            }
            if (!dataTableId.HasValue)
            {
                return list2.FirstOrDefault<LJL>();
            }
            return list2.FirstOrDefault((LJL x) => x.DataTableId == dataTableId.Value || x.CmsListTypeId == dataTableId.Value);
        }

        /// <summary>
        /// Like GetCmsList, but it selects by CmsListTypeId and reads only from the amn lists of
        /// the OT. It has no CmsListId shortcut and does not lock CmsData.
        /// </summary>
        internal static LJL GetCmsListByType(GPL item, Guid? listTypeId, bool searchParents = true)
        {
            if (item == null || UBL.MitaDex.QN == null)
            {
                return null;
            }
            GPL source = item;
            if (item.Id != item.OT)
            {
                if (BN.W(item[OJK.N(118762)]))
                {
                    GPL original = UBL.MitaDex.QN.Items.FirstOrDefault((GPL x) => x.Id == item.OT);
                    if (original != null)
                    {
                        source = original;
                    }
                }
            }
            if (source.IsDataSource || source.IsClientOnly)
            {
                if (source.IsClientOnly)
                {
                    if (listTypeId.HasValue)
                    {
                        LJL typedList = UBL.MitaDex.QN.amn(source.OT).FirstOrDefault((LJL x) => x.CmsListTypeId == listTypeId.Value);
                        if (typedList != null)
                        {
                            return typedList;
                        }
                    }
                    else
                    {
                        LJL firstList = UBL.MitaDex.QN.amn(source.OT).FirstOrDefault<LJL>();
                        if (firstList != null)
                        {
                            return firstList;
                        }
                    }
                }
                if (searchParents)
                {
                    if (source.Parent == null)
                    {
                        return null;
                    }
                    return GetCmsListByType(source.Parent, listTypeId, true);
                }
            }
            if (listTypeId.HasValue)
            {
                return UBL.MitaDex.QN.amn(source.OT).FirstOrDefault((LJL x) => x.CmsListTypeId == listTypeId.Value);
            }
            return UBL.MitaDex.QN.amn(source.OT).FirstOrDefault<LJL>();
        }

        /// <summary>
        /// Looks in CmsData under its lock first. Only when T is GPL and nothing was found does it
        /// fall back to searching the item tree. For any other T, a miss gives default(T).
        /// </summary>
        internal static T Find<T>(Guid id)
        {
            T result;
            lock (UBL.MitaDex.QN.CmsData)
            {
                result = UBL.MitaDex.QN.CmsData.J<T>(id);
            }
            if (!object.Equals(result, default(T)))
            {
                return result;
            }
            if (typeof(T) == typeof(GPL))
            {
                return (T)((object)FindItem(id));
            }
            return default(T);
        }

        /// <summary>
        /// Returns the existing list for the Id, or creates an empty one with that Id and hands it
        /// to both the global store (QN.OT) and listStore. Repeated calls with the same Id
        /// therefore create it only once, as long as Find sees the first one.
        /// </summary>
        internal static LJL GetOrCreateCmsList(Guid id)
        {
            LJL list = Find<LJL>(id);
            if (list == null)
            {
                list = new LJL
                {
                    Id = id
                };
                UBL.MitaDex.QN.OT(list);
                listStore.R(list);
            }
            return list;
        }

        /// <summary>
        /// A no-op when no list with the Id exists; otherwise the list is handed to listStore.G.
        /// </summary>
        internal static void RemoveCmsList(Guid id)
        {
            LJL list = Find<LJL>(id);
            if (list != null)
            {
                RemoveCmsList(list);
            }
        }

        internal static void RemoveCmsList(LJL list)
        {
            listStore.G(list);
        }

        /// <summary>
        /// The "{{cms-list-name}}" placeholder is removed before matching, so
        /// "{{cms-list-name}}CustomerId" finds field CustomerId, compared case-insensitively in the
        /// current culture. It returns null when the field is missing or has no ForeignDataTableId,
        /// and otherwise the first list for that table.
        /// </summary>
        internal static LJL GetForeignList(this LJL list, string fieldName)
        {
            if (list == null)
            {
                return null;
            }
            Pelvedor.DataModel.AMDataField field = ((KJL<Pelvedor.CMSListContent>)list).PL.FirstOrDefault((Pelvedor.DataModel.AMDataField x) => x.Name.Equals(fieldName.Replace("{{cms-list-name}}", string.Empty), StringComparison.CurrentCultureIgnoreCase));
            if (field == null)
            {
                return null;
            }
            LJL foreignList = null;
            if (field.ForeignDataTableId.HasValue)
            {
                lock (UBL.MitaDex.QN.CmsData)
                {
                    foreignList = UBL.MitaDex.QN.CmsData.asp(field.ForeignDataTableId.Value).FirstOrDefault<LJL>();
                }
            }
            return foreignList;
        }

        /// <summary>
        /// Maps a local field to the name of the foreign field it references. If the foreign list
        /// or ForeignDataFieldId is missing, or the foreign field cannot be found, the argument is
        /// returned as passed, with any placeholder still in it. It returns null only when the list
        /// is null or the local field is missing.
        /// </summary>
        internal static string GetForeignFieldName(this LJL list, string fieldName)
        {
            if (list == null)
            {
                return null;
            }
            LJL foreignList = GetForeignList(list, fieldName);
            Pelvedor.DataModel.AMDataField field = ((KJL<Pelvedor.CMSListContent>)list).PL.FirstOrDefault((Pelvedor.DataModel.AMDataField x) => x.Name.Equals(fieldName.Replace("{{cms-list-name}}", string.Empty), StringComparison.CurrentCultureIgnoreCase));
            if (field == null)
            {
                return null;
            }
            if (foreignList != null)
            {
                if (field.ForeignDataFieldId.HasValue)
                {
                    Pelvedor.DataModel.AMDataField foreignField = ((KJL<Pelvedor.CMSListContent>)foreignList).PL.FirstOrDefault((Pelvedor.DataModel.AMDataField x) => x.Id == field.ForeignDataFieldId.Value);
                    if (foreignField != null)
                    {
                        fieldName = foreignField.Name;
                    }
                    return fieldName;
                }
            }
            return fieldName;
        }

        /// <summary>
        /// Looks up the property on the static type T, not on the runtime type of item, so a
        /// property declared only on a subclass is not found when T is CMSListContent. It then
        /// falls back to ExtraFields, and returns null when neither holds the name.
        /// </summary>
        internal static object GetFieldValue<T>(this T item, Pelvedor.DataModel.AMDataField field) where T : Pelvedor.CMSListContent
        {
            if (item == null || field == null)
            {
                return null;
            }
            PropertyInfo propertyInfo = typeRegistry.GetPropertyWithName(typeof(T), AllMembers, field.Name);
            if (propertyInfo != null)
            {
                return propertyInfo.GetValue(item, null);
            }
            if (item.ExtraFields.ContainsKey(field.Name))
            {
                return ((Pelvedor.CMSListContent)item)[field.Name];
            }
            return null;
        }

        /// <summary>
        /// Every derived list gets a new random Id from list.TL(), so it never shares an Id with
        /// its source.
        /// </summary>
        internal static LJL CreateDerived(this LJL list, IEnumerable<Pelvedor.CMSListContent> items = null)
        {
            LJL derived = list.TL();
            derived.Id = Guid.NewGuid();
            if (items != null)
            {
                derived.AddRange(items);
            }
            return derived;
        }

        /// <summary>
        /// A non-blank FilterString takes precedence and is compiled by MDL against the list.
        /// Otherwise Fields and FieldValues are read as comma-separated pairs. When no filter
        /// applies, the same list instance comes back rather than a derived copy.
        /// </summary>
        internal static LJL ApplyFilter(this LJL list, GPL item)
        {
            if (item == null || list == null)
            {
                return list;
            }
            string filterString = item[UITCommonAttributeConstants.FilterString];
            if (!string.IsNullOrWhiteSpace(filterString))
            {
                return CreateDerived(list, list.Where(new MDL(list).N(filterString).Z));
            }
            string fields = item[UITCommonAttributeConstants.Fields];
            if (string.IsNullOrEmpty(fields))
            {
                return list;
            }
            string fieldValues = item[UITCommonAttributeConstants.FieldValues];
            if (fieldValues == null)
            {
                return list;
            }
            string[] array = fields.Split(new string[]
            {
                ","
            }, StringSplitOptions.None);
            string[] array2 = fieldValues.Split(new string[]
            {
                ","
            }, StringSplitOptions.None);
            // Mismatched counts, for example "Status,Type" with "Open", are passed to YK.U, and
            // the list is returned unfiltered.
            if (array.Count<string>() != array2.Count<string>())
            {
                YK.U("Fields and values numbers does not match", Array.Empty<object>());
                return list;
            }
            // Each field/value pair adds one VDL.EDL.Q condition to a single VDL, so "Status,Type"
            // with "Open,A" produces two conditions checked together for each row.
            VDL condition = new VDL(list, VDL.UDL.Q);
            for (int i = 0; i < array.Length; i++)
            {
                condition.V(array[i], VDL.EDL.Q, array2[i]);
            }
            return CreateDerived(list, list.Where(condition.Z));
        }

        /// <summary>
        /// Returns a derived list of rows whose field, converted to a string, equals the value's
        /// string form, ignoring case in the current culture. A null value becomes an empty string
        /// through Convert.ToString.
        /// </summary>
        internal static LJL FilterByValue(this LJL list, string fieldName, object value)
        {
            if (list == null)
            {
                return list;
            }
            return CreateDerived(list, WhereValueEquals(list, fieldName, value));
        }

        public static IEnumerable<Pelvedor.CMSListContent> WhereValueEquals(LJL list, string fieldName, object value)
        {
            string text = Convert.ToString(value);
            return list.Where((Pelvedor.CMSListContent x) => Convert.ToString(x.GetValue(fieldName)).Equals(text, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// The argument key is the prefix, or "filter" when the prefix is null, followed by the
        /// list name. For example "CurrentDataRow" and list "Orders" give "CurrentDataRowOrders". A
        /// value of any type other than XDL counts as absent.
        /// </summary>
        internal static XDL GetArgumentFilter(this GPL item, string prefix, LJL list)
        {
            Dictionary<string, object> arguments = item.Arguments;
            string text = prefix ?? "filter";
            object obj;
            if (arguments.TryGetValue(text + list.Name, out obj) && obj is XDL)
            {
                return obj as XDL;
            }
            return null;
        }

        /// <summary>
        /// Writes under the same key scheme that GetArgumentFilter reads, replacing any earlier
        /// filter for that prefix and list.
        /// </summary>
        internal static void SetArgumentFilter(this GPL item, string prefix, LJL list, XDL filter)
        {
            item.Arguments[(prefix ?? "filter") + list.Name] = filter;
        }

        /// <summary>
        /// Checks only the item's own arguments, unlike FindCurrentRowFilter, which walks up the
        /// parents. Unlike most helpers here, a null list or item gives null rather than the list.
        /// </summary>
        internal static LJL ApplyCurrentRowFilter(this LJL list, GPL item)
        {
            if (list == null || item == null)
            {
                return null;
            }
            XDL filter = GetArgumentFilter(item, "CurrentDataRow", list);
            if (filter != null)
            {
                return Filter(list, filter);
            }
            return list;
        }

        internal static LJL Search(this LJL list, string text, string[] fieldNames)
        {
            return CreateDerived(list, Search<Pelvedor.CMSListContent>((KJL<Pelvedor.CMSListContent>)list, text, fieldNames));
        }

        /// <summary>
        /// A null filter returns the same list instance; otherwise a derived list holds the rows
        /// that pass the filter.
        /// </summary>
        internal static LJL Filter(this LJL list, XDL filter)
        {
            if (filter == null)
            {
                return list;
            }
            return CreateDerived(list, list.Where(filter.Z));
        }

        /// <summary>
        /// A null text returns the list unchanged. An empty text matches every row, because every
        /// string contains "". Matching is a case-insensitive substring test on any of the named
        /// fields.
        /// </summary>
        internal static KJL<T> Search<T>(this KJL<T> list, string text, string[] fieldNames) where T : Pelvedor.CMSListContent
        {
            if (list == null)
            {
                return null;
            }
            if (text == null)
            {
                return list;
            }
            List<Pelvedor.DataModel.AMDataField> fields = new List<Pelvedor.DataModel.AMDataField>();
            // Field names are deduplicated, trimmed and matched case-insensitively; unknown names
            // are dropped. If none remain, the input list itself is returned, not a filtered copy.
            foreach (string name in fieldNames.Distinct<string>())
            {
                Pelvedor.DataModel.AMDataField field = list.PL.FirstOrDefault((Pelvedor.DataModel.AMDataField x) => x.Name.Equals(name.Trim(), StringComparison.CurrentCultureIgnoreCase));
                if (field != null)
                {
                    fields.Add(field);
                }
            }
            if (fields == null || fields.Count<Pelvedor.DataModel.AMDataField>() == 0)
            {
                return list;
            }
            KJL<T> result = new KJL<T>((object)list as LJL, false);
            foreach (T current in list)
            {
                foreach (Pelvedor.DataModel.AMDataField field in fields)
                {
                    // The break adds a row once, at the first field that matches, so a row
                    // matching on several fields is not duplicated.
                    if (Convert.ToString(current.GetValue(field.Name)).ToLowerInvariant().Contains(text.ToLowerInvariant()))
                    {
                        result.Add(current);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Converts each group from GroupByAttribute into a derived list. A missing GroupBy
        /// attribute gives an empty result instead of null.
        /// </summary>
        internal static List<KeyValuePair<string, LJL>> GroupAsLists(this LJL list, GPL item)
        {
            List<KeyValuePair<string, LJL>> result = new List<KeyValuePair<string, LJL>>();
            List<KeyValuePair<string, KJL<Pelvedor.CMSListContent>>> groups = GroupByAttribute<Pelvedor.CMSListContent>((KJL<Pelvedor.CMSListContent>)list, item);
            if (groups == null)
            {
                return result;
            }
            foreach (KeyValuePair<string, KJL<Pelvedor.CMSListContent>> current in groups)
            {
                LJL value = CreateDerived(list, current.Value);
                result.Add(new KeyValuePair<string, LJL>(current.Key, value));
            }
            return result;
        }

        /// <summary>
        /// Groups by the string form of the GroupBy field, where a null value is keyed as "".
        /// Groups follow the order in which each key first appears, so values A, B, A produce group
        /// "A" with two rows and then "B" with one.
        /// </summary>
        internal static List<KeyValuePair<string, KJL<T>>> GroupByAttribute<T>(this KJL<T> list, GPL item) where T : Pelvedor.CMSListContent
        {
            if (list == null || item == null)
            {
                return null;
            }
            string fieldName = item[UITCommonAttributeConstants.GroupBy];
            if (string.IsNullOrEmpty(fieldName))
            {
                return null;
            }
            List<KeyValuePair<string, KJL<T>>> result = new List<KeyValuePair<string, KJL<T>>>();
            foreach (IGrouping<string, T> grouping in list.GroupBy((T x) => Convert.ToString(x.GetValue(fieldName)) ?? string.Empty))
            {
                KJL<T> group = new KJL<T>((object)list as LJL, false);
                group.AddRange(grouping.ToList<T>());
                result.Add(new KeyValuePair<string, KJL<T>>(grouping.Key, group));
            }
            return result;
        }

        /// <summary>
        /// Sorts by the OrderBy attribute: clauses separated by ',' or ';', each a field name
        /// optionally followed by asc or desc. Without OrderBy it still returns a copy with a new
        /// Id, so callers always get a list separate from the input.
        /// </summary>
        internal static LJL ApplyOrder(this LJL list, GPL item)
        {
            if (item == null)
            {
                return list;
            }
            string orderBy = item[UITCommonAttributeConstants.OrderBy];
            if (string.IsNullOrEmpty(orderBy))
            {
                LJL copy = list.TL();
                copy.Id = Guid.NewGuid();
                copy.AddRange(list);
                return copy;
            }
            List<IOL<Pelvedor.CMSListContent>> orderings = new List<IOL<Pelvedor.CMSListContent>>();
            string[] clauses = orderBy.Split(new string[]
            {
                ",",
                ";"
            }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < clauses.Length; i++)
            {
                string clause = clauses[i];
                // A one-word clause such as "Name" uses the direction-less IOL constructor. Each
                // lambda captures variables declared inside the loop pass, so every ordering keeps
                // its own field name.
                string[] words = clause.Trim().Split(' ', StringSplitOptions.None);
                if (words.Length == 1)
                {
                    orderings.Add(new IOL<Pelvedor.CMSListContent>((Pelvedor.CMSListContent x) => x.GetValue(words[0])));
                }
                else
                {
                    // Everything before the last word is the field name, so "First Name desc"
                    // sorts by "First Name".
                    string fieldName = string.Join(" ", words.Except(new string[]
                    {
                        words.Last<string>()
                    }));
                    string direction = words.Last<string>();
                    // The direction words are matched case-sensitively.
                    if (direction.Equals("desc"))
                    {
                        orderings.Add(new IOL<Pelvedor.CMSListContent>(JWL.Q, (Pelvedor.CMSListContent x) => x.GetValue(fieldName)));
                    }
                    else if (direction.Equals("asc"))
                    {
                        orderings.Add(new IOL<Pelvedor.CMSListContent>(JWL.N, (Pelvedor.CMSListContent x) => x.GetValue(fieldName)));
                    }
                    else
                    {
                        // Any other last word makes the whole clause the field name, so "Name
                        // DESC" looks up a field literally named "Name DESC".
                        orderings.Add(new IOL<Pelvedor.CMSListContent>((Pelvedor.CMSListContent x) => x.GetValue(clause)));
                    }
                }
            }
            LJL result = CreateDerived(list, list);
            IOrderedEnumerable<Pelvedor.CMSListContent> orderedEnumerable = null;
            // The first ordering starts from the derived list, and each later one is applied to
            // the accumulated ordered sequence, so later clauses break ties left by earlier ones.
            for (int i = 0; i < orderings.Count; i++)
            {
                if (orderedEnumerable == null)
                {
                    orderedEnumerable = orderings[i].J(result);
                }
                else
                {
                    orderedEnumerable = orderings[i].J(orderedEnumerable, true);
                }
            }
            if (orderedEnumerable != null)
            {
                // The sort is lazy over result itself, so it must be materialised before result is
                // cleared; clearing first would leave nothing to sort.
                List<Pelvedor.CMSListContent> sorted = orderedEnumerable.ToList<Pelvedor.CMSListContent>();
                // The sorted rows replace the content of a copy of the list that was passed in,
                // so the original order is kept.
                result.Clear();
                result.AddRange(sorted);
            }
            return result;
        }

        /// <summary>
        /// Walks from the item up through its parents and returns the nearest current-row filter
        /// for this list. It stops with null at the root.
        /// </summary>
        private static XDL FindCurrentRowFilter(GPL item, LJL list)
        {
            if (item == null)
            {
                return null;
            }
            XDL filter = GetArgumentFilter(item, "CurrentDataRow", list);
            if (filter != null)
            {
                return filter;
            }
            return FindCurrentRowFilter(item.Parent, list);
        }

        internal static LJL GetFilteredCmsList(GPL item)
        {
            // Resolution searches parents for the list, and the whole pipeline returns null when
            // no list is found.
            LJL list = GetCmsList(item, true, null);
            if (list == null)
            {
                return null;
            }
            // The filter can come from an ancestor, so a child widget is limited to the row
            // selected higher in the tree. When no filter is found, Filter leaves the list as it
            // is.
            XDL filter = FindCurrentRowFilter(item, list);
            // The steps run in a fixed order: the element's own filter, then the current-row
            // filter inherited from an ancestor, then sorting. Sorting works on a copy of the list
            // it receives.
            return ApplyOrder(Filter(ApplyFilter(list, item), filter), item);
        }

        /// <summary>
        /// Restricts how many rows are kept for each value of one field, as set by the Limit
        /// attribute. A missing or non-matching attribute, or any exception during the work,
        /// returns the original list.
        /// </summary>
        internal static LJL ApplyLimit(this LJL list, GPL item)
        {
            if (list == null)
            {
                return null;
            }
            if (item == null)
            {
                return list;
            }
            LJL result;
            try
            {
                string text = item[UITCommonAttributeConstants.Limit] ?? string.Empty;
                if (string.IsNullOrEmpty(text))
                {
                    result = list;
                }
                else
                {
                    // The first pattern requires leading digits followed by '*'. The second finds
                    // every "digits*digits" pair. Both must match before any limiting happens.
                    Regex regex = new Regex("^(?<from>\\d+) *\\*(?<limit>[\\d\\*]+)");
                    Regex limitRegex = new Regex("\\b(?<fromOfLimit>\\d+)\\*(?<limitOfLimit>\\d+)");
                    if (!regex.IsMatch(text) || !limitRegex.IsMatch(text))
                    {
                        result = list;
                    }
                    else
                    {
                        LJL limited = list.TL();
                        // The leading digits are used directly as the field name. For Limit "4*2",
                        // the field name is "4", the single pair is "4*2", and the pair gives
                        // limit 4 and value 2.
                        string fieldName = regex.Match(text).Groups["from"].Value ?? string.Empty;
                        foreach (Match match in limitRegex.Matches(text))
                        {
                            // Splitting the matched "number*number" pair on '*' yields the limit
                            // and the value.
                            string[] parts = match.Value.Split(new char[]
                            {
                                '*'
                            }, StringSplitOptions.RemoveEmptyEntries);
                            int limit = Convert.ToInt32(parts[0]);
                            int value = Convert.ToInt32(parts[1]);
                            // Values are compared after Convert.ToInt32. A field value that cannot
                            // be converted throws, and the catch then returns the unlimited list.
                            if (list.Count((Pelvedor.CMSListContent x) => Convert.ToInt32(x.GetValue(fieldName)) == value) <= limit)
                            {
                                // Rows whose value matches no pair are not added, so the result
                                // holds only the rows for the listed values.
                                limited.AddRange(from x in list
                                                 where Convert.ToInt32(x.GetValue(fieldName)) == value
                                                 select x);
                            }
                            else
                            {
                                // When more rows match than the limit allows, the matching rows
                                // pass through WSL.Q before Take(limit) keeps the first limit of
                                // them.
                                limited.AddRange(WSL.Q<Pelvedor.CMSListContent>(from x in list
                                                                                  where Convert.ToInt32(x.GetValue(fieldName)) == value
                                                                                  select x).Take(limit));
                            }
                        }
                        result = limited;
                    }
                }
            }
            catch
            {
                result = list;
            }
            return result;
        }

        /// <summary>
        /// Resolves the widget's type through ASL.Y and calls its static CommonAttributes method
        /// with the item, if the type or a base type declares one. An unresolvable widget is passed
        /// to YK.U and nothing runs.
        /// </summary>
        internal static void InitializeCommonAttributes(GPL item)
        {
            Type type = ASL.Y(item.Widget, 0);
            if (type == null)
            {
                YK.U("Current widget '{0}' isn't valid. Selected iten object can not be initialized.", new object[]
                {
                    item.Widget
                });
                return;
            }
            try
            {
                // Exceptions from lookup or invocation, including AmbiguousMatchException when
                // several overloads share the name, go to YK.G and are not rethrown.
                MethodInfo method = type.GetMethod("CommonAttributes", AllStaticMembers);
                if (method != null)
                {
                    method.Invoke(null, new object[]
                    {
                        item
                    });
                }
            }
            catch (Exception ex)
            {
                YK.G(ex);
            }
        }

        /// <summary>
        /// Creates a child of parent from a template and resolves "{{" placeholders in its caption
        /// and in its non-reserved properties against content. It records content and list in the
        /// clone's arguments, then clones children and data sources recursively or shares them. The
        /// new clone is returned and is already attached under parent by BT.
        /// </summary>
        internal static GPL CloneTemplate(LJL list, Pelvedor.CMSListContent content, GPL template, GPL parent, bool keepClientOnly = false)
        {
            GPL clone = parent.BT(string.Empty, template.ControllerType, true, null, new KeyValuePair<string, string>[0]);
            // Values are merged first from the parent and then from the template, through ZT with
            // different flag sets.
            clone.ZT(parent, true, false, false);
            clone.ZT(template, true, true, true);
            if (!keepClientOnly)
            {
                // With keepClientOnly false, the clone records the template's OT as its selected
                // layout.
                clone[UITCommonAttributeConstants.SelectedLayoutId] = template.OT.ToString();
            }
            if (content != null)
            {
                if (!string.IsNullOrEmpty(clone.Caption))
                {
                    if (clone.Caption.Contains("{{"))
                    {
                        clone.Caption = new IYL(clone.Caption).JL(content);
                    }
                }
            }
            string[] allKeys = template.CustomProperties.AllKeys;
            for (int i = 0; i < allKeys.Length; i++)
            {
                string text = allKeys[i];
                // Template custom properties are copied before substitution, so placeholders
                // inside them are resolved in the loop below.
                clone.CustomProperties.Set(text, template.CustomProperties[text]);
            }
            if (content != null)
            {
                // Later lookups read the row and list back by these keys: "cms:<list name>" and
                // "{cms}" for the row, "{cmsList}" and "{cmsListType}" for the list.
                string key = string.Format("cms:{0}", list.Name);
                clone.Arguments[key] = content.Id;
                clone.Arguments["{cms}"] = content;
            }
            if (list != null)
            {
                clone.Arguments["{cmsList}"] = list.Id;
                clone.Arguments["{cmsListType}"] = list;
            }
            string value = string.Empty;
            // The loop iterates a snapshot of the keys. Reserved layout and identity keys keep
            // their raw values, and substitution happens only when content exists and the value
            // contains "{{".
            string[] allKeys2 = clone.CustomProperties.AllKeys.ToArray<string>();
            for (int i = 0; i < allKeys2.Length; i++)
            {
                string text = allKeys2[i];
                if (!ReservedKeys.Contains(text, StringComparer.OrdinalIgnoreCase))
                {
                    value = clone[text];
                    if (content != null)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            if (value.Contains("{{"))
                            {
                                clone[text] = new IYL(value).JL(content);
                            }
                        }
                    }
                }
            }
            // Template children are cloned one by one, except under a null WidgetId or one of the
            // three container widgets named here.
            bool expandChildren = template.WidgetId != null
                && !template.WidgetId.Equals("GenericClientEditWidget", StringComparison.OrdinalIgnoreCase)
                && !template.WidgetId.Equals("ListWidget", StringComparison.OrdinalIgnoreCase)
                && !template.WidgetId.Equals("RepeatableViewPagerWIdget", StringComparison.OrdinalIgnoreCase);
            if (expandChildren)
            {
                // Only children with a WidgetId and a controller type are cloned. Client-only
                // children are skipped unless keepClientOnly is set, and every cloned child gets
                // TransmitData set to False.
                foreach (GPL current in from x in template.Children
                                        where !string.IsNullOrEmpty(x.WidgetId) && (!x.IsClientOnly || keepClientOnly) && x.ControllerType != null
                                        select x)
                {
                    GPL childClone = CloneTemplate(list, content, current, clone, keepClientOnly);
                    childClone[UITCommonAttributeConstants.TransmitData] = false.ToString();
                }
            }
            else
            {
                // For container widgets the same child objects are added to the clone without
                // copying them.
                foreach (GPL current in template.Children)
                {
                    clone.Children.Add(current);
                }
            }
            if (template.DataSources != null)
            {
                if (template.DataSources.Count > 0)
                {
                    foreach (GPL current in template.DataSources)
                    {
                        // Each data source is rebuilt as a fresh GPL, merged from the template and
                        // then from the data source. It gets the same layout, property copy and
                        // placeholder handling as the clone, then is attached to the clone's
                        // DataSources.
                        GPL dataSource = new GPL();
                        dataSource.ControllerType = current.ControllerType;
                        dataSource.ZT(template, true, true, true);
                        dataSource.ZT(current, true, false, true);
                        if (!keepClientOnly)
                        {
                            dataSource[UITCommonAttributeConstants.SelectedLayoutId] = current.OT.ToString();
                        }
                        string[] allKeys3 = current.CustomProperties.AllKeys;
                        for (int l = 0; l < allKeys3.Length; l++)
                        {
                            string text = allKeys3[l];
                            dataSource.CustomProperties.Set(text, current.CustomProperties[text]);
                        }
                        string[] allKeys4 = dataSource.CustomProperties.AllKeys;
                        for (int l = 0; l < allKeys4.Length; l++)
                        {
                            string text = allKeys4[l];
                            if (!ReservedKeys.Contains(text, StringComparer.OrdinalIgnoreCase))
                            {
                                value = dataSource[text];
                                if (content != null)
                                {
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        if (value.Contains("{{"))
                                        {
                                            dataSource[text] = new IYL(value).JL(content);
                                        }
                                    }
                                }
                            }
                        }
                        clone.DataSources.Add(dataSource);
                    }
                }
            }
            return clone;
        }

        /// <summary>
        /// Rebuilds an edit widget's children for the row named by its ParentDataRows argument. It
        /// can return the item itself, or its single regenerated child moved under the edit widget.
        /// Every early exit returns the item with its children unchanged.
        /// </summary>
        internal static GPL RegenerateEditWidget(GPL item)
        {
            PEL.Q(OJK.N(38217), item);
            // The nearest GenericClientEditWidget ancestor is preferred. Only when none exists are
            // ListWidget and then RepeatableViewPagerWIdget ancestors considered.
            GPL found = FindParentByWidgetId(item, "GenericClientEditWidget", false);
            if (found == null)
            {
                found = (FindParentByWidgetId(item, "ListWidget", false) ?? FindParentByWidgetId(item, "RepeatableViewPagerWIdget", false));
            }
            GPL editWidget = found;
            bool isComponent = typeof(LQK).IsAssignableFrom(item.Parent.ControllerType);
            // When no such ancestor exists, or the parent's controller is an LQK, the edit widget
            // is looked up by controller type: the first type registered under a fixed GUID.
            if (editWidget == null | isComponent)
            {
                List<Type> types = TypeRegistry.GetTypesWithID(new Guid(OJK.N(119505)));
                if (types != null)
                {
                    if (types.Count > 0)
                    {
                        editWidget = FindParentByType(item, types.FirstOrDefault(), false);
                    }
                }
            }
            if (editWidget == null)
            {
                return item;
            }
            // ParentDataRows must already be present; BuildEditWidget sets it. Without it the row
            // cannot be found, and the item is returned as is.
            if (!item.Arguments.ContainsKey(UITCommonAttributeConstants.ParentDataRows))
            {
                YK.U("ParentDataRows argument missing. Transmit data before regenerate this widget. How to found parent atatched CMSListContent to this widget instance?", Array.Empty<object>());
                return item;
            }
            LJL cmsList = null;
            // A list id stored in the "{cmsList}" argument is preferred. The list is otherwise
            // resolved from the edit widget and its parents.
            Guid guid = CSL.Q<Guid>(item, "{cmsList}", Guid.Empty);
            if (guid != Guid.Empty)
            {
                lock (UBL.MitaDex.QN.CmsData)
                {
                    cmsList = UBL.MitaDex.QN.CmsData.J(guid);
                }
            }
            if (cmsList == null)
            {
                cmsList = GetCmsList(editWidget, true, null);
            }
            Pelvedor.CMSListContent content = null;
            if (cmsList != null)
            {
                // The row is looked up in the list by the id converted from ParentDataRows through
                // BN.aem. If no row is found, the item is returned unchanged.
                content = cmsList[BN.aem(item.Arguments[UITCommonAttributeConstants.ParentDataRows])];
            }
            if (content == null)
            {
                return item;
            }
            // The item's own placeholders are resolved before the template check, so they are
            // substituted even when no templates exist.
            foreach (string text in item.CustomProperties.AllKeys)
            {
                string value = item[text];
                if (!ReservedKeys.Contains(text, StringComparer.OrdinalIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (value.Contains("{{"))
                        {
                            item[text] = new IYL(item[text]).JL(content);
                        }
                    }
                }
            }
            // Server-side children of the edit widget act as templates: those with a WidgetId and
            // a controller type that are not client-only.
            List<GPL> children = (from x in editWidget.Children
                                  where !string.IsNullOrEmpty(x.WidgetId) && !x.IsClientOnly && x.ControllerType != null
                                  select x).ToList<GPL>();
            if (children.Count < 1)
            {
                return item;
            }
            // Existing children are discarded, and one clone per template is attached to the item.
            item.Children.Clear();
            foreach (GPL current in children)
            {
                CloneTemplate(cmsList, content, current, item, false);
            }
            item.ZT(editWidget, true, false, false);
            item.Caption = new IYL(OJK.N(119698)).JL(content);
            // A single regenerated child is moved from the item to the edit widget and returned
            // instead of the item, which is left with no children.
            if (item.Children.Count == 1)
            {
                GPL only = item.Children.First<GPL>();
                only.Parent.Children.Remove(only);
                only.Parent = editWidget;
                only.Parent.Children.Add(only);
                return only;
            }
            // With several children the item stays as the container and is marked to transmit
            // data.
            item[UITCommonAttributeConstants.TransmitData] = "True";
            return item;
        }

        /// <summary>
        /// Returns a materialised list of children that are not client-only and have a controller
        /// type.
        /// </summary>
        private static IEnumerable<GPL> GetServerChildren(GPL item)
        {
            PEL.Q(OJK.N(70707), item);
            return (from x in item.Children
                    where !x.IsClientOnly && x.ControllerType != null
                    select x).ToList<GPL>();
        }

        /// <summary>
        /// Starts at the parent, never the item itself, and matches WidgetId case-insensitively.
        /// With skipClientOnly, a client-only match is passed over and the search continues upward,
        /// ending with null at the root.
        /// </summary>
        internal static GPL FindParentByWidgetId(GPL item, string widgetId, bool skipClientOnly = false)
        {
            PEL.Q(OJK.N(38217), item);
            PEL.N(UITCommonAttributeConstants.ID, widgetId);
            if (item.Parent == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(item.Parent.WidgetId))
            {
                if (item.Parent.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase))
                {
                    if (!skipClientOnly || (skipClientOnly && !item.Parent.IsClientOnly))
                    {
                        return item.Parent;
                    }
                }
            }
            return FindParentByWidgetId(item.Parent, widgetId, skipClientOnly);
        }

        /// <summary>
        /// Returns the nearest ancestor whose controller type is controllerType or derives from it.
        /// Ancestors without a controller type never match, because IsAssignableFrom(null) is
        /// false.
        /// </summary>
        internal static GPL FindParentByType(GPL item, Type controllerType, bool resolveClientOnly = false)
        {
            PEL.Q(OJK.N(38217), item);
            PEL.Q("objType", controllerType);
            GPL parent = item.Parent;
            if (parent == null)
            {
                return null;
            }
            // With resolveClientOnly, a client-only parent is replaced by the item whose Id equals
            // its OT before the test. The walk then continues from that item's parents, and if no
            // such item exists the search ends with null.
            if (resolveClientOnly)
            {
                if (parent.IsClientOnly)
                {
                    if (parent.OT.HasValue)
                    {
                        parent = UBL.MitaDex.QN.Items.FirstOrDefault((GPL x) => x.Id == parent.OT.Value);
                    }
                }
            }
            if (parent == null)
            {
                return null;
            }
            if (controllerType.IsAssignableFrom(parent.ControllerType))
            {
                return parent;
            }
            return FindParentByType(parent, controllerType, resolveClientOnly);
        }

        /// <summary>
        /// Like FindParentByWidgetId but also tests the item itself first, which lets
        /// CreateComponentEditWidget accept the edit widget itself.
        /// </summary>
        internal static GPL FindSelfOrParentByWidgetId(GPL item, string widgetId)
        {
            PEL.Q(OJK.N(38217), item);
            PEL.N(UITCommonAttributeConstants.ID, widgetId);
            if (!string.IsNullOrEmpty(item.WidgetId))
            {
                if (item.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            if (item.Parent != null)
            {
                return FindSelfOrParentByWidgetId(item.Parent, widgetId);
            }
            return null;
        }

        /// <summary>
        /// Works only inside a GenericClientEditWidget, the item itself or an ancestor. A usable
        /// CmsComponentControllerTypeGuid attribute leads to RefreshEditWidget; otherwise null is
        /// returned.
        /// </summary>
        internal static GPL CreateComponentEditWidget(GPL item, LJL list, Pelvedor.CMSListContent content)
        {
            PEL.Q(OJK.N(70707), item);
            PEL.Q("cmsList", list);
            PEL.Q("cmsListContent", content);
            if (FindSelfOrParentByWidgetId(item, "GenericClientEditWidget") == null)
            {
                return null;
            }
            Guid? typeId = BN.aem(item["CmsComponentControllerTypeGuid"]);
            if (typeId.HasValue)
            {
                if (typeId.Value != Guid.Empty)
                {
                    // ToType gives null for an unregistered GUID. In that case BuildEditWidget
                    // takes the controller type from the item's children.
                    return RefreshEditWidget(item, list, content, ToType(typeId.Value));
                }
            }
            return null;
        }

        /// <summary>
        /// Client-only children from an earlier build are removed first, so refreshing does not
        /// pile up generated children.
        /// </summary>
        internal static GPL RefreshEditWidget(GPL item, LJL list, Pelvedor.CMSListContent content, Type controllerType)
        {
            PEL.Q(OJK.N(70707), item);
            PEL.Q("cmsList", list);
            PEL.Q("cmsListContent", content);
            item.Children.RemoveAll((GPL x) => x.IsClientOnly);
            return BuildEditWidget(item, list, content, controllerType);
        }

        /// <summary>
        /// Unlike RefreshEditWidget, earlier client-only children are kept. The flag is set on
        /// whatever BuildEditWidget returns, which may be a moved single child rather than a new
        /// container.
        /// </summary>
        internal static GPL RefreshEditAdditionalWidget(GPL item, LJL list, Pelvedor.CMSListContent content, Type controllerType)
        {
            PEL.Q(OJK.N(70707), item);
            PEL.Q("cmsList", list);
            PEL.Q("cmsListContent", content);
            GPL widget = BuildEditWidget(item, list, content, controllerType);
            widget[UITCommonAttributeConstants.isRefreshByEditAdditional] = true.ToString();
            return widget;
        }

        /// <summary>
        /// With no controller type, several children mean a VLL container and a single child lends
        /// its own type. No children means null and nothing is built.
        /// </summary>
        private static GPL BuildEditWidget(GPL item, LJL list, Pelvedor.CMSListContent content, Type controllerType)
        {
            if (controllerType == null)
            {
                if (item.Children != null)
                {
                    if (item.Children.Count > 0)
                    {
                        if (item.Children.Count > 1)
                        {
                            controllerType = typeof(VLL);
                        }
                        else
                        {
                            controllerType = item.Children.First<GPL>().ControllerType;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            GPL widget = item.BT(item.Caption, controllerType, true, null, new KeyValuePair<string, string>[0]);
            // ParentDataRows, "{cmsList}" and "cms:<list name>" are set before regeneration,
            // because RegenerateEditWidget returns early without ParentDataRows.
            widget.Arguments[UITCommonAttributeConstants.ParentDataRows] = content.Id;
            widget.Arguments["{cmsList}"] = list.Id;
            string key = string.Format("cms:{0}", list.Name);
            widget.Arguments[key] = content.Id;
            // Arguments whose keys end in "{clr}" are inherited from the item, but never overwrite
            // a key the new widget already holds.
            List<KeyValuePair<string, object>> arguments = (from x in item.Arguments
                                                            where x.Key.EndsWith("{clr}")
                                                            select x).ToList<KeyValuePair<string, object>>();
            if (arguments != null)
            {
                if (arguments.Count > 0)
                {
                    foreach (KeyValuePair<string, object> current in arguments)
                    {
                        if (!widget.Arguments.ContainsKey(current.Key))
                        {
                            widget.Arguments[current.Key] = current.Value;
                        }
                    }
                }
            }
            widget = RegenerateEditWidget(widget);
            return widget;
        }

        /// <summary>
        /// Decides whether an item transmits data. An explicit TransmitData attribute wins;
        /// otherwise the answer is inherited from the parent chain, and the root with no setting
        /// gives false.
        /// </summary>
        internal static bool ShouldTransmitData(GPL item)
        {
            string text = item[UITCommonAttributeConstants.TransmitData];
            if (!string.IsNullOrEmpty(text))
            {
                return BN.W(text);
            }
            // A GenericClientEditWidget, or an NZN controller, answers from its own attribute and
            // never defers to its parents.
            if ((!string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals("GenericClientEditWidget", StringComparison.OrdinalIgnoreCase)) || (item.ControllerType != null && typeof(NZN).IsAssignableFrom(item.ControllerType)))
            {
                return BN.W(item[UITCommonAttributeConstants.TransmitData]);
            }
            if (item.Parent != null)
            {
                if (!string.IsNullOrEmpty(item.WidgetId))
                {
                    // A GenericClientEditAdditionalWidget whose parent has a VLL controller skips
                    // that parent and asks the grandparent. Without a grandparent it falls back to
                    // the parent.
                    if (item.WidgetId.Equals("GenericClientEditAdditionalWidget", StringComparison.OrdinalIgnoreCase))
                    {
                        if (item.Parent.ControllerType.Equals(typeof(VLL)))
                        {
                            if (item.Parent.Parent != null)
                            {
                                return ShouldTransmitData(item.Parent.Parent);
                            }
                        }
                    }
                }
                return ShouldTransmitData(item.Parent);
            }
            return false;
        }
    }
}
