/*
 * Resolves, builds and shapes the data behind application tree nodes. A static registry maps Guids
 * to types, which are instantiated through Activator, and reflection helpers look up properties
 * and methods with the shared binding flags. Relation paths are resolved against a CMSList's
 * related lists into a chain of foreign keys, a parallel list of per-step filters and a final
 * field, and the result is stored in the list's RelationCache. Node-driven helpers pick the list
 * for a node, walking up to parents when the node only forwards data, then narrow it by query,
 * column settings or a stored filter and sort it, mostly producing copies with new Ids. Detail
 * builders clone template nodes under a target, render placeholder text from a row, and pass row
 * and list ids down through Arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Pelvedor.Core;

namespace A {
    /// <summary>
    /// Pelvedor Infrastructure
    /// </summary>
    internal static class NAI
    {
        /// <summary>
        /// Custom property keys that every placeholder pass in this class skips; they are compared
        /// ignoring case, and one of them receives the template's ServerId in the clone builder.
        /// </summary>
        private static readonly string[] reservedKeys;
        /// <summary>
        /// Shared type registry; it is not readonly because the parameterless T() recreates it when
        /// it has been set to null.
        /// </summary>
        private static MSI          registry;
        /// <summary>
        /// Data service used by arn to load lists and by the save helpers to write them; it is
        /// resolved once, during type initialization.
        /// </summary>
        private static readonly Pelvedor.Services.ICMSDataService store;

        /// <summary>
        /// Static members of any visibility, including inherited public and protected statics
        /// through FlattenHierarchy; arw uses these flags to find the widget's static entry method.
        /// </summary>
        internal static readonly BindingFlags R;
        /// <summary>
        /// Instance members of any visibility, without statics.
        /// </summary>
        internal static readonly BindingFlags Q;
        /// <summary>
        /// Instance and static members of any visibility; used for every property lookup in this
        /// class.
        /// </summary>
        internal static readonly BindingFlags V;

        /// <summary>
        /// Runs once before the first member access; if the service locator fails to resolve the
        /// data service here, the exception becomes a TypeInitializationException and the class
        /// cannot be used afterwards.
        /// </summary>
        static NAI()
        {
            reservedKeys            = new[] { WEB.U(487111), WEB.U(487132), WEB.U(105053), WEB.U(85039), WEB.U(230509), WEB.U(158229), WEB.U(487157) };
            R                       = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            Q                       = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            V                       = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            registry                = new MSI();
            store                   = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.ICMSDataService>();
        }

        #region TYPE REGISTATIONS

        /// <summary>
        /// Exposes the registry instance itself, for callers such as arx that need GetTypes
        /// directly.
        /// </summary>
        internal static MSI         ct_
        {
            get 
            {
                return registry;
            }
        }

        /// <summary>
        /// Recreates the registry only when it is null; existing registrations are otherwise kept.
        /// </summary>
        internal static void T()
        {
            if (registry == null)
                registry = new MSI();
        }

        /// <summary>
        /// Guid.Empty is rejected with an exception, while an unknown id is passed to ZWI.C and
        /// yields null instead of throwing.
        /// </summary>
        internal static Type T(Guid id)
        {
            if (id == Guid.Empty)
                throw new ArgumentNullException(WEB.U(485777), WEB.U(485790));

            Type                    type = registry[id];
            if (type == null)
            {
                ZWI.C(WEB.U(485839), id);
                return null;
            }

            return type;
        }

        /// <summary>
        /// Creates an instance through the public parameterless constructor. Any failure, such as a
        /// null type, a missing constructor or a failed cast to TResult, is handed to ZWI.H and
        /// turns into default(TResult).
        /// </summary>
        internal static TResult     T<TResult>(Type type)
        {
            try
            {
                TResult             instance = (TResult)Activator.CreateInstance(type);
                if (instance == null)   return default(TResult);
                
                return instance;
            }
            catch (Exception ex)
            {
                ZWI.H(ex);
            }

            return default(TResult);
        }

        /// <summary>
        /// Unlike T(Guid), both an empty id and an unknown id give default(TResult) without
        /// throwing; a known id is instantiated by the Type overload above.
        /// </summary>
        internal static TResult     T<TResult>(Guid id)
        {
            if (id == Guid.Empty)
            {
                ZWI.C(WEB.U(485934));
                return default(TResult);
            }

            Type                    type = registry[id];
            if (type == null)
            {
                ZWI.IU(WEB.U(485839), id);
                return default(TResult);
            }

            return T<TResult>(type);
        }

        /// <summary>
        /// Creates one instance per type registered under the id, in the order the registry returns
        /// them. A type that fails to construct is reported and skipped, so the result can be
        /// shorter than the registration count. An id with no types gives an empty list, not null.
        /// </summary>
        internal static List<TItem> arp<TItem>(Guid id)
        {
            // Guid.Empty is treated as a missing argument here, as in T(Guid).
            if (id == Guid.Empty)
                throw new ArgumentNullException(WEB.U(485777), WEB.U(485997));

            List<TItem>             instances = new List<TItem>();
            List<Type>              types = registry.GetTypes(id);
            if (types == null || types.Count == 0)
            {
                ZWI.IU(WEB.U(485839), id);
                return instances;
            }

            foreach (Type type in types)
            {
                try
                {
                    instances.Add((TItem)Activator.CreateInstance(type));
                }
                catch (Exception ex)
                {
                    ZWI.H(ex);
                }
            }

            return instances;
        }

        /// <summary>
        /// All properties of the type, instance and static of any visibility, returned as a new
        /// list.
        /// </summary>
        internal static List<PropertyInfo>  T(Type type)
        {
            return                  registry.GetPropertiesForType(type, V).ToList();
        }

        /// <summary>
        /// Single property by name, searched with the same instance-and-static flags.
        /// </summary>
        internal static PropertyInfo        T(Type type, string name)
        {
            return                  registry.GetPropertyWithName(type, V, name);
        }

        /// <summary>
        /// Single method by name, using whatever flags the caller passes, through the registry's
        /// three-key indexer.
        /// </summary>
        internal static MethodInfo  T(Type type, string name, BindingFlags flags)
        {
            return                  registry[type, name, flags];
        }

        /// <summary>
        /// A null name returns every method for the flags. Otherwise names are compared ignoring
        /// case, so all overloads come back, e.g. "load" returns both Load() and Load(int).
        /// </summary>
        internal static List<MethodInfo>    arq(Type type, string name, BindingFlags flags)
        {
            if (name == null)
                return                  registry[type, flags].ToList();

            return                  registry[type, flags].Where(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// First method of that name whose parameter list matches parameterTypes exactly, in order;
        /// null when none matches.
        /// </summary>
        internal static MethodInfo  T(Type type, string name, BindingFlags flags, params Type[] parameterTypes)
        {
            MethodInfo              method = null;
            List<MethodInfo>        methods = arq(type, name, flags);
            if (methods != null)    method = methods.FirstOrDefault(m => ParametersMatch(m, parameterTypes));

            return method;
        }

        /// <summary>
        /// Parameter counts must be equal and each parameter type must be the very same type: a
        /// method taking object does not match a string argument type, and an empty parameterTypes
        /// matches only parameterless methods.
        /// </summary>
        private static bool         ParametersMatch(MethodInfo method, Type[] parameterTypes)
        {
            ParameterInfo[]         parameters = method.GetParameters();
            if (parameters.Length != parameterTypes.Length)
                return false;

            for (int i = 0; i < parameterTypes.Length; i++)
            {
                if (parameters[i].ParameterType != parameterTypes[i])
                    return false;
                if (parameters[i].ParameterType.IsSubclassOf(parameterTypes[i]))
                    return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Finds an application item by Id among the current BI's items; null when there is no BI
        /// or no item has that Id.
        /// </summary>
        internal static Pelvedor.ApplicationItem arm(Guid id)
        {
            if (AJI.MitaDex.BI == null)   return null;
            return AJI.MitaDex.BI.Items.FirstOrDefault(l => l.Id == id);
        }

        /// <summary>
        /// First item whose caption equals the given text ignoring case and whose Widget equals a
        /// fixed widget name; an empty caption or a missing BI gives null.
        /// </summary>
        internal static Pelvedor.ApplicationItem T(string caption)
        {
            if (AJI.MitaDex.BI == null || string.IsNullOrEmpty(caption))
                return null;

            return AJI.MitaDex.BI.Items.FirstOrDefault(l => IsCaptionMatch(l, caption));
        }

        /// <summary>
        /// An item with a null Caption throws inside Equals; the catch reports it and treats that
        /// item as no match, so FirstOrDefault goes on to the next item.
        /// </summary>
        private static bool         IsCaptionMatch(Pelvedor.ApplicationItem item, string caption)
        {
            try
            {
                if (item.Caption.Equals(caption, StringComparison.OrdinalIgnoreCase))
                    if (!string.IsNullOrEmpty(item.Widget))
                        return item.Widget.Equals(WEB.U(257061), StringComparison.OrdinalIgnoreCase);
                return false;
            }
            catch (Exception ex)
            {
                ZWI.H(ex);
                return false;
            }
        }

        /// <summary>
        /// A foreign key matches when the local column name, the foreign table name and the foreign
        /// column name all equal the three path parts, each compared ignoring case.
        /// </summary>
        private static bool         IsRelationMatch(Pelvedor.DataModel.AMForeignKey relation, string localColumn, string tableName, string foreignColumn)
        {
            if (relation.LocalColumn.Name.Equals(localColumn, StringComparison.OrdinalIgnoreCase))
                if (relation.ForeignCMSList.DataTable.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase))
                    return relation.ForeignColumn.Name.Equals(foreignColumn, StringComparison.OrdinalIgnoreCase);
            return false;
        }

        /// <summary>
        /// A segment containing '[' is split by a regex into a name group and a filter group. If
        /// the pattern does not match, both groups come back as empty strings. A segment without
        /// '[' is returned whole, with filter left null.
        /// </summary>
        private static string        ParseFilter(string segment, out string filter)
        {
            filter = null;
            if (!string.IsNullOrEmpty(segment) && segment.Contains('['))
            {
                Match               match = Regex.Match(segment, WEB.U(486044));
                string              name = match.Groups[WEB.U(486109)].Value;
                filter              = match.Groups[WEB.U(135659)].Value;
                return              name;
            }
            return                  segment;
        }

        /// <summary>
        /// Parses a path made of groups of three dot-separated segments, each group being local
        /// column, foreign table (optionally with a bracketed filter) and foreign column, with '!'
        /// before the final field. For example, "OwnerId.Users.Id.RoleId.Roles.Id!Name" walks two
        /// foreign keys and gives field "Name". Each resolved step moves the current list to that
        /// key's foreign list.
        /// </summary>
        public static void           T(Pelvedor.CMSList list, string path, out List<Pelvedor.DataModel.AMForeignKey> relations, out string field, out List<Pelvedor.IAMFilter> filters)
        {
            relations               = new List<Pelvedor.DataModel.AMForeignKey>();
            filters                 = new List<Pelvedor.IAMFilter>();
            
            string                  filter;
            string[]                parts   = path.Split('!');
            // Without '!' the field stays null and the whole path is read as relation segments.
            if (parts.Length > 1)   field   = parts.Last(); else field = null;
            
            string[]                segments = parts.First().Split('.');
            // Segments are consumed three at a time, and fewer than three left ends the walk.
            // Together with the step at the loop's end, 3 to 5 segments give one step and 6 to 8
            // give two; any leftover one or two segments are ignored.
            while (segments != null && segments.Length >= 3)
            {
                string              tableName = ParseFilter(segments[1], out filter);
                string[]            current = segments;
                Func<Pelvedor.DataModel.AMForeignKey, bool>     match = l => IsRelationMatch(l, current[0], tableName, current[2]);
                // Foreign keys from RelatedCmsLists are preferred; ExternalRelatedCmsLists is
                // searched only when none of them matches.
                Pelvedor.DataModel.AMForeignKey                 relation = list.RelatedCmsLists.FirstOrDefault(match);
                if (relation == null)   relation = list.ExternalRelatedCmsLists.FirstOrDefault(match);
                if (relation != null)
                {
                    relations.Add(relation);

                    // Filters stay aligned with relations by index: each added relation adds
                    // exactly one filter entry, which is null when there is no bracket filter or
                    // its column cannot be found.
                    if (!string.IsNullOrEmpty(filter))
                    {
                        // The filter text is split on '=' into column and value. When the value
                        // starts with a fixed marker string, Substring(1, Length - 2) drops its
                        // first and last characters, so a five-character value keeps its middle
                        // three.
                        string[] condition = filter.Split('=');
                        // Only WSDataField columns are considered, and they are matched by a Path
                        // ending in the condition's column name plus a fixed suffix.
                        Pelvedor.DataModel.AMDataField column = relation.ForeignCMSList.DataFields.FirstOrDefault(l => (l is Pelvedor.DataModel.WSDataField) && ((Pelvedor.DataModel.WSDataField)l).Path.EndsWith(condition[0] + WEB.U(233551)));
                        if (column != null)
                            filters.Add(new Pelvedor.AMFieldFilter(column.Name, Pelvedor.AMFilter.Operator.Equals, condition[1].StartsWith(WEB.U(247585)) ? condition[1].Substring(1, condition[1].Length - 2) : condition[1]));
                        else filters.Add(null);
                    }
                    else filters.Add(null);
                    // A foreign list that is not loaded yet is prepared before the walk moves into
                    // it.
                    if (!relation.ForeignCMSList.IsLoaded)
                        relation.ForeignCMSList.Prepare();
                    list = relation.ForeignCMSList;
                }
                else
                {
                    // An unresolved step is reported, but the walk stays on the same list and goes
                    // on with the next three segments, so relations can end up shorter than the
                    // number of steps.
                    ZWI.C(WEB.U(486120), new object[] { list.DataTable.Name, parts.First() });
                }

                if (segments.Length >= 6)
                    segments = segments.Skip(3).ToArray(); else segments = null;
            }
        }

        /// <summary>
        /// Dotted form without filters: every part but the last names a foreign table by its
        /// DataTable name, and the last part is the field. "Orders.Customers.Name" steps into
        /// Orders, then into Customers, with field "Name". A one-part path walks nothing and
        /// returns the whole path as the field.
        /// </summary>
        public static void           O(Pelvedor.CMSList list, string path, out List<Pelvedor.DataModel.AMForeignKey> relations, out string field, out List<Pelvedor.IAMFilter> filters)
        {
            relations               = new List<Pelvedor.DataModel.AMForeignKey>();
            filters                 = new List<Pelvedor.IAMFilter>();

            string[]                parts   = path.Split('.');
            field                   = parts.Last();

            foreach (string tableName in parts.Take(parts.Length - 1))
            {
                Func<Pelvedor.DataModel.AMForeignKey, bool>     match = l => l.ForeignCMSList.DataTable.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase);
                Pelvedor.DataModel.AMForeignKey                 relation = list.RelatedCmsLists.FirstOrDefault(match);
                if (relation == null)   relation = list.ExternalRelatedCmsLists.FirstOrDefault(match);
                if (relation != null)
                {
                    relations.Add(relation);
                    // This form has no bracket filters, so a null entry keeps filters aligned with
                    // relations.
                    filters.Add(null);
                    if (!relation.ForeignCMSList.IsLoaded)
                        relation.ForeignCMSList.Prepare();
                    list            = relation.ForeignCMSList;
                }
                else
                {
                    ZWI.C(WEB.U(486120), new object[] { list.DataTable.Name, tableName });
                }
            }
        }

        /// <summary>
        /// Entry point for relation paths; it returns true only when at least one relation was
        /// resolved. A null list or an empty path returns false, with empty lists and the field set
        /// to the path exactly as given.
        /// </summary>
        public static bool          arr(Pelvedor.CMSList list, string path, out List<Pelvedor.DataModel.AMForeignKey> relations, out string field, out List<Pelvedor.IAMFilter> filters)
        {
            if (list == null || string.IsNullOrEmpty(path)) {
                relations               = new List<Pelvedor.DataModel.AMForeignKey>();
                filters                 = new List<Pelvedor.IAMFilter>();
                field                   = path;
                return                  false;
            }
            
            // A result already cached for this exact path string is returned without walking the
            // relations again.
            if (list.RelationCache != null)
            {
                Pelvedor.DataModel.AMRelation             cached;
                if (list.RelationCache.TryGetValue(path, out cached))
                {
                    relations           = cached.Relations;
                    field               = cached.Field;
                    filters             = cached.Filters;
                    return              true;
                }
            }

            // Paths containing a fixed marker string go through the bracket-aware parser; all
            // other paths go through the dot-only one.
            if (path.Contains(WEB.U(87255)))   T(list, path, out relations, out field, out filters); else O(list, path, out relations, out field, out filters);
            
            // Only successful resolutions are cached, so a path that resolves to no relation is
            // parsed again on every call.
            if (relations.Count > 0)        list.RegisterRelation(path, new Pelvedor.DataModel.AMRelation { Relations = relations, Filters = filters, Field = field });

            return relations.Count > 0;
        }

        /// <summary>
        /// Follows one relation from a row to the first foreign row whose foreign column value, as
        /// a string, equals the row's local column value. Null values compare as empty strings, so
        /// a null local value matches a foreign row with a null or empty key.
        /// </summary>
        public static Pelvedor.CMSListContent T(
            Pelvedor.CMSListContent item, Pelvedor.DataModel.AMForeignKey relation, Pelvedor.IAMFilter filter = null)
        {
            if (item == null)
                                    return null;
            string                  key = (item.GetValue(relation.LocalColumn.Name) ?? string.Empty).ToString();
            Func<Pelvedor.CMSListContent, bool> match = l => string.Equals(key, (l.GetValue(relation.ForeignColumn.Name) ?? string.Empty).ToString());
            if (relation.ForeignCMSList == null)   return null;
            Pelvedor.CMSListContent result;
            // The scan runs under a lock on the foreign list object itself.
            lock (relation.ForeignCMSList)
            {
                // With a filter, the foreign list is first narrowed into a filtered copy, and the
                // first match is taken from that copy.
                if (filter != null)
                    result = T(relation.ForeignCMSList, filter).FirstOrDefault(match);
                else result = relation.ForeignCMSList.FirstOrDefault(match);
            }

            // A missing match is reported with the relation's column and list names; when the
            // foreign list is empty, a leading note naming that list is added to the message.
            if (result == null)
            {
                string          message = string.Empty;
                if (relation.ForeignCMSList.Count == 0)
                    message = string.Format(WEB.U(486215), relation.ForeignCMSList.Name);

                string          title = WEB.U(91197);
                string          details = string.Format(message + WEB.U(486288), relation.LocalColumn.Name, relation.LocalColumn.DisplayName, relation.ForeignCMSList.Name, relation.ForeignColumn.DisplayName, relation.ForeignColumn.Name);

                ZWI.C(title, details);
            }

            return result;
        }

        /// <summary>
        /// Returns every foreign row that matches the row's key. For a primary foreign column at
        /// most one row is expected, so only the first match is returned, in a one-item list, and
        /// it is dropped if the filter rejects it. Otherwise the result is a lazy Where that is
        /// evaluated when enumerated. A null item or a null foreign list gives null, not an empty
        /// sequence.
        /// </summary>
        public static IEnumerable<Pelvedor.CMSListContent> ars(
            Pelvedor.CMSListContent item, Pelvedor.DataModel.AMForeignKey relation, Pelvedor.IAMFilter filter = null)
        {
            if (item == null)
                return null;
            string                  key = (item.GetValue(relation.LocalColumn.Name) ?? string.Empty).ToString();
            Func<Pelvedor.CMSListContent, bool> match = l => string.Equals(key, (l.GetValue(relation.ForeignColumn.Name) ?? string.Empty).ToString());
            IEnumerable<Pelvedor.CMSListContent> items = relation.ForeignCMSList;
            if (items == null)          return null;
            if (relation.ForeignColumn.IsPrimary)
            {
                Pelvedor.CMSListContent       found = items.FirstOrDefault(match);
                if (found != null && filter != null)
                    if (!filter.Function(found))   found = null;

                if (found == null)      return new List<Pelvedor.CMSListContent>();
                return              new List<Pelvedor.CMSListContent> { found };
            }
            if (filter != null)          items = items.Where(filter.Function);
            return                  items.Where(match);
        }


        /// <summary>
        /// A CmsList can have data with different Guids. You can assign a DataTableId to widget element and identify different datatables from them.
        /// But a widget element only have one CmsListTypeId or rather its TableName. So we cannot specify another CmsList type for a widget.
        /// This method selects the right data table of the widget and returns it.
        /// </summary>
        internal static Pelvedor.CMSList T(Pelvedor.ApplicationItem node, bool inherit = true, Guid? tableId = null)
        {
            if (node == null || AJI.MitaDex.BI == null)
                return                  null;
            
            Pelvedor.ApplicationItem                     source = node;
            // A reference node with the flag set reads its data settings from the node it points
            // to, found as the item whose Id equals its own ServerId.
            if (node.Id != node.ServerId && global::MitaDex.Global.DBBool(node[WEB.U(159344)]))
            {
                Pelvedor.ApplicationItem                 original = AJI.MitaDex.BI.Items.FirstOrDefault(l => l.Id == l.ServerId && l.Id == node.ServerId);
                if (original != null)
                    source          = original;
            }

            // An explicit tableId takes precedence; otherwise the source node's own setting is
            // read, and it may still be null.
            if (!tableId.HasValue)
                tableId             = global::MitaDex.Global.DBGuidNull(source[WEB.U(159321)]);

            // When the source names an application table id, its lists are fetched for that id and
            // the first one, or the one with a matching DataTableId, is returned; in this case the
            // parent chain is never consulted.
            string                  appTableId = global::MitaDex.Global.DBString(source[WEB.U(486424)]);
            if (!string.IsNullOrEmpty(appTableId))
            {
                IEnumerable<Pelvedor.CMSList>    lists;
                lock (AJI.MitaDex.BI.CmsData)
                    lists           = AJI.MitaDex.BI.CmsData.ListsForApplicationItem(new Guid(appTableId));

                if (!tableId.HasValue)
                    return              lists.FirstOrDefault();
                return                  lists.FirstOrDefault(l => l.DataTableId == tableId);
            }

            // Client-only sources first try their own lists by OriginalId. Data-source and
            // client-only sources that find nothing then defer to their parent when inherit is
            // true, passing the same tableId along.
            if (source.IsDataSource || source.IsClientOnly)
            {
                if (source.IsClientOnly)
                {
                    List<Pelvedor.CMSList>       clientLists = AJI.MitaDex.BI.GetCmsLists(source.OriginalId);
                    Pelvedor.CMSList             clientList;
                    if (!tableId.HasValue)
                        clientList      = clientLists.FirstOrDefault();
                    else
                        clientList      = clientLists.FirstOrDefault(l => l.DataTableId == tableId);
                    if (clientList != null)
                        return          clientList;
                }

                if (inherit)
                {
                    // With inherit on, a source without a parent gives null here instead of
                    // falling through to its own lists below.
                    if (source.Parent == null)   return null;
                    return              T(source.Parent, inherit, tableId);
                }
            }

            // The final fallback matches tableId against either DataTableId or CmsListTypeId,
            // whereas the branches above compare DataTableId only.
            List<Pelvedor.CMSList>               candidates = new List<Pelvedor.CMSList>();
            lock (AJI.MitaDex.BI.CmsData)
                candidates          = AJI.MitaDex.BI.CmsData.ListsForApplicationItem(source.OriginalId).ToList();
            if (!tableId.HasValue)
                return                  candidates.FirstOrDefault();

            return                      candidates.FirstOrDefault(l => l.DataTableId == tableId.Value || l.CmsListTypeId == tableId.Value);
        }

        /// <summary>
        /// A CmsList can have data with different Guids. You can assign a DataTableId to widget element and identify different datatables from them.
        /// But a widget element only have one CmsListTypeId or rather its TableName. So we cannot specify another CmsList type for a widget.
        /// This method selects the data of the widget by its CmsListTypeId and returns it.
        /// </summary>
        internal static Pelvedor.CMSList O(Pelvedor.ApplicationItem node, Guid? listTypeId, bool inherit = true)
        {
            // Same reference-node and inheritance handling as the table-id overload, but lists are
            // chosen by CmsListTypeId, and there is no application-table branch; a null listTypeId
            // takes the first list.
            if (node == null || AJI.MitaDex.BI == null)
                return                  null;

            Pelvedor.ApplicationItem                     source = node;
            if (node.Id != node.ServerId && global::MitaDex.Global.DBBool(node[WEB.U(159344)]))
            {
                Pelvedor.ApplicationItem                 original = AJI.MitaDex.BI.Items.FirstOrDefault(l => l.Id == l.ServerId && l.Id == node.ServerId);
                if (original != null)
                    source          = original;
            }

            if (source.IsDataSource || source.IsClientOnly)
            {
                if (source.IsClientOnly)
                {
                    if (listTypeId.HasValue)
                    {
                        Pelvedor.CMSList            typedList = AJI.MitaDex.BI.GetCmsLists(source.OriginalId).FirstOrDefault(l => l.CmsListTypeId == listTypeId);
                        if (typedList != null)
                            return      typedList;
                    }
                    else
                    {
                        Pelvedor.CMSList             firstList = AJI.MitaDex.BI.GetCmsLists(source.OriginalId).FirstOrDefault();
                        if (firstList != null)
                            return      firstList;
                    }
                }

                if (inherit)
                {
                    if (source.Parent == null)   return null;
                    return              O(source.Parent, listTypeId, true);
                }
            }

            // Non-inheriting sources, and sources that are neither data sources nor client-only,
            // choose from their own lists by OriginalId.
            if (listTypeId.HasValue)
                return                  AJI.MitaDex.BI.GetCmsLists(source.OriginalId).FirstOrDefault(l => l.CmsListTypeId == listTypeId);
            return                      AJI.MitaDex.BI.GetCmsLists(source.OriginalId).FirstOrDefault();
        }

        /// <summary>
        /// Looks the id up in CmsData first. When that yields the default value and TResult is
        /// ApplicationItem, it falls back to the BI item tree through arm. For value types, a found
        /// value equal to the default is treated the same as not found.
        /// </summary>
        internal static TResult      O<TResult>(Guid id)
        {
            TResult                 result;
            lock (AJI.MitaDex.BI.CmsData)
                result              = AJI.MitaDex.BI.CmsData.Find<TResult>(id);
            if (!Equals(result, default(TResult)))
                return                  result;
            if (typeof(TResult) == typeof(Pelvedor.ApplicationItem))
                return                  (TResult)(object)arm(id);
            return                      default(TResult);
        }

        /// <summary>
        /// Returns the known list for the id. Otherwise it creates a list with that id, adds it to
        /// the BI and then loads its contents through the data service, so registration happens
        /// before loading.
        /// </summary>
        internal static Pelvedor.CMSList          arn(Guid id)
        {
            Pelvedor.CMSList                     list = O<Pelvedor.CMSList>(id);
            if (list == null)
            {
                list                = new Pelvedor.CMSList { Id = id };
                AJI.MitaDex.BI.AddCmsList(list);
                store.LoadCMSListFromFile(list);
            }

            return                      list;
        }

        /// <summary>
        /// Saves the list with that id through the data service; an unknown id does nothing.
        /// </summary>
        internal static void            aro(Guid id)
        {
            Pelvedor.CMSList                     list = O<Pelvedor.CMSList>(id);
            if (list != null)
                T(list);
        }

        /// <summary>
        /// Writes the list through the data service without a null check of its own.
        /// </summary>
        internal static void           T(Pelvedor.CMSList list)
        {
            store.SaveCMSListToFile(list);
        }

        /// <summary>
        /// Finds the list a column refers to. The column is matched by name after a fixed substring
        /// is removed from the requested name, ignoring case, and its ForeignDataTableId selects
        /// the first list for that data table. A column without a foreign table gives null.
        /// </summary>
        internal static Pelvedor.CMSList T(this Pelvedor.CMSList list, string columnName)
        {
            if (list == null) return null;
            Pelvedor.DataModel.AMDataField                     column = list.DataFields.FirstOrDefault(l => l.Name.Equals(columnName.Replace(WEB.U(261745), string.Empty), StringComparison.CurrentCultureIgnoreCase));
            if (column == null)     return null;

            Pelvedor.CMSList                     foreignList = null;
            if (column.ForeignDataTableId.HasValue)
            {
                lock (AJI.MitaDex.BI.CmsData)
                    foreignList     = AJI.MitaDex.BI.CmsData.ListsForDataTable(column.ForeignDataTableId.Value).FirstOrDefault();
            }
            return foreignList;
        }

        /// <summary>
        /// Maps a column name to the name of the foreign column it refers to when both the foreign
        /// list and ForeignDataFieldId resolve. Otherwise the name is returned exactly as passed
        /// in, still containing the substring the lookup strips; an unknown column gives null.
        /// </summary>
        internal static string          art(this Pelvedor.CMSList list, string columnName)
        {
            if (list == null)       return null;
            Pelvedor.CMSList                     foreignList = T(list, columnName);
            Pelvedor.DataModel.AMDataField                     column = list.DataFields.FirstOrDefault(l => l.Name.Equals(columnName.Replace(WEB.U(261745), string.Empty), StringComparison.CurrentCultureIgnoreCase));
            if (column == null)     return null;
            if (foreignList != null)
            {
                if (column.ForeignDataFieldId.HasValue)
                {
                    Pelvedor.DataModel.AMDataField         foreignColumn = foreignList.DataFields.FirstOrDefault(l => l.Id == column.ForeignDataFieldId.Value);
                    if (foreignColumn != null)
                        columnName  = foreignColumn.Name;
                }
            }
            return columnName;
        }

        /// <summary>
        /// A property of TItem with the column's name takes precedence, found with the
        /// instance-and-static flags. It is searched on the compile-time type TItem, so a property
        /// declared only on a subclass is not found this way. Otherwise the value comes from the
        /// row's indexer when ExtraFields has the key, and null when neither source has it.
        /// </summary>
        internal static object T<TItem>(this TItem item, Pelvedor.DataModel.AMDataField column) where TItem : Pelvedor.CMSListContent
        {
            if (item == null || column == null) return null;

            PropertyInfo            property = registry.GetPropertyWithName(typeof(TItem), V, column.Name);
            if (property != null)   return property.GetValue(item, null);
            if (item.ExtraFields.ContainsKey(column.Name))
            {
                object              value = item[column.Name];
                return value;
            }
            return null;
        }

        /// <summary>
        /// Copy step shared by the filter and sort helpers: the copy gets a new Id so it is
        /// distinct from the source, and the given rows are appended to it.
        /// </summary>
        internal static Pelvedor.CMSList             T(this Pelvedor.CMSList list, IEnumerable<Pelvedor.CMSListContent> items = null)
        {
            Pelvedor.CMSList                     copy  = list.Copy();
            copy.Id                    = Guid.NewGuid();
            if (items != null)
                copy.AddRange(items);
            return copy;
        }

        /// <summary>
        /// Narrows a list by the node's settings. A non-blank query is parsed into a filter and
        /// takes precedence. Otherwise column names and values are split on the same separator,
        /// paired by position and combined with AND equality: columns "A" and "B" with values "1"
        /// and "2" keep rows where A equals 1 and B equals 2.
        /// </summary>
        internal static Pelvedor.CMSList             T(this Pelvedor.CMSList list, Pelvedor.ApplicationItem node)
        {
            if (node == null || list == null)
                                return list;
            
            string                  query = node[WEB.U(159031)];
            if (!string.IsNullOrWhiteSpace(query))
                return              T(list, list.Where(new Pelvedor.AMFilterParser(list).FromString(query).Function));
            
            string                  columns = node[WEB.U(483885)];
            if (string.IsNullOrEmpty(columns))
                                return list;
            
            string                  values = node[WEB.U(483910)];
            // An empty values string still splits into one empty value, so a single column is then
            // filtered for equality with an empty string.
            if (values == null)     return list;
            
            string[]                columnNames = columns.Split(new[] { WEB.U(158108) }, StringSplitOptions.None),
                                    columnValues = values.Split(new[] { WEB.U(158108) }, StringSplitOptions.None);
            // Mismatched counts are reported and the list comes back unfiltered, not copied.
            if (columnNames.Count() != columnValues.Count())
            {
                ZWI.C(WEB.U(486502));
                return             list;
            }

            Pelvedor.AMFilter        filter = new Pelvedor.AMFilter(list, Pelvedor.AMFilter.LogicOperator.And);
            for (int i = 0; i < columnNames.Length; i++)
            {
                filter.AddFilter(columnNames[i], Pelvedor.AMFilter.Operator.Equals, columnValues[i]);
            }
            return                  T(list, list.Where(filter.Function));
        }

        internal static Pelvedor.CMSList             T(this Pelvedor.CMSList list, string column, object value)
        {
            if (list == null)       return list;
            return                  T(list, arv(list, column, value));
        }

        /// <summary>
        /// Compares string forms ignoring case under the current culture, so 5 and "5" match.
        /// Convert.ToString turns null into an empty string, so a null value matches rows whose
        /// column is null or empty. The result is lazy.
        /// </summary>
        public static IEnumerable<Pelvedor.CMSListContent> arv(Pelvedor.CMSList list, string column, object value)
        {
            string                  expected = Convert.ToString(value);
            return                  list.Where(l => Convert.ToString(l.GetValue(column)).Equals(expected, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Reads a filter stored in node Arguments under prefix plus list name, with a default
        /// prefix when none is given. A value of any other type under that key is ignored.
        /// </summary>
        internal static Pelvedor.IAMFilter             T(this Pelvedor.ApplicationItem node, string prefix, Pelvedor.CMSList list)
        {
            object                  value;
            if (node.Arguments.TryGetValue((prefix ?? WEB.U(135659)) + list.Name, out value) && value is Pelvedor.IAMFilter)
            {
                return                  value as Pelvedor.IAMFilter;
            }
            return                  null;
        }

        /// <summary>
        /// Writes to the same key the reader uses, replacing any earlier filter for this list on
        /// this node.
        /// </summary>
        internal static void            T(this Pelvedor.ApplicationItem node, string prefix, Pelvedor.CMSList list, Pelvedor.IAMFilter filter)
        {
            node.Arguments[(prefix ?? WEB.U(135659)) + list.Name] = filter;
        }

        /// <summary>
        /// Looks only at this node's own Arguments under a fixed prefix; FindFilter below also
        /// searches the ancestors.
        /// </summary>
        internal static Pelvedor.CMSList             O(this Pelvedor.CMSList list, Pelvedor.ApplicationItem node)
        {
            if (list == null || node == null) return null;
            Pelvedor.IAMFilter                     filter = T(node, WEB.U(120259), list);
            if (filter != null)     return T(list, filter);
            return                  list;
        }

        internal static Pelvedor.CMSList T(this Pelvedor.CMSList list, string term, string[] columnNames)
        {
            return                      T(list, T<Pelvedor.CMSListContent>(list, term, columnNames));
        }

        /// <summary>
        /// A null filter returns the same list instance, not a copy.
        /// </summary>
        internal static Pelvedor.CMSList             T(this Pelvedor.CMSList list, Pelvedor.IAMFilter filter)
        {
            if (filter == null)     return list;
            return                      T(list, list.Where(filter.Function));
        }

        /// <summary>
        /// Case-insensitive substring search: a row is kept once if any of the named columns'
        /// string form contains the term. Names are deduplicated, trimmed and matched ignoring
        /// case, and unknown names are dropped. A null term, or no known columns, returns the input
        /// itself. An empty term keeps every row, since every string contains the empty string.
        /// </summary>
        internal static Pelvedor.CMSList<TItem>      T<TItem>(this Pelvedor.CMSList<TItem> items, string term, string[] columnNames) where TItem : Pelvedor.CMSListContent
        {
            if (items == null)              return null;
            if (term == null)               return items;
            List<Pelvedor.DataModel.AMDataField>               columns = new List<Pelvedor.DataModel.AMDataField>();
            foreach (string name in columnNames.Distinct())
            {
                Pelvedor.DataModel.AMDataField                 column = items.DataFields.FirstOrDefault(l => l.Name.Equals(name.Trim(), StringComparison.CurrentCultureIgnoreCase));
                if (column != null) columns.Add(column);
            }

            if (columns == null || columns.Count() == 0)
                return              items;

            Pelvedor.CMSList<TItem>              found   = new Pelvedor.CMSList<TItem>((object)items as Pelvedor.CMSList, false);
            foreach (TItem item in items)
            {
                foreach (Pelvedor.DataModel.AMDataField column in columns)
                {
                    if ((Convert.ToString(item.GetValue(column.Name))).ToLowerInvariant().Contains(term.ToLowerInvariant()))
                    {
                        found.Add(item);
                        // The break stops at the first matching column, so a row is added once
                        // even when several columns match, or when two differently spaced names
                        // resolve to the same column.
                        break;
                    }
                }
            }

            return                  found;
        }

        /// <summary>
        /// Turns each group produced by the generic grouping into a copy of the list that holds
        /// only that group's rows, keeping the group key.
        /// </summary>
        internal static List<KeyValuePair<string, Pelvedor.CMSList>> aru(this Pelvedor.CMSList list, Pelvedor.ApplicationItem node)
        {
            List<KeyValuePair<string, Pelvedor.CMSList>> groups = new List<KeyValuePair<string, Pelvedor.CMSList>>();
            foreach (KeyValuePair<string, Pelvedor.CMSList<Pelvedor.CMSListContent>> group in T<Pelvedor.CMSListContent>(list, node))
            {
                Pelvedor.CMSList     groupList = T(list, group.Value);
                groups.Add(new KeyValuePair<string, Pelvedor.CMSList>(group.Key, groupList));
            }

            return groups;
        }

        /// <summary>
        /// Groups rows by the string form of the node's group column, in order of first appearance;
        /// null values share the empty-string key. A missing node or setting gives null, not an
        /// empty list.
        /// </summary>
        internal static List<KeyValuePair<string, Pelvedor.CMSList<TItem>>> T<TItem>(this Pelvedor.CMSList<TItem> items, Pelvedor.ApplicationItem node) where TItem : Pelvedor.CMSListContent
        {
            if (items == null || node == null)
                return null;
            string                  column = node[WEB.U(486591)];
            if (string.IsNullOrEmpty(column))
                return null;
            List<KeyValuePair<string, Pelvedor.CMSList<TItem>>> groups = new List<KeyValuePair<string, Pelvedor.CMSList<TItem>>>();
            var grouped = items.GroupBy(l => Convert.ToString(l.GetValue(column)) ?? string.Empty);
            foreach (IGrouping<string, TItem> group in grouped)
            {
                Pelvedor.CMSList<TItem>          groupItems = new Pelvedor.CMSList<TItem>((object)items as Pelvedor.CMSList, false);
                groupItems.AddRange(group.ToList());
                groups.Add(new KeyValuePair<string, Pelvedor.CMSList<TItem>>(group.Key, groupItems));
            }

            return                  groups;
        }

        /// <summary>
        /// Sorts a copy of the list by the node's sort setting. Expressions are separated by either
        /// of two separators; each one is a column name, optionally followed by a direction word.
        /// The first expression builds the ordering, and each later sorter is applied to the
        /// ordering built so far. A null node returns the input list itself.
        /// </summary>
        internal static Pelvedor.CMSList          J(this Pelvedor.CMSList list, Pelvedor.ApplicationItem node)
        {
            if (node == null)
                                        return                  list;
            string                      sort                    = node[WEB.U(157711)];
            // No sort setting still yields a copy with a new Id that holds every row.
            if (string.IsNullOrEmpty(sort))
            {
                Pelvedor.CMSList            copy                    = list.Copy();
                copy.Id                = Guid.NewGuid();
                copy.AddRange(list);
                return copy;
            }

            List<NSI<Pelvedor.CMSListContent>>    sorters                 = new List<NSI<Pelvedor.CMSListContent>>();
            foreach (string expression in sort.Split(new[] { WEB.U(158108), WEB.U(133534) }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A single word sorts by that column in NSI's default direction. When the last
                // word is one of the two direction words, the words before it are joined into the
                // column name, so a three-word expression gives a two-word column. Any other last
                // word makes the whole expression the column name.
                string[]                               words                   = expression.Trim().Split(' ');
                if (words.Length    == 1)
                    sorters.Add(new NSI<Pelvedor.CMSListContent>(l => l.GetValue(words[0])));
                else
                {
                    string                      column                  = string.Join(WEB.U(140559), words.Except(new[] { words.Last() }));
                    string                      direction               = words.Last();
                    if (direction.Equals(WEB.U(232467)))
                        sorters.Add(new NSI<Pelvedor.CMSListContent>(Pelvedor.SortDirection.Ascending, l => l.GetValue(column)));
                    else if (direction.Equals(WEB.U(232474)))       sorters.Add(new NSI<Pelvedor.CMSListContent>(Pelvedor.SortDirection.Descending, l => l.GetValue(column)));
                    else
                        sorters.Add(new NSI<Pelvedor.CMSListContent>(l => l.GetValue(expression)));
                }
            }

            // The sorted rows go into a copy, just as the branch without a sort returns a copy.
            Pelvedor.CMSList                             sorted                  = list;
            IOrderedEnumerable<Pelvedor.CMSListContent>   ordered     = null;
            for (int i = 0; i < sorters.Count; i++)
            {
                if (ordered == null)      ordered = sorters[i].R(sorted);
                else                      ordered = sorters[i].R(ordered, true);
            }

            // When the setting holds only separators, splitting leaves no expressions, no sorter
            // exists, and the input list itself is returned instead of a copy.
            if (ordered != null)
            {
                List<Pelvedor.CMSListContent>       items                   = ordered.ToList();
                sorted = T(list, items);
            }

            return sorted;
        }

        /// <summary>
        /// Walks from the node up through its parents and returns the first filter stored under the
        /// fixed prefix for this list's name; reaching past the root gives null.
        /// </summary>
        private static Pelvedor.IAMFilter          FindFilter(Pelvedor.ApplicationItem node, Pelvedor.CMSList list)
        {
            if (node == null) return null;
            Pelvedor.IAMFilter                 filter = T(node, WEB.U(120259), list);
            if (filter != null) return filter;
            return FindFilter(node.Parent, list);
        }

        /// <summary>
        /// Full pipeline for a node: resolve its list with inheritance, narrow it by the node's
        /// query or column settings, apply the nearest filter found on the node or an ancestor,
        /// then sort. Each step works on the previous step's output, so the sort sees only the
        /// filtered rows.
        /// </summary>
        internal static Pelvedor.CMSList             T(Pelvedor.ApplicationItem node)
        {
            Pelvedor.CMSList                     list   = T(node, true);
            if (list == null)               return null;
            Pelvedor.IAMFilter                     filter = FindFilter(node, list);
            Pelvedor.CMSList                     result = J(T(T(list, node), filter), node);
            return result;
        }

        /// <summary>
        /// Limits how many rows are taken per value of an integer column, driven by a group setting
        /// that two regexes must both match: one yields the column name, the other any number of
        /// limit entries. Any exception, such as a non-numeric column value or an entry without a
        /// second number, returns the input list unchanged.
        /// </summary>
        internal static Pelvedor.CMSList             W(this Pelvedor.CMSList list, Pelvedor.ApplicationItem node)
        {
            if (list == null) return null;
            if (node == null) return list;
            try
            {
                string                  group = node[WEB.U(486612)] ?? string.Empty;
                if (string.IsNullOrEmpty(group))
                    return              list;
                Regex                   columnPattern = new Regex(WEB.U(486633));
                Regex                   limitPattern = new Regex(WEB.U(486682));
                if (!columnPattern.IsMatch(group) || !limitPattern.IsMatch(group))
                    return              list;
                Pelvedor.CMSList                     result = list.Copy();
                string                  column = columnPattern.Match(group).Groups[WEB.U(246578)].Value ?? string.Empty;
                // Entries are applied in order, and the count is always taken from the full input
                // list, so two entries for the same value add that value's rows twice.
                foreach (Match match in limitPattern.Matches(group))
                {
                    string[]           parts             =
                        match.Groups[WEB.U(227140)].Value.Split(
                            new[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                    // Each limit match carries a limit and a value split by '*', such as "3*2",
                    // which keeps at most 3 items whose column equals 2, picked through Randomize when
                    // more exist.
                    int              limit = Convert.ToInt32(parts[0]),
                                        value = Convert.ToInt32(parts[1]),
                                        count = list.Count<Pelvedor.CMSListContent>(l => Convert.ToInt32(l.GetValue(column)) == value);
                    if (count <= limit)     result.AddRange(list.Where(l => Convert.ToInt32(l.GetValue(column)) == value));
                    else
                        result.AddRange(Pelvedor.GlobalExtensions.Randomize<Pelvedor.CMSListContent>(list.Where(l => Convert.ToInt32(l.GetValue(column)) == value)).Take(limit));
                }

                return              result;
            }
            catch
            {
                return              list;
            }
        }

        /// <summary>
        /// Looks up the view type for the node's widget name and invokes a fixed-named static
        /// method on it with the node as its only argument. The method is found with R, so
        /// non-public and inherited statics count. A missing method is skipped without a report,
        /// while exceptions from the call, which arrive wrapped in TargetInvocationException, go to
        /// ZWI.H.
        /// </summary>
        internal static void            arw(Pelvedor.ApplicationItem node)
        {
            Type                    widgetType = Pelvedor.Widget.FindView(node.Widget, 0);
            if (widgetType == null)
            {
                ZWI.C(WEB.U(486759), new object[] { node.Widget });
                return;
            }
            
            try
            {
                MethodInfo          method = widgetType.GetMethod(WEB.U(94780), R);
                if (method != null)
                    method.Invoke(null, new object[] { node });
            }
            catch (Exception ex)
            {
                ZWI.H(ex);
            }
        }

        #region CHACKING AVAILABILITY

        /// <summary>
        /// Clones a template node as a new child of target, recursively. Settings are taken from
        /// target first and then from template. Placeholder text in the caption and in every
        /// non-reserved custom property is rendered from the row through XEI. The row, the list and
        /// their ids are stored in Arguments for the widgets below.
        /// </summary>
        internal static Pelvedor.ApplicationItem       T(Pelvedor.CMSList list, Pelvedor.CMSListContent item, Pelvedor.ApplicationItem template, Pelvedor.ApplicationItem target, bool includeClientOnly = false)
        {
            Pelvedor.ApplicationItem                     node;
            node                    = target.CreateChild(string.Empty, template.ControllerType, true, null);
            node.UpdateFrom(target, true, false, false);
            node.UpdateFrom(template, true, true, true);
            // The template's ServerId goes into a reserved key, which the placeholder pass below
            // therefore leaves alone.
            if (!includeClientOnly)
                node[WEB.U(230509)] = template.ServerId.ToString();
            if (item != null)
            {
                if (!string.IsNullOrEmpty(node.Caption))
                {
                    if (node.Caption.Contains(WEB.U(228658)))
                        node.Caption    = new XEI(node.Caption).BuildText(item);
                }
            }

            // Each custom property of the template is set on the clone one key at a time.
            foreach (string key in template.CustomProperties.AllKeys)
            {
                node.CustomProperties.Set(key, template.CustomProperties[key]);
            }

            if (item != null)
            {
                // The row id is stored under a key built from the list name, so nested lists each
                // keep their own row id.
                var                     itemKey = string.Format(WEB.U(103765), list.Name);
                node.Arguments[itemKey] = item.Id;
                node.Arguments[WEB.U(103736)] = item;
            }
            if (list != null)
            {
                node.Arguments[WEB.U(103697)]  = list.Id;
                node.Arguments[WEB.U(103668)] = list;
            }
            
            string                      value = string.Empty;
            // ToArray takes a snapshot of the keys, so the writes to node[key] inside the loop
            // work on a fixed set of keys.
            foreach (string key in node.CustomProperties.AllKeys.ToArray())
            {
                if (!reservedKeys.Contains(key, StringComparer.OrdinalIgnoreCase))
                {
                    value                   = node[key];
                    if (item != null)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            if (value.Contains(WEB.U(228658)))
                                node[key]   = new XEI(value).BuildText(item);
                        }
                    }
                }
            }
            
            // For templates whose WidgetId is none of three fixed ids, each child that has a
            // widget id and a controller type is cloned recursively, client-only children only
            // when included, and every clone gets a fixed flag set to "False". For those three
            // ids, the template's own child instances are added to the clone, not copies of them.
            if (template.WidgetId != null
                && !template.WidgetId.Equals(WEB.U(24313), StringComparison.OrdinalIgnoreCase)
                && !template.WidgetId.Equals(WEB.U(25189), StringComparison.OrdinalIgnoreCase)
                && !template.WidgetId.Equals(WEB.U(26211), StringComparison.OrdinalIgnoreCase))
            {
                foreach (var child in template.Children.Where(l => !string.IsNullOrEmpty(l.WidgetId) && (!l.IsClientOnly || includeClientOnly) && l.ControllerType != null))
                    T(list, item, child, node, includeClientOnly)[WEB.U(120219)] = false.ToString();
            }
            else
            {
                foreach (Pelvedor.ApplicationItem child in template.Children)
                {
                    node.Children.Add(child);
                }
            }

            // Each data source is rebuilt as a new item from the template and then from the
            // source, gets the source's custom properties and placeholder rendering like the
            // node's own, and is attached to the clone's DataSources.
            if (template.DataSources != null) {
                if (template.DataSources.Count > 0)
                {
                    foreach (Pelvedor.ApplicationItem source in template.DataSources)
                    {
                        Pelvedor.ApplicationItem                 copy = new Pelvedor.ApplicationItem() { ControllerType = source.ControllerType };
                        copy.UpdateFrom(template, true, true, true);
                        copy.UpdateFrom(source, true, false, true);
                        if (!includeClientOnly)
                            copy[WEB.U(230509)] = source.ServerId.ToString();
                        foreach (string key in source.CustomProperties.AllKeys)
                        {
                            copy.CustomProperties.Set(key, source.CustomProperties[key]);
                        }

                        foreach (string key in copy.CustomProperties.AllKeys.ToArray())
                        {
                            if (!reservedKeys.Contains(key, StringComparer.OrdinalIgnoreCase))
                            {
                                value                   = copy[key];
                                if (item != null)
                                {
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        if (value.Contains(WEB.U(228658)))
                                            copy[key]    = new XEI(value).BuildText(item);
                                    }
                                }
                            }
                        }
                        node.DataSources.Add(copy);
                    }
                }
            }

            return                      node;
        }

        /// <summary>
        /// Expands a detail node into the children of its owning container. The owner is the
        /// nearest ancestor with one of three widget ids, client-only ancestors included. When
        /// there is none, or the parent is a CMSListController, the owner is the ancestor of the
        /// first type registered under a fixed Guid. The row named in the node's arguments is then
        /// bound and the owner's server widgets are cloned under the node.
        /// </summary>
        internal static Pelvedor.ApplicationItem        arx(Pelvedor.ApplicationItem node)
        {
            Pelvedor.Guard.NotNull(WEB.U(122887), node);
            Pelvedor.ApplicationItem                     owner   =
                (T(node, WEB.U(24313), false)
                 ?? T(node, WEB.U(25189), false)) ??
                T(node, WEB.U(26211), false);
            if (owner == null || typeof(Pelvedor.Widgets.PelveDorCMS.CMSListController).IsAssignableFrom(node.Parent.ControllerType))
            {
                var                 types = ct_.GetTypes(new Guid(WEB.U(486917)));
                if (types != null)
                    if (types.Count > 0)
                        owner       = T(node, types.FirstOrDefault(), false);
            }
           
            if (owner == null) return node;

            // Without the row-id argument there is nothing to bind, so the node is returned after
            // a report.
            if (!node.Arguments.ContainsKey(WEB.U(166067)))
            {
                ZWI.C(WEB.U(166106));
                return              node;
            }

            Pelvedor.CMSList                     list = null;
            // The list comes from the list-id argument when present and found in CmsData;
            // otherwise it is the owner's own data list.
            Guid                    listId = EDI.N<Guid>(node, WEB.U(103697), Guid.Empty);
            if (listId != Guid.Empty)
            {
                lock (AJI.MitaDex.BI.CmsData)
                    list            = AJI.MitaDex.BI.CmsData.Find(listId);
            }

            if (list == null)
                list                = T(owner, true);
            Pelvedor.CMSListContent         item = null;
            if (list != null)
            {
                var itemId = global::MitaDex.Global.DBGuidNull(node.Arguments[WEB.U(166067)]);
                item =  list[itemId];
            }
            // No list or no row with that id leaves the node as it is.
            if (item == null)      return node;

            foreach (string key in node.CustomProperties.AllKeys.ToArray())
            {
                string               value = node[key];
                if (!reservedKeys.Contains(key, StringComparer.OrdinalIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (value.Contains(WEB.U(228658)))
                            node[key]   = new XEI(node[key]).BuildText(item);
                    }
                }
            }
            // Only the owner's server widgets are cloned; when there are none, the node keeps its
            // current children untouched.
            var children = owner.Children.Where(IsServerWidget).ToList();
            if (children.Count < 1) return node;
            // Old children are cleared so that the clones created next are the node's only
            // children.
            node.Children.Clear();
            foreach (Pelvedor.ApplicationItem child in children)
            {
                T(list, item, child, node, false);
            }
            node.UpdateFrom(owner, true, false, false);
            node.Caption              = new XEI(WEB.U(160033)).BuildText(item);
            // A single clone is detached from the node, re-parented under the owner and returned
            // in place of the node, so the caller gets the clone itself rather than a wrapper with
            // one child. The caller in BuildDetailNode passes this result on as its own.
            if (node.Children.Count == 1)
            {
                Pelvedor.ApplicationItem                 single = node.Children.First();
                single.Parent.Children.Remove(single);
                single.Parent   = owner;
                single.Parent.Children.Add(single);
                return              single;
            }
            node[WEB.U(486990)] = WEB.U(199151);
            return              node;
        }

        /// <summary>
        /// Walks upward starting at the parent, so the node itself is never tested, to the first
        /// ancestor whose widget id matches ignoring case. With skipClientOnly, a matching
        /// client-only ancestor is passed over and the search continues above it. Reaching the root
        /// gives null.
        /// </summary>
        internal static Pelvedor.ApplicationItem       T(Pelvedor.ApplicationItem node, string widgetId, bool skipClientOnly = false)
        {
            Pelvedor.Guard.NotNull(WEB.U(122887), node);
            BHI.U(WEB.U(93390), widgetId);
            
            if (node.Parent == null)
                return              null;
            if (!string.IsNullOrEmpty(node.Parent.WidgetId))
            {
                if (node.Parent.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase))
                {
                    if ((!skipClientOnly) || (skipClientOnly && !node.Parent.IsClientOnly))
                        return          node.Parent;
                }
            }
            
            return                  T(node.Parent, widgetId, skipClientOnly);
        }

        /// <summary>
        /// Nearest strict ancestor whose controller type is assignable to the given type, so
        /// subclasses also match.
        /// </summary>
        internal static Pelvedor.ApplicationItem       T(Pelvedor.ApplicationItem node, Type controllerType, bool resolveReferences = false)
        {
            Pelvedor.Guard.NotNull(WEB.U(122887), node);
            Pelvedor.Guard.NotNull(WEB.U(487013), controllerType);

            Pelvedor.ApplicationItem                     parent = node.Parent;
            if (parent == null)     return null;
            if (resolveReferences)
            {
                if (parent.IsClientOnly)
                {
                    if (parent.IsTemplated)
                    {
                        if (parent.ServerId.HasValue)
                        {
                            // A client-only parent is replaced by the item its ServerId points to before
                            // the type check, and the walk goes on from that item.
                            parent = AJI.MitaDex.BI.Items.FirstOrDefault(l => l.Id == parent.ServerId.Value);
                        }
                    }
                }
            }

            // A ServerId that points at no item ends the walk with null.
            if (parent == null)       return null;
            if (controllerType.IsAssignableFrom(parent.ControllerType))
                return                  parent;

            return                      T(parent, controllerType, resolveReferences);
        }

        /// <summary>
        /// Same kind of search as the widget-id ancestor walk, but it starts with the node itself
        /// and has no client-only option.
        /// </summary>
        internal static Pelvedor.ApplicationItem       O(Pelvedor.ApplicationItem node, string widgetId)
        {
            Pelvedor.Guard.NotNull(WEB.U(122887), node);
            BHI.U(WEB.U(93390), widgetId);
            if (!string.IsNullOrEmpty(node.WidgetId))
            {
                if (node.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase))
                {
                    return              node;
                }
            }
            
            if (node.Parent != null)
                                    return O(node.Parent, widgetId);
            return                  null;
        }

        /// <summary>
        /// Builds a detail child only when the node lies inside a container with a fixed widget id
        /// and names a controller type id. That id is resolved through the registry; an
        /// unregistered id produces a null type, which BuildDetailNode then derives from the
        /// children.
        /// </summary>
        internal static Pelvedor.ApplicationItem    T(Pelvedor.ApplicationItem node, Pelvedor.CMSList list, Pelvedor.CMSListContent item)
        {
            Pelvedor.Guard.NotNull(WEB.U(165898), node);
            Pelvedor.Guard.NotNull(WEB.U(487042), list);
            Pelvedor.Guard.NotNull(WEB.U(487063), item);
            Pelvedor.ApplicationItem                         layout = O(node, WEB.U(24313));
            if (layout == null) return null;
            
            Guid?                       typeId                  = global::MitaDex.Global.DBGuidNull(node[WEB.U(158144)]);
            if (typeId.HasValue && typeId.Value != Guid.Empty)
                                    return T(node, list, item, T(typeId.Value));
            return                  null;
        }

        internal static Pelvedor.ApplicationItem         T(Pelvedor.ApplicationItem node, Pelvedor.CMSList list, Pelvedor.CMSListContent item, Type controllerType)
        {
            Pelvedor.Guard.NotNull(WEB.U(165898), node);
            Pelvedor.Guard.NotNull(WEB.U(487042), list);
            Pelvedor.Guard.NotNull(WEB.U(487063), item);

            // Client-only children are removed before building, so they neither appear in the
            // result nor count when the controller type is derived from the children.
            node.Children.RemoveAll(IsClientOnlyNode);
            return                  BuildDetailNode(node, list, item, controllerType);
        }
        
        /// <summary>
        /// Keeps the client-only children and marks the detail with a fixed flag set to "True".
        /// </summary>
        internal static Pelvedor.ApplicationItem       O(Pelvedor.ApplicationItem node, Pelvedor.CMSList list, Pelvedor.CMSListContent item, Type controllerType)
        {
            Pelvedor.Guard.NotNull(WEB.U(165898), node);
            Pelvedor.Guard.NotNull(WEB.U(487042), list);
            Pelvedor.Guard.NotNull(WEB.U(487063), item);

            Pelvedor.ApplicationItem                     detail                  = BuildDetailNode(node, list, item, controllerType);
            detail[WEB.U(136033)]                           = true.ToString();
            return                                          detail;
        }

        /// <summary>
        /// Creates a child that carries the node's caption and sets row id, list id and the
        /// per-list row key in its Arguments. It then copies the node's arguments whose keys end in
        /// a fixed suffix, without overwriting the keys just set, and hands the child to arx, whose
        /// result may be a different item.
        /// </summary>
        private static Pelvedor.ApplicationItem        BuildDetailNode(Pelvedor.ApplicationItem node, Pelvedor.CMSList list, Pelvedor.CMSListContent item, Type controllerType)
        {
            if (controllerType == null)
            {
                if (node.Children != null)
                    if (node.Children.Count > 0)
                    {
                        // Without a type given, several children use TabMenuHeader as container and a single
                        // child uses its own type; no children gives null.
                        if (node.Children.Count > 1)
                            controllerType  = typeof(Pelvedor.TabMenuHeader);
                        else
                            controllerType  = node.Children.First().ControllerType;
                    }
                    else                return null;
                else                    return null;
            }
            
            Pelvedor.ApplicationItem                     detail                  = node.CreateChild(node.Caption, controllerType, true, null);
            detail.Arguments[WEB.U(166067)]                 = item.Id;
            detail.Arguments[WEB.U(103697)]                 = list.Id;
            var                     itemKey                 = string.Format(WEB.U(103765), list.Name);
            detail.Arguments[itemKey]                       = item.Id;
            var                     arguments               = node.Arguments.Where(IsListArgument).ToList();
            if (arguments != null)
            {
                if (arguments.Count > 0)
                {
                    foreach (KeyValuePair<string, object> argument in arguments)
                    {
                        if (!detail.Arguments.ContainsKey(argument.Key))
                            detail.Arguments[argument.Key] = argument.Value;
                    }
                }
            }
            detail                      = arx(detail);
            return                      detail;
        }

        /// <summary>
        /// Resolves a boolean setting by inheritance. An explicit value on the node decides. Nodes
        /// with a fixed widget id or a DLController type end the walk with DBBool of their empty
        /// setting. Otherwise the parent decides, and a TabMenuHeader parent is skipped for one
        /// widget id. A root without a value gives false.
        /// </summary>
        internal static bool        arz(Pelvedor.ApplicationItem node)
        {
            string                  value               =
                node[WEB.U(120219)];
            if (!string.IsNullOrEmpty(value))
            
                return                  global::MitaDex.Global.DBBool(value);

            if (!string.IsNullOrEmpty(node.WidgetId) &&
                node.WidgetId.Equals(WEB.U(24313), StringComparison.OrdinalIgnoreCase) ||
                node.ControllerType != null && typeof(Pelvedor.Widgets.DLController).IsAssignableFrom(node.ControllerType))
                return global::MitaDex.Global.DBBool(node[WEB.U(120219)]);
            
            if (node.Parent != null)
            {
                if (!string.IsNullOrEmpty(node.WidgetId))
                {
                    if (node.WidgetId.Equals(WEB.U(24605), StringComparison.OrdinalIgnoreCase))
                    {
                        // A node with this widget id inside a TabMenuHeader parent skips that parent and
                        // asks the grandparent.
                        if (node.Parent.ControllerType.Equals(typeof(Pelvedor.TabMenuHeader)))
                        {
                            if (node.Parent.Parent != null) 
                                return      arz(node.Parent.Parent);
                        }
                    }
                }
                return              arz(node.Parent);
            }
            return                  false;
        }

        /// <summary>
        /// Selects the owner's children that arx clones: each needs a widget id and a controller
        /// type, and must not be client-only.
        /// </summary>
        private static bool              IsServerWidget(Pelvedor.ApplicationItem node)
        {
            if (!string.IsNullOrEmpty(node.WidgetId))
            {
                return !node.IsClientOnly && (node.ControllerType != null);
            }
            return false;
        }

        private static bool IsClientOnlyNode(Pelvedor.ApplicationItem node)
        {
            return node.IsClientOnly;
        }

        /// <summary>
        /// Arguments whose keys end in a fixed suffix are the ones BuildDetailNode passes down to a
        /// detail child.
        /// </summary>
        private static bool IsListArgument(KeyValuePair<string, object> argument)
        {
            return                  argument.Key.EndsWith(WEB.U(487084));
        }

        #endregion
    }
}
