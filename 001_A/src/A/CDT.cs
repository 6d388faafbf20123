/*
 * Serves list data to a data list widget. A loosely typed data object is cast to a collection of
 * entries, and each Filter call then filters, deduplicates, sorts and groups those entries.
 * Filtering runs in fixed stages: the relational data filter from the application item, an
 * optional relation named by the DisableRelationalFilters argument, the search filter, the
 * additional delegate, and finally favorites. The results of the filter-object stages are cached
 * in a dictionary keyed by a StateKey built from the filter objects in effect. Replacing the data
 * object, or calling resetFilterResult, drops those caches, and one lock object guards the data,
 * the cast and the parsed sort list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;

namespace A
{
    /// <summary>
    /// Implements IDataProvider on top of RequestBase; ApplicationItem supplies the Filter,
    /// DistinctKey, DistinctEquals, ShowOnlyOwnMessages and DisableRelationalFilters settings that
    /// are read during filtering.
    /// </summary>
    class CDT : RequestBase, IDataProvider
    {
        /// <summary>
        /// Argument key on the application item; when it is present with a non-blank value,
        /// getCurrentAdditionalFilteringExpression parses that value into an extra equality
        /// relation.
        /// </summary>
        internal const string DisableFilterPath = "DisableRelationalFilters";

        /// <summary>
        /// Synchronization object
        /// </summary>
        readonly object _syncRoot = new object();

        /// <summary>
        /// The data object.
        /// </summary>
        object _data;

        /// <summary>
        /// Filtered results, keyed by the filters that were in effect.
        /// </summary>
        Dictionary<StateKey, IEnumerable<CMSListContent>> _tempStates;

        /// <summary>
        /// Holds the phrase and the lazy result of the last search that was actually evaluated
        /// rather than served from the cache. A following phrase that only appends one character
        /// narrows this result instead of the full input.
        /// </summary>
        KeyValuePair<string, IEnumerable<CMSListContent>>? _lastSearchState;

        /// <summary>
        /// Cached TUH view of DataObject, reset when the data object is replaced. While the cast
        /// fails it stays null, so every read tries the cast again.
        /// </summary>
        TUH _casted = null;

        /// <summary>
        /// Raw sort specifications as given to DistinctOn, such as "Name" or "Date desc".
        /// </summary>
        string[] _sortedCollection;
        /// <summary>
        /// Parsed form of _sortedCollection; SortedCollection builds it lazily and DistinctOn
        /// resets it to null.
        /// </summary>
        Collection<UZH<CMSListContent>> _translated;

        /// <summary>
        /// Search input. innerFilter dereferences it without a null check, so it must be set before
        /// Filter runs.
        /// </summary>
        CJH _searchInput;
        /// <summary>
        /// Predicate applied after the search stage. Its results are never cached, because StateKey
        /// records only VPH filter objects and not delegates.
        /// </summary>
        private Func<CMSListContent, bool> _additionalFilter;

        /// <summary>
        /// Computes the group key for each entry; when it is null, all entries fall into one group
        /// with a null key.
        /// </summary>
        private Func<CMSListContent, string> GroupByExpression_;

        /// <summary>
        /// Optional ordering for groups; without it, groups are ordered by their string key.
        /// </summary>
        private Func<IGrouping<string, CMSListContent>, object> _sortGroupsExpression;

        private bool _showOnlyFavorites;

        /// <summary>
        /// Holds the filtered, distinct and sorted entries before grouping. It is set by each
        /// Filter call that finds a castable data object.
        /// </summary>
        private IList<CMSListContent> _unGroupedResult;

        /// <summary>
        /// Field whose value decides duplicates; a null or empty value disables the distinct step.
        /// </summary>
        string distinctField_;

        /// <summary>
        /// Favorites relation, built once on first use. Replacing DataObject does not reset it, so
        /// it stays built on the data object that was current when it was created.
        /// </summary>
        VPH _favoritesFilter = null;

        internal CDT()
        {
            // The cache exists from construction, so the DataObject setter and resetFilterResult
            // can clear it without a null check.
            this._tempStates = new Dictionary<StateKey, IEnumerable<CMSListContent>>();
        }

        #region IPullToRefresh

        public virtual bool CanRefresh
        {
            get { return true; }
        }

        public virtual DateTime LastUpdated
        {
            get { return DateTime.MinValue; }
        }

        #endregion 

        #region IDataProvider

        /// <summary>
        /// Gets or sets the data object.
        /// </summary>
        public virtual object DataObject
        {
            get
            {
                Monitor.Enter(this._syncRoot);
                try
                {
                    return this._data;
                }
                finally
                {
                    Monitor.Exit(this._syncRoot);
                }
            }
            set
            {
                Monitor.Enter(this._syncRoot);
                try
                {
                    // Only a different reference resets state; assigning the same object again
                    // keeps the cast and the cached filter results.
                    if (this._data != value)
                    {
                        this._data = value;
                        // The cast, the last search and all cached stage results were computed
                        // from the old object, so all of them are discarded together.
                        this._casted = null;

                        this._lastSearchState = null;
                        this._tempStates.Clear();
                    }
                }
                finally
                {
                    Monitor.Exit(this._syncRoot);
                }
            }
        }

        /// <summary>
        /// Casts DataObject to TUH lazily under the lock. The nested DataObject read takes the same
        /// lock again, which Monitor allows for the thread that already owns it.
        /// </summary>
        internal TUH CastedDataObject
        {
            get
            {
                Monitor.Enter(this._syncRoot);
                try
                {
                    if (this._casted == null)
                    {
                        this._casted = this.DataObject as TUH;
                    }

                    return this._casted;
                }
                finally
                {
                    Monitor.Exit(this._syncRoot);
                }
            }
        }

        internal CJH SearchFilter
        {
            get
            {
                return this._searchInput;
            }
            set
            {
                this._searchInput = value;
            }
        }

        internal Func<CMSListContent, bool> AdditionalFilter
        {
            get
            {
                return this._additionalFilter;
            }
            set
            {
                this._additionalFilter = value;
            }
        }

        internal Func<CMSListContent, string> GroupByExpression
        {
            get
            {
                return this.GroupByExpression_;
            }
            set
            {
                this.GroupByExpression_ = value;
            }
        }

        internal Func<IGrouping<string, CMSListContent>, object> SortGroupsExpression
        {
            get
            {
                return this._sortGroupsExpression;
            }
            set
            {
                this._sortGroupsExpression = value;
            }
        }

        internal bool ShowOnlyFavorites
        {
            get
            {
                return this._showOnlyFavorites;
            }
            set
            {
                this._showOnlyFavorites = value;
            }
        }

        internal virtual IList<CMSListContent> UnGroupedResult
        {
            get
            {
                return this._unGroupedResult;
            }
            private set
            {
                this._unGroupedResult = value;
            }
        }

        internal string DistinctField
        {
            get { return this.distinctField_; }
            set { this.distinctField_ = value; }
        }

        /// <summary>
        /// Gets or sets a value to use as default sorted collection.
        /// </summary>
        internal Collection<UZH<CMSListContent>> SortedCollection
        {
            get
            {
                Monitor.Enter(this._syncRoot);
                try
                {
                    // The parsed sort list is built on the first read and reused until DistinctOn
                    // clears it.
                    if (this._translated == null)
                    {
                        this.setSortedCollection();
                    }

                    return this._translated;
                }
                finally
                {
                    Monitor.Exit(this._syncRoot);
                }
            }
        }

        #endregion

        #region IValueProvider

        /// <summary>
        /// Occurs when a change has ocurred in the value provider that has changed the available values.
        /// </summary>
        public virtual event ValueProviderChanged ValuesChanged;

        /// <summary>
        /// Occurs when a value has changed.
        /// </summary>
        public virtual event ValueChanged ValueChanged;

        /// <summary>
        /// Called when a group is added.
        /// </summary>
        public virtual event Action GroupAdded;

        /// <summary>
        /// Called when a group is removed.
        /// </summary>
        public virtual event Action GroupRemoved;

        /// <summary>
        /// Sets the sort expressions to apply.
        /// </summary>
        public virtual void DistinctOn(string[] sortedCollection)
        {
            lock (this._syncRoot)
            {
                this._sortedCollection = sortedCollection;
                // Clearing the parsed list makes the next SortedCollection read rebuild it from
                // the new specifications.
                this._translated = null;
            }
        }

        /// <summary>
        /// Builds one sort step for a field. When the cast data reports a result type for the
        /// field, values are parsed from their formatted form and compared with that type's
        /// comparison; otherwise the raw values are compared.
        /// </summary>
        internal UZH<CMSListContent> getSorting(AKH direction, string fieldName)
        {
            // Reads the cached cast directly without triggering it. Filter reads CastedDataObject
            // before sorting, so a successful cast is available here during Filter.
            var q = this._casted;
            if (q != null)
            {
                if (QueryTranslator.GetResultType(q, fieldName) is { } type)
                {
                    return new UZH<CMSListContent>(direction, (entry) =>
                    {
                        var val = entry.GetValue(fieldName);
                        return type.ParseFormattedAs(val);
                    }, type.Comparison());
                }
            }
            return new UZH<CMSListContent>(direction, (entry) =>
            {
                var val = entry.GetValue(fieldName);
                return val;
            });
        }

        /// <summary>
        /// Parses each specification: one word sorts that field ascending, and two words take ASC
        /// or DESC in any letter case. For {"Name", "Date desc"} this yields an ascending Name step
        /// followed by a descending Date step. An unknown direction is logged and skipped; entries
        /// of three or more parts, including doubled spaces such as "Date  desc", are skipped
        /// without a log entry.
        /// </summary>
        protected void setSortedCollection()
        {
            // The collection is created before the null check, so a missing specification yields
            // an empty, non-null list and the lazy getter does not rebuild it on every read.
            this._translated = new Collection<UZH<CMSListContent>>();

            // Validate sortation
            if (this._sortedCollection == null)
            {
                return;
            }

            foreach (var item in this._sortedCollection)
            {
                var parts = item.Trim().Split(' ');

                if (parts.Length == 1)
                {
                    this._translated.Add(getSorting(AKH.Ascending, parts[0]));
                }
                else if (parts.Length == 2)
                {
                    var direction = parts[1].ToUpper();

                    if (direction.Equals("ASC"))
                    {
                        this._translated.Add(getSorting(AKH.Ascending, parts[0]));
                    }
                    else if (direction.Equals("DESC"))
                    {
                        this._translated.Add(getSorting(AKH.Descending, parts[0]));
                    }
                    else
                    {
                        Logging.Warn("Unknown sorting direction '{0}'.", item);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the values.
        /// </summary>
        public virtual void ReloadValues(bool force = false)
        {
        }

        #endregion IValueProvider

        #region ISearchableValueProvider

        /// <summary>
        /// Offers no typed search result: it always returns false with a null list.
        /// </summary>
        public virtual bool TryFilter<TSearchContext>(out IList<TSearchContext> result)
        {
            result = null;

            return false;
        }

        /// <summary>
        /// Runs the whole pipeline while holding the lock: filter, distinct, sort, group, then
        /// order the groups. When the data object does not cast to TUH it returns null and leaves
        /// UnGroupedResult as it was.
        /// </summary>
        internal virtual IEnumerable<IGrouping<string, CMSListContent>> Filter()
        {
            Monitor.Enter(this._syncRoot);
            try
            {
                var casted = this.CastedDataObject;
                if (casted == null)
                {
                    return null;
                }

                // Filter objects
                var filtered = this.innerFilter(casted);

                // Perform distinction
                filtered = this.innerDistincting(filtered);

                // UnGroupedResult is assigned before grouping, so it holds exactly the entries the
                // groups are built from.
                this.UnGroupedResult = this.innerSort(filtered);

                // Group result
                var groupedResult = this.innerGrouping(this.UnGroupedResult);

                // sort the group if needed
                if (groupedResult != null)
                {
                    if (this.SortGroupsExpression != null)
                    {
                        // OrderBy is a stable sort, so groups with equal sort keys keep the
                        // first-appearance order that GroupBy produced.
                        groupedResult = groupedResult.OrderBy(this.SortGroupsExpression);
                    }
                    else
                    {
                        // if no custom group sorting take, sort groups by key.
                        groupedResult = groupedResult.OrderBy(c => c.Key);
                    }
                }

                // Return filtered result for reuse
                return groupedResult;
            }
            finally
            {
                Monitor.Exit(this._syncRoot);
            }
        }

        /// <summary>
        /// Keeps the first entry, in filtered order, for each value of DistinctField. Because this
        /// runs before sorting, the surviving duplicate depends on filter order, not sort order.
        /// </summary>
        private IList<CMSListContent> innerDistincting(IList<CMSListContent> filtered)
        {
            if (string.IsNullOrEmpty(this.DistinctField))
            {
                return filtered;
            }

            return filtered.DistinctBy(this.entryKeySelector).ToList();
        }

        /// <summary>
        /// Inner grouping method based on LINQ
        /// </summary>
        /// <param name="filtered">Filtered objects.</param>
        /// <returns>Grouped by the desired field filtered objects.</returns>
        protected virtual IEnumerable<IGrouping<string, CMSListContent>> innerGrouping(IList<CMSListContent> filtered)
        {
            filtered.ValidateNotNull(nameof(filtered));

            var result = new List<IGrouping<string, CMSListContent>>();

            var groupByExpr = this.GroupByExpression;

            // Without a key expression, the whole list becomes a single group with a null key, so
            // an empty input still yields one empty group.
            if (groupByExpr == null)
            {
                result.Add(new SimpleGrouping(filtered) {Key = null});
                return result;
            }

            // GroupBy keeps groups in order of first appearance and keeps entries in their sorted
            // order. Copying each group into a SimpleGrouping list lets the result be enumerated
            // repeatedly without regrouping.
            var tempResult = filtered.GroupBy(groupByExpr);

            result.AddRange(tempResult.Select(g =>
                 new SimpleGrouping(g.ToList()) {Key = g.Key}));

            return result;
        }

        /// <summary>
        /// Inner filtering method based on LINQ
        /// </summary>
        /// <param name="casted">Objects to filter.</param>
        /// <returns>Filtered objects.</returns>
        protected virtual IList<CMSListContent> innerFilter(IEnumerable<CMSListContent> casted)
        {
            casted.ValidateNotNull(nameof(casted));

            // StateKey.Add changes the key it is called on and returns it, so each later stage
            // works on a copy made with new StateKey(uid). Without the copy, a key already stored
            // in _tempStates would change its hash while inside the dictionary.
            var uid = new StateKey();

            IEnumerable<CMSListContent> result = casted;

            // Get the current data filtering expression
            VPH tempExpression = null;
            // tempExpression receives the filter object behind the predicate, and that object
            // becomes part of the cache key.
            var filter = this.getCurrentDataFilteringExpression(out tempExpression);

            // If filtering was setup.
            if (filter != null)
            {
                // Append hashing key to the unique key
                uid = uid.Add(tempExpression);

                // Optionally, replace the result with a previously filtered one
                if (this._tempStates.ContainsKey(uid))
                {
                    // This stage stores lazy Where queries, so a cached entry re-runs its
                    // predicate over the source every time it is enumerated.
                    result = this._tempStates[uid];
                }
                else
                {
                    // Filter the result
                    result = result.Where(filter);

                    // Store the result temporarily (key is based on the hash keys of the filtering expressions that was being in effect).
                    this._tempStates[uid] = result;
                }
            }

            // Get additional filtering, if any avaliable
            filter = this.getCurrentAdditionalFilteringExpression(tempExpression, out tempExpression);

            // If filtering was setup.
            if (filter != null)
            {
                // Append hashing key to the unique key
                uid = new StateKey(uid).Add(tempExpression);

                // Optionally, replace the result with a previously filtered one
                if (this._tempStates.ContainsKey(uid))
                {
                    // The key here combines the data filter object with the container returned by
                    // the additional stage; when both are set, that container already includes the
                    // data filter.
                    result = this._tempStates[uid];
                }
                else
                {
                    // Filter the result
                    result = result.Where(filter);

                    // Store the result temporarily (key is based on the hash keys of the filtering expressions that was being in effect).
                    this._tempStates[uid] = result;
                }
            }

            // Create new uid
            uid = new StateKey(uid);

            // SearchFilter must be assigned before Filter runs; it is dereferenced here without a
            // null check.
            CJH filterInput = this.SearchFilter;
            if (filterInput.SearchFilter != null)
            {
                // Add mutates uid, so searchUid and uid are the same object, and the lookups below
                // use the key that includes the search filter.
                var searchUid = uid.Add(filterInput.SearchFilter);

                var searchPhrase = filterInput.SearchPhrase();

                // Optionally, replace the result with a previously filtered one
                if (this._tempStates.ContainsKey(uid))
                {
                    // A cache hit returns the materialized list stored by an earlier search and
                    // leaves _lastSearchState untouched.
                    result = this._tempStates[uid];
                }
                else
                {
                    // Filter the result
                    if (this._lastSearchState != null)
                    {
                        var lastPhrase = this._lastSearchState.Value.Key;
                        // Incremental narrowing: when the new phrase is the previous one plus
                        // exactly one character, for example "ab" then "abc", the previous search
                        // result is filtered again instead of the full input. Any other change,
                        // such as "abc" to "ab" or "ab" to "abcd", drops the saved state and
                        // searches the stage's full input.
                        if (!string.IsNullOrEmpty(lastPhrase) &&
                            !string.IsNullOrEmpty(searchPhrase) &&
                            searchPhrase.Length == lastPhrase.Length + 1 &&
                            searchPhrase.StartsWith(lastPhrase))
                        {
                            result = this._lastSearchState.Value.Value;
                        }
                        else
                        {
                            this._lastSearchState = null;
                        }
                    }
                    result = result.Where(filterInput.SearchFilter.Predicate);

                    // Store the result temporarily (key is based on the hash keys of the filtering expressions that was being in effect).
                    this._tempStates[uid] = result.ToList();
                    // The cache gets a materialized list, while _lastSearchState keeps the lazy
                    // query so the next one-character extension can chain onto it.
                    this._lastSearchState = new KeyValuePair<string, IEnumerable<CMSListContent>>(
                        searchPhrase,
                        result);
                }
            }

            // Search filtering not being used.
            if (this.AdditionalFilter != null)
            {
                // The additional delegate applies after the search stage, and its results are
                // never cached.
                result = result.Where(this.AdditionalFilter);
            }

            // Favorites some times override the rest of filters
            if (this.ShowOnlyFavorites)
            {
                if (this._favoritesFilter == null)
                {
                    // The favorites relation is created from CastedDataObject on first need and
                    // reused on every later call.
                    this._favoritesFilter = new EqualToFilter(this.CastedDataObject)
                        .updateState<EqualToFilter>("Favorite");
                }

                // Create new uid
                uid = new StateKey(uid);

                // As with the search key, Add mutates the fresh copy, so the cache key includes
                // the favorites filter.
                var key = uid.Add(this._favoritesFilter);

                // Optionally, replace the result with a previously filtered one
                if (this.AdditionalFilter == null && this._tempStates.ContainsKey(uid))
                {
                    // The cache is read and written only when AdditionalFilter is null; otherwise
                    // the cached result would depend on a delegate that the key does not record.
                    result = this._tempStates[uid];
                }
                else
                {
                    // Filter the result
                    result = result.Where(this._favoritesFilter.Predicate);

                    // Store the result temporarily (key is based on the hash keys of the filtering expressions that was being in effect).
                    if (this.AdditionalFilter == null)
                    {
                        this._tempStates[uid] = result;
                    }
                }
            }

            // ToList evaluates the whole lazy chain once here, including cached lazy stages, and
            // the caller receives a list of its own.
            return result.ToList();
        }

        /// <summary>
        /// Gets the filtering expressions currently being in effect.
        /// </summary>
        /// <param name="container">Will contain the data container that was used in the generation of the relations extracted from the application item</param>
        /// <returns>The filtering expressions currently being in effect</returns>
        private Func<CMSListContent, bool> getCurrentDataFilteringExpression(out VPH container)
        {
            // container stays null on every path that returns no predicate.
            container = null;

            var dataObject = this.CastedDataObject;
            var appItem = this.ApplicationItem;

            // Validate input
            if (appItem == null || dataObject == null)
            {
                Logging.Warn("No app item or no cast.");
                return null;
            }

            var vph = DLExtensions.getDataContainerPath(appItem);

            // When ShowOnlyOwnMessages is true, the container path from the application item is
            // discarded, so only the filter relation or the distinct-key relation applies.
            if (appItem.getArgument<bool>("ShowOnlyOwnMessages", false))
            {
                Logging.Warn("ShowOnlyOwnMessages is present and true, adding new filter that all elements should have the current app user locked to them.");

                vph = null;
            }

            // An explicit filter argument takes precedence; the distinct-key arguments are read
            // only when no filter is given.
            var filterExpression = this.ApplicationItem[KnownConstants.ArgumentKeyFilter];

            if (!string.IsNullOrWhiteSpace(filterExpression))
            {
                // Filter text that matches the input-parameter pattern is resolved first, with a
                // null request context, and its string form is used as the expression.
                if (WSInputParameter.Pattern.IsMatch(filterExpression))
                {
                    filterExpression = WSInputParameter.Resolve(filterExpression, (BXT)null).ToString();
                }

                var relation = EqualToFilter.Create(dataObject, filterExpression);
                container = relation;

                // When a container path exists, the filter relation and the path are put into one
                // CompositeObject with the Combinator operator, which then serves as both
                // predicate source and cache-key object.
                if (!appItem.getArgument<bool>("ShowOnlyOwnMessages", false) && vph != null)
                {
                    var combined = new CompositeObject(dataObject, CompositeObject.Operator.Combinator);
                    combined.Add(relation);
                    combined.Add(vph);
                    container = combined;
                }

                return container.Predicate;
            }

            // Compose relation filter for relation entries across the distinct key as definied on the application item.
            var left = appItem[KnownConstants.ArgumentKeyDistinctKey] ?? string.Empty;

            // Without distinct keys, either the container path alone filters or no data filtering
            // happens.
            if (string.IsNullOrEmpty(left))
            {
                if (vph != null)
                {
                    container = vph;
                    return vph.Predicate;
                }

                return null;
            }

            var right = appItem[KnownConstants.ArgumentKeyDistinctEquals] ?? string.Empty;

            // DistinctKey and DistinctEquals are parallel lists: the i-th key path is compared
            // with the i-th value. A single key path with no DistinctEquals argument is compared
            // with an empty string, because splitting an empty string yields one empty element.
            // Mismatched counts log an error and disable this filter.
            var leftPaths = left.Split(new[] { StringValues.ARG_SPLIT }, StringSplitOptions.None);
            var rightPaths = right.Split(new[] { StringValues.ARG_SPLIT }, StringSplitOptions.None);
            if (leftPaths.Length != rightPaths.Length)
            {
                Logging.Error("Illogical valued number of distinct filters.");
                return null;
            }

            var distinctFilter = new CompositeObject(this._casted, CompositeObject.Operator.Combinator);

            // link the DistinctKey with this valuegroup
            for (var i = 0; i < leftPaths.Length; i++)
            {
                distinctFilter.EQ(leftPaths[i], CompositeObject.QueryType.QueryAsVariable, rightPaths[i]);
            }

            if (vph != null)
            {
                distinctFilter.Add(vph);
            }

            container = distinctFilter;

            return distinctFilter.Predicate;
        }

        /// <summary>
        /// Reads DistinctField on every call, so the selector follows later changes to the
        /// property.
        /// </summary>
        private object entryKeySelector(CMSListContent entry)
        {
            return entry.GetValue(this.DistinctField);
        }

        /// <summary>
        /// Sorts the data according to the sorted collection, if any.
        /// </summary>
        /// <returns>The sorted data</returns>
        protected virtual IList<CMSListContent> innerSort(IEnumerable<CMSListContent> data)
        {
            data.ValidateNotNull(nameof(data));

            // Reading SortedCollection builds the parsed list under the lock if needed. An empty
            // list skips sorting and keeps the filtered order.
            if (this.SortedCollection.Count > 0)
            {
                return this.sort(data).ToList();
            }

            return data.ToList();
        }

        /// <summary>
        /// Sort method
        /// </summary>
        /// <param name="data">Data to be sorted</param>
        /// <returns>Sorted data</returns>
        private IOrderedEnumerable<CMSListContent> sort(IEnumerable<CMSListContent> data)
        {
            data.ValidateNotNull(nameof(data));

            IOrderedEnumerable<CMSListContent> sorted = null;

            // The first step orders the raw data, and each later step receives the previous
            // ordered sequence with the flag set to true. With no steps, null would be returned,
            // which is why innerSort checks the count first.
            for (var i = 0; i < this.SortedCollection.Count; i++)
            {
                if (sorted == null)
                {
                    sorted = this.SortedCollection[i].Sort(data);
                }
                else
                {
                    sorted = this.SortedCollection[i].Sort(sorted, true);
                }
            }

            return sorted;
        }

        /// <summary>
        /// Gets the filtering expressions currently being in effect.
        /// </summary>
        /// <param name="tempDataObject">The data container as passed by "getCurrentDataFilteringExpression".</param>
        /// <param name="container">Will contain the combined results on success</param>
        /// <returns>The filtering expressions currently being in effect</returns>
        private Func<CMSListContent, bool> getCurrentAdditionalFilteringExpression(VPH tempDataObject, out VPH container)
        {
            // container defaults to the incoming data-filter container, so when no extra relation
            // applies, the caller's tempExpression is unchanged.
            container = tempDataObject;

            var dataObject = this.CastedDataObject;
            var appItem = this.ApplicationItem;

            // Validate input
            if (appItem == null || dataObject == null)
            {
                Logging.Warn("No app item or no cast.");
                return null;
            }

            // Check the if the filtering of data is disable.
            if (appItem.Arguments.ContainsKey(CDT.DisableFilterPath))
            {
                // Read appitem value
                var filteringDisablingPath = this.ApplicationItem.getArgument<string>(CDT.DisableFilterPath, string.Empty);
                // The argument must exist and be non-blank; an existing but empty value adds no
                // relation.
                if (!string.IsNullOrWhiteSpace(filteringDisablingPath))
                {
                    // Create relation
                    var relation = EqualToFilter.Create(dataObject, filteringDisablingPath);
                    if (relation != null)
                    {
                        // When a data-filter container is present, both are combined, so the
                        // returned container and the cache key built from it represent the
                        // combination rather than the relation alone.
                        if (tempDataObject != null)
                        {
                            var composite = new CompositeObject(dataObject, CompositeObject.Operator.Combinator);
                            composite.Add(tempDataObject);
                            composite.Add(relation);
                            container = composite;
                            return container.Predicate;
                        }

                        container = relation;
                        return container.Predicate;
                    }
                }
            }

            return null;
        }
        #endregion ISearchableValueProvider

        /// <summary>
        /// The obsolete attribute has its error flag set, so any code that references this property
        /// fails to compile; its accessors do nothing.
        /// </summary>
        [Obsolete("Not supported anymore, only for older components", true)]
        public WebRequest Request
        {
            get { return null; }
            set { }
        }

        public FAH ApplicationItem
        {
            get;
            set;
        }

        /// <summary>
        /// Drops cached filter and search results without replacing the data object, so the next
        /// Filter call recomputes every stage.
        /// </summary>
        internal void resetFilterResult()
        {
            this._tempStates.Clear();
            this._lastSearchState = null;
        }

        /// <summary>
        /// Materialized group: the entries live in the list itself, and the key is assigned after
        /// construction.
        /// </summary>
        internal sealed class SimpleGrouping : List<CMSListContent>, IGrouping<string, CMSListContent>
        {
            string _key;

            public SimpleGrouping(IEnumerable<CMSListContent> items)
            {
                this.AddRange(items);
            }

            public string Key
            {
                get
                {
                    return this._key;
                }
                set
                {
                    this._key = value;
                }
            }
        }

        /// <summary>
        /// Cache key for filter stages. It keeps the filter objects that were in effect and a
        /// combined hash of their hash codes, recomputed on every change.
        /// </summary>
        [DebuggerDisplay("Has: {hashCode}")]
        internal sealed class StateKey
        {
            List<VPH> filters;

            int hashCode;

            readonly object syncRoot = new object();

            public StateKey()
            {
                this.filters = new List<VPH>();
            }

            public StateKey(StateKey other) : this()
            {
                lock (this.syncRoot)
                {
                    // Only the list is new; the VPH filter objects are shared with the source key.
                    this.filters.AddRange(other.filters);
                    this.updateHashCode();
                }
            }

            /// <summary>
            /// Appends to this key in place and returns the same instance, which lets calls chain
            /// but also changes the caller's key.
            /// </summary>
            internal StateKey Add(VPH filter)
            {
                filter.ValidateNotNull(nameof(filter));

                lock (this.syncRoot)
                {
                    this.filters.Add(filter);
                    this.updateHashCode();
                }

                return this;
            }

            void updateHashCode()
            {
                lock (this.syncRoot)
                {
                    var hashes = new int[this.filters.Count];
                    for (var i = 0; i < this.filters.Count; i++)
                    {
                        hashes[i] = this.filters[i].GetHashCode();
                    }

                    this.hashCode = HashCodeHelper.Combine(hashes);
                }
            }

            public override int GetHashCode()
            {
                lock (this.syncRoot)
                {
                    return this.hashCode;
                }
            }

            /// <summary>
            /// Equality compares only the combined hash, so two keys whose filter hashes combine to
            /// the same number count as the same state and share a cache entry.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as StateKey;
                if (other == null)
                {
                    return false;
                }

                lock (this.syncRoot)
                {
                    return other.hashCode.Equals(this.hashCode);
                }
            }

            public override string ToString()
            {
                lock (this.syncRoot)
                {
                    return this.hashCode.ToString();
                }
            }
        }
    }
}
