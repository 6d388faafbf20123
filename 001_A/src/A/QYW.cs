/*
 * Holds a list's raw data object and turns it on demand into filtered, de-duplicated, sorted and
 * grouped results. EDW drives the pipeline. VWW applies the relational, requested, search,
 * additional and favorite filters in that order, ApplyDistinct drops items with repeated
 * DistinctField values, JWW sorts with order-by steps built lazily from the strings passed to IDW,
 * and RWW splits the result into groups that EDW then orders. Intermediate filter results are
 * cached in a dictionary keyed by FilterKey, the chain of filters applied so far. Assigning a
 * different DataObject clears that cache and the cached cast.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.Linq;
	using Pelvedor;
	
	using Pelvedor.DataModel;
	using Pelvedor.Webservice;
    /// <summary>
    ///     Base implementation for lists in Pelvedor.
    /// </summary>
    /// <remarks>
    ///     Provides filtering, sorting and grouping of a list's data. Custom lists should derive this class.
    /// </remarks>
#pragma warning disable CA1063
    internal class QYW : RLE, YOE
	{
        /// <summary>
        /// When this key is present and value is legal JSON (representing a boolean) all relational filters created behind
        /// the curtains for this DataList instance will be ignored.
        /// </summary>
        internal const string CUE = "DisableRelationalFilters";

#pragma warning disable CA1008
		internal QYW()
		{
			// The cache maps a filter chain to the sequence that chain produced, so repeated EDW
			// calls with unchanged filters reuse earlier stages.
			_allCollectedData = new Dictionary<FilterKey, IEnumerable<CMSListContent>>();
		}
#pragma warning restore CA1008

		/// <inheritdoc />
		 public virtual bool CanRefresh
		{
			// The base list always allows refresh; derived lists may override this.
			get { return true; }
		}

        /// <inheritdoc />
		 public virtual DateTime CJW
        {
            get { return DateTime.MinValue; }
        }

		/// <inheritdoc />
		 public virtual object DataObject
		{
			get
			{
				lock (_lockObject)
				{
					return _data;
				}
			}
			set
			{
#pragma warning disable MA0041
				lock (_lockObject)
#pragma warning restore MA0041
				{
					// Assigning the same reference returns early, so caches built for the current
					// data survive a redundant set.
					if (_data == value)
					{
						return;
					}
					_data = value;
					// The cast, the last search result and every cached filter stage belong to the
					// old data, so all three are dropped together.
					_list = null;
					_cachedFilter = null;
					_allCollectedData.Clear();
				}
			}
		}

        /// <summary>
        /// Converts and returns the <see cref="DataObject" /> to a <see cref="VRE" /> instance.
        /// </summary>
        /// <seealso cref="DataObject" />
		internal VRE TDW
		{
			get
			{
				lock (_lockObject)
				{
					if (_list == null)
					{
						// The as-cast yields null when DataObject is not a VRE; _list then stays
						// null, the cast is retried on each read, and EDW returns null.
						_list = (DataObject as VRE);
					}
					return _list;
				}
			}
		}

        /// <summary>
        /// The search filter to be applied when performing a <see cref="EDW" />.
        /// </summary>
		internal OTE SearchFilter
		{
			get { return _searchFilter; }
			set { _searchFilter = value; }
		}

        /// <summary>
        /// A filter that is to always be applied to a list instance to limit its results, regardless of other filters applied.
        /// </summary>
		internal Func<CMSListContent, bool> AdditionalFilter
		{
			get { return _additionalFilter; }
			set { _additionalFilter = value; }
		}

        /// <summary>
        /// A group by expression to provide named groups from the results in a list's data object. Can be used to create a nested list.
        /// </summary>
		internal Func<CMSListContent, string> GroupByExpression
		{
			get { return _groupByExpression; }
			set { _groupByExpression = value; }
		}

        /// <summary>
        /// A sort expression to sort <see cref="GroupByExpression">grouping</see> results.
        /// </summary>
		internal Func<IGrouping<string, CMSListContent>, object> SortGroupsExpression
		{
			get { return _sortGroupsExpression; }
			set { _sortGroupsExpression = value; }
		}

        /// <summary>
        /// Show only the results that match the favorite filter.
        /// </summary>
		internal bool ShowOnlyFavorites
		{
			get { return _showOnlyFavorites; }
			set { _showOnlyFavorites = value; }
		}

        /// <summary>
        /// The list's collected results without grouping.
        /// </summary>
		internal virtual IList<CMSListContent> UnGroupedResult { get; private set; }

        /// <summary>
        /// Filter a list based on its <see cref="CMSListContent.GetValue" /> based on this field
        /// <para>
        /// Filtered list will not show two items that have same value for this field
        /// </para>
        /// </summary>
		internal string DistinctField
		{
			get { return _distinctField; }
			set { _distinctField = value; }
		}

        /// <summary>
        /// A collection of <see cref="ZBE{I}">order by configurations</see> that specifies the results ordering.
        /// </summary>
		internal Collection<ZBE<CMSListContent>> OrderByCollection
		{
			get
			{
				lock (_lockObject)
				{
					if (_orderBy == null)
					{
						BuildOrderBy();
					}
					return _orderBy;
				}
			}
		}

        /// <inheritdoc />
		public virtual event JLE WVE;

        /// <inheritdoc />
		public virtual event VAE VVE;

        /// <inheritdoc />
		public virtual event Action JVE;

        /// <inheritdoc />
		public virtual event Action KVE;

        /// <inheritdoc />
		public virtual void IDW(string[] sortOrder)
		{
#pragma warning disable MA0041
			lock (_lockObject)
#pragma warning restore MA0041
			{
				// Discarding the built collection makes the next OrderByCollection read rebuild it
				// from the new strings; a null sortOrder rebuilds to an empty collection, so JWW
				// does not sort.
				_sortOrder = sortOrder;
				_orderBy = null;
			}
		}

		/// <summary>
		/// When _list is known and DJW.NK finds a field type, the sort key is the value converted
		/// by that type and fieldType.asd() is passed along; otherwise items sort on the raw
		/// GetValue result. This reads _list directly, so before TDW has run it always takes the
		/// raw-value path.
		/// </summary>
		internal ZBE<CMSListContent> CreateOrderBy(DAE direction, string fieldName)
		{
			if (_list != null)
			{
				DJW fieldType = DJW.NK(_list, fieldName);
				if (fieldType != null)
				{
					return new ZBE<CMSListContent>(direction, i => fieldType.NK(i.GetValue(fieldName)), fieldType.asd());
				}
			}
			return new ZBE<CMSListContent>(direction, i => i.GetValue(fieldName));
		}

		/// <summary>
		/// Each sort string is "Field" or "Field DIR", where DIR is ASC or DESC in any case; for
		/// example {"Name", "Date desc"} gives Name ascending, then Date descending. Splitting is
		/// on single spaces after an outer trim, so "Date  desc" yields three parts and is skipped
		/// without a log entry.
		/// </summary>
		protected void BuildOrderBy()
		{
			// The empty collection is assigned before the loop, so the OrderByCollection reads
			// inside it see a non-null field and do not call BuildOrderBy again; the lock they
			// take is already held by this thread, so the reads can re-enter it.
			_orderBy = new Collection<ZBE<CMSListContent>>();
			if (_sortOrder == null)
			{
				return;
			}
			foreach (string step in _sortOrder)
			{
				string[] orderField = step.Trim().Split(' ');
				if (orderField.Length == 1)
				{
					OrderByCollection.Add(CreateOrderBy(DAE.Ascending, orderField[0]));
					continue;
				}
				if (orderField.Length == 2)
				{
					string direction = orderField[1].ToUpper();
					if (direction.Equals("ASC"))
					{
						OrderByCollection.Add(CreateOrderBy(DAE.Ascending, orderField[0]));
						continue;
					}
					if (direction.Equals("DESC"))
					{
						OrderByCollection.Add(CreateOrderBy(DAE.Descending, orderField[0]));
						continue;
					}
					// Only a two-part entry with an unknown direction is logged; entries of any
					// other length are ignored.
					MV.G("BuildOrderBy - Field direction is not correct: \"{0}\"", new object[] { step });
				}
			}
		}

		public virtual void YS(bool flag = false)
		{
		}

		/// <inheritdoc />
		public virtual bool XJW<I>(out IList<I> results)
		{
			// The base list never supplies typed results; it returns false with a null list.
			results = null;
			return false;
		}

        /// <summary>
        /// Performs the filtering and sorting on the results and returns the result.
        /// </summary>
        /// <returns>The collected data, based on it's current configuration.</returns>
		internal virtual IEnumerable<IGrouping<string, CMSListContent>> EDW()
		{
#pragma warning disable MA0041
			// The whole pipeline runs under the lock that also guards DataObject and the sort
			// order, so those cannot change partway through one run.
			lock (_lockObject)
#pragma warning restore MA0041
			{
				VRE list = TDW;
				if (list == null)
				{
					return null;
				}
				IList<CMSListContent> filteredData = VWW(list);
				filteredData = ApplyDistinct(filteredData);
				// The sorted but ungrouped list is kept as a side effect, so callers can read it
				// after EDW returns.
				UnGroupedResult = JWW(filteredData);
				IEnumerable<IGrouping<string, CMSListContent>> result = RWW(UnGroupedResult);
				if (result != null)
				{
					// Without a group-by expression there is one group with a null key, so this
					// ordering leaves the result unchanged.
					if (SortGroupsExpression != null)
					{
						result = result.OrderBy(SortGroupsExpression);
					}
					else
					{
						result = result.OrderBy(i => i.Key);
					}
				}
				return result;
			}
		}

		private IList<CMSListContent> ApplyDistinct(IList<CMSListContent> list)
		{
			// A null or empty DistinctField skips de-duplication; otherwise each item's value for
			// that field is the key passed to FTE.I.
			if (string.IsNullOrEmpty(DistinctField))
			{
				return list;
			}
			return FTE.I<CMSListContent, object>(list, GetDistinctValue).ToList();
		}

		/// <summary>
		/// With no group-by expression, all items go into one group with a null key. Otherwise
		/// GroupBy keeps the order in which keys first appear and the item order inside each group,
		/// so the JWW sort survives; items keyed "A","B","A" give group A with two items, then
		/// group B with one.
		/// </summary>
		protected virtual IEnumerable<IGrouping<string, CMSListContent>> RWW(IList<CMSListContent> data)
		{
			RCE.I("RWW(data)", data);
			List<IGrouping<string, CMSListContent>> result = new List<IGrouping<string, CMSListContent>>();
			Func<CMSListContent, string> groupBy = GroupByExpression;
			if (groupBy == null)
			{
				result.Add(
					new Grouping(data)
					{
						Key = null
					});
				return result;
			}
			IEnumerable<IGrouping<string, CMSListContent>> groupedData = data.GroupBy(groupBy);
			result.AddRange(
                groupedData.Select(i => new Grouping(i.ToList())
                {
                        Key = i.Key
                }));
			return result;
		}

		/// <summary>
		/// Being a List as well as an IGrouping lets groups be indexed and counted, and lets the
		/// key be assigned after construction.
		/// </summary>
		internal sealed class Grouping : List<CMSListContent>, IGrouping<string, CMSListContent>
		{
			private string _key;

#pragma warning disable CA1062
#pragma warning disable AvoidConstructorOverloads
            public Grouping(IEnumerable<CMSListContent> items)
#pragma warning restore AvoidConstructorOverloads
			{
				base.AddRange(items);
			}
#pragma warning restore CA1062

			public string Key
			{
				get
				{
					return _key;
				}
				set
				{
					_key = value;
				}
			}
		}

		/// <summary>
		/// Each stage extends the filter chain in the key and reuses a cached sequence when the
		/// same chain was seen before. The relational, requested and favorite stages cache lazy
		/// Where sequences, while the search stage caches a materialized list.
		/// </summary>
		protected virtual IList<CMSListContent> VWW(IEnumerable<CMSListContent> data)
		{
			RCE.I("VWW(data)", data);
			FilterKey key = new FilterKey();
			IEnumerable<CMSListContent> items = data;
			HHE matchFilter = null;
			// matchFilter receives the relational filter, or null, so the requested stage can
			// combine with it.
			Func<CMSListContent, bool> relationalMatch = CreateRelationalFilter(out matchFilter);
			if (relationalMatch != null)
			{
				key.Append(matchFilter);
				if (_allCollectedData.ContainsKey(key))
				{
					items = _allCollectedData[key];
				}
				else
				{
					items = items.Where(relationalMatch);
					_allCollectedData[key] = items;
				}
			}
			// The requested filter is combined with the relational one when both exist; if no
			// requested filter is built, matchFilter keeps its previous value.
			Func<CMSListContent, bool> requestedMatch = CreateRequestedFilter(matchFilter, out matchFilter);
			if (requestedMatch != null)
			{
				// The key is copied before appending because the earlier instance may already be a
				// dictionary key, and changing it in place would change its stored hash.
				key = new FilterKey(key);
				key.Append(matchFilter);
				if (_allCollectedData.ContainsKey(key))
				{
					items = _allCollectedData[key];
				}
				else
				{
					items = items.Where(requestedMatch);
					_allCollectedData[key] = items;
				}
			}
			key = new FilterKey(key);
			OTE searchFilter = SearchFilter;
			if (searchFilter.SearchFilter != null)
			{
				key.Append(searchFilter.SearchFilter);
				string searchText = searchFilter.SearchPhrase();
                if (_allCollectedData.ContainsKey(key))
                {
                    items = _allCollectedData[key];
                }
                else
                {
                    // Incremental search narrows the previous result when the new text is the old
                    // text plus one character; for example "app" then "appl" filters from the
                    // "app" matches. Any other change discards the remembered result.
                    if (_cachedFilter != null)
                    {
                        string cachedFilter = _cachedFilter.Value.Key;
                        if (!string.IsNullOrEmpty(cachedFilter) && !string.IsNullOrEmpty(searchText)
                            && searchText.Length == cachedFilter.Length + 1 && searchText.StartsWith(cachedFilter))
                        {
                            items = _cachedFilter.Value.Value;
                        }
                        else
                        {
                            _cachedFilter = null;
                        }
                    }
                    items = items.Where(searchFilter.SearchFilter.U);
                    _allCollectedData[key] = items.ToList();
                    _cachedFilter = new KeyValuePair<string, IEnumerable<CMSListContent>>(searchText, items);
                }
            }
			// The additional filter is applied on every call and is not recorded in the key or the
			// cache.
			Func<CMSListContent, bool> additionalFilter = AdditionalFilter;
			if (additionalFilter != null)
			{
				items = items.Where(additionalFilter);
			}
			if (ShowOnlyFavorites)
			{
				// The favorite filter is built once, from TDW and the "favorite" field, and reused
				// on later calls.
				if (_favoriteFilter == null)
				{
					_favoriteFilter = new THE(TDW).W("favorite");
				}
				key = new FilterKey(key);
				key.Append(_favoriteFilter);
				if (_allCollectedData.ContainsKey(key))
				{
					items = _allCollectedData[key];
				}
				else
				{
					items = items.Where(_favoriteFilter.U);
					_allCollectedData[key] = items;
				}
			}
			// The result is materialized here, so the lazy cached sequences are enumerated on
			// every call.
			return items.ToList();
		}

		private Func<CMSListContent, bool> CreateRequestedFilter(HHE additionalFilter, out HHE matchWith)
		{
			// It returns null and leaves matchWith equal to the incoming filter when there is no
			// data, no "PelveDor-Filter" argument, a blank value, or THE.W builds nothing.
			matchWith = additionalFilter;
			VRE list = TDW;
			FQE applicationData = ApplicationItem;
			if (applicationData == null || list == null)
			{
				MV.IE("CreateRequestedFilter - returning as data source is null", Array.Empty<object>());
				return null;
			}
			if (applicationData.Arguments.ContainsKey("PelveDor-Filter"))
			{
				string filterField = BTE.I<string>(ApplicationItem, "PelveDor-Filter", string.Empty);
				if (!string.IsNullOrWhiteSpace(filterField))
				{
					HHE requestedFilter = THE.W(list, filterField);
					if (requestedFilter != null)
					{
						// Both filters go into one WPE in mode IPE.I, and that combined filter
						// becomes the new stage's identity.
						if (additionalFilter != null)
						{
							WPE filter = new WPE(list, WPE.IPE.I);
							filter.Add(additionalFilter);
							filter.Add(requestedFilter);
							matchWith = filter;
							return matchWith.U;
						}
						else
						{
							matchWith = requestedFilter;
							return matchWith.U;
						}
					}
				}
			}
			return null;
		}

		protected virtual IList<CMSListContent> JWW(IEnumerable<CMSListContent> data)
		{
			RCE.I("JWW(data)", data);
			// Without order-by steps the data is only copied into a list, keeping the filtered
			// order.
			if (OrderByCollection.Count > 0)
				return ApplyOrdering(data).ToList();
			else
				return data.ToList();
		}

		/// <summary>
		/// It is called only when at least one step exists, so result is non-null on return. The
		/// first step orders the raw data, and each later step is chained onto the ordering built
		/// so far.
		/// </summary>
		private IOrderedEnumerable<CMSListContent> ApplyOrdering(IEnumerable<CMSListContent> data)
		{
			RCE.I("ApplyOrdering(data)", data);
			IOrderedEnumerable<CMSListContent> result = null;
			int order = 0;
			while (order < OrderByCollection.Count)
			{
				if (result == null)
				{
					result = OrderByCollection[order].J(data);
				}
				else
				{
					result = OrderByCollection[order].J(result, true);
				}
				order++;
			}
			return result;
		}

        /// <summary>
        /// Creates a matching filter from the information stored in <see cref="QYW.ApplicationItem" />. 
        /// </summary>
		private Func<CMSListContent, bool> CreateRelationalFilter(out HHE genratedFilter)
		{
			// There are three branches. A non-blank Origin builds a filter from that identifier.
			// Otherwise, comma lists in FilterFields and FilterValues are paired by index; for
			// example "Type,City" with "A,B" gives Type→A and City→B. With neither, the relational
			// filter alone is used. The relational filter is added in each branch when it exists
			// and is not disabled.
			genratedFilter = null;
			VRE list = TDW;
			FQE applicationData = ApplicationItem;
			if (applicationData == null || list == null)
			{
				MV.IE("CreateRelationalFilter - returning as data source is null", Array.Empty<object>());
				return null;
			}
			HHE relationalFilter = Pelvedor.Widgets.DataList.DLExtensions.I(applicationData);
			// DisableRelationalFilters read as true discards the relational filter for every
			// branch below.
			if (BTE.I<bool>(applicationData, "DisableRelationalFilters", false))
			{
				MV.G("CreateRelationalFilter - relational filters are disabled", Array.Empty<object>());
				relationalFilter = null;
			}
			string dataIdentifier = ApplicationItem["Origin"];
			if (!string.IsNullOrWhiteSpace(dataIdentifier))
			{
				// An Origin matching the WSInputParameter.I pattern is resolved through
				// WSInputParameter.Q before the filter is built.
				if (WSInputParameter.I.IsMatch(dataIdentifier))
				{
					dataIdentifier = WSInputParameter.Q(dataIdentifier, null).ToString();
				}
				HHE identifierFilter = THE.W(list, dataIdentifier);
				genratedFilter = identifierFilter;
				// Combining with the relational filter in this branch also requires HW.H on the
				// same argument to return false.
				if (!HW.H(applicationData[CUE]) && relationalFilter != null)
				{
					WPE filter = new WPE(list, WPE.IPE.I);
					filter.Add(identifierFilter);
					filter.Add(relationalFilter);
					genratedFilter = filter;
				}
				// THE.W may produce no filter; without the relational filter combined in, no
				// relational stage runs.
				if (genratedFilter == null)
				{
					return null;
				}
				return genratedFilter.U;
			}
			string fields = applicationData["FilterFields"] ?? string.Empty;
			if (string.IsNullOrEmpty(fields))
			{
				if (relationalFilter != null)
				{
					genratedFilter = relationalFilter;
					return relationalFilter.U;
				}
				return null;
			}
            string fieldvalues = applicationData["FilterValues"] ?? string.Empty;
			string[] fieldNames = fields.Split(new[] { "," }, StringSplitOptions.None);
			// Splitting an empty string yields one empty element, so FilterFields "Type" with no
			// FilterValues pairs Type with an empty value instead of failing the count check.
			string[] values = fieldvalues.Split(new[] { "," }, StringSplitOptions.None);
			if (fieldNames.Length != values.Length)
			{
				MV.C("CreateRelationalFilter - metadata fields and values are not in order for indexer to create filter.", Array.Empty<object>());
				return null;
			}
			WPE filter2 = new WPE(_list, WPE.IPE.I);
			for (int index = 0; index < fieldNames.Length; index++)
			{
				filter2.Y(fieldNames[index], WPE.YHE.I, values[index]);
			}
			if (relationalFilter != null)
			{
				filter2.Add(relationalFilter);
			}
			genratedFilter = filter2;
			return filter2.U;
		}

        /// <seealso cref="EDW" />
		[Obsolete("Not supported anymore, only for older components", true)]
		public HSE Request
		{
			// Obsolete as an error: the getter returns null and the setter ignores its value.
			get { return null; }
			set { }
		}

        /// <inheritdoc />
        public FQE ApplicationItem
		{
			get { return _applicationData; }
			set
			{
				_applicationData = value;
			}
		}

        /// <summary>
        /// Resets the current state of the list, clearing all caches and any intermediary partial collected data.
        /// </summary>
		internal void HDW()
		{
			// Data, sort order and filter settings are left as they are; the next EDW recomputes
			// every stage.
			_allCollectedData.Clear();
			_cachedFilter = null;
		}

        /// <summary>
        /// Returns the <see cref="DistinctField">distinct item</see> from the supplied <see cref="CMSListContent" /> object.
        /// </summary>
		private object GetDistinctValue(CMSListContent item)
		{
			return item.GetValue(DistinctField);
		}

		/// <summary>
		/// Identifies a filter chain by the ordered filters appended to it. The hash is recomputed
		/// after every change, and Equals compares only the stored hash values.
		/// </summary>
		[DebuggerDisplay("Has: {hashCode}")]
		internal sealed class FilterKey
		{
			private readonly object _lock = new object();

			private List<HHE> _filters;

			private int hashCode;

#pragma warning disable CA1008
			public FilterKey()
			{
				_filters = new List<HHE>();
			}
#pragma warning restore CA1008

#pragma warning disable CA1062
            /// <summary>
            /// Copies the other key's filters so this key can be extended without altering one
            /// already used in the cache.
            /// </summary>
            public FilterKey(FilterKey other)
                : this()
			{
#pragma warning disable MA0041
				lock (_lock)
#pragma warning restore MA0041
				{
					_filters.AddRange(other._filters);
					ComputeHash();
				}
			}
#pragma warning restore CA1062

            internal FilterKey Append(HHE filter)
			{
				RCE.I("filter", filter);
#pragma warning disable MA0041
				lock (_lock)
#pragma warning restore MA0041
				{
					_filters.Add(filter);
					ComputeHash();
				}
				return this;
			}

			/// <summary>
			/// Each filter's hash is passed to OCE.I in append order, so the same filters in a
			/// different order give a different array.
			/// </summary>
			private void ComputeHash()
			{
#pragma warning disable MA0041
				lock (_lock)
#pragma warning restore MA0041
				{
					int[] item = new int[_filters.Count];
					for (int i = 0; i < _filters.Count; i++)
					{
						item[i] = _filters[i].GetHashCode();
					}
					hashCode = OCE.I(item);
				}
			}

			public override int GetHashCode()
			{
#pragma warning disable MA0041
				lock (_lock)
#pragma warning restore MA0041
				{
					return hashCode;
				}
			}

			public override bool Equals(object obj)
			{
#pragma warning disable CA1062
				if (!(obj is FilterKey otherobj))
#pragma warning restore CA1062
				{
					return false;
				}
#pragma warning disable MA0041
				lock (_lock)
#pragma warning restore MA0041
				{
					return otherobj.hashCode.Equals(hashCode);
				}
			}

			public override string ToString()
			{
#pragma warning disable MA0041
				lock (_lock)
#pragma warning restore MA0041
				{
					return hashCode.ToString();
				}
			}
		}

		private readonly object _lockObject = new object();

		private object _data;

		/// <summary>
		/// Cached VRE cast of _data, reset whenever DataObject changes.
		/// </summary>
		private VRE _list;

		private HHE _favoriteFilter;

		private Collection<ZBE<CMSListContent>> _orderBy;

		private Dictionary<FilterKey, IEnumerable<CMSListContent>> _allCollectedData;

		/// <summary>
		/// The last search text and its filtered sequence, used for incremental narrowing; null
		/// when there is nothing to narrow from.
		/// </summary>
		private KeyValuePair<string, IEnumerable<CMSListContent>>? _cachedFilter;

		private string[] _sortOrder;

		private OTE _searchFilter;

		private Func<CMSListContent, bool> _additionalFilter;

		private Func<CMSListContent, string> _groupByExpression;

		private Func<IGrouping<string, CMSListContent>, object> _sortGroupsExpression;

		private bool _showOnlyFavorites;

		private string _distinctField;

		private FQE _applicationData;
	}
#pragma warning restore CA1063
}
