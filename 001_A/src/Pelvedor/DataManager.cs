/*
 * Resolves registered types by Guid and creates instances of them, and derives filtered, searched,
 * grouped, ranked and sorted views of CMS lists. It also turns field paths into chains of
 * foreign-key relations that EvaluateRelation and EvaluateRelations follow from one row to rows in
 * related lists. A second group of methods walks the ApplicationItem tree to find the list an item
 * displays, and builds templated child trees and detail views bound to an active list and row.
 * Most list operations return either the input list itself or a CopyDef copy with a fresh Id, so
 * callers must keep the returned list. Shared state is the static TypeRepository and the app's
 * CmsData, which several lookups lock while reading.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using Pelvedor.DataModel;
using Pelvedor.Widgets;
using Pelvedor.Widgets.PelveDorCMS;
using MitaDex;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Manages available types and CMS list data.
    /// </summary>
    internal static class DataManager
    {
        /// <summary>
        /// Custom property names that the templating code in MakeTemplatedItems and
        /// PrepareDataListChild never renders through TextTemplate; the Contains checks use an
        /// ordinal case-insensitive comparer, so "itemtemplate" is also excluded.
        /// </summary>
        private static readonly string[] ApplyTextTemplateCustomPropertiesExclusionList = new[] { "ListSource", "FilterSource", "template", "ItemTemplate", "CreatedFromTemplate", "TemplateLayout", "PublishedProperties" };
        /// <summary>
        /// Static members of any visibility, including statics declared on base types because of
        /// FlattenHierarchy; used for the PreInitializeWidget lookup and for
        /// GetMethodWithSignature.
        /// </summary>
        internal static readonly BindingFlags ClassMethods = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        internal static readonly BindingFlags InstanceMethods = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Despite the name, this is used for property lookups and matches public and non-public,
        /// instance and static members alike.
        /// </summary>
        internal static readonly BindingFlags AllFields = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static;
        /// <summary>
        /// Every type lookup, method lookup and property lookup in this class goes through this
        /// single shared repository.
        /// </summary>
        private static TypeRepository typerepository = new TypeRepository();
        /// <summary>
        /// Resolved once when the class is first initialised; GetLocalCmsList and SaveCmsList load
        /// and save list contents through it.
        /// </summary>
        private static readonly Services.ICMSDataService cmsDataService = Pelvedor.IoC.ServiceLocator.Default.Resolve<Services.ICMSDataService>();


        internal static TypeRepository TypeFactory { get { return typerepository; } }

        /// <summary>
        /// Recreates the repository only when it is null, so calling this again keeps every type
        /// already registered.
        /// </summary>
        internal static void Initialize()
        {
            if (typerepository == null) typerepository = new TypeRepository();
        }

        /// <summary>
        /// An empty Guid is rejected with an exception, while an id with no registered type only
        /// logs a warning and returns null, so callers must check the result.
        /// </summary>
        internal static Type FindSollevanType(Guid typeId)
        {
            if (typeId == Guid.Empty) throw new ArgumentNullException("typeId", "Type ID cannot be enpty.");
            var type = typerepository[typeId];
            if (type == null)
            {
                Log.Warning("Type could not be found, requested type id: {0}", typeId);
                return null;
            }
            return type;
        }

        /// <summary>
        /// Uses the parameterless constructor. A null type, a missing constructor, a throwing
        /// constructor or a failed cast to TType are all caught and logged, and the caller gets
        /// default(TType) instead of an exception.
        /// </summary>
        internal static TType CreateInstance<TType>(Type type)
        {
            try
            {
                var instance = (TType)Activator.CreateInstance(type);
                return instance ?? default(TType);
            }
            catch (Exception ex) { Log.Error(ex); }
            return default(TType);
        }

        /// <summary>
        /// Unlike FindSollevanType, an empty id here only logs a warning and returns default(TType)
        /// rather than throwing.
        /// </summary>
        internal static TType CreateInstance<TType>(Guid typeId)
        {
            if (typeId == Guid.Empty)
            {
                Log.Warning("No Type specified for cms list.");
                return default(TType);
            }
            // Of the types registered under the id (a provider can share its id with a screen), one of the kind asked for.
            var type = typerepository.TypeCollection(typeId).FirstOrDefault(typeof(TType).IsAssignableFrom) ?? typerepository[typeId];
            if (type == null)
            {
                Log.Info("Type could not be found, requested type id: {0}", typeId);
                return default(TType);
            }
            return CreateInstance<TType>(type);
        }

        /// <summary>
        /// Instantiates every type registered under the id. A type that fails to construct or cast
        /// is logged and skipped, so the list can be shorter than the number of registered types,
        /// and it is empty when none are registered.
        /// </summary>
        internal static List<TType> GetSollevanTypes<TType>(Guid typeId)
        {
            if (typeId == Guid.Empty) throw new ArgumentNullException("typeId", "Type ID cannot be null.");
            var instances = new List<TType>();
            List<Type> types = typerepository.TypeCollection(typeId);
            if (types == null || types.Count == 0)
            {
                Log.Info("Type could not be found, requested type id: {0}", typeId);
                return instances;
            }
            foreach (var type in types)
            {
                try { instances.Add((TType)Activator.CreateInstance(type)); }
                catch (Exception ex) { Log.Error(ex); }
            }
            return instances;
        }

        /// <summary>
        /// Lists static and non-public properties as well, because AllFields is passed.
        /// </summary>
        internal static List<PropertyInfo> GetProperties(Type type)
        {
            return typerepository.GetPropertiesForType(type, AllFields).
                ToList();
        }

        internal static PropertyInfo GetProperty(Type type, string propertyName)
        {
            return typerepository.GetPropertyWithName(type, AllFields, propertyName);
        }

        internal static MethodInfo GetMethod(Type key, string name, BindingFlags flags)
        {
            return typerepository[key, name, flags];
        }

        /// <summary>
        /// A null name returns every method the repository holds for the key and flags; otherwise
        /// names are compared case-insensitively, so all overloads sharing the name come back.
        /// </summary>
        internal static List<MethodInfo> GetMethods(Type key, string name, BindingFlags flags)
        {
            if (name == null) return typerepository[key, flags].ToList();
            return typerepository[key, flags].
                Where(mi => mi.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).
                ToList();
        }

        /// <summary>
        /// Picks, among the methods GetMethods returns for the name with ClassMethods, the first
        /// whose parameter count matches and whose parameter types equal the signature types one
        /// for one; a method taking object does not match a signature of string.
        /// </summary>
        internal static MethodInfo GetMethodWithSignature(Type key, string name, BindingFlags flags, params Type[] signature)
        {
            MethodInfo methodInfo = null;
            var methods = GetMethods(key, name, ClassMethods);

            if (methods != null)
            {
                methodInfo = methods.FirstOrDefault(m =>
                {
                    var parameters = m.GetParameters();
                    if (parameters.Length != signature.Length) return false;

                    for (int i = 0; i < signature.Length; i++)
                    {
                        if (parameters[i].ParameterType != signature[i]) return false;
                        if (parameters[i].ParameterType.IsSubclassOf(signature[i]))
                            return false;
                    }

                    return true;
                });
            }

            return methodInfo;
        }

        /// <summary>
        /// Returns null when no app is loaded or no item has the id.
        /// </summary>
        internal static ApplicationItem GetApplicationItemByGuid(Guid id)
        {
            if (AppData.MitaDex.DreamApp == null) return null;
            return AppData.MitaDex.DreamApp.Items.
                FirstOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// Matches the caption case-insensitively and requires the Widget value "entity"; an item
        /// whose check throws, for example because its Caption is null, is logged and treated as a
        /// non-match.
        /// </summary>
        internal static ApplicationItem GetEntityByName(string name)
        {
            if (AppData.MitaDex.DreamApp == null || string.IsNullOrEmpty(name)) return null;
            return AppData.MitaDex.DreamApp.Items.
                FirstOrDefault(item => 
                {
                    try
                    {
                        return item.Caption.Equals(name, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(item.Widget) && item.Widget.Equals("entity", StringComparison.OrdinalIgnoreCase);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                        return false;
                    }
                });
        }

        /// <summary>
        /// A relation matches when all three names agree, each compared case-insensitively: the
        /// local column, the foreign list's table and the foreign column.
        /// </summary>
        private static bool RelationMatches(AMForeignKey key, string localColumn, string foreignTable, string foreignColumn)
        {
            return key.LocalColumn.Name.Equals(localColumn, StringComparison.OrdinalIgnoreCase) &&
                key.ForeignCMSList.DataTable.Name.Equals(foreignTable, StringComparison.OrdinalIgnoreCase) &&
                key.ForeignColumn.Name.Equals(foreignColumn, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Splits an optional bracketed filter off a table name; without a '[' the name comes back
        /// unchanged and filter stays null.
        /// </summary>
        private static string ParseTableName(string src, out string filter)
        {
            filter = null;
            if (string.IsNullOrEmpty(src))
                return src;
            if (!src.Contains('['))
                return src;

            // For "Orders[Status='Open']" this gives table "Orders" and filter "Status='Open'";
            // the filter part may not contain '/'.
            var match = Regex.Match(src, "(?<table>.*)\\[(?<filter>[^/]+)\\]");
            var tablename = match.Groups["table"].Value;
            filter = match.Groups["filter"].Value;
            return tablename;
        }

        /// <summary>
        /// Handles paths such as "CustomerId.Customers.Id.AddressId.Addresses.Id!City": the part
        /// before '!' is read in groups of three (local column, foreign table, foreign column), one
        /// relation hop per group, and the text after the last '!' becomes endField.
        /// </summary>
        public static void ResolveRelationsWithExclamentationMark(CMSList listDefinition, string fieldPath, out List<AMForeignKey> relations, out string endField, out List<IAMFilter> filters)
        {
            relations = new List<AMForeignKey>();
            filters = new List<IAMFilter>();

            string filter = null;
            // ResolveRelations calls this only for paths containing '!', so pieces normally has
            // two or more entries; with several '!' only the first and last pieces are used.
            string[] pieces = fieldPath.Split('!');
            if (pieces.Length > 1)
            {
                endField = pieces.Last();
            }
            else
            {
                endField = null;
            }

            // The dot-separated part is consumed three names at a time; leftover names that don't
            // fill a whole group are ignored, so a path of 4 or 5 names yields at most one hop.
            string[] path = pieces.First().Split('.');
            // Resolution continues from the list reached by the previous hop, so each group's
            // table must relate to the list reached so far.
            while (path != null && path.Length >= 3)
            {
                // The foreign table name may carry a bracketed filter, which is split off here and
                // applied to this hop's rows.
                var table = ParseTableName(path[1], out filter);
                Func<AMForeignKey, bool> func = (relation) => RelationMatches(relation, path[0], table, path[2]);
                var match = listDefinition.RelatedCmsLists.FirstOrDefault(func);

                // Relations declared on the list are tried before external relations.
                if (match == null)
                    match = listDefinition.ExternalRelatedCmsLists.FirstOrDefault(func);

                if (match != null)
                {
                    relations.Add(match);

                    // filters is kept index-aligned with relations: every found hop adds exactly
                    // one entry, null when the hop has no usable filter.
                    if (!string.IsNullOrEmpty(filter))
                    {
                        // With filter "Status='Open'", filterParts becomes ["Status", "'Open'"];
                        // the foreign field looked for is a WSDataField whose Path ends with
                        // "Status]", and the quotes are stripped so the filter compares against
                        // Open.
                        var filterParts = filter.Split('=');
                        var fk = match.ForeignCMSList.DataFields.FirstOrDefault(f => (f is WSDataField) && ((WSDataField)f).Path.EndsWith(filterParts[0] + "]"));
                        if (fk != null)
                        {
                            filters.Add(new AMFieldFilter(fk.Name, AMFilter.Operator.Equals, filterParts[1].StartsWith("'") ? filterParts[1].Substring(1, filterParts[1].Length - 2) : filterParts[1]));
                        }
                        else
                        {
                            // When no foreign field fits the filter, null is added so the filters
                            // list stays aligned with relations.
                            filters.Add(null);
                        }
                    }
                    else
                    {
                        filters.Add(null);
                    }

                    // Use cms list for evaluation next field
                    if (!match.ForeignCMSList.IsLoaded)
                        match.ForeignCMSList.Prepare();
                    listDefinition = match.ForeignCMSList;
                }
                else
                {
                    // A missing hop adds nothing to either list and does not move listDefinition,
                    // so the next group is resolved against the same list.
                    Log.Warning("relation does not exist, list:{0}, relation:{1}", listDefinition.DataTable.Name, pieces.First());
                }

                // Moves on to the next group of three names; once fewer than six names remain, the
                // loop ends.
                if (path.Length >= 6)
                    path = path.Skip(3).ToArray();
                else
                    path = null;
            }
        }

        /// <summary>
        /// Handles plain dotted paths such as "Customers.Addresses.City": every segment but the
        /// last names a foreign table to hop to, matched case-insensitively, and the last segment
        /// is the end field.
        /// </summary>
        public static void InternalResolveRelations(CMSList listDefinition, string fieldPath, out List<AMForeignKey> relations, out string endField, out List<IAMFilter> filters)
        {
            relations = new List<AMForeignKey>();
            filters = new List<IAMFilter>();

            // A path with no dots gives a single piece, so there are no hops and endField is the
            // whole path.
            string[] pieces = fieldPath.Split('.');

            // Get endented field
            endField = pieces.Last();
            foreach (string piece in pieces.Take(pieces.Length - 1))
            {
                // Only the foreign table name is compared here; local and foreign column names are
                // not checked, so the first relation to that table is used.
                Func<AMForeignKey, bool> func = (key) => key.ForeignCMSList.DataTable.Name.Equals(piece, StringComparison.OrdinalIgnoreCase);
                var match = listDefinition.RelatedCmsLists.FirstOrDefault(func);

                if (match == null)
                    match = listDefinition.ExternalRelatedCmsLists.FirstOrDefault(func);

                if (match != null)
                {
                    relations.Add(match);
                    filters.Add(null);

                    // Use cms list for evaluation next field
                    if (!match.ForeignCMSList.IsLoaded)
                        match.ForeignCMSList.Prepare();
                    listDefinition = match.ForeignCMSList;
                }
                else
                {
                    // An unknown segment is skipped with a warning and the next segment is still
                    // resolved against the current list.
                    Log.Warning("relation does not exist, list:{0}, relation:{1}", listDefinition.DataTable.Name, piece);
                }
            }
        }

        /// <summary>
        /// Returns true when at least one relation hop was found. Successful resolutions are cached
        /// on the list, so later calls with the same path return the stored relations, filters and
        /// end field without resolving again.
        /// </summary>
        public static bool ResolveRelations(CMSList listDefinition, string fieldPath, out List<AMForeignKey> relations, out string endField, out List<IAMFilter> filters)
        {
            // A null list or empty path yields empty lists, endField equal to the input, and
            // false.
            if (listDefinition == null || String.IsNullOrEmpty(fieldPath))
            {
                relations = new List<AMForeignKey>();
                filters = new List<IAMFilter>();
                endField = fieldPath;
                return false;
            }

            AMRelation rel;
            // The cache is keyed by the full path string, exactly as passed, including any '!'
            // part.
            if (listDefinition.RelationCache != null && listDefinition.RelationCache.TryGetValue(fieldPath, out rel))
            {
                relations = rel.Relations;
                endField = rel.Field;
                filters = rel.Filters;
                return true;
            }

            // A '!' anywhere in the path selects the three-names-per-hop format; otherwise each
            // segment is a table name.
            if (fieldPath.Contains("!"))
            {
                ResolveRelationsWithExclamentationMark(listDefinition, fieldPath, out relations, out endField, out filters);
            }
            else
            {
                InternalResolveRelations(listDefinition, fieldPath, out relations, out endField, out filters);
            }
           

            // A path with no hops, such as a plain "Name", is not cached; it is resolved again on
            // every call and returns false with endField "Name".
            if (relations.Count > 0)
            {
                listDefinition.RegisterRelation(fieldPath, 
                    new AMRelation
                    {
                        Relations = relations,
                        Filters = filters,
                        Field = endField
                    });
            }

            return relations.Count > 0;
        }

        /// <summary>
        /// Follows one relation from a row: takes the local column value as a string and returns
        /// the first row in the foreign list whose foreign column has the same string, compared
        /// case-sensitively. A null value on either side is read as an empty string, so null and
        /// empty match each other.
        /// </summary>
        public static CMSListContent EvaluateRelation(CMSListContent item, AMForeignKey relation, IAMFilter filter = null)
        {
            if (item == null)
                return null;
            var value = (item.GetValue(relation.LocalColumn.Name) ?? string.Empty).ToString();
            var evaluationFunction = new Func<CMSListContent, bool>(i => String.Equals(value, (i.GetValue(relation.ForeignColumn.Name) ?? string.Empty).ToString()));
            var namedList = relation.ForeignCMSList;
            if (namedList == null)
                return null;

            CMSListContent result;
            // The foreign list is locked while it is enumerated; with a filter, the rows are first
            // copied into a filtered list through the Filter overload taking an IAMFilter.
            lock (namedList)
            {
                if (filter != null)
                {
                    result = Filter(namedList, filter).FirstOrDefault(evaluationFunction);
                }
                else
                {
                    result = namedList.FirstOrDefault(evaluationFunction);
                }
            }


            if (result == null)
            {
                string extraJson = "";
                // The trace message notes an empty foreign list, which separates a list that isn't
                // loaded or holds no rows from a value that has no counterpart.
                if (namedList.Count == 0)
                {
                    extraJson = $"ForeignCMSList count = 0 -> [{namedList.Name}]   ";
                }

                Log.TraceWithCategory("Data", extraJson + "relation cmsitem not found in list(id:{4}) from: {0}.{1} -> {2}.{3}",
                    relation.LocalColumn.Name, relation.LocalColumn.DisplayName, relation.ForeignCMSList.Name, relation.ForeignColumn.DisplayName, relation.ForeignColumn.Name);
            }
            return result;

        }


        /// <summary>
        /// Like EvaluateRelation but returns every matching row. When the foreign column is
        /// primary, the result holds at most one row, the first match, dropped if the filter
        /// rejects it.
        /// </summary>
        public static IEnumerable<CMSListContent> EvaluateRelations(CMSListContent item, AMForeignKey relation, IAMFilter filter = null)
        {
            if (item == null)
                return null;
            var value = (item.GetValue(relation.LocalColumn.Name) ?? string.Empty).ToString();

            var evaluationFunction = new Func<CMSListContent, bool>(i => String.Equals(value, (i.GetValue(relation.ForeignColumn.Name) ?? string.Empty).ToString()));

            var namedList = (IEnumerable<CMSListContent>)relation.ForeignCMSList;
            if (namedList == null)
                return null;

            // Null item or null foreign list gives null, not an empty sequence; a primary-key miss
            // gives an empty list.
            if (relation.ForeignColumn.IsPrimary)
            {
                var tempContent = namedList.FirstOrDefault(evaluationFunction);

                if ((tempContent != null) && (filter != null))
                {
                    if (!filter.Function(tempContent))
                        tempContent = null;
                }

                if (tempContent == null)
                    return new List<CMSListContent>();
                else
                    return new List<CMSListContent> { tempContent };
            }
            else if (filter != null)
                namedList = namedList.Where(filter.Function);

            // For non-primary columns this is a deferred query: the foreign list is read, filtered
            // and matched only when the caller enumerates it, and no lock is taken here.
            return namedList.Where(evaluationFunction);
        }

        /// <summary>
        /// Finds the CMS list an item displays. Lookups go, in order, through an entity controller
        /// item named in EntityApplicationItemId, then the client-only item's own lists, then, for
        /// data sources and client-only items, the parent chain when recursive is true, and finally
        /// the lists registered for the item's OriginalId.
        /// </summary>
        internal static CMSList GetCMSList(ApplicationItem appItem, bool recursive = true, Guid? dataTableId = null)
        {
            if (appItem == null || AppData.MitaDex.DreamApp == null) return null;
            var referenceItem = appItem;

            // A local copy of a server item (Id differs from ServerId) with UseLocalCMSList set is
            // swapped for the server item itself, the one whose Id equals that ServerId.
            if (appItem.Id != appItem.ServerId && Global.DBBool(appItem["UseLocalCMSList"]))
            {
                var newItem = AppData.MitaDex.DreamApp.Items.FirstOrDefault(x => x.Id == x.ServerId && x.ServerId == appItem.ServerId);
                if (newItem != null) referenceItem = newItem;
            }
            // Without an explicit table id, the item's DataTableId property is used; when that is
            // also empty, the first list found is returned.
            if (dataTableId == null) dataTableId = Global.DBGuidNull(referenceItem["DataTableId"]);

            var controllerCMSList = Global.DBString(referenceItem["EntityApplicationItemId"]);
            // new Guid throws a FormatException when this property holds text that isn't a Guid.
            if (!string.IsNullOrEmpty(controllerCMSList))
            {
                IEnumerable<CMSList> lists;
                lock (AppData.MitaDex.DreamApp.CmsData)
                {
                    // The lists are read under a lock on CmsData, but the filtering below runs
                    // outside it.
                    lists = AppData.MitaDex.DreamApp.CmsData.ListsForApplicationItem(new Guid(controllerCMSList));
                }

                if (dataTableId == null)
                    return lists.FirstOrDefault();

                return lists.FirstOrDefault(cmsList => cmsList.DataTableId == dataTableId);
            }

            // A data source that isn't client-only, or any such item with recursive false, skips
            // the parent walk and falls through to the OriginalId lookup below.
            if (referenceItem.IsDataSource || referenceItem.IsClientOnly)
            {
                if (referenceItem.IsClientOnly)
                {
                    var cmsLists = AppData.MitaDex.DreamApp.GetCmsLists(referenceItem.OriginalId);

                    var table = dataTableId == null ? cmsLists.FirstOrDefault() : cmsLists.FirstOrDefault(cmsList => cmsList.DataTableId == dataTableId);
                    if (table != null) return table;
                }

                // The walk reaches the root and returns null if no ancestor yields a list;
                // dataTableId found so far is passed up, so ancestors are filtered by the same
                // table.
                if (recursive)
                {
                    if (referenceItem.Parent == null) return null;
                    return GetCMSList(referenceItem.Parent, recursive, dataTableId);
                }
            }

            var list = new List<CMSList>();
            lock (AppData.MitaDex.DreamApp.CmsData) list = AppData.MitaDex.DreamApp.CmsData.ListsForApplicationItem(referenceItem.OriginalId).ToList();

            if (dataTableId == null)
                return list.FirstOrDefault();

            // In this final lookup the id may match either the list's DataTableId or its
            // CmsListTypeId.
            return list.FirstOrDefault(cmsList => cmsList.DataTableId == dataTableId || cmsList.CmsListTypeId == dataTableId.Value );
        }

        /// <summary>
        /// Same search as the overload above, but matched on CmsListTypeId, without the
        /// EntityApplicationItemId step, and through GetCmsLists instead of a locked CmsData read.
        /// </summary>
        internal static CMSList GetCMSList(ApplicationItem appItem, Guid? cmsListTypeId, bool recursive = true)
        {
            if (appItem == null || AppData.MitaDex.DreamApp == null) return null;
            var referenceItem = appItem;
            if (appItem.Id != appItem.ServerId && Global.DBBool(appItem["UseLocalCMSList"]))
            {
                var newItem = AppData.MitaDex.DreamApp.Items.FirstOrDefault(x => x.Id == x.ServerId && x.ServerId == appItem.ServerId);
                if (newItem != null) referenceItem = newItem;
            }

            // A client-only item with no matching list of its own, or a data source, defers to its
            // parent when recursive is true, with null at the root.
            if (referenceItem.IsDataSource || referenceItem.IsClientOnly)
            {
                if (referenceItem.IsClientOnly)
                {
                    if (cmsListTypeId != null)
                    {
                        var table = AppData.MitaDex.DreamApp.GetCmsLists(referenceItem.OriginalId).
                            FirstOrDefault(cmd => cmd.CmsListTypeId == cmsListTypeId);
                        if (table != null) return table;
                    }
                    else
                    {
                        var table = AppData.MitaDex.DreamApp.GetCmsLists(referenceItem.OriginalId).FirstOrDefault();
                        if (table != null) return table;
                    }
                }

                if (recursive)
                {
                    if (referenceItem.Parent == null) return null;
                    return GetCMSList(referenceItem.Parent, cmsListTypeId, true);
                }
            }

            // Reached for ordinary items, or for data sources and client-only items when recursive
            // is false.
            if (cmsListTypeId != null)
                return AppData.MitaDex.DreamApp.GetCmsLists(referenceItem.OriginalId).
                    FirstOrDefault(table => table.CmsListTypeId == cmsListTypeId);

            return AppData.MitaDex.DreamApp.GetCmsLists(referenceItem.OriginalId).FirstOrDefault();
        }

        /// <summary>
        /// Looks the id up in CmsData under its lock; when nothing is found and T is
        /// ApplicationItem, the app's items are searched as a fallback.
        /// </summary>
        internal static T GetItem<T>(Guid id)
        {
            T item;


            lock (AppData.MitaDex.DreamApp.CmsData)
                item = AppData.MitaDex.DreamApp.CmsData.Find<T>(id);

            // Not-found is detected by comparison with default(T), so for a value type a stored
            // value equal to its default is treated as missing.
            if (!Equals(item, default(T))) return item;
            if (typeof(T) == typeof(ApplicationItem)) return (T)(object)GetApplicationItemByGuid(id);
            return default(T);
        }

        /// <summary>
        /// Returns a known list or creates an empty one with this id; the new list is registered
        /// with the app first and then filled from file by the data service.
        /// </summary>
        internal static CMSList GetLocalCmsList(Guid id)
        {
            var cmsList = GetItem<CMSList>(id);
            if (cmsList == null)
            {
                cmsList = new CMSList { Id = id };
                AppData.MitaDex.DreamApp.AddCmsList(cmsList);
                cmsDataService.LoadCMSListFromFile(cmsList);
            }
            return cmsList;
        }

        /// <summary>
        /// An id with no known list saves nothing.
        /// </summary>
        internal static void SaveCmsList(Guid id)
        {
            var cmsList = GetItem<CMSList>(id);
            if (cmsList != null) SaveCmsList(cmsList);
        }

        internal static void SaveCmsList(CMSList list)
        {
            cmsDataService.SaveCMSListToFile(list);
        }

        /// <summary>
        /// Finds the list that a foreign-key column points to. Every "__id" in the name is removed
        /// before matching, so "Customer__id" finds the field "Customer", compared
        /// case-insensitively in the current culture; the first list registered for the field's
        /// ForeignDataTableId is returned.
        /// </summary>
        internal static CMSList GetRelatedCmsList(this CMSList instance, string foreignColumnName)
        {
            if (instance == null) return null;
            var dataField = instance.DataFields.FirstOrDefault(datafield => datafield.Name.Equals(foreignColumnName.Replace("__id", string.Empty), StringComparison.CurrentCultureIgnoreCase));
            if (dataField == null) return null;

            CMSList targetCmsList = null;
            foreignColumnName = dataField.Name;

            // A field without a ForeignDataTableId is not a foreign key here, and null is
            // returned.
            if (dataField.ForeignDataTableId != null)
                lock (AppData.MitaDex.DreamApp.CmsData)
                    targetCmsList = AppData.MitaDex.DreamApp.CmsData.ListsForDataTable(dataField.ForeignDataTableId.Value).FirstOrDefault();

            return targetCmsList;
        }

        /// <summary>
        /// Maps a local foreign-key column to the name of the field it references in the target
        /// list, using ForeignDataFieldId. For "Customer__id" referencing a field "Id", the result
        /// is "Id".
        /// </summary>
        internal static string GetRelatedColumnName(this CMSList instance, string foreignColumnName)
        {
            if (instance == null) return null;
            var targetCmsList = instance.GetRelatedCmsList(foreignColumnName);
            var foreignDataField = instance.DataFields.FirstOrDefault(datafield => datafield.Name.Equals(foreignColumnName.Replace("__id", string.Empty), StringComparison.CurrentCultureIgnoreCase));
            if (foreignDataField == null) return null;

            if (targetCmsList != null)
            {
                // When the target list or referenced field can't be found, the input name is
                // returned unchanged, still including any "__id".
                if (foreignDataField.ForeignDataFieldId != null)
                {
                    var refdatafield = targetCmsList.DataFields.FirstOrDefault(datafield => datafield.Id == foreignDataField.ForeignDataFieldId.Value);
                    if (refdatafield != null) foreignColumnName = refdatafield.Name;
                }
            }
            return foreignColumnName;
        }

        /// <summary>
        /// Reads a field value by first looking for a property with the field's name on
        /// TCMSContent, the compile-time type parameter rather than the row's runtime type, and
        /// then falling back to the row's ExtraFields. A field in neither place gives null.
        /// </summary>
        internal static object GetValue<TCMSContent>(this TCMSContent instance, AMDataField field) where TCMSContent : CMSListContent
        {
            if (instance == null || field == null) return null;

            var result = typerepository.GetPropertyWithName(typeof(TCMSContent), AllFields, field.Name);
            if (result != null) return result.GetValue(instance, null);

            return instance.ExtraFields.ContainsKey(field.Name) ? instance[field.Name] : null;
        }

        /// <summary>
        /// Produces a new list from the source definition with a fresh Id, so it is distinct from
        /// the source by Id; the given rows, if any, are appended.
        /// </summary>
        internal static CMSList CopyDef(this CMSList instance, IEnumerable<CMSListContent> content = null)
        {
            var newList = instance.Copy();
            newList.Id = Guid.NewGuid();
            if (content != null) newList.AddRange(content);
            return newList;
        }

        /// <summary>
        /// Applies an item's configured filter. A non-blank FilterExpression wins and is parsed by
        /// AMFilterParser; otherwise FilterFields and FilterValues are paired by index into
        /// equality tests joined with And. With no filter configured, the input list itself is
        /// returned rather than a copy.
        /// </summary>
        internal static CMSList Filter(this CMSList instance, ApplicationItem filter)
        {
            if (filter == null || instance == null) return instance;
            var filterExpression = filter["FilterExpression"];
            if (!string.IsNullOrWhiteSpace(filterExpression))
            {
                return instance.CopyDef(instance.Where(new AMFilterParser(instance).FromString(filterExpression).Function));
            }

            var fields = filter["FilterFields"];
            if (string.IsNullOrEmpty(fields)) return instance;
            var values = filter["FilterValues"];
            var operations = filter["FilterOperators"];  // operators are not used yet
            // With FilterFields "Status||Region" and FilterValues "Open||North", rows must have
            // Status equal to Open and Region equal to North.
            var filterfields = fields.Split(new[] { "||" }, StringSplitOptions.None);
            var filtervalues = values.Split(new[] { "||" }, StringSplitOptions.None);

            // Unequal counts of fields and values log a warning and return the unfiltered input
            // list.
            if (filterfields.Count() != filtervalues.Count())
            {
                Log.Warning("Filter fields, operators and values mismatch");
                return instance;
            }

            var filter2 = new AMFilter(instance, AMFilter.LogicOperator.And);
            for (int i = 0; i < filterfields.Length; i++) filter2.AddFilter(filterfields[i], AMFilter.Operator.Equals, filtervalues[i]);

            return instance.CopyDef(instance.Where(filter2.Function));
        }

        /// <summary>
        /// Returns a copy holding the rows whose field equals the value, as FilterInternal compares
        /// them.
        /// </summary>
        internal static CMSList Filter(this CMSList instance, string filter, object value)
        {
            if (instance == null) return instance;
            return instance.CopyDef(FilterInternal(instance, filter, value));
        }

        /// <summary>
        /// Compares string forms case-insensitively in the current culture; Convert.ToString turns
        /// null into an empty string, so a null value selects rows whose field is null or empty.
        /// </summary>
        public static IEnumerable<CMSListContent> FilterInternal(CMSList instance, string filter, object value)
        {
            var val = Convert.ToString(value);
            return instance.Where(item => Convert.ToString(item.GetValue(filter)).Equals(val, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Filters are stored in the item's Arguments under the name plus the list's name, with
        /// "filter" used when the name is null; "SearchFilter" for list "Orders" gives the key
        /// "SearchFilterOrders".
        /// </summary>
        internal static IAMFilter GetFilter(this ApplicationItem appItem, string name, CMSList list)
        {
            object value;
            // A stored value that isn't an IAMFilter is reported as no filter.
            return appItem.Arguments.TryGetValue((name ?? "filter") + list.Name, out value) && value is IAMFilter ? value as IAMFilter : null;
        }

        internal static void SetFilter(this ApplicationItem appItem, string name, CMSList list, IAMFilter filter)
        {
            appItem.Arguments[(name ?? "filter") + list.Name] = filter;
        }

        /// <summary>
        /// Applies the search filter stored on the item for this list; unlike Filter, a null list
        /// or null item gives null rather than the input.
        /// </summary>
        internal static CMSList Search(this CMSList instance, ApplicationItem searchInstance)
        {
            if (instance == null || searchInstance == null) return null;
            var filter = GetFilter(searchInstance, "SearchFilter", instance);
            if (filter != null) return Filter(instance, filter);
            return instance;
        }

        /// <summary>
        /// Runs the typed search and wraps its result in a CopyDef copy with a fresh Id.
        /// </summary>
        internal static CMSList Search(this CMSList instance, string phrase, string[] searchFields)
        {
            return instance.CopyDef(instance.Search<CMSListContent>(phrase, searchFields));
        }

        /// <summary>
        /// A null filter returns the input list itself; otherwise a copy with the matching rows.
        /// </summary>
        internal static CMSList Filter(this CMSList instance, IAMFilter filter)
        {
            if (filter == null) return instance;
            return instance.CopyDef(instance.Where(filter.Function));
        }

        /// <summary>
        /// Keeps rows where any of the named fields contains the phrase, ignoring case through
        /// ToLowerInvariant; "ann" matches "Joanna". Each row is added at most once even when
        /// several fields match.
        /// </summary>
        internal static CMSList<TContentType> Search<TContentType>(this CMSList<TContentType> instance, string phrase, string[] searchFields) where TContentType : CMSListContent
        {
            if (instance == null) return null;
            // A null phrase returns the list unchanged, while an empty phrase matches every row,
            // since every string contains "".
            if (phrase == null) return instance;
            var datafields = new List<AMDataField>();

            // Field names are de-duplicated, trimmed and matched case-insensitively; names that
            // aren't fields of the list are dropped.
            foreach (var s in searchFields.Distinct())
            {
                var datafield = instance.DataFields.FirstOrDefault(df => df.Name.Equals(s.Trim(), StringComparison.CurrentCultureIgnoreCase));
                if (datafield != null) datafields.Add(datafield);
            }

            // If none of the names is a field of the list, the input list is returned unsearched.
            if (datafields == null || datafields.Count() == 0) return instance;

            var list = new CMSList<TContentType>(instance as CMSList, false);
            foreach (var item in instance)
            {
                foreach (var field in datafields)
                {
                    if (Convert.ToString(item.GetValue(field.Name)).ToLowerInvariant().Contains(phrase.ToLowerInvariant()))
                    {
                        list.Add(item);
                        break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Wraps each group from the typed Group in a CopyDef copy, keeping the group keys and
        /// their order.
        /// </summary>
        internal static List<KeyValuePair<string, CMSList>> Group(this CMSList instance, ApplicationItem grouping)
        {
            var list = new List<KeyValuePair<string, CMSList>>();
            foreach (var result in instance.Group<CMSListContent>(grouping))
            {
                CMSList subList = instance.CopyDef(result.Value);
                list.Add(new KeyValuePair<string, CMSList>(result.Key, subList));
            }
            return list;
        }

        /// <summary>
        /// Groups rows by the string form of the field named in GroupField; rows with a null value
        /// fall into the "" group. GroupBy keeps groups in the order their keys first appear.
        /// Returns null when the list, the item or GroupField is missing.
        /// </summary>
        internal static List<KeyValuePair<string, CMSList<TContentType>>> Group<TContentType>(this CMSList<TContentType> instance, ApplicationItem grouping) where TContentType : CMSListContent
        {
            if (instance == null || grouping == null) return null;
            var groupField = grouping["GroupField"];
            if (string.IsNullOrEmpty(groupField)) return null;

            var list = new List<KeyValuePair<string, CMSList<TContentType>>>();
            foreach (var g in instance.GroupBy(item => Convert.ToString(item.GetValue(groupField)) ?? string.Empty))
            {
                var l = new CMSList<TContentType>(instance as CMSList, false);
                l.AddRange(g.ToList<TContentType>());
                list.Add(new KeyValuePair<string, CMSList<TContentType>>(g.Key, l));
            }

            return list;
        }

        /// <summary>
        /// Sorts by the item's SortFields. A null item returns the input list itself; an empty
        /// SortFields returns an unsorted copy with a fresh Id and all rows.
        /// </summary>
        internal static CMSList Order(this CMSList instance, ApplicationItem filter)
        {
            if (filter == null) return instance;
            var sortFields = filter["SortFields"];
            if (string.IsNullOrEmpty(sortFields))
            {
                var list = instance.Copy();
                list.Id = Guid.NewGuid();
                list.AddRange(instance);
                return list;
            }

            var expressions = new List<SortExpression<CMSListContent>>();
            // Entries are separated by "||" or ","; "Name ASC, Created DESC" sorts by Name
            // ascending and breaks ties by Created descending.
            foreach (var sortExpression in sortFields.Split(new[] { "||", "," }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A single word is a field sorted with SortExpression's default direction; with
                // several words the last may be ASC or DESC, matched case-sensitively.
                var pieces = sortExpression.Trim().Split(' ');
                if (pieces.Length == 1)
                {
                    expressions.Add(new SortExpression<CMSListContent>(item => item.GetValue(pieces[0])));
                }
                else
                {
                    // Everything before the direction word is the field name, so "First Name DESC"
                    // sorts the field "First Name" descending.
                    var field = String.Join(" ", pieces.Except(new[] { pieces.Last() }));
                    var direction = pieces.Last();
                    if (direction.Equals("ASC"))
                    {
                        expressions.Add(new SortExpression<CMSListContent>(SortDirection.Ascending, item => item.GetValue(field)));
                    }
                    else if (direction.Equals("DESC"))
                    {
                        expressions.Add(new SortExpression<CMSListContent>(SortDirection.Descending, item => item.GetValue(field)));
                    }
                    else
                    {
                        // When the last word is neither ASC nor DESC, the whole entry is used as
                        // the field name.
                        expressions.Add(new SortExpression<CMSListContent>(item => item.GetValue(sortExpression)));
                    }
                }
            }

            var ordered = instance;
            IOrderedEnumerable<CMSListContent> result = null;
            // The first expression starts the ordering and every later one is applied to the
            // ordered result with the extra true argument, so it acts only as a tie-breaker.
            for (int i = 0; i < expressions.Count; i++)
            {
                if (result == null)
                {
                    result = expressions[i].Apply(ordered);
                }
                else
                {
                    result = expressions[i].Apply(result, true);
                }
            }

            if (result != null)
            {
                var l = result.ToList();
                // When sort fields are given, a reordered copy is returned, just as the branch
                // with no sort fields returns a copy.
                ordered = instance.CopyDef(l);
            }
            return ordered;
        }

        /// <summary>
        /// Walks from the item up through its parents and returns the first search filter stored
        /// for this list, or null at the root.
        /// </summary>
        private static IAMFilter FindSearchFilter(ApplicationItem item, CMSList list)
        {
            if (item == null) return null;
            var filter = GetFilter(item, "SearchFilter", list);
            if (filter != null) return filter;
            return FindSearchFilter(item.Parent, list);
        }

        /// <summary>
        /// Rebuilds the list an item shows: the item's own list, filtered by its filter properties,
        /// then by the nearest search filter up the tree, then sorted by its SortFields.
        /// </summary>
        internal static CMSList ReconstructCMSList(ApplicationItem parent)
        {
            var list = GetCMSList(parent);
            if (list == null) return null;

            var searchFilter = FindSearchFilter(parent, list);

            return Filter(Filter(list, parent), searchFilter).Order(parent);
        }

        /// <summary>
        /// Draws a limited number of rows per rank value. "Rank(2*1, 3*2)" takes up to 2 rows whose
        /// Rank is 1 and up to 3 whose Rank is 2; when a rank has more rows than allowed, a random
        /// subset of that size is taken.
        /// </summary>
        internal static CMSList ApplyRankFilter(this CMSList instance, ApplicationItem filter)
        {
            if (instance == null) return null;
            if (filter == null) return instance;
            try
            {
                var ranking = filter["RankFilter"] ?? string.Empty;
                if (string.IsNullOrEmpty(ranking)) return instance;
                // The field is the run of letters and digits directly before '(' ; each parameter
                // is two numbers separated by spaces or '*', read as amount then rank.
                var fieldRegex = new Regex("(?<field>[a-zA-Z0-9]+)\\(");
                var paramRegex = new Regex("((?<param>[0-9]+[ *]*[0-9]+)(?:[ ,]*))");

                if (!fieldRegex.IsMatch(ranking) || !paramRegex.IsMatch(ranking)) return instance;

                // The result starts from instance.Copy() and receives the chosen rows in parameter
                // order.
                var cmsList = instance.Copy();
                var fieldName = (fieldRegex.Match(ranking).Groups["field"]).Value ?? string.Empty;
                foreach (Match match in paramRegex.Matches(ranking))
                {
                    string[] value = match.Groups["param"].Value.Split(new[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                    int amount = Convert.ToInt32(value[0]);
                    int rank = Convert.ToInt32(value[1]);
                    // Field values are converted with Convert.ToInt32; any conversion or parsing
                    // failure reaches the catch below and the unranked input list is returned.
                    if (instance.Count(entry => Convert.ToInt32(entry.GetValue(fieldName)) == rank) <= amount)
                        cmsList.AddRange(instance.Where(entry => Convert.ToInt32(entry.GetValue(fieldName)) == rank));
                    else
                        cmsList.AddRange(instance.Where(entry => Convert.ToInt32(entry.GetValue(fieldName)) == rank).Randomize().
                            Take(amount));
                }
                return cmsList;
            }
            catch
            {
                return instance;
            }
        }

        /// <summary>
        /// Finds the base view type registered for the item's Widget with 0 and, if it declares a
        /// static PreInitializeWidget method, calls it with the item. A missing view type only logs
        /// a warning; an exception from the call is logged and not rethrown.
        /// </summary>
        internal static void PreInitializeBaseWidget(ApplicationItem instance)
        {
            var widget = Widget.FindView(instance.Widget, 0);
            if (widget == null)
            {
                Log.Warning("Could not find base widget type for widget '{0}', missing attribute [\"{0}\", 0]", instance.Widget);
                return;
            }

            try
            {
                var method = widget.GetMethod("PreInitializeWidget", ClassMethods);
                if (method != null) method.Invoke(null, new object[] { instance });
            }
            catch (Exception ex) { Log.Error(ex); }
        }

        /// <summary>
        /// Clones a template item as a new child of parentToAdd, bound to an active row and list:
        /// properties, caption and custom properties are copied and rendered through TextTemplate
        /// against the row, children and data sources are cloned the same way, and the root of the
        /// clone is returned.
        /// </summary>
        internal static ApplicationItem MakeTemplatedItems(CMSList activeList, CMSListContent activeItem, ApplicationItem original, ApplicationItem parentToAdd, bool rawCopy = false)
        {
            // The third argument is passed as true, as in InternalCreateCmsDetailView.
            var result = parentToAdd.CreateChild(string.Empty, original.ControllerType, true);
            // Properties are taken from the new parent first and from the template second, so
            // values from the template are applied last.
            result.UpdateFrom(parentToAdd, true, false, false);
            result.UpdateFrom(original, true, true, true);
            // Unless rawCopy is set, the clone records the template's ServerId in
            // CreatedFromTemplate.
            if (!rawCopy) result["CreatedFromTemplate"] = original.ServerId.ToString();

            if (activeItem != null && !string.IsNullOrEmpty(result.Caption) && result.Caption.Contains("{")) result.Caption = new TextTemplate(result.Caption).BuildText(activeItem);

            // Copy and change custom properties
            foreach (var customProperty in original.CustomProperties.AllKeys)
            {
                result.CustomProperties.Set(customProperty, original.CustomProperties[customProperty]);
            }

            if (activeItem != null)
            {
                // The row id is stored under "<list name>.ActiveItemId", the same key form
                // InternalCreateCmsDetailView uses and copies down from parents.
                var contextItemKey = String.Format("{0}.ActiveItemId", activeList.Name);
                result.Arguments[contextItemKey] = activeItem.Id;
                result.Arguments["theCurrentItem"] = activeItem;
            }

            if (activeList != null)
            {
                result.Arguments["datalist.activelist"] = activeList.Id;
                result.Arguments["theCurrentList"] = activeList;
            }

            var value = string.Empty;
            // The keys are copied into an array first because the loop writes back into the same
            // custom properties.
            foreach (var customProperty in result.CustomProperties.AllKeys.ToArray())
            {
                if (!ApplyTextTemplateCustomPropertiesExclusionList.Contains(customProperty, StringComparer.OrdinalIgnoreCase))
                {
                    value = result[customProperty];
                    if (activeItem != null && !string.IsNullOrEmpty(value) && value.Contains("{"))
                        result[customProperty] = new TextTemplate(value).BuildText(activeItem);
                }
            }

            // When the template has one of the three list widget ids that PrepareDataListChild
            // looks for, or no widget id at all, its children are added as they are; otherwise
            // they are cloned recursively.
            if ((original.WidgetId != null && !original.WidgetId.Equals("8F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase) &&
                !original.WidgetId.Equals("CC3CC6F9-2BAA-4DCC-8890-D0C8785C3998", StringComparison.OrdinalIgnoreCase) &&
                !original.WidgetId.Equals("40EF0DE4-5B84-481B-9C6F-06E7D37943BE", StringComparison.OrdinalIgnoreCase))
                )
            {
                // Only children with a widget id and a controller type are cloned; client-only
                // children are skipped unless rawCopy is set.
                foreach (var child in original.Children.Where(c => !String.IsNullOrEmpty(c.WidgetId) && (!c.IsClientOnly || rawCopy) && c.ControllerType != null))
                {
                    var rechild = MakeTemplatedItems(activeList, activeItem, child, result, rawCopy);
                    // Cloned children are marked as not allowing favorites, which the
                    // AllowFavorites method reads before anything else.
                    rechild["AllowFavorites"] = false.ToString();
                }
            }
            else
            {
                // Here the template's own child items are added to the clone instead of being
                // cloned or rendered.
                foreach (var child in original.Children) result.Children.Add(child);
            }

            // Each data source of the template becomes a new item carrying the template's
            // properties, then the data source's own, and is rendered against the active row like
            // the clone itself.
            if (original.DataSources != null && original.DataSources.Count > 0)
            {
                foreach (var dataSource in original.DataSources)
                {
                    var templatedSource = new ApplicationItem
                    {
                        ControllerType = dataSource.ControllerType
                    };

                    templatedSource.UpdateFrom(original, true, true, true);
                    templatedSource.UpdateFrom(dataSource, true, false, true);
                    if (!rawCopy) templatedSource["CreatedFromTemplate"] = dataSource.ServerId.ToString();

                    // Copy and change custom properties
                    foreach (var customProperty in dataSource.CustomProperties.AllKeys)
                    {
                        templatedSource.CustomProperties.Set(customProperty, dataSource.CustomProperties[customProperty]);
                    }

                    foreach (var customProperty in templatedSource.CustomProperties.AllKeys)
                    {
                        if (!ApplyTextTemplateCustomPropertiesExclusionList.Contains(customProperty, StringComparer.OrdinalIgnoreCase))
                        {
                            value = templatedSource[customProperty];
                            if (activeItem != null && !string.IsNullOrEmpty(value) && value.Contains("{"))
                                templatedSource[customProperty] = new TextTemplate(value).BuildText(activeItem);
                        }
                    }

                    result.DataSources.Add(templatedSource);
                }
            }


            return result;
        }

        /// <summary>
        /// Turns a detail item into a view of one row. It finds the owning list item up the tree,
        /// reads the row named by the "datalist.activeitem" argument, renders the item's custom
        /// properties against that row and replaces its children with templated copies of the list
        /// item's children. When exactly one child results, that child is returned instead of the
        /// item, so callers must use the return value.
        /// </summary>
        internal static ApplicationItem PrepareDataListChild(ApplicationItem instance)
        {
            Arg.NotNull("instance", instance);

            // if parent is empty/root, search to workspace for active cmslist

            var cmsListParent = FindParentOfWidgetType(instance, "8F2C102E-FBD6-E111-BE16-00155D130A1E") ??  //this item is list widget -> parent should be CMSList   
                                FindParentOfWidgetType(instance, "CC3CC6F9-2BAA-4DCC-8890-D0C8785C3998") ??  //this item is listsource widget -> parent should be CMSList
                                FindParentOfWidgetType(instance, "40EF0DE4-5B84-481B-9C6F-06E7D37943BE");    //this item is formerly gallery widget -> parent should be cmslist

            // The item must have a parent; a parent whose controller derives from
            // CMSListController forces the search below even when a widget-id match was found.
            var fromDataListController = typeof(Pelvedor.Widgets.PelveDorCMS.CMSListController).IsAssignableFrom(instance.Parent.ControllerType);
            // The fallback looks for the nearest ancestor whose controller type is assignable to
            // the first type registered under this fixed Guid.
            if (cmsListParent == null || fromDataListController)
            {
                var listTypes = TypeFactory.TypeCollection(new Guid("cd373d3b-48ed-43aa-b8da-4fd97531e8e1"));
                if (listTypes != null && listTypes.Count > 0)
                {
                    cmsListParent = FindParentOfControllerType(instance, listTypes.FirstOrDefault());
                }
            }
            if (cmsListParent == null) return instance;

            // Without an active row id the item is returned unchanged, with only a warning logged.
            if (!instance.Arguments.ContainsKey("datalist.activeitem"))
            {
                Log.Warning("ActiveItem guid is not set for this list");
                return instance;
            }

            var activeList = (CMSList)null;
            // An explicit "datalist.activelist" argument picks the list from CmsData; otherwise
            // the list is derived from the list item through GetCMSList.
            var listId = ApplicationItemExtensions.GetArgument(instance, "datalist.activelist", Guid.Empty);
            if (listId != Guid.Empty)
            {
                lock (AppData.MitaDex.DreamApp.CmsData)
                {
                    activeList = AppData.MitaDex.DreamApp.CmsData.Find(listId);
                }
            }

            if (activeList == null) activeList = GetCMSList(cmsListParent);
            var activeItem = (CMSListContent)null;

            if (activeList != null)
            {
                // A row id the list doesn't hold leaves activeItem null, and the item is returned
                // unchanged below.
                var guid = Global.DBGuidNull(instance.Arguments["datalist.activeitem"]);
                activeItem = activeList[guid];
            }

            if (activeItem == null) return instance;

            // Apply text template to custom properties where required
            foreach (string customProperty in instance.CustomProperties.AllKeys.ToArray())
            {
                var propValue = instance[customProperty];
                if (!ApplyTextTemplateCustomPropertiesExclusionList.Contains(customProperty, StringComparer.OrdinalIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(propValue) && propValue.Contains("{")) instance[customProperty] = new TextTemplate(instance[customProperty]).BuildText(activeItem);
                }
            }

            // Children of the list item that are client-only or lack a widget id or controller
            // type are not templated; if none remain, the item keeps its current children.
            var children = cmsListParent.Children.Where(child => !String.IsNullOrEmpty(child.WidgetId) && !child.IsClientOnly && child.ControllerType != null).ToList();
            if (children.Count < 1) return instance;

            // Existing children are cleared only after at least one templatable child is known to
            // exist.
            instance.Children.Clear();
            foreach (var child in children)
                MakeTemplatedItems(activeList, activeItem, child, instance, false);

            // Properties are taken from the list item after templating, and the caption is then
            // set from the row with the template "{data:name}".
            instance.UpdateFrom(cmsListParent, true, false, false);

            instance.Caption = new TextTemplate("{data:name}").BuildText(activeItem);

            // A single templated child is moved out of this item into the list item's children and
            // returned in place of this item.
            if (instance.Children.Count == 1)
            {

                var singleChild = instance.Children.First();
                singleChild.Parent.Children.Remove(singleChild);
                singleChild.Parent = cmsListParent;
                singleChild.Parent.Children.Add(singleChild);


                return singleChild;
            }

            // Set only when more than one child results.
            instance["Tabweergave"] = "7";

            return instance;
        }

        private static IEnumerable<ApplicationItem> FindValidChildrenForDataList(ApplicationItem parent)
        {
            Arg.NotNull("parent", parent);

            return parent.Children.Where(child => !child.IsClientOnly && child.ControllerType != null).ToList();
        }

        /// <summary>
        /// Searches the ancestors, not the item itself, for the nearest one whose widget id equals
        /// widgetId, ignoring case. With onlyServerItems, client-only matches are passed over and
        /// the search keeps climbing. Returns null at the root.
        /// </summary>
        internal static ApplicationItem FindParentOfWidgetType(this ApplicationItem instance, string widgetId, bool onlyServerItems = false)
        {
            Arg.NotNull("instance", instance);
            Arg.NotNullOrWhiteSpace("widgetId", widgetId);

            if (instance.Parent == null)
            {
                return null;
            }

            if (!String.IsNullOrEmpty(instance.Parent.WidgetId) && instance.Parent.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase))
            {
                if (!onlyServerItems || (onlyServerItems && !instance.Parent.IsClientOnly))
                {
                    return instance.Parent;
                }
            }

            return FindParentOfWidgetType(instance.Parent, widgetId, onlyServerItems);
        }

        /// <summary>
        /// Searches the ancestors for the nearest one whose controller type is
        /// widgetType-compatible, that is assignable to controllerType; an ancestor with a null
        /// controller type doesn't match. Returns null at the root.
        /// </summary>
        internal static ApplicationItem FindParentOfControllerType(ApplicationItem instance, Type controllerType, bool onlyServerItems = false)
        {
            Arg.NotNull("instance", instance);
            Arg.NotNull("controllerType", controllerType);
            var parent = instance.Parent;
            if (parent == null)
            {
                return null;
            }
            // Check whether item is a new-style data list for which no server-generated item exists.
            if (onlyServerItems && parent.IsClientOnly && parent.IsTemplated)
            {
                // With onlyServerItems, a client-only templated ancestor is replaced by the server
                // item whose Id equals its ServerId, and the climb continues from that item's
                // parents.
                if (parent.ServerId.HasValue)
                {
                    parent = AppData.MitaDex.DreamApp.Items.FirstOrDefault(item => item.Id == parent.ServerId.Value);
                }
            }
            // When no server item has that id, the search stops with null rather than climbing
            // further.
            if (parent == null)
            {
                return null;
            }
            
            if (controllerType.IsAssignableFrom(parent.ControllerType))
            {
                return parent;
            }

            return FindParentOfControllerType(parent, controllerType, onlyServerItems);
        }

        /// <summary>
        /// Like FindParentOfWidgetType, but the item itself is checked first before its ancestors.
        /// </summary>
        internal static ApplicationItem FindOfWidgetType(ApplicationItem instance, string widgetId)
        {
            Arg.NotNull("instance", instance);
            Arg.NotNullOrWhiteSpace("widgetId", widgetId);

            if (!String.IsNullOrEmpty(instance.WidgetId) && instance.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase))
            {
                return instance;
            }

            if (instance.Parent != null) return FindOfWidgetType(instance.Parent, widgetId);

            return null;
        }

        /// <summary>
        /// Creates a detail view only when the item or one of its ancestors has the list widget id.
        /// The controller type comes from the Guid in the DetailTemplate property; without that
        /// property, null is returned and no view is created.
        /// </summary>
        internal static ApplicationItem CreateCmsDetailView(ApplicationItem parent, CMSList activeList, CMSListContent activeItem)
        {
            Arg.NotNull("parent", parent);
            Arg.NotNull("activeList", activeList);
            Arg.NotNull("activeItem", activeItem);

            // FindSollevanType returns null for an unregistered template id, in which case the
            // controller type is inferred from the parent's children.
            if (DataManager.FindOfWidgetType(parent, "8F2C102E-FBD6-E111-BE16-00155D130A1E") == null) return null;

            var detailTemplateId = Global.DBGuidNull(parent["DetailTemplate"]);
            if (detailTemplateId != null && detailTemplateId != Guid.Empty)
                return DataManager.CreateCmsDetailView(parent, activeList, activeItem, DataManager.FindSollevanType(detailTemplateId.Value));

            return null;
        }

        /// <summary>
        /// Client-only children of the parent, such as earlier detail views, are removed before the
        /// new view is created, so the child count used to infer a controller type counts only the
        /// remaining children.
        /// </summary>
        internal static ApplicationItem CreateCmsDetailView(ApplicationItem parent, CMSList activeList, CMSListContent activeItem, Type controllerType)
        {
            Arg.NotNull("parent", parent);
            Arg.NotNull("activeList", activeList);
            Arg.NotNull("activeItem", activeItem);

            parent.Children.RemoveAll(m => m.IsClientOnly);
            return InternalCreateCmsDetailView(parent, activeList, activeItem, controllerType);
        }

        /// <summary>
        /// Unlike CreateCmsDetailView, the parent's existing client-only children are kept, and the
        /// new view is marked with IsSiblingItem.
        /// </summary>
        internal static ApplicationItem CreateCmsSiblingView(ApplicationItem parent, CMSList activeList, CMSListContent activeItem, System.Type controllerType = null)
        {
            Arg.NotNull("parent", parent);
            Arg.NotNull("activeList", activeList);
            Arg.NotNull("activeItem", activeItem);

            ApplicationItem retval = InternalCreateCmsDetailView(parent, activeList, activeItem, controllerType);

            retval["IsSiblingItem"] = true.ToString();

            return retval;
        }

        /// <summary>
        /// Creates a client-side child carrying the active row and list ids and then prepares it
        /// with PrepareDataListChild, whose result may be a moved grandchild rather than the
        /// created node.
        /// </summary>
        private static ApplicationItem InternalCreateCmsDetailView(ApplicationItem parent, CMSList activeList, CMSListContent activeItem, Type controllerType)
        {
            // Without a controller type, several children give a TabMenuHeader, one child gives
            // that child's controller type, and no children gives null with nothing created.
            if (controllerType == null)
            {
                if (parent.Children != null && parent.Children.Count > 0)
                {
                    if (parent.Children.Count > 1)
                    {
                        controllerType = typeof(TabMenuHeader);
                    }
                    else
                    {
                        controllerType = parent.Children.First().ControllerType;
                    }
                }
                else return null;
            }

            // The new node takes the parent's caption until PrepareDataListChild replaces it from
            // the row.
            var newNode = parent.CreateChild(parent.Caption, controllerType, true);
            newNode.Arguments["datalist.activeitem"] = activeItem.Id;
            newNode.Arguments["datalist.activelist"] = activeList.Id;
            var contextItemKey = string.Format("{0}.ActiveItemId", activeList.Name);
            newNode.Arguments[contextItemKey] = activeItem.Id;
            // Active-row keys of outer lists are inherited from the parent, but a key already set
            // for this node's own list is not overwritten.
            var contextKeys = parent.Arguments.Where(argument => argument.Key.EndsWith(".ActiveItemId")).ToList();
            if (contextKeys != null && contextKeys.Count > 0)
            {
                foreach (var key in contextKeys)
                {
                    if (!newNode.Arguments.ContainsKey(key.Key)) newNode.Arguments[key.Key] = key.Value;
                }
            }

            newNode = DataManager.PrepareDataListChild(newNode);

            return newNode;
        }

        /// <summary>
        /// Resolves whether favorites are allowed by climbing the tree until an item sets
        /// AllowFavorites; the root with no setting gives false.
        /// </summary>
        internal static bool AllowFavorites(ApplicationItem instance)
        {
            // We need ApplicationItem.AllowFavorites() here to not being effected by parent logic. 
            var fav = instance["AllowFavorites"];

            // An explicit AllowFavorites value on the item always decides, including the false
            // that MakeTemplatedItems writes on cloned children.
            if (!string.IsNullOrEmpty(fav))
                return Global.DBBool(fav);

            // Items with the list widget id or a DLController-derived controller stop the climb,
            // and their own AllowFavorites value is read through Global.DBBool.
            if (
                (!string.IsNullOrEmpty(instance.WidgetId) && instance.WidgetId.Equals("8F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase)) ||
                (
                    instance.ControllerType != null
                    && typeof(DLController).IsAssignableFrom(instance.ControllerType)
                )
               )
                return Global.DBBool(instance["AllowFavorites"]);

            // Tab items with this widget id whose parent is a TabMenuHeader skip that header and
            // take their answer from the item above it.
            if (instance.Parent != null)
            {
                // Special case for tab header items
                if (
                    !String.IsNullOrEmpty(instance.WidgetId)
                    && instance.WidgetId.Equals("C6780B44-BA46-48A3-9FBE-D5221947F097", StringComparison.OrdinalIgnoreCase)
                    && instance.Parent.ControllerType.Equals(typeof(TabMenuHeader))
                    && instance.Parent.Parent != null
                   )
                {
                    return DataManager.AllowFavorites(instance.Parent.Parent);
                }

                return DataManager.AllowFavorites(instance.Parent);
            }

            return false;
        }
    }
}
