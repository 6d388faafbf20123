/*
 * Holds a list data source and turns it into filtered, sorted and grouped rows for list widgets,
 * plus a small mutex-guarded point type for graph values. GetResult runs the steps under one lock:
 * ApplyFilter, ApplyDistinction, ApplySort and ApplyGroupBy, then it orders the groups.
 * ApplyFilter builds its filters from the attached ApplicationItem's arguments. It stores each
 * stage's result in a dictionary keyed by the chain of filters applied so far, so a new DataObject
 * or a ClearCache call empties those results. Sort rules come from SetSortFields and are turned
 * into expressions on first use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

#region Diagnostics

using System.Diagnostics;

using Debug = System.Diagnostics.Debug;

#endregion

using Pelvedor.DataModel;
using MitaDex;


namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// Named numeric values for one graph label. Every read and write waits at most 10 milliseconds
	/// for the mutex.
	/// </summary>
	internal class DLGraphDataPoint : AMObject
	{
		private Mutex mut;
		private Dictionary<string, double> values;

		internal string Label { get; private set; }

		public DLGraphDataPoint(string label)
		{
			// The mutex is created owned by the constructing thread and released at the end of the
			// constructor, leaving it free for the first AddValue or Get call.
			mut = new Mutex(true);
			// Names are matched ignoring case, so "Sales" and "sales" address the same value.
			values = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
			Label = label;
			mut.ReleaseMutex();
		}

		internal DLGraphDataPoint AddValue(string name, int value)
		{
			return AddValue(name, Global.DBDouble(value));
		}

		internal DLGraphDataPoint AddValue(string name, float value)
		{
			return AddValue(name, Global.DBDouble(value));
		}

		/// <summary>
		/// If the mutex cannot be taken within 10 ms, the value is dropped with only a debug log
		/// and no error. Otherwise an existing name is overwritten. Returning this lets calls be
		/// chained.
		/// </summary>
		internal DLGraphDataPoint AddValue(string name, double value)
		{
			Arg.NotNullOrWhiteSpace("name", name);
			bool owned = false;

			try
			{
				if (!(owned = mut.WaitOne(10)))
				{
					Log.Debug("Failed to obtain datapoint ownership.");
					return this;
				}

				values[name] = value;
				return this;
			}
			finally
			{
				// The mutex is released only when WaitOne actually took it.
				if (owned)
				{
					mut.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Throws InvalidOperationException when the mutex wait times out or the name has no value;
		/// the stored double is converted with Global.DBInt.
		/// </summary>
		internal int GetValueAsInt(string name)
		{
			Arg.NotNullOrWhiteSpace("name", name);

			try
			{
				if (!mut.WaitOne(10))
				{
					throw new InvalidOperationException("Could not obtain ownership over the datapoint");
				}

				return values.ContainsKey(name) ? Global.DBInt(values[name]) : throw new InvalidOperationException("Could not find a value with the specified label");
			}
			finally
			{
				mut.ReleaseMutex();
			}
		}

		/// <summary>
		/// Same lookup and failure cases as GetValueAsInt, but returns the stored double unchanged.
		/// </summary>
		internal double GetValueAsDouble(string name)
		{
			Arg.NotNullOrWhiteSpace("name", name);

			try
			{
				if (!mut.WaitOne(10))
				{
					throw new InvalidOperationException("Could not obtain ownership over the datapoint");
				}

				return values.ContainsKey(name) ? values[name] : throw new InvalidOperationException("Could not find a value with the specified label");
			}
			finally
			{
				mut.ReleaseMutex();
			}
		}
	}

	internal class DLDataContainer : IDataSource, ISupportsApplicationItem
	{
		internal const string DisableRelationalFilterArgument = "DisableRelationalFilters";

		#region events

		public virtual event DataSourceUpdateCompletedEventHandler UpdateCompleted;
		public virtual event DataSourceUpdateFailedEventHandler UpdateFailed;
		public virtual event Action DidStartParsing;
		public virtual event Action DidStartUpdating;

		#endregion

		#region properties

		public virtual bool CanRefresh
		{
			get { return true; }
		}

		public virtual DateTime DataAge
		{
			get { return DateTime.MinValue; }
		}

		public virtual object DataObject
		{
			get { return dataObject; }
			// Assigning a different object (compared by reference) drops the cached CMSList, the
			// last search result and all filter caches, since all were computed from the old data.
			// Assigning the same object keeps them.
			set
			{
				lock (syncRoot)
				{
					if (dataObject != value)
					{
						dataObject = value;
						cmsList = null;
						lastSearchResult = null;
						cachedFilters.Clear();
					}
				}
			}
		}

		internal CMSList CMSList
		{
			get
			{
				lock (syncRoot)
				{
					// Casts once and keeps the result. If DataObject is not a CMSList, this yields
					// null and the cast is tried again on the next read.
					return cmsList ?? (cmsList = DataObject as CMSList);
				}
			}
		}

		internal AMSearchFilter SearchFilter { get; set; }

		internal Func<CMSListContent, bool> AdditionalFilter { get; set; }

		internal Func<CMSListContent, string> GroupByExpression { get; set; }

		internal Func<IGrouping<string, CMSListContent>, object> SortGroupsExpression { get; set; }

		internal bool ShowOnlyFavorites { get; set; }

		internal virtual IList<CMSListContent> UnGroupedResult { get; private set; }

		internal string DistinctField { get; set; }

		internal Collection<SortExpression<CMSListContent>> SortExpressions
		{
			get
			{
				lock (syncRoot)
				{
					// Rebuilt on the first read after SetSortFields has cleared the expressions.
					if (sortExpressions == null)
					{
						SetupSortExpression();
					}

					return sortExpressions;
				}
			}
		}

		#endregion

		#region fields

		private readonly object syncRoot = new object();
		private Collection<SortExpression<CMSListContent>> sortExpressions;
		private Dictionary<DLFilterCacheKey, IEnumerable<CMSListContent>> cachedFilters;
		private KeyValuePair<string, IEnumerable<CMSListContent>>? lastSearchResult;
		private DLFilterCacheKey lastSearchKey;
		private object dataObject;
		private CMSList cmsList;
		private IAMFilter favoriteFilter;
		private string[] sortFields;

		#endregion

		internal DLDataContainer()
		{
			cachedFilters = new Dictionary<DLFilterCacheKey, IEnumerable<CMSListContent>>();
		}

		/// <summary>
		/// Stores only the raw rules; they are parsed the next time SortExpressions is read.
		/// </summary>
		public virtual void SetSortFields(string[] fields)
		{
			lock (syncRoot)
			{
				sortFields = fields;
				sortExpressions = null;
			}
		}

		/// <summary>
		/// With a known field definition, items are compared by their typed values using that
		/// field's comparer; otherwise the raw GetValue result is used. It reads the cmsList field
		/// rather than the CMSList property, so the typed path is taken only once that field has
		/// been filled.
		/// </summary>
		internal SortExpression<CMSListContent> MakeSortExpressionForField(SortDirection sortDir, string field)
		{
			AMDataField fieldDef;

			if (cmsList != null)
			{
				if ((fieldDef = AMDataField.GetFieldForItem(cmsList, field)) != null)
				{
					return new SortExpression<CMSListContent>(sortDir, item => fieldDef.ConvertValueToTypedValue(item.GetValue(field)), fieldDef.GetCompare());
				}
			}

			return new SortExpression<CMSListContent>(sortDir, item => item.GetValue(field));
		}

		protected void SetupSortExpression()
		{
			// Assigned before the loop so the SortExpressions.Add calls below, which go through
			// the property getter, find a non-null collection and do not call this method again;
			// the getter's lock is re-entrant for the same thread.
			sortExpressions = new Collection<SortExpression<CMSListContent>>();

			if (sortFields == null)
			{
				return;
			}

			foreach (string sortField in sortFields)
			{
				// Each rule is "field" or "field direction", with the direction in any case.
				// "price" and "price asc" sort ascending and "price DESC" descending. "price up"
				// is logged and skipped. A rule with three or more parts, including one with a
				// doubled space, is skipped without a log.
				string[] rule = sortField.Trim().Split(' ');
				if (rule.Length == 1)
				{
					SortExpressions.Add(MakeSortExpressionForField(SortDirection.Ascending, rule[0]));
				}
				else if (rule.Length == 2)
				{
					string dir = rule[1].ToUpper();

					if (dir.Equals("ASC"))
					{
						SortExpressions.Add(MakeSortExpressionForField(SortDirection.Ascending, rule[0]));
					}
					else if (dir.Equals("DESC"))
					{
						SortExpressions.Add(MakeSortExpressionForField(SortDirection.Descending, rule[0]));
					}
					else
					{
						Log.Debug("Unkown sort expression '{0}'", sortField);
					}
				}
			}
		}

		public virtual void Update(bool forceRefresh = false)
		{
			//nothing to do.
		}

		public virtual bool TryParseDataAsList<T>(out IList<T> list)
		{
			list = null;
			return false;
		}

		/// <summary>
		/// Returns null when DataObject is not a CMSList. As a side effect it sets UnGroupedResult
		/// to the filtered, distinct and sorted rows. Groups are then ordered by
		/// SortGroupsExpression, or by key when that is not set.
		/// </summary>
		internal virtual IEnumerable<IGrouping<string, CMSListContent>> GetResult()
		{
			lock (syncRoot)
			{
				CMSList cmsList = CMSList;

				if (cmsList == null)
				{
					return null;
				}

				var list = ApplyFilter(cmsList);
				list = ApplyDistinction(list);
				UnGroupedResult = ApplySort(list);
				var groups = ApplyGroupBy(UnGroupedResult);

				if (groups != null)
				{
					var sortFn = SortGroupsExpression;
					if (sortFn != null)
					{
						groups = groups.OrderBy(sortFn);
					}
					else
					{
						groups = groups.OrderBy(group => group.Key);
					}
				}

				return groups;
			}
		}

		/// <summary>
		/// Keeps the first item for each distinct value of DistinctField; a null or empty field
		/// name leaves the list unchanged.
		/// </summary>
		private IList<CMSListContent> ApplyDistinction(IList<CMSListContent> list)
		{
			if (string.IsNullOrEmpty(DistinctField))
			{
				return list;
			}

			return list.DistinctBy(item => item.GetValue(DistinctField)).ToList();
		}

		/// <summary>
		/// List-backed grouping with a settable key, so a group can be built from any items and can
		/// carry a null key.
		/// </summary>
		internal class DLGrouping : List<CMSListContent>, IGrouping<string, CMSListContent>
		{
			public DLGrouping(IEnumerable<CMSListContent> items)
			{
				AddRange(items);
			}

			public string Key { get; set; }
		}

		/// <summary>
		/// Without GroupByExpression, all input is returned as one group with a null key. Callers
		/// therefore always get at least one group, even an empty one for empty input.
		/// </summary>
		protected virtual IEnumerable<IGrouping<string, CMSListContent>> ApplyGroupBy(IList<CMSListContent> input)
		{
			Arg.NotNull("input", input);
			var groupList = new List<IGrouping<string, CMSListContent>>();

			var groupBy = GroupByExpression;
			if (groupBy == null)
			{
				//Create a fauxed grouping
				groupList.Add(new DLGrouping(input) { Key = null });
				return groupList;
			}

			var grouping = input.GroupBy(groupBy);
			// GroupBy yields groups in the order their keys first appear; GetResult reorders them
			// afterwards.
			groupList.AddRange(grouping.Select(group => new DLGrouping(group.ToList()){Key = group.Key}));
			return groupList;
		}

		/// <summary>
		/// Runs up to five stages in order: the widget's base filter, the QR scan filter, the
		/// search phrase, AdditionalFilter and the favourites filter. Each cached stage extends a
		/// copy of the previous key, so a stored entry is reused only when the same chain of
		/// filters leads to it.
		/// </summary>
		protected virtual IList<CMSListContent> ApplyFilter(IEnumerable<CMSListContent> input)
		{
			Arg.NotNull("input", input);

			DLFilterCacheKey cacheKey = new DLFilterCacheKey();
			IEnumerable<CMSListContent> res = input;
			IAMFilter f = null;

			Func<CMSListContent, bool> fn = BuildFilter(out f);
			if (fn != null)
			{
				cacheKey.AddFilter(f);

				if (cachedFilters.ContainsKey(cacheKey))
				{
					res = cachedFilters[cacheKey];
				}
				else
				{
					res = res.Where(fn);
					// The first two stages store deferred Where queries, so a cache hit still runs
					// their predicates when the result is enumerated. The search stage stores a
					// list instead.
					cachedFilters[cacheKey] = res;
				}
			}

			// f goes in as the base filter and comes out as the base filter ANDed with the QR
			// filter. This stage's key therefore holds the base filter followed by the combined
			// one.
			Func<CMSListContent, bool> qrFn = BuildTempFilter(f, out f);

			if (qrFn != null)
			{
				cacheKey = new DLFilterCacheKey(cacheKey);
				cacheKey.AddFilter(f);

				if (cachedFilters.ContainsKey(cacheKey))
				{
					res = cachedFilters[cacheKey];
				}
				else
				{
					res = res.Where(qrFn);
					cachedFilters[cacheKey] = res;
				}
			}

			// Captured before the search filter is added, so it names the filters that produced
			// the search stage's input.
			DLFilterCacheKey searchBaseKey = cacheKey;
			cacheKey = new DLFilterCacheKey(cacheKey);
			AMSearchFilter searchFilter = SearchFilter;

			if (searchFilter.SearchFilter != null)
			{
				cacheKey.AddFilter(searchFilter.SearchFilter);
				string phrase = searchFilter.SearchPhrase();

				if (cachedFilters.ContainsKey(cacheKey))
				{
					res = cachedFilters[cacheKey];
				}
				else
				{
					// When the new phrase is the previous phrase plus one trailing character, only
					// the previous matches are searched. For example "ab" is searched only within
					// the results for "a". Any other change in the phrase or in the filters before the
					// search drops the shortcut.
					if (lastSearchResult != null)
					{
						var lastPhrase = lastSearchResult.Value.Key;

						//Ugly way to optimize filtering when adding new characters
						//Do not filter on all, just use the last
						if (!string.IsNullOrEmpty(lastPhrase) && !string.IsNullOrEmpty(phrase) &&
						    phrase.Length == lastPhrase.Length + 1 && phrase.StartsWith(lastPhrase) &&
						    searchBaseKey.Equals(lastSearchKey))
						{
							res = lastSearchResult.Value.Value;
						}
						else
						{
							lastSearchResult = null;
						}
					}

					res = res.Where(searchFilter.SearchFilter.Function);
					cachedFilters[cacheKey] = res.ToList();
					lastSearchResult = new KeyValuePair<string, IEnumerable<CMSListContent>>(phrase, res);
					lastSearchKey = searchBaseKey;
				}
			}

			// The additional filter is never part of a cache key, so the favourites stage below is
			// not cached while an additional filter is set.
			Func<CMSListContent, bool> fn2 = AdditionalFilter;

			if (fn2 != null)
			{
				res = res.Where(fn2);
			}

			if (ShowOnlyFavorites)
			{
				if (favoriteFilter == null)
				{
					// Parsed on first use and kept in a field for later calls.
					favoriteFilter = new AMFilterParser(CMSList).FromString("IsFavorite = 'true'");
				}
				cacheKey = new DLFilterCacheKey(cacheKey);
				cacheKey.AddFilter(favoriteFilter);

				if (fn2 == null && cachedFilters.ContainsKey(cacheKey))
				{
					res = cachedFilters[cacheKey];
				}
				else
				{
					res = res.Where(favoriteFilter.Function);
					if (fn2 == null) cachedFilters[cacheKey] = res;
				}
			}

			// Turned into a list so the caller's result does not run the filters again.
			return res.ToList();
		}

		/// <summary>
		/// Reads the __qr_scan_filter argument. A blank value, or one that does not parse, returns
		/// null and leaves newFilter equal to currentFilter. Otherwise newFilter is the parsed
		/// filter, ANDed with currentFilter when there is one.
		/// </summary>
		private Func<CMSListContent, bool> BuildTempFilter(IAMFilter currentFilter, out IAMFilter newFilter)
		{
			newFilter = currentFilter;

			CMSList cmsList = CMSList;
			ApplicationItem appItem = ApplicationItem;

			if (appItem == null || cmsList == null)
			{
				Log.Info("No appitem or cmslist.");
				return null;
			}

			if (appItem.Arguments.ContainsKey("__qr_scan_filter"))
			{
				string val = ApplicationItem.GetArgument<string>("__qr_scan_filter", string.Empty);

				if (!string.IsNullOrWhiteSpace(val))
				{
					IAMFilter tempFilter = AMFilterParser.Parse(cmsList, val);

					if (tempFilter != null)
					{
						if (currentFilter != null)
						{
							AMFilter f = new AMFilter(cmsList, AMFilter.LogicOperator.And);
							f.Add(currentFilter);
							f.Add(tempFilter);
							newFilter = f;
							return newFilter.Function;
						}
						else
						{
							newFilter = tempFilter;
							return newFilter.Function;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// With no sort rules, the input order is kept.
		/// </summary>
		protected virtual IList<CMSListContent> ApplySort(IEnumerable<CMSListContent> input)
		{
			Arg.NotNull("input", input);
			return SortExpressions.Count == 0 ? input.ToList() : ApplySortExpressions(input).ToList();
		}

		/// <summary>
		/// The first expression orders the raw input; each later one is applied, with the extra
		/// true argument, to the ordering built so far.
		/// </summary>
		private IOrderedEnumerable<CMSListContent> ApplySortExpressions(IEnumerable<CMSListContent> input)
		{
			Arg.NotNull("input", input);
			IOrderedEnumerable<CMSListContent> res = null;

			for (int i = 0; i < SortExpressions.Count; i++)
			{
				if (res == null)
				{
					res = SortExpressions[i].Apply(input);
				}
				else
				{
					res = SortExpressions[i].Apply(res, true);
				}
			}

			return res;
		}

		/// <summary>
		/// Picks one filter source: the FilterExpression argument, otherwise FilterFields with
		/// FilterValues, otherwise the relation filter to the parent list alone. The relation
		/// filter is ANDed into whichever source is used unless DisableRelationalFilters is set.
		/// The out parameter receives the filter object used for cache keys.
		/// </summary>
		private Func<CMSListContent, bool> BuildFilter(out IAMFilter filter)
		{
			filter = null;
			CMSList cmsList = CMSList;
			ApplicationItem appItem = ApplicationItem;

			if (appItem == null || cmsList == null)
			{
				Log.Info("Missing appitem or cmslist.");
				return null;
			}

			var relationFilter = appItem.GetFilterForRelatedParent();
			if (appItem.GetArgument(DisableRelationalFilterArgument, false))
			{
				Log.Debug("Relational filters are disabled, probably to fix a legacy incorrect foreign key");
				relationFilter = null;
			}
			var fe = ApplicationItem["FilterExpression"];
			if (!string.IsNullOrWhiteSpace(fe))
			{
				// A value matching the lookup-parameter pattern is replaced by that parameter's
				// value before it is parsed.
				if (WSInputParameter.LookupParameterRegex.IsMatch(fe))
				{
					fe = WSInputParameter.GetParameterValue(fe, null).ToString();
				}

				var primaryFilter = AMFilterParser.Parse(cmsList, fe);

				filter = primaryFilter;

				if (!Global.DBBool(appItem[DisableRelationalFilterArgument]) && relationFilter != null)
				{
					AMFilter res = new AMFilter(cmsList, AMFilter.LogicOperator.And);
					res.Add(primaryFilter);
					res.Add(relationFilter);
					filter = res;
				}
				return filter.Function;
			}

			string filterFields = appItem["FilterFields"] ?? string.Empty;

			if (string.IsNullOrEmpty(filterFields))
			{
				if (relationFilter != null)
				{
					filter = relationFilter;
					return relationFilter.Function;
				}
				return null;
			}
			string filterValues = appItem["FilterValues"] ?? string.Empty;

			// Fields and values are paired by position: FilterFields "type||state" with
			// FilterValues "A||open" gives type = A AND state = open. Unequal counts log a warning
			// and apply no filter at all, not even the relation filter.
			string[] filterFieldList = filterFields.Split(new[] { "||" }, StringSplitOptions.None);
			string[] filterValuesList = filterValues.Split(new[] { "||" }, StringSplitOptions.None);

			if (filterFieldList.Length != filterValuesList.Length)
			{
				Log.Warning("The specified number of filters do not match the number of values");
				return null;
			}

			AMFilter res2 = new AMFilter(cmsList, AMFilter.LogicOperator.And);

			for (int i = 0; i < filterFieldList.Length; i++)
			{
				res2.AddFilter(filterFieldList[i], AMFilter.Operator.Equals, filterValuesList[i]);
			}

			if (relationFilter != null)
			{
				res2.Add(relationFilter);
			}

			filter = res2;
			return res2.Function;
		}


		/// <summary>
		/// Identifies a chain of filters in the result cache. The hash is recomputed on every
		/// change, and Equals compares only that combined hash.
		/// </summary>
		[DebuggerDisplay("Has: {hashCode}")]
		internal class DLFilterCacheKey
		{
			private List<IAMFilter> filters;
			private int hashCode;
			private readonly object syncRoot = new object();

			public DLFilterCacheKey()
			{
				filters = new List<IAMFilter>();
			}

			/// <summary>
			/// Copies the other key's filters so that later AddFilter calls extend the copy, not a
			/// key already stored in the cache.
			/// </summary>
			public DLFilterCacheKey(DLFilterCacheKey other) : this()
			{
				lock (syncRoot)
				{
					this.filters.AddRange(other.filters);
					CalculateHash();
				}
			}

			/// <summary>
			/// Rejects a null filter and returns this for chaining.
			/// </summary>
			internal DLFilterCacheKey AddFilter(IAMFilter filter)
			{
				Arg.NotNull("filter", filter);

				lock (syncRoot)
				{
					filters.Add(filter);
					CalculateHash();
				}

				return this;
			}

			private void CalculateHash()
			{
				lock (syncRoot)
				{
					var s = new int[filters.Count];

					for (int i = 0; i < filters.Count; i++)
					{
						s[i] = filters[i].GetHashCode();
					}

					hashCode = HashHelper.CombineHash(s);
				}
			}

			public override int GetHashCode()
			{
				lock (syncRoot)
				{
					return hashCode;
				}
			}

			public override bool Equals(object obj)
			{
				DLFilterCacheKey d = obj as DLFilterCacheKey;

				if (d == null)
				{
					return false;
				}

				lock (syncRoot)
				{
					return d.hashCode.Equals(hashCode);
				}
			}

			public override string ToString()
			{
				lock (syncRoot)
				{
					return hashCode.ToString();
				}
			}
		}

		#region IDataSource compatibility

		[Obsolete("Not supported anymore, only for older components", true)]
		public NetworkRequest Request
		{
			get { return null; }
			set { }
		}

		public ApplicationItem ApplicationItem { get; set; }

		#endregion

		/// <summary>
		/// Drops stored filter results and the search shortcut; the resolved list and the sort
		/// expressions are kept.
		/// </summary>
		internal void ClearCache()
		{
			cachedFilters.Clear();
			lastSearchResult = null;
		}
	}
}
