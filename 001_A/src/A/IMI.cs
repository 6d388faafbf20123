/*
 * Static helpers that tie together a reflection type cache, CMS lists and the tree of DPI pages.
 * Types are found by Guid in the shared ZTI cache and instantiated, and properties and methods are
 * looked up through the same cache. Relation paths are resolved into chains of GOK relations with
 * aligned filters, cached on the list, and then followed from row to row. A page's list can be
 * resolved by walking up its parents, then filtered, searched, grouped, sorted or capped according
 * to the page's properties. Pages can be built from a template and filled with a row's values, and
 * a page can be populated from its arguments. CreatePopulatedPage writes the content-id argument
 * that app requires, and every read of the shared CmsData store is done under a lock on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace A
	{
	/// <summary>
	/// Class that Contians all Extension methods used in the project
	/// </summary>
	internal static class IMI
		{
		/// <summary>
		/// Holds the custom property keys that are never resolved against list content
		/// </summary>
		static readonly string[] ExcludedPropertyNames = {
            MBZ.I(120553),
            MBZ.I(120574),
            MBZ.I(45816),
            MBZ.I(17423),
            MBZ.I(87880),
            MBZ.I(120599),
            MBZ.I(120628)
        };

		/// <summary>
		/// Shared by every reflection lookup in this class and exposed through as_; created in the
		/// static constructor.
		/// </summary>
		static ZTI typeCache;
		/// <summary>
		/// Resolved once from the service locator; apf hands newly created lists to it and
		/// U(CMSList) removes them through it.
		/// </summary>
		readonly static EAK listStore;

		/// <summary>
		/// Binding flags that indicate that get static members of any visibility, including inherited ones, is as same as
		/// <code>BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy</code>
		/// </summary>
		internal static readonly BindingFlags O = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

		/// <summary>
		/// Binding flags that indicate that get any instance methods, is meain
		/// as same as <code>BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance</code>
		/// </summary>
		internal static readonly BindingFlags N = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>
		/// Binding flags that indicate that get static and instance members of any visibility, is as same as 
		/// <code>BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance</code>
		/// </summary>
		internal static readonly BindingFlags C = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

		/// <summary>
		/// Runs before any member is used, so typeCache and listStore are set before the first
		/// lookup or list creation.
		/// </summary>
		static IMI ()
			{
			typeCache = new ZTI ();
			listStore = Pelvedor.IoC.ServiceLocator.Default.Resolve<EAK>();
			}

		internal static ZTI as_ { get { return typeCache; } }

		/// <summary>
		/// Creats a new type cache if its empty
		/// </summary>
		internal static void U()
			{
			// Recreates the cache only when the field is null, so an existing cache keeps its
			// entries.
			if (typeCache == null)
				typeCache = new ZTI ();
			}

		/// <summary>
		/// Looks up a registered type by its identifier
		/// </summary>
		/// <param name="id">The identifier of the type.</param>
		/// <returns>Returns either null when resolution is unsuccessfull or the type</returns>
		internal static Type U(Guid id)
			{
			// An empty id throws here, whereas the generic U<T>(Guid) only logs and returns
			// default for the same input.
			if (id == Guid.Empty)
				throw new ArgumentNullException (MBZ.I (118751), MBZ.I (118764));

			// An unknown id is logged and yields null rather than an exception.
			var type = typeCache [id];
			if (type == null)
				{
				CZ.J (MBZ.I (118813), id);
				return null;
				}

			return type;
			}

		/// <summary>
		/// Creates an instance of the type, or the default value when that fails
		/// </summary>
		/// <typeparam name="T">The requested type of the instance.</typeparam>
		/// <param name="type">The type to create.</param>
		/// <returns>The created instance.</returns>
		internal static T U<T>(Type type)
			{
				try
					{
						// The cast to T sits inside the try, so a type that is not assignable to T
						// is logged and yields default(T), just like a failed construction.
						var obj = (T)Activator.CreateInstance (type);
						if (obj == null)
						{ return default(T); }
							return obj;
					}
				catch (Exception ex)
					{
						CZ.H (ex);
					}

				return default(T);
			}

		/// <summary>
		/// Create a new instance of a class based generic type using a guid
		/// and the type cache
		/// </summary>
		internal static T U<T>(Guid id)
			{
				// Any id, empty or unknown, is logged and yields default(T); a known id is
				// instantiated through U<T>(Type).
				if (id == Guid.Empty)
				{
					CZ.J (MBZ.I (118908));
					return default(T);
				}

			var type = typeCache [id];
			if (type == null)
				{
				CZ.QI (MBZ.I (118813), id);
				return default(T);
				}

			return U<T> (type);
			}

		/// <summary>
		/// Instantiates every type registered under the id, where U&lt;T&gt;(Guid) creates only
		/// one; an empty id throws.
		/// </summary>
		internal static List<T> aph<T>(Guid id)
			{
				if (id == Guid.Empty)
					throw new ArgumentNullException (MBZ.I(118751), MBZ.I(118971));

			var result = new List<T>();
			var types = typeCache.R (id);
			if (types == null || types.Count == 0)
				{
				CZ.QI (MBZ.I(118813), id);
				return result;
				}

			// A type that fails to construct or cast is logged and skipped, so the result can hold
			// fewer items than types were registered.
			foreach (var type in types)
				{
					try
						{
							result.Add ((T)Activator.CreateInstance(type));
						}
					catch (Exception ex)
					{
					CZ.H(ex);
					}
				}

			return result;
			}

		/// <summary>
		/// Returns the cached properties of the type for static and instance members of any
		/// visibility (flags C).
		/// </summary>
		internal static List<PropertyInfo> U(Type type)
			{
			return typeCache.R (type, C).ToList ();
			}

		internal static PropertyInfo U(Type type, string name)
			{
			return typeCache.R (type, C, name);
			}

		internal static MethodInfo U(Type type, string name, BindingFlags flags)
			{
			return typeCache [type, name, flags];
			}

		/// <summary>
		/// A null name returns every cached method for the flags; otherwise the name is compared
		/// ignoring case, so overloads with that name are all returned.
		/// </summary>
		internal static List<MethodInfo> api(Type type, string name, BindingFlags flags)
			{
			if (name == null)
				{
				return typeCache [type, flags].ToList ();
				}
			else
				{
				return typeCache [type, flags].Where ((MethodInfo obj) => obj.Name.Equals (name, StringComparison.OrdinalIgnoreCase)).ToList ();
				}
			}

		/// <summary>
		/// Picks the first overload, by name, whose parameter types equal parameterTypes exactly
		/// and in order. For example, passing { typeof(string) } matches M(string) but neither
		/// M(object) nor M(string, int).
		/// </summary>
		internal static MethodInfo U(Type type, string name, BindingFlags flags, params Type[] parameterTypes)
			{
			MethodInfo result = null;
			var list = api (type, name, flags);
			if (list != null)
				{
				result = list.FirstOrDefault ((MethodInfo obj) =>
				   {
					   var parameters = obj.GetParameters ();

					   if (parameters.Length != parameterTypes.Length)
						   return false;

					   for (int i = 0; i < parameterTypes.Length; i++)
						   {
							   if (parameters [i].ParameterType != parameterTypes [i])
								   return false;

							   if (parameters [i].ParameterType.IsSubclassOf (parameterTypes [i]))
								   return false;
						   }

					   return true;
				   });
				}
			return result;
			}

		/// <summary>
		/// Returns the first item in the store whose Id equals id, or null when there is no store.
		/// </summary>
		internal static DPI ape(Guid id)
			{
			if (QGI.MitaDex.VI == null)
				return null;

			return QGI.MitaDex.VI.Items.FirstOrDefault ((DPI obj) => obj.Id == id);
			}

		/// <summary>
		/// Matches the caption ignoring case and also requires the widget to equal one fixed
		/// identifier.
		/// </summary>
		internal static DPI U(string caption)
			{
			if (QGI.MitaDex.VI == null || string.IsNullOrEmpty (caption))
				return null;
			return QGI.MitaDex.VI.Items.FirstOrDefault ((DPI obj) =>
			   {
				   // An exception inside the predicate, such as one raised by an item without a
				   // caption, is logged and counts as no match, so the search moves on to the next
				   // item.
				   try {
						return obj.Caption.Equals (caption, StringComparison.OrdinalIgnoreCase)
							   && !string.IsNullOrEmpty (obj.Widget) && obj.Widget.Equals (MBZ.I (213050), StringComparison.OrdinalIgnoreCase);
						 }
				   catch (Exception ex) {
						CZ.H (ex);
						return false;
				   }
			   });
			}

		/// <summary>
		/// All three names are compared ignoring case: the local column, the foreign list's table
		/// name and the foreign column.
		/// </summary>
		static bool IsMatchingRelation(GOK relation, string localColumn, string listName, string foreignColumn)
			{
			if (relation.LocalColumn.Name.Equals (localColumn, StringComparison.OrdinalIgnoreCase)
				&& ((Pelvedor.CMSList<Pelvedor.CMSListContent>)relation.ForeignCMSList).DataTable.Name.Equals (listName, StringComparison.OrdinalIgnoreCase))
				{
				return relation.ForeignColumn.Name.Equals (foreignColumn, StringComparison.OrdinalIgnoreCase);
				}
			return false;
			}

		/// <summary>
		/// Splits a list segment into the list name and an optional bracketed selection taken from
		/// named regex groups. Without '[' the segment is returned unchanged with a null selection.
		/// </summary>
		static string SplitFieldAndSelection (string source, out string selection)
			{
			selection = null;

			if (string.IsNullOrEmpty (source) || !source.Contains ('['))
				return source;

			string regex = MBZ.I (119018);
			string input = source;
			// If the pattern does not match, both group values are empty strings, so the returned
			// name and the selection are empty.
			Match match = Regex.Match (input, regex);

			var field = match.Groups [MBZ.I (119083)].Value;
			selection = match.Groups [MBZ.I (47593)].Value;

			return field;
			}

		/// <summary>
		/// Reads the path as triples of dot-separated segments: local column, list name (optionally
		/// with a bracketed column=value selection), and foreign column. Each resolved triple moves
		/// list to that relation's foreign list. The text after the last '!' becomes the field, or
		/// null when the path has no '!'.
		/// </summary>
		public static void U(Pelvedor.CMSList list, string path, out List<GOK> relations, out string field, out List<WWI> filters)
			{
			relations = new List<GOK> ();
			filters = new List<WWI> ();
			string selection = null;

			string[] parts = path.Split(new char[]{ 
				'!' 
			});
			// For "a.b.c!x", parts is ["a.b.c", "x"], so field is "x" and the segments are ["a",
			// "b", "c"].
			field = parts.Length > 1 ? parts.Last() : null;
			string[] segments = parts.First().Split(new char[]{ '.' });

			// Fewer than three segments means no relation is resolved. Seven segments give two
			// triples; the seventh segment is left over and ignored, because four remaining
			// segments fall below the six needed to continue.
			while (segments != null && segments.Length >= 3){
			var listName = SplitFieldAndSelection (segments [1], out selection);
			// The lambda reads segments at the time it is invoked, which happens before segments
			// is reassigned at the bottom of the loop.
			Func<GOK, bool> predicate = (GOK obj) => IsMatchingRelation (obj, segments [0], listName, segments [2]);
			GOK relation = list.RelatedCmsLists.FirstOrDefault (predicate);
			if (relation == null){
				relation = list.ExternalRelatedCmsLists.FirstOrDefault (predicate);
			}
			if (relation != null){
				// Exactly one filter entry, possibly null, is added per relation, so filters[i]
				// always belongs to relations[i].
				relations.Add (relation);

				if (!string.IsNullOrEmpty(selection)){
					var selectionParts = selection.Split(new char[]{ '=' });
					var column = ((Pelvedor.CMSList<Pelvedor.CMSListContent>)relation.ForeignCMSList).DataFields.FirstOrDefault((COK obj) =>
						{
							var pathColumn = (object)obj as JEK;
							// The selection's left part is matched against the end of a path-type
							// column's Path, with a fixed suffix appended, rather than against the
							// column name.
							return pathColumn != null && pathColumn.Path.EndsWith(selectionParts[0] + MBZ.I(4167));
						});
					if (column != null){
						// A right part that starts with a fixed marker loses its first and last
						// characters before it is used as the equality value.
						filters.Add (new DWI (column.Name, KSI.VWI.Q, (selectionParts [1].StartsWith (MBZ.I (3788))) ? selectionParts [1].Substring (1, selectionParts [1].Length - 2) : selectionParts [1]));
					}
					else{
						filters.Add (null);
					}
				}
				else{
						filters.Add (null);
				}

				// When the related list is not loaded, Prepare() is invoked on it before the next
				// triple is resolved against it.
				if (!((Pelvedor.CMSList<Pelvedor.CMSListContent>)relation.ForeignCMSList).IsLoaded)
					relation.ForeignCMSList.Prepare ();
				list = relation.ForeignCMSList;
			}
			else{
				// An unresolved triple is logged, list stays where it is, and the next triple is
				// still tried against that same list.
				CZ.J (MBZ.I (119094), ((Pelvedor.CMSList<Pelvedor.CMSListContent>)list).DataTable.Name, parts.First ());
			}

			if (segments.Length >= 6)
				segments = segments.Skip (3).ToArray ();
			else
				segments = null;
			}
			}

		/// <summary>
		/// Treats every dot-separated part except the last as a list name, matched ignoring case
		/// against the foreign table names of the current list's relations. The last part is the
		/// field, and every filter entry is null.
		/// </summary>
		public static void W(Pelvedor.CMSList list, string path, out List<GOK> relations, out string field, out List<WWI> filters)
			{
			relations = new List<GOK> ();
			filters = new List<WWI> ();

			var parts = path.Split (new char[]{ '.' });
			// For "Orders.Customers.Name", Orders and then Customers are followed, and field is
			// "Name".
			field = parts.Last ();
			foreach (var item in parts.Take (parts.Length - 1)){
			Func<GOK, bool> predicate = (GOK obj) => ((Pelvedor.CMSList<Pelvedor.CMSListContent>)obj.ForeignCMSList).DataTable.Name.Equals (item, StringComparison.OrdinalIgnoreCase);
			var relation = list.RelatedCmsLists.FirstOrDefault (predicate);
			if (relation == null) {
				relation = list.ExternalRelatedCmsLists.FirstOrDefault (predicate);
				}
			if (relation != null){
				relations.Add (relation);
				filters.Add (null);

				if (!((Pelvedor.CMSList<Pelvedor.CMSListContent>)relation.ForeignCMSList).IsLoaded)
					relation.ForeignCMSList.Prepare ();
				list = relation.ForeignCMSList;
			}
			else{
					CZ.J (MBZ.I (119094), ((Pelvedor.CMSList<Pelvedor.CMSListContent>)list).DataTable.Name, item);
				}
			}
			}

		/// <summary>
		/// Resolves a relation path and reports whether at least one relation was found. A path
		/// found in the list's RelationCache is returned from the cache without being parsed again.
		/// </summary>
		public static bool apj(Pelvedor.CMSList list, string path, out List<GOK> relations, out string field, out List<WWI> filters)
			{
				// A null list or an empty path returns false with empty lists, and the path itself
				// comes back as field.
				if (list == null || string.IsNullOrEmpty(path)) {
					relations = new List<GOK>();
					filters = new List<WWI>();
					field = path;
					return false;
					}

	            if (list.RelationCache != null)	{
					SOK cached;
					if (list.RelationCache.TryGetValue (path, out cached))
						{
							relations = cached.Relations;
							field = cached.Field;
							filters = cached.Filters;
							return true;
						}
				}
			// Paths that contain a fixed marker take the triple syntax of U; all others take the
			// plain list-name syntax of W.
			if (path.Contains(MBZ.I(103234))){
                U(list, path, out relations, out field, out filters);
			}else{
				W(list, path, out relations, out field, out filters);
			}

			// Only successful resolutions are registered, so a path that fails is parsed again on
			// every call.
			if (relations.Count > 0) {
				list.RegisterRelation(path, new SOK () { Relations = relations, Filters = filters, Field = field });
			}

			return relations.Count > 0;
			}

		/// <summary>
		/// Follows one relation from a row to the first foreign row whose foreign-column value has
		/// the same string form as the row's local-column value. A null value on either side is
		/// compared as an empty string.
		/// </summary>
		public static Pelvedor.CMSListContent U(Pelvedor.CMSListContent content, GOK relation, WWI filter = null)
			{
			if (content == null)
				return null;

			string field = (content.GetValue (relation.LocalColumn.Name) ?? string.Empty).ToString ();

			Func<Pelvedor.CMSListContent, bool> func = ((Pelvedor.CMSListContent obj) =>
			   string.Equals (field, (obj.GetValue (relation.ForeignColumn.Name) ?? string.Empty).ToString ()));

			if (relation.ForeignCMSList == null)
				return null;

			var result = default(Pelvedor.CMSListContent);
			// The foreign list is locked during the search; with a filter, the search runs over a
			// filtered copy made by U(CMSList, WWI).
			lock (relation.ForeignCMSList)
				{
					if (filter != null)
						result = U (relation.ForeignCMSList, filter).FirstOrDefault (func);
					else
						result = relation.ForeignCMSList.FirstOrDefault (func);
				}

			// A miss is logged with both column names, and the message is prefixed with an extra
			// part when the foreign list has no rows at all.
			if (result == null)
				{
					var str = string.Empty;
					if (relation.ForeignCMSList.Count == 0)
						str = string.Format (MBZ.I (119189), relation.ForeignCMSList.Name);

					CZ.J (MBZ.I (11572), string.Format (str + MBZ.I (119262),
					               relation.LocalColumn.Name, relation.LocalColumn.DisplayName, relation.ForeignCMSList.Name, relation.ForeignColumn.DisplayName, relation.ForeignColumn.Name));
				}
			return result;
			}

		/// <summary>
		/// Returns every foreign row that matches the row's local-column value, or null when the
		/// row or the foreign list is null.
		/// </summary>
		public static IEnumerable<Pelvedor.CMSListContent> apk(Pelvedor.CMSListContent content, GOK relation, WWI filter = null)
			{
				if (content == null)
					return null;

			string field = (content.GetValue(relation.LocalColumn.Name) ?? string.Empty).ToString();

			Func<Pelvedor.CMSListContent, bool> func = ((Pelvedor.CMSListContent obj) =>
				string.Equals(field, (obj.GetValue(relation.ForeignColumn.Name) ?? string.Empty).ToString()));

			IEnumerable<Pelvedor.CMSListContent> result = relation.ForeignCMSList;

			if (result == null)
				return null;

			// A primary-key foreign column can match at most one row, so only the first match is
			// taken. It is dropped when the filter rejects it, and it comes back in a new one-item
			// or empty list.
			if (relation.ForeignColumn.IsPrimary){
				var match = result.FirstOrDefault(func);
				if (match != null && filter != null){
					if (!filter.Function (match)) {
						match = null;
					}
				}
				if (match == null) {
				return new List<Pelvedor.CMSListContent> ();
				}else{
				return new List<Pelvedor.CMSListContent>(new [] { match });
				}
				
			}

			// The result is lazy and enumerates relation.ForeignCMSList, without a lock, each time the caller
			// iterates it.
			if (filter != null)
				{
					result = result.Where (filter.Function);
				}

			return result.Where (func);
			}

		/// <summary>
		/// Finds the list a page is bound to. A page that is not its own master and has a flag set
		/// is first redirected to its master item. The source's data-source property and then its
		/// own data-source or client-only status decide where the list is looked up.
		/// </summary>
		internal static Pelvedor.CMSList U(DPI page, bool searchParents = true, Guid? dataTableId = null)
			{
			if (page == null || QGI.MitaDex.VI == null)
				return null;
			var source = page;

				if (page.Id != page.XE)
				{ 
					// The master is the item whose Id equals both its own XE and the page's XE; if
					// there is none, the page itself stays the source.
					if (SK.R (page [MBZ.I (119398)]))
				{
					var target = QGI.MitaDex.VI.Items.FirstOrDefault ((DPI obj) => obj.Id == obj.XE && obj.Id == page.XE);
						if (target != null)
							source = target;
				}
				}

			if (dataTableId == null)
				dataTableId = SK.ael (source [MBZ.I (119429)]);

			var dataSourceId = SK.aen (source [MBZ.I (119452)]);
			if (!string.IsNullOrEmpty (dataSourceId))
				{
					IEnumerable<Pelvedor.CMSList> lists;

					lock (QGI.MitaDex.VI.CmsData)
						{
							// new Guid throws a FormatException when the property does not hold
							// Guid text.
							lists = QGI.MitaDex.VI.CmsData.asp (new Guid (dataSourceId));
						}
					return dataTableId == null ? lists.FirstOrDefault () : lists.FirstOrDefault ((Pelvedor.CMSList obj) => obj.DataTableId == dataTableId);
				}
				else
					if (source.IsDataSource || source.IsClientOnly)
						{
							if (source.IsClientOnly)
							{

								var clientLists = QGI.MitaDex.VI.amm (source.XE);
								Pelvedor.CMSList clientList = (dataTableId == null) ? clientLists.FirstOrDefault () : clientLists.FirstOrDefault ((Pelvedor.CMSList obj) =>
						              obj.DataTableId == dataTableId);

								if (clientList != null)
									return clientList;
							}

						// A data-source or client-only page without its own client list defers to
						// its parent, and reaching the root yields null. With searchParents false,
						// the search falls through to the store lookup by XE.
						if (searchParents)
							{
								if (source.Parent == null)
									return null;
								return U (source.Parent, searchParents, dataTableId);
							}
						}

						var dataLists = new List<Pelvedor.CMSList>();
				lock (QGI.MitaDex.VI.CmsData)
				{
					dataLists = QGI.MitaDex.VI.CmsData.asp (source.XE).ToList ();
				}
						if (dataTableId == null)
							return dataLists.FirstOrDefault ();
						else

							return dataLists.FirstOrDefault ((Pelvedor.CMSList obj) => obj.DataTableId == dataTableId.Value || obj.CmsListTypeId == dataTableId.Value);

			}

		/// <summary>
		/// Resolves a page's list the same way as U(DPI, bool, Guid?), but always through amm,
		/// matched by CmsListTypeId, and without consulting the data-source property.
		/// </summary>
		internal static Pelvedor.CMSList W(DPI page, Guid? listTypeId, bool searchParents = true)
			{
				if (page == null || QGI.MitaDex.VI == null)
					return null;

			var source = page;

				if (page.Id != page.XE){ 
						if (SK.R (page [MBZ.I (119398)])){
							var target = QGI.MitaDex.VI.Items.FirstOrDefault ((DPI obj) => obj.Id == obj.XE && obj.Id == page.XE);
							if (target != null)
								source = target;
						}
					}

						if (source.IsDataSource || source.IsClientOnly){

							if (source.IsClientOnly) {
								if (listTypeId != null) {
									var clientList = QGI.MitaDex.VI.amm (source.XE).FirstOrDefault ((Pelvedor.CMSList obj) => obj.CmsListTypeId == listTypeId);

								if (clientList != null)
										return clientList;
								}else{
									var clientList = QGI.MitaDex.VI.amm (source.XE).FirstOrDefault ();
									if (clientList != null)
									return clientList;
								}
							}

							if (searchParents){
								if (source.Parent == null)
									return null;

								return W (source.Parent, listTypeId, true);
							}

						}

						if (listTypeId != null)
							return QGI.MitaDex.VI.amm (source.XE).FirstOrDefault ((Pelvedor.CMSList obj) => obj.CmsListTypeId == listTypeId);
						else
							return QGI.MitaDex.VI.amm (source.XE).FirstOrDefault ();
			}

		/// <summary>
		/// Looks the id up in CmsData under its lock. When T is DPI and nothing was found, the page
		/// items are searched instead.
		/// </summary>
		internal static T W<T>(Guid id)
			{
				T result;

			lock (QGI.MitaDex.VI.CmsData){
				result = QGI.MitaDex.VI.CmsData.O<T>(id);
				}

				if (!object.Equals(result, default(T)))
				return result;

				if (typeof(T) == typeof(DPI))
				return (T)(object)ape (id);

				return default(T);
			}

		/// <summary>
		/// Gets the list with this id, or creates an empty one with that id and registers it with
		/// both the store and listStore, so later calls find the same instance.
		/// </summary>
		internal static Pelvedor.CMSList apf(Guid id)
			{
			var list = W<Pelvedor.CMSList> (id);
			if (list == null) {
				list = new Pelvedor.CMSList() { Id = id
				};
				QGI.MitaDex.VI.XE (list);
				listStore.X (list);
			}
			return list;
			}

		internal static void apg(Guid id)
			{
			var list = W<Pelvedor.CMSList> (id);
			if (list != null) {
				U (list);
				}
			}

		/// <summary>
		/// Hands the list to listStore.H; apg does this only when a list with the id exists.
		/// </summary>
		internal static void U(Pelvedor.CMSList list)
			{
			listStore.H (list);
			}

		/// <summary>
		/// Returns the first list of the table that the named column points to. The name first has
		/// a fixed marker text removed and is then compared ignoring case. A column without a
		/// foreign table yields null.
		/// </summary>
		internal static Pelvedor.CMSList U(this Pelvedor.CMSList list, string columnName)
			{
				if (list == null)
					return null;
				var column = ((Pelvedor.CMSList<Pelvedor.CMSListContent>)list).DataFields.FirstOrDefault ((COK obj) =>
			            obj.Name.Equals (columnName.Replace (MBZ.I (157695), string.Empty), StringComparison.CurrentCultureIgnoreCase));

			if (column == null)
				return null;

			Pelvedor.CMSList result = null;

			if (column.ForeignDataTableId != null)
				{
				lock (QGI.MitaDex.VI.CmsData)
				{
				result = QGI.MitaDex.VI.CmsData.aso (column.ForeignDataTableId.Value).FirstOrDefault ();
				}
				}

			return result;
			}

		/// <summary>
		/// Maps a column to the name of the foreign column it references. The name comes back
		/// unchanged when there is no foreign list or reference, or when the referenced column is
		/// missing; it is null only for a null list or an unknown column.
		/// </summary>
		internal static string apl(this Pelvedor.CMSList list, string columnName)
			{
				if (list == null)
					return null;

				Pelvedor.CMSList foreignListContent = U (list, columnName);

				var columnInfo = ((Pelvedor.CMSList<Pelvedor.CMSListContent>)list).DataFields.FirstOrDefault ((COK obj) =>
			                                                              obj.Name.Equals (columnName.Replace (MBZ.I (157695), string.Empty),
				                                                                  StringComparison.CurrentCultureIgnoreCase));

				if (columnInfo == null)
					return null;

				if (foreignListContent != null && columnInfo.ForeignDataFieldId != null){
						var columnInfo2 = ((Pelvedor.CMSList<Pelvedor.CMSListContent>)foreignListContent).DataFields.FirstOrDefault (((COK obj) => obj.Id == columnInfo.ForeignDataFieldId.Value));
						if (columnInfo2 != null)
							columnName = columnInfo2.Name;

				return columnName;
				}

				return columnName;
			}

		/// <summary>
		/// A public or non-public property of T with the column's name wins; otherwise the value
		/// comes from ExtraFields, and null is returned when neither exists.
		/// </summary>
		internal static object U<T>(this T content, COK column) where T : Pelvedor.CMSListContent
			{
			if(content == null || column == null)
			return null;

			var property = typeCache.R (typeof (T), C, column.Name);

			if (property != null)
				{
				return property.GetValue (content, null);
				}

			if (content.ExtraFields.ContainsKey (column.Name))
				return content [column.Name];

			return null;

			}

		/// <summary>
		/// Builds the result from list.OI() with a fresh Id, so it never shares its id with the
		/// source list, then adds the given items.
		/// </summary>
		internal static Pelvedor.CMSList U(this Pelvedor.CMSList list, IEnumerable<Pelvedor.CMSListContent> items = null)
			{
			var result = list.OI ();
			result.Id = Guid.NewGuid ();

			if (items != null)
				result.AddRange (items);

			return result;
			}

		/// <summary>
		/// A page filter expression, when present, replaces the column/value pair settings
		/// completely.
		/// </summary>
		internal static Pelvedor.CMSList U(this Pelvedor.CMSList list, DPI page)
			{
			if (page == null || list == null)
				return list;

			var dataAttribute = page[MBZ.I(99501)];

			if (!string.IsNullOrWhiteSpace (dataAttribute))
				return U (list, list.Where (new Pelvedor.AMFilterParser (list).FromString (dataAttribute).Function));

			var DataStoreColumnsAndValues = page[MBZ.I(119499)];
			if (string.IsNullOrEmpty (DataStoreColumnsAndValues))
				return list;

			var dataStoreColumns = page[MBZ.I(119524)];
			var dataStoreColumnsValueSeparator = page[MBZ.I(119549)];

			// The two property values are split on the same separator, and a differing number of
			// pieces is logged and leaves the list unfiltered.
			var columns = DataStoreColumnsAndValues.Split (new string[]{ MBZ.I(88979) }, StringSplitOptions.None);
			var values = dataStoreColumns.Split (new string[]{ MBZ.I(88979) }, StringSplitOptions.None);

			if (columns.Count () != values.Count ())
				{
					CZ.J (MBZ.I (119580));
					return list;
				}
				// Each pair becomes one equality condition in a KSI filter built in mode Q, and
				// the matching rows go into a copy of the list.
				var filter = new KSI (list, KSI.QSI.Q);
			for (int i = 0; i < columns.Length; i++) {
				filter.V (columns [i], KSI.VWI.Q, values [i]);
			}

			return U (list, list.Where (filter.Function));
			}

		internal static Pelvedor.CMSList U(this Pelvedor.CMSList list, string field, object value)
			{
				if (list == null)
					return list;

			return U(list, apn(list, field, value));
			}

		/// <summary>
		/// Compares string forms ignoring case under the current culture and is lazy, so the list
		/// is read only when the result is enumerated.
		/// </summary>
		public static IEnumerable<Pelvedor.CMSListContent> apn(Pelvedor.CMSList list, string field, object value)
			{
			var text = Convert.ToString (value);

			return list.Where ((Pelvedor.CMSListContent obj) => Convert.ToString (obj.GetValue (field)).Equals (text, 
					StringComparison.CurrentCultureIgnoreCase)
				);
			}

		/// <summary>
		/// Page arguments store filters under the prefix, or a fixed default prefix when it is
		/// null, followed by the list name; a stored value that is not a WWI counts as absent.
		/// </summary>
		internal static WWI U(this DPI page, string prefix, Pelvedor.CMSList list)
		{
			object boxvalue;
			if (page.Arguments.TryGetValue(
				(prefix ?? MBZ.I(47593)) + list.Name, out boxvalue) && boxvalue is WWI)
			{
				return boxvalue as WWI;
			}
				return null;
		}

		internal static void U (this DPI page, string prefix, Pelvedor.CMSList list, WWI filter)
			{
			page.Arguments[(prefix ?? MBZ.I(47593)) + list.Name] = filter;
			}

		/// <summary>
		/// Applies a filter stored on this exact page under a fixed prefix. FindListFilter uses the
		/// same prefix but also searches the page's ancestors.
		/// </summary>
		internal static Pelvedor.CMSList W(this Pelvedor.CMSList list, DPI page)
			{
				if (list == null || page == null)
					return null;

				WWI groupSimulationInfo = U(page, MBZ.I(33008), list);

			if (groupSimulationInfo != null)
				return U (list, groupSimulationInfo);

			return list;
			}

		internal static Pelvedor.CMSList U(this Pelvedor.CMSList list, string query, string[] columnNames)
			{
			return U (list, U ((Pelvedor.CMSList<Pelvedor.CMSListContent>)list, query, columnNames));
			}

		internal static Pelvedor.CMSList U(this Pelvedor.CMSList list, WWI filter)
			{
			if (filter == null)
				return list;

			return U (list, list.Where (filter.Function));
			}

		/// <summary>
		/// Keeps rows where any named column's string value contains the query, ignoring case.
		/// Unknown column names are dropped, and when none remain the original list is returned
		/// rather than a copy.
		/// </summary>
		internal static Pelvedor.CMSList<T> U<T>(this Pelvedor.CMSList<T> list, string query, string[] columnNames) where T : Pelvedor.CMSListContent
			{
				if (list == null)
					return null;

			if (query == null)
				return list;

			List<COK> columns = new List<COK>();
			// Names are made distinct before they are trimmed, so " Name" and "Name" both resolve
			// to the same column; since the test is Any, this does not change the result.
			foreach (string text in columnNames.Distinct<string>()){
			COK column = list.DataFields.FirstOrDefault ((COK obj) => obj.Name.Equals (text.Trim (), StringComparison.CurrentCultureIgnoreCase));
			if (column != null) {
				columns.Add (column);
				}
			}

			if (columns == null || columns.Count<COK>() == 0)
				return list;

			var result = new Pelvedor.CMSList<T> ((object)list as Pelvedor.CMSList, false);
			using (IEnumerator<T> enumerator = list.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				var listContent = enumerator.Current;
				if (columns.Any ((COK c) => Convert.ToString(listContent.GetValue(c.Name)).ToLowerInvariant()
						.Contains(query.ToLowerInvariant()))) {
					result.Add (listContent);
				}
				}
			}
			return result;
			}

		internal static List<KeyValuePair<string, Pelvedor.CMSList>> apm(this Pelvedor.CMSList list, DPI page)
			{
			var result = new List<KeyValuePair<string, Pelvedor.CMSList>> ();

			foreach (var grouped in U ((Pelvedor.CMSList<Pelvedor.CMSListContent>)list, page)){
			var obj = U (list, grouped.Value);
			result.Add (new KeyValuePair<string, Pelvedor.CMSList> (grouped.Key, obj));
			}

			return result;
			}

		/// <summary>
		/// Groups rows by the string form of one column named by a page property, and each group
		/// becomes its own list. Groups appear in the order their keys first occur. A missing
		/// property or a null list or page yields null.
		/// </summary>
		internal static List<KeyValuePair<string, Pelvedor.CMSList<T>>> U<T>(this Pelvedor.CMSList<T> list, DPI page) where T : Pelvedor.CMSListContent
			{
			if (list == null || page == null)
				return null;

			var field = page[MBZ.I(119669)];
			if (string.IsNullOrEmpty (field))
				return null;

			var result = new List<KeyValuePair<string, Pelvedor.CMSList<T>>> ();

			foreach (var grouped in list.GroupBy ((T obj) => Convert.ToString (obj.GetValue (field)) ?? string.Empty)){
					var obj = new Pelvedor.CMSList<T> ((object)list as Pelvedor.CMSList, false);
					obj.AddRange (grouped.ToList ());

					result.Add (new KeyValuePair<string, Pelvedor.CMSList<T>> (grouped.Key, obj));
			}

			return result;

			}

		/// <summary>
		/// Appends a DPIs Grouping 
		/// </summary>
		/// <returns>The group.</returns>
		/// <param name="list">The list to order.</param>
		/// <param name="page">The page holding the grouping columns.</param>
		internal static Pelvedor.CMSList G(this Pelvedor.CMSList list, DPI page)
			{
			if (page == null)
				return list;

			// With no sort columns the result is a copy with a new Id. When orderings exist, the
			// passed list itself is cleared and refilled, so the caller's list is sorted in place.
			var groupByColumnNames = page[MBZ.I(67861)];
			if (string.IsNullOrEmpty (groupByColumnNames)) {
				Pelvedor.CMSList clone = list.OI();
				clone.Id = Guid.NewGuid ();
				clone.AddRange (list);
				return clone;
			}

			List<LRI<Pelvedor.CMSListContent>> orderings = new List<LRI<Pelvedor.CMSListContent>> ();
			var array = groupByColumnNames.Split (new string[]{ MBZ.I(88979), MBZ.I(4046) }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < array.Length; i++) {
			string field = array [i];
			// An entry is either a column name, or words followed by a direction marker. "First
			// Name D" with a recognised marker D sorts on "First Name" joined by the separator. An
			// entry whose last word is not a recognised marker is used whole as the column name.
			string[] parts = field.Trim ().Split (new char[]{ ' ' });
			if (parts.Length == 1) {
				orderings.Add (new LRI<Pelvedor.CMSListContent> ((Pelvedor.CMSListContent obj) => obj.GetValue (parts [0])));
				}else{
				// Except is a set operation, so repeated words and any other occurrence of the
				// last word are also removed from the column name.
				var columnName = string.Join (MBZ.I(3159), parts.Except (new string[]{ parts.Last<string> () }));
				
				string direction = parts.Last ();
				if (direction.Equals (MBZ.I(88984))) {
					orderings.Add (new LRI<Pelvedor.CMSListContent> (AMI.Q, (Pelvedor.CMSListContent obj) => obj.GetValue (columnName)));
					}
				else if (direction.Equals (MBZ.I(88991))) {
					orderings.Add (new LRI<Pelvedor.CMSListContent> (AMI.I, (Pelvedor.CMSListContent obj) => obj.GetValue (columnName)));
					} else {
					orderings.Add (new LRI<Pelvedor.CMSListContent> ((Pelvedor.CMSListContent obj) => obj.GetValue (field)));
					}
				}
			}

		var result = list;
		IOrderedEnumerable<Pelvedor.CMSListContent> ordered = null;
		// The first ordering starts the sort over the list, and each later one is applied to the
		// ordered sequence with true.
		for (int j = 0; j < orderings.Count; j++) {
			if (ordered == null) {
				ordered = orderings [j].O (result);
				} else {
				ordered = orderings [j].O (ordered, true);
				}
			}

		if (ordered != null) {
			// The sorted rows are copied out before Clear, because the ordered sequence still
			// reads from result and would be empty after clearing.
			List<Pelvedor.CMSListContent> content = ordered.ToList<Pelvedor.CMSListContent> ();
			result.Clear ();
			result.AddRange (content);
			}

		return result;
		}

		/// <summary>
		/// Returns the nearest filter stored on the page or any of its ancestors for this list, or
		/// null once the root has been passed.
		/// </summary>
		static WWI FindListFilter(DPI page, Pelvedor.CMSList list)
			{
			if (page == null)
				return null;

			var result = U (page, MBZ.I(33008), list);

			if (result != null)
				return result;
			else
				return FindListFilter (page.Parent, list);
			}

		/// <summary>
		/// Resolves the page's list, narrows it by the page's filter settings and then by the
		/// nearest stored filter, and finally sorts it, each step producing a new list.
		/// </summary>
		internal static Pelvedor.CMSList U(DPI page)
			{
				var list = U (page, true, null);
				if (list == null)
					return null;

				var filter = FindListFilter (page, list);
				return G (U (U (list, page), filter), page);
			}

		internal static Pelvedor.CMSList X(this Pelvedor.CMSList list, DPI page)
			{
				if (list == null)
					return null;

				if (page == null)
					return list;

			try {
					string text = page[MBZ.I(119690)] ?? string.Empty;
					if (string.IsNullOrEmpty (text)) {
						return list;
					}

					// The first pattern yields the column name; each match of the second yields a
					// "max*value" pair that caps how many rows with that integer value are kept.
					Regex regex = new Regex (MBZ.I(119711));
					Regex regex2 = new Regex (MBZ.I(119760));
						if (regex.IsMatch (text) && regex2.IsMatch (text)){
							var result = list.OI();

							var columnName = (regex.Match (text).Groups [MBZ.I(98485)].Value ?? string.Empty);
							foreach (Match match in regex2.Matches(text)){ 
							var counts = match.Groups [MBZ.I(106942)].Value.Split (new char[]{ '*' }, StringSplitOptions.RemoveEmptyEntries);
							// For "3*2", maxCount is 3 and value is 2. If five rows hold 2, the
							// five go through YUI.Q and the first three are kept; with three or
							// fewer rows, all of them are kept.
							int maxCount = Convert.ToInt32 (counts [0]);
							int value = Convert.ToInt32 (counts [1]);

							if (list.Count ((Pelvedor.CMSListContent obj) => Convert.ToInt32 (obj.GetValue (columnName)) == value) <= maxCount) {
								        	result.AddRange (list.Where ((Pelvedor.CMSListContent obj) => 
											Convert.ToInt32 (obj.GetValue (columnName)) == value));
								} else {
								result.AddRange (YUI.Q (list.Where ((Pelvedor.CMSListContent obj
													) => Convert.ToInt32 (obj.GetValue (columnName)) == value)).Take (maxCount));
									}
								}

							// Rows whose value appears in no pair are left out of the result.
							return result;
							}

					} 
				catch 
					{
						return list;
					}

				return list;
			}

		/// <summary>
		/// Invokes a static method of the page's widget type with the page
		/// </summary>
		/// <param name="page">The page.</param>
		internal static void apo(DPI page)
			{
			var widgetType = AUI.U (page.Widget, 0);
			if (widgetType == null) {
				CZ.J (MBZ.I (119837), page.Widget);
				return;
				}
			try {
				// O also finds non-public and inherited static methods; a widget type without the
				// method is skipped silently.
				var method = widgetType.GetMethod (MBZ.I (22225), O);
				if (method != null)
					method.Invoke (null, new object[] {
						page
					});
				} catch (Exception ex) {
				CZ.H (ex);
				}
			}

		/// <summary>
		/// Creates a page under the parent from a template page, filled with the values of a list content
		/// </summary>
		/// <param name="list">The list that holds the content.</param>
		/// <param name="content">The list content.</param>
		/// <param name="template">The template page.</param>
		/// <param name="parent">The parent of the new page.</param>
		/// <param name="keepClientOnly">if set to <c>true</c> client only children are copied as well and the data identifier is not set.</param>
		/// <returns>The created page</returns>
		internal static DPI U(Pelvedor.CMSList list, Pelvedor.CMSListContent content, DPI template, DPI parent, bool keepClientOnly = false)
			{
			// The new page is created under parent, then takes settings from parent and afterwards
			// from template through ME.
			var page = parent.UE (string.Empty, template.ControllerType, true, null, new KeyValuePair<string, string>[0]);
			page.ME (parent, true, false, false);
			page.ME (template, true, true, true);

			if (!keepClientOnly)
				page[MBZ.I(87880)] = template.XE.ToString();
			
			if (content != null) {
				if (!string.IsNullOrEmpty (page.Caption)){
						if (page.Caption.Contains (MBZ.I(10540))) {
							page.Caption = new CCI(page.Caption).PI (content);
						}
					}

				}

			foreach (var item in template.CustomProperties.AllKeys)
				{
					page.CustomProperties.Set(item, template.CustomProperties[item]);
				}

			if (content != null){
					var frameworkSingleItemType = string.Format(MBZ.I(44512), 
						list.Name);

					page.Arguments[frameworkSingleItemType] = content.Id;
					page.Arguments[MBZ.I(44483)] = content;
				}

			if (list != null){
				page.Arguments[MBZ.I(44444)] = list.Id;
				page.Arguments[MBZ.I(44415)] = list;
			}
			var value = string.Empty;
			// The keys are copied into an array first, because entries are written back inside the
			// loop.
			foreach (var item in page.CustomProperties.AllKeys.ToArray()){
				// Excluded keys are never run through CCI, and only values that contain the fixed
				// marker are rewritten with the row's values.
				if (!ExcludedPropertyNames.Contains (item, StringComparer.OrdinalIgnoreCase)){
						value = page[item];
						if (content != null)
						{
							if (!string.IsNullOrEmpty(value))
							{
								if (value.Contains(MBZ.I(10540)))
								{
									page[item] = new CCI(value).PI(content);
								}
							}
						}
					}
				}

			// For any widget except three fixed ones, each qualifying template child is rebuilt
			// recursively under the new page. With those three widgets, the template's own child
			// objects are added to the new page instead.
			if ((template.WidgetId != null) && !template.WidgetId.Equals(MBZ.I(119995), StringComparison.OrdinalIgnoreCase)
				&& !template.WidgetId.Equals(MBZ.I(23317), StringComparison.OrdinalIgnoreCase)
				&& !template.WidgetId.Equals(MBZ.I(120068), StringComparison.OrdinalIgnoreCase)) {

				IEnumerable<DPI> enumerable = from obj in template.Children
					where ((!string.IsNullOrEmpty(obj.WidgetId)) && ((!obj.IsClientOnly | keepClientOnly) && (obj.ControllerType != null)))
					select obj;

				foreach (DPI dp in enumerable) {
					var dest = U(list, content, dp, page, keepClientOnly);
					// This is the key that apr reads first, so each child built here reports its
					// populate setting as false.
					dest[MBZ.I(32968)] = false.ToString();
				}
			}
			else {
				foreach (DPI child in template.Children) { page.Children.Add(child); }
			}

			if (template.DataSources != null) {
				if (template.DataSources.Count > 0) {
					foreach (DPI dp2 in template.DataSources) {
						// Each template data source becomes a new DPI that takes settings from the
						// template and then from the data source, and its marker values are filled
						// from the row.
						var mE = new DPI();
						mE.ControllerType = dp2.ControllerType;
						mE.ME(template, true, true, true);
						mE.ME(dp2, true, false, true);

						if (!keepClientOnly){
						mE[MBZ.I(87880)] = dp2.XE.ToString();
						}

						foreach (var string2 in dp2.CustomProperties.AllKeys){
							mE.CustomProperties.Set(string2, dp2.CustomProperties[string2]);
						}

						foreach (var text6 in mE.CustomProperties.AllKeys)
						{
							if (!ExcludedPropertyNames.Contains(text6, StringComparer.OrdinalIgnoreCase))
							{
								value = mE[text6];
								if (content != null)
								{
									if (!string.IsNullOrEmpty(value))
									{
										if (value.Contains(MBZ.I(10540)))
										{
											mE[text6] = new CCI(value).PI(content);
										}
									}
								}
							}
						}

						page.DataSources.Add(mE);
					}
				}
			}

		return page;
			}

		/// <summary>
		/// Populates the page with the list content that its arguments refer to.
		/// </summary>
		/// <returns>The populated page, its single child, or the page itself when nothing could be populated.</returns>
		/// <param name="page">The page.</param>
		internal static DPI app(DPI page)
			{
			// Finds the nearest ancestor with one of three fixed widgets. If there is none, or if
			// the parent's controller is an IQZ, the ancestor is instead chosen by the first type
			// registered under a fixed Guid.
			BHI.Q (MBZ.I (38096), page);
			var dataPage = U (page, MBZ.I (119995), false);
			if (dataPage == null) {
				dataPage = U (page, MBZ.I (23317), false) ?? U (page, MBZ.I (120068), false);
				}

			var result = dataPage;

			bool parentControllerMatches = typeof(IQZ).IsAssignableFrom (page.Parent.ControllerType);
			if ( result == null 
				| parentControllerMatches
				) {
				var types = as_.R (new Guid (MBZ.I (120141)));
				if (types != null) {
					if (types.Count > 0) {
						result = U(page, types.FirstOrDefault(), false);
						}
				}
				}


			if (result == null)
				return page;

			// Without the content-id argument, which CreatePopulatedPage writes, nothing is
			// populated and the page is returned unchanged.
			if (!page.Arguments.ContainsKey(MBZ.I(120214))){ 
				CZ.J (MBZ.I (120253));
				return page;
				}

			Pelvedor.CMSList cmsList = null;

			// The list id argument wins; otherwise the list is resolved from the ancestor,
			// searching its parents as well.
			var listId = RUI.Q<Guid>(page, MBZ.I(44444), Guid.Empty);
					if (listId != Guid.Empty) {
							lock (QGI.MitaDex.VI.CmsData){
								cmsList = QGI.MitaDex.VI.CmsData.O (listId);
							} 
					} 

					if (cmsList == null) {
							cmsList = U (result, true, null);
						}

				Pelvedor.CMSListContent mp = null;

				if (cmsList != null) {
							var contentId = SK.ael (page.Arguments [MBZ.I (120214)]);
							mp = cmsList [contentId];
			}

			if (mp == null)
				return page;

			// Each non-excluded property that contains the marker is filled from the row mp.
			foreach (string key in page.CustomProperties) {
				string value = page [key];
				if (!ExcludedPropertyNames.Contains (key, StringComparer.OrdinalIgnoreCase)) {
					if (!string.IsNullOrEmpty(value)){
						if (value.Contains(MBZ.I(10540))) 
						{
							page [key] = new CCI (page [key]).PI (mp);
						}
					}
				}
			}

			// Only server-side children that have a widget id and a controller are rebuilt; when
			// there are none, the page keeps its existing children.
			var children = result.Children.Where ((DPI obj) => !string.IsNullOrEmpty (obj.WidgetId) && !obj.IsClientOnly && obj.ControllerType != null).ToList();
			if (children.Count < 1)
				return page;

			page.Children.Clear ();

			foreach (DPI child in children)
			{
				U (cmsList, mp, child, page, false);
			}

			page.ME (result, true, false, false);

			page.Caption = new CCI (MBZ.I (120334)).PI (mp);

			// A single built child is moved out of the page into the ancestor's children and
			// returned in place of the page.
			if (page.Children.Count == 1) {
				DPI dpi = page.Children.First ();
				dpi.Parent.Children.Remove (dpi);
				dpi.Parent = result;
				dpi.Parent.Children.Add (dpi);
				return dpi;
				}

											page [MBZ.I (120357)] = MBZ.I (66050);

			return page;


			}

		/// <summary>
		/// Returns a list of the page's children that are not client-only and have a controller
		/// type.
		/// </summary>
		private static IEnumerable<DPI> GetServerChildren(DPI page)
			{
				BHI.Q (MBZ.I (70457), page);
			return page.Children.Where ((DPI obj) => !obj.IsClientOnly && obj.ControllerType != null).ToList();
			}

		/// <summary>
		/// Starts the search at the parent, so the page itself is never returned. With serverOnly,
		/// a client-only ancestor is skipped and the search goes on above it.
		/// </summary>
		internal static DPI U (DPI page, string widgetId, bool serverOnly = false) // GetParentByWidgetIdentifier
			{
			BHI.Q (MBZ.I(38096), page);
			BHI.I (MBZ.I (20840), widgetId);

			if (page.Parent == null)
				{
				return null;
				}

			if (!string.IsNullOrEmpty(page.Parent.WidgetId)
				&& page.Parent.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase)
				&& (!serverOnly || (serverOnly && !page.Parent.IsClientOnly))) {
				return page.Parent;
				}

			return U (page.Parent, widgetId, serverOnly);
			}

		/// <summary>
		/// A client-only parent is replaced, when resolveClientOnly is set, by the item whose Id is
		/// its XE. If there is no such item the result is null; otherwise the climb continues from
		/// that item's parent.
		/// </summary>
		internal static DPI U(DPI page, Type controllerType, bool resolveClientOnly = false) // GetParentByControllerType
			{
				BHI.Q (MBZ.I (38096), page);
				BHI.Q (MBZ.I (120380), controllerType);
				var parent = page.Parent;

				if (parent == null)
					return null;

				if (resolveClientOnly && parent.IsClientOnly) {
					if (parent.XE != null && parent.XE != null) {
						parent = QGI.MitaDex.VI.Items.FirstOrDefault ((DPI obj) => obj.Id == parent.XE );
						}
				}

				if (parent == null)
					return null;

				if (controllerType.IsAssignableFrom (parent.ControllerType))
					return parent;
				else
					return U (parent, controllerType, resolveClientOnly);
			}

		/// <summary>
		/// Unlike the ancestor search above, this test includes the page itself.
		/// </summary>
		internal static DPI W(DPI page, string widgetId)
			{
				BHI.Q (MBZ.I (38096), page);
				BHI.I (MBZ.I (20840), widgetId);

			if (!string.IsNullOrEmpty(page.WidgetId)
				&& page.WidgetId.Equals (widgetId, StringComparison.OrdinalIgnoreCase))
				return page;
			else if (page.Parent != null)
				return W (page.Parent, widgetId);

			return null;
			}

		internal static DPI U(DPI page, Pelvedor.CMSList list, Pelvedor.CMSListContent content)
			{
			BHI.Q (MBZ.I(70457), page);
			BHI.Q (MBZ.I (120409), list);
			BHI.Q (MBZ.I (120430), content);

			// Runs only inside a page or ancestor with a fixed widget, and needs a non-empty Guid
			// property whose registered type becomes the controller type.
			if (W (page, MBZ.I(119995)) == null)
				return null;

			var grandParentDataSourceId = SK.ael (page [MBZ.I(120451)]);

			if (grandParentDataSourceId != null && grandParentDataSourceId != Guid.Empty) {
				return U (page, list, content, U (grandParentDataSourceId.Value));
				}

			return null;
			}

		internal static DPI U(DPI page, Pelvedor.CMSList list, Pelvedor.CMSListContent content, Type controllerType)
			{
				BHI.Q (MBZ.I(70457), page);
				BHI.Q (MBZ.I (120409), list);
				BHI.Q (MBZ.I (120430), content);

			// Client-only children are removed from the source page before the new page is built,
			// whereas W keeps them and marks the result with a flag instead.
			page.Children.RemoveAll ((DPI obj) => obj.IsClientOnly);

			return CreatePopulatedPage (page, list, content, controllerType);
			}

		internal static DPI W(DPI page, Pelvedor.CMSList list, Pelvedor.CMSListContent content, Type controllerType)
			{
				BHI.Q (MBZ.I(70457), page);
				BHI.Q (MBZ.I (120409), list);
				BHI.Q (MBZ.I (120430), content);

			var result = CreatePopulatedPage (page, list, content, controllerType);
			result [MBZ.I (47964)] = true.ToString();
			return result; 
			}

		private static DPI CreatePopulatedPage(DPI page, Pelvedor.CMSList list, Pelvedor.CMSListContent content, Type controllerType)
			{
			// With no controller type, more than one child selects VII, a single child lends its
			// own controller type, and no children returns null.
			if (controllerType == null) {
				if (page.Children != null && page.Children.Count > 0)
					{
						if (page.Children.Count > 1)
							controllerType = typeof(VII);
						else
							controllerType = page.Children.First ().ControllerType;
					}
					else
					{
						return null;
					}
			}
				var newDpi = page.UE (page.Caption, controllerType, true, null, new KeyValuePair<string, string>[0]);
			// These arguments are the ones app reads: the content id, the list id, and the content
			// id again under a key built from the list name.
			newDpi.Arguments [MBZ.I (120214)] = content.Id;
			newDpi.Arguments [MBZ.I (44444)] = list.Id;
			var key = string.Format (MBZ.I (44512), list.Name);
			newDpi.Arguments [key] = content.Id;
			// Arguments whose key ends with a fixed suffix are inherited, but they never overwrite
			// a key already set on the new page.
			List<KeyValuePair<string, object>> inherited = page.Arguments
													   .Where ((KeyValuePair<string, object> argument) => argument.Key.EndsWith (MBZ.I (220938)))
													   .ToList ();
			if (inherited != null && inherited.Count > 0) {
				foreach (KeyValuePair<string, object> argument in inherited) {
					if (!newDpi.Arguments.ContainsKey (argument.Key))
						newDpi.Arguments [argument.Key] = argument.Value;
				}
			}
			return app (newDpi);
			}

		/// <summary>
		/// Checks wether this DPI Intents to be populated by an CMSListContent or serialized object
		/// </summary>
		/// <param name="page">The page to check.</param>
		/// <returns>Returns true for those requesting this feature</returns>
		internal static bool apr (DPI page) // ShouldIPopulate
			{
			// An explicit property value decides first. After that, a page with a fixed widget or
			// a KTK controller answers from that same property without looking at its parents.
			var value = page[MBZ.I (32968)];
			if(!string.IsNullOrEmpty(value))
				return SK.R (value);

			if (!string.IsNullOrEmpty (page.WidgetId) && page.WidgetId.Equals (MBZ.I (119995), StringComparison.OrdinalIgnoreCase)
				|| page.ControllerType != null && typeof (KTK).IsAssignableFrom (page.ControllerType))
				return SK.R (page [MBZ.I (32968)]);

			if (page.Parent != null)
				{
					// A page with one fixed widget under a VII parent skips that parent and asks
					// the grandparent; every other page asks its parent, and the root yields
					// false.
					if (!string.IsNullOrEmpty (page.WidgetId) &&
					    page.WidgetId.Equals (MBZ.I (120480), StringComparison.OrdinalIgnoreCase) &&
					    page.Parent.ControllerType.Equals (typeof (VII))) {
						if (page.Parent.Parent != null) {
							return apr (page.Parent.Parent);
						}
					}
						
				return apr (page.Parent);
			}

			return false;
			}
		}
	}
