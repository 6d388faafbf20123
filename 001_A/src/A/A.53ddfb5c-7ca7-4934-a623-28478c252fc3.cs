/*
 * Turns a data object into filtered, reduced, sorted and grouped lists of CMSListContent. SGA
 * drives the whole path under one shared lock. AKA applies the filter stages, then ApplyDistinct
 * and NKA reduce and sort the items, and LKA groups the sorted list before the groups themselves
 * are ordered. Filter conditions come from ApplicationItem settings and from the search,
 * additional and favourites options. Stage results are cached in a dictionary keyed by
 * FilterCacheKey. YGA supplies the sort text that SortDefinitions parses only when it is next
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Pelvedor;
using Pelvedor.CMS;
using Pelvedor.CMS.Application.RestService;
using Pelvedor.DataModel;
using Pelvedor.DataModel.DataFilters;
using Pelvedor.DataModel.DataRequest;
using Pelvedor.Design;
using Pelvedor.Widgets.DataBind;
using Pelvedor.Widgets.DataList;
using Pelvedor.MasterData;

namespace A
{
    internal class UTA : HTA, XM
    {
        #region fields
        /// <summary>
        /// Guards the data object, the cached data set, the sort definitions and the whole SGA
        /// pipeline. Getters that take it can run inside SGA's lock because C# monitors are
        /// re-entrant on the same thread.
        /// </summary>
        private readonly object syncRoot = new object();
        internal const string KEJ = "DisableRelationalFilters";

        private object dataObject;
        private WJA dataSet;
        private YMA favoritesFilter;
        private Collection<UDA<CMSListContent>> sortDefinitions;
        /// <summary>
        /// Holds intermediate results for each filter stage, keyed by the conditions applied so
        /// far. The base and relational entries are deferred Where queries, while the search entry
        /// is a materialised list.
        /// </summary>
        private Dictionary<FilterCacheKey, IEnumerable<CMSListContent>> filterCache;
        /// <summary>
        /// Holds the last search phrase and the result it produced, so a phrase that grows by one
        /// character can filter that result instead of starting over.
        /// </summary>
        private KeyValuePair<string, IEnumerable<CMSListContent>>? lastSearchResult;

        private string[] sortExpressions;
        private QCA searchFilter;

        private Func<CMSListContent, bool> additionalFilter;
        private Func<CMSListContent, string> groupByExpression;
        private Func<IGrouping<string, CMSListContent>, object> sortGroupsExpression;

        private bool showOnlyFavorites;
        private IList<CMSListContent> unGroupedResult;
        private string distinctField;
        private BPA applicationItem;
        #endregion

        #region constructor

        internal UTA()
        {
            filterCache = new Dictionary<FilterCacheKey, IEnumerable<CMSListContent>>();
        }

        #endregion

        #region properties
        public virtual bool CanRefresh => true;

        public virtual DateTime QGA => DateTime.MinValue;

        public virtual object DataObject
        {
            get
            {
                lock (syncRoot) return dataObject;
            }
            set
            {
                lock (syncRoot)
                {
                    // The comparison is by reference, so assigning the same instance again keeps
                    // every cache. A new instance drops the cached data set, the search result and
                    // the filter cache, because those were built over the old data.
                    if (dataObject != value)
                    {
                        dataObject = value;
                        dataSet = null;
                        lastSearchResult = null;
                        filterCache.Clear();
                    }
                }
            }
        }

        internal WJA DataSet
        {
            get
            {
                lock (syncRoot)
                {
                    // If DataObject is not a WJA, this stays null and the cast is tried again on
                    // each read.
                    if (dataSet == null) dataSet = DataObject as WJA;
                    return dataSet;
                }
            }
        }

        internal QCA SearchFilter
        {
            get { return searchFilter; }
            set { searchFilter = value; }
        }

        internal Func<CMSListContent, bool> AdditionalFilter
        {
            get { return additionalFilter; }
            set { additionalFilter = value; }
        }

        internal Func<CMSListContent, string> GroupByExpression
        {
            get { return groupByExpression; }
            set { groupByExpression = value; }
        }

        internal Func<IGrouping<string, CMSListContent>, object> SortGroupsExpression
        {
            get { return sortGroupsExpression; }
            set { sortGroupsExpression = value; }
        }

        internal bool ShowOnlyFavorites
        {
            get { return showOnlyFavorites; }
            set { showOnlyFavorites = value; }
        }


        /// <summary>
        /// Set by SGA to the filtered, reduced and sorted list before grouping, so it keeps the
        /// flat order that the groups are cut from.
        /// </summary>
        internal virtual IList<CMSListContent> UnGroupedResult
        {
            get { return unGroupedResult; }
            private set { unGroupedResult = value; }
        }

        internal string DistinctField
        {
            get { return distinctField; }
            set { distinctField = value; }
        }

        /// <summary>
        /// Built on first read after YGA clears it. BuildSortDefinitions runs inside this lock and
        /// reads this property again, which is allowed because the field is already non-null by
        /// then.
        /// </summary>
        internal Collection<UDA<CMSListContent>> SortDefinitions
        {
            get
            {
                lock (syncRoot)
                {
                    if (sortDefinitions == null) BuildSortDefinitions();
                    return sortDefinitions;
                }
            }
        }
        #endregion

        #region events

        public virtual event DTA JEJ;

        public virtual event DUA AEJ;

        public virtual event Action NEJ;

        public virtual event Action WEJ;
        #endregion

        #region methods

        /// <summary>
        /// Takes entries of the form "field" or "field direction" and discards the parsed
        /// definitions, so the next SortDefinitions read rebuilds them.
        /// </summary>
        public virtual void YGA(string[] sorts)
        {
            lock (syncRoot)
            {
                sortExpressions = sorts;
                sortDefinitions = null;
            }
        }

        /// <summary>
        /// Reads the dataSet field directly rather than DataSet, so the lookup path is taken only
        /// once the data set has already been resolved. Otherwise items are ordered by their raw
        /// field value.
        /// </summary>
        internal UDA<CMSListContent> CreateSortDefinition(PQA direction, string field)
        {
            if (dataSet != null) {
                BRJ lookup;

                // When BRJ.WL finds a lookup for the field, each value is mapped through lookup.WL
                // and lookup.ajn() is passed as the third argument.
                if ((lookup = BRJ.WL(dataSet, field)) != null && lookup != null)
                {
                    return new UDA<CMSListContent>(direction, item => lookup.WL(item.GetValue(field)), lookup.ajn());
                }
            }

            return new UDA<CMSListContent>(direction, item => item.GetValue(field));
        }

        protected void BuildSortDefinitions()
        {
            sortDefinitions = new Collection<UDA<CMSListContent>>();
            if (sortExpressions == null) return;

            foreach (string sort in sortExpressions)
            {
                // Trim removes only outer spaces. For example, "Title  X" with two inner spaces
                // splits into three tokens and matches no case below, so that entry is skipped
                // without a message.
                var sortArr = sort.Trim().Split(' ');
                switch (sortArr.Length)
                {
                    // A lone field name gets direction PQA.J.
                    case 1:
                        SortDefinitions.Add(CreateSortDefinition(PQA.J, sortArr[0]));
                        break;
                    // The upper-cased second token is compared with two BIN.N constants. The first
                    // maps to PQA.J and the second to PQA.N.
                    case 2:
                        var direction = sortArr[1].ToUpper();
                        if (direction.Equals(BIN.N(232093)))
                        {
                            SortDefinitions.Add(CreateSortDefinition(PQA.J, sortArr[0]));
                        }
                        else if (direction.Equals(BIN.N(232100)))
                        {
                            SortDefinitions.Add(CreateSortDefinition(PQA.N, sortArr[0]));
                        }
                        else
                        {
                            // An unrecognised direction is passed to WDA.PJ with the original
                            // entry, and no definition is added for it.
                            WDA.PJ(BIN.N(483155), new object[] { sort });
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Default does nothing; derived types may override it.
        /// </summary>
        public virtual void UF(bool forceRefresh = false)
        {

        }


        /// <summary>
        /// Default reports no items by returning false with a null list.
        /// </summary>
        public virtual bool DGA<T>(out IList<T> items)
        {
            items = null;
            return false;
        }

        /// <summary>
        /// Returns null, not an empty sequence, when DataObject is not a WJA.
        /// </summary>
        internal virtual IEnumerable<IGrouping<string, CMSListContent>> SGA()
        {
            lock (syncRoot)
            {
                var source = DataSet;
                if (source == null)
                {
                    return null;
                }

                // Order matters: filtering runs first, then ApplyDistinct on the filtered list,
                // then sorting. LKA groups the sorted list, so each group keeps the sort order.
                var items = AKA(source);
                items = ApplyDistinct(items);

                UnGroupedResult = NKA(items);
                var groups = LKA(UnGroupedResult);
                if (groups != null)
                {
                    // Groups are ordered by the caller's selector if set, otherwise by Key.
                    // Without a GroupByExpression there is a single group with a null Key.
                    var sortGroups = SortGroupsExpression;
                    if (sortGroups != null)
                    {
                        groups = groups.OrderBy(sortGroups);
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
        /// With a null or empty DistinctField the list passes through as is. Otherwise WMA.J gets a
        /// selector reading that field, and its output is copied into a new list.
        /// </summary>
        private IList<CMSListContent> ApplyDistinct(IList<CMSListContent> items)
        {
            if (string.IsNullOrEmpty(DistinctField)) return items;
            return WMA.J<CMSListContent, object>(items, item => item.GetValue(DistinctField)).ToList();
        }

        protected virtual IEnumerable<IGrouping<string, CMSListContent>> LKA(IList<CMSListContent> items)
        {
            YEA.J(BIN.N(120871), items);

            var groups = new List<IGrouping<string, CMSListContent>>();
            var groupBy = GroupByExpression;
            // Without a grouping selector every item goes into one ContentGroup whose Key is null.
            if (groupBy == null)
            {
                groups.Add(new ContentGroup(items) { Key = null });
                return groups;
            }

            // Each group is copied into a ContentGroup so the returned groups hold lists rather
            // than deferred groupings.
            var grouped = items.GroupBy(groupBy);
            groups.AddRange(grouped.Select(group => new ContentGroup(group.ToList()) { Key = group.Key }));

            return groups;
        }

        /// <summary>
        /// Filter order is base, relational, search, additional, then favourites. Each cached stage
        /// is keyed by every condition before it. The additional filter is a delegate and is never
        /// part of a key, so the favourites stage is not cached while an additional filter is set.
        /// </summary>
        protected virtual IList<CMSListContent> AKA(IEnumerable<CMSListContent> items)
        {
            YEA.J(BIN.N(120871), items);

            // Starts empty. When there is no base filter, the relational stage's key holds only
            // its own combined condition.
            var key = new FilterCacheKey();

            var result = items;

            YMA condition = null;
            // Returns the condition describing the predicate through the out parameter. That
            // condition, not the delegate, goes into the cache key.
            var baseFilter = GetBaseFilter(out condition);
            if (baseFilter != null)
            {
                key.Add(condition);

                if (filterCache.ContainsKey(key))
                {
                    result = filterCache[key];
                }
                else
                {
                    result = result.Where(baseFilter);
                    filterCache[key] = result;
                }
            }

            // Receives the base condition and replaces it with the combined one. The relational
            // predicate therefore re-checks the base condition together with the relation filter.
            var relationalFilter = GetRelationalFilter(condition, out condition);
            if (relationalFilter != null)
            {
                // Each stage works on a copy of the key. The instance already stored in
                // filterCache must not change after insertion, because its hash would no longer
                // match its entry.
                key = new FilterCacheKey(key);
                key.Add(condition);

                if (filterCache.ContainsKey(key))
                {
                    result = filterCache[key];
                }
                else
                {
                    result = result.Where(relationalFilter);
                    filterCache[key] = result;
                }
            }

            // Copied even when no search is active, so the favourites stage below never changes a
            // stored key.
            key = new FilterCacheKey(key);

            var filter = SearchFilter;
            // Reads SearchFilter's inner condition directly; this assumes the SearchFilter
            // property has been set.
            if (filter.SearchFilter != null)
            {
                key.Add(filter.SearchFilter);
                var text = filter.SearchPhrase();

                if (filterCache.ContainsKey(key))
                {
                    result = filterCache[key];
                }
                else
                {
                    if (lastSearchResult != null)
                    {
                        var previous = lastSearchResult.Value;
                        var previousText = previous.Key;
                        // Reuses the previous result only when the new phrase is the old one plus
                        // one character. For example, "ab" to "abc" filters the "ab" result, while
                        // "ab" to "abcd" or "ab" to "a" filters the output of the earlier stages.
                        if (!string.IsNullOrEmpty(previousText) &&
                            !string.IsNullOrEmpty(text) &&
                            text.Length == previousText.Length + 1 &&
                            text.StartsWith(previousText))
                        {
                            result = lastSearchResult.Value.Value;
                        }
                        else
                        {
                            lastSearchResult = null;
                        }
                    }

                    result = result.Where(filter.SearchFilter.JJ);
                    // The cache stores a materialised copy, while lastSearchResult keeps the
                    // query, which is re-evaluated when the next phrase builds on it.
                    filterCache[key] = result.ToList();
                    lastSearchResult = new KeyValuePair<String, IEnumerable<CMSListContent>>(text, result);
                }
            }

            // Applied after the search stage and never cached, since a delegate has no stable
            // identity to key on.
            var extraFilter = AdditionalFilter;
            if (extraFilter != null)
            {
                result = result.Where(extraFilter);
            }

            if (ShowOnlyFavorites)
            {
                // Built once from the current DataSet and kept. Neither the DataObject setter nor
                // FHA resets it.
                if (favoritesFilter == null)
                {
                    favoritesFilter = new DMA(DataSet).N(BIN.N(483212));
                }

                key = new FilterCacheKey(key);
                key.Add(favoritesFilter);
                // The cache is read and written only when no additional filter is set. Otherwise
                // the cached entry would depend on a delegate that is not in the key.
                if (extraFilter == null && filterCache.ContainsKey(key))
                {
                    result = filterCache[key];
                }
                else
                {
                    result = result.Where(favoritesFilter.JJ);
                    if (extraFilter == null) filterCache[key] = result;
                }

            }


            // Materialises the chained deferred queries, so the predicates run here.
            return result.ToList();
        }

        /// <summary>
        /// Returns null, leaving combined equal to the incoming condition, when the application
        /// item or data set is missing, the BIN.N(210108) argument is absent or blank, or DMA.N
        /// finds no filter for its value.
        /// </summary>
        private Func<CMSListContent, bool> GetRelationalFilter(YMA condition, out YMA combined)
        {
            combined = condition;
            var host = DataSet;
            var application = ApplicationItem;
            if (application == null || host == null)
            {
                WDA.AJ(BIN.N(483251));
                return null;
            }

            if (application.Arguments.ContainsKey(BIN.N(210108)))
            {
                var id = PMA.J<string>(ApplicationItem, BIN.N(210108), string.Empty);
                if (!String.IsNullOrWhiteSpace(id))
                {
                    var relationFilter = DMA.N(host, id);
                    if (relationFilter != null)
                    {
                        // With a base condition present, the relation filter is ANDed with it so
                        // the combined condition describes both stages.
                        if (condition != null)
                        {
                            var and = new CGA(host, CGA.LGA.And);
                            and.Add(condition);
                            and.Add(relationFilter);

                            combined = and;

                            return combined.JJ;
                        }
                        combined = relationFilter;
                        return combined.JJ;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sorts only when at least one definition was parsed. Either way it returns a new list.
        /// </summary>
        protected virtual IList<CMSListContent> NKA(IEnumerable<CMSListContent> items)
        {
            YEA.J(BIN.N(120871), items);

            if (SortDefinitions.Count > 0)
            {
                var sorted = Sort(items).ToList();
                return sorted;
            }
            else
            {
                var result = items.ToList();
                return result;
            }
        }

        /// <summary>
        /// The first definition orders the raw items. Each later one is applied to the ordered
        /// result with true as the extra argument.
        /// </summary>
        private IOrderedEnumerable<CMSListContent> Sort(IEnumerable<CMSListContent> items)
        {
            YEA.J(BIN.N(120871), items);

            IOrderedEnumerable<CMSListContent> result = null;
            for (var i = 0; i < SortDefinitions.Count; i++)
            {
                if (result == null) result = SortDefinitions[i].O(items);
                else result = SortDefinitions[i].O(result, true);
            }
            return result;
        }

        /// <summary>
        /// The order of precedence is: an id attribute setting first, then the paired argument and
        /// operator lists, then the default filter alone. Each path may add the default filter.
        /// </summary>
        private Func<CMSListContent, bool> GetBaseFilter(out YMA condition)
        {
            condition = null;

            var host = DataSet;
            var application = ApplicationItem;
            if (application == null || host == null)
            {
                WDA.AJ(BIN.N(483296));
                return null;
            }

            // The default filter is discarded when the boolean setting BIN.N(159133) is true.
            var defaultFilter = DLExtensions.I(application);
            if (PMA.J<bool>(application, BIN.N(159133), false))
            {
                WDA.PJ(BIN.N(483351));
                defaultFilter = null;
            }

            var idAttributes = ApplicationItem[BIN.N(158657)];
            if (!String.IsNullOrWhiteSpace(idAttributes))
            {
                // An id value matching the WSInputParameter pattern is replaced by its resolved
                // value before DMA.N parses it.
                if (WSInputParameter.J.IsMatch(idAttributes))
                {
                    idAttributes = WSInputParameter.I(idAttributes, null).ToString();
                }
                var idFilter = DMA.N(host, idAttributes);
                // If the id text yields no filter, the default filter alone is used, or no filter
                // when that is also null.
                if (idFilter == null)
                {
                    condition = defaultFilter;
                    if (defaultFilter == null) return null;
                    return defaultFilter.JJ;
                }

                condition = idFilter;
                // The id filter is ANDed with the default filter only when WWA.Z rejects the raw
                // BIN.N(159133) value and a default filter remains.
                if (!WWA.Z(application[BIN.N(159133)]) && defaultFilter != null)
                {
                    var and = new CGA(host, CGA.LGA.And);
                    and.Add(idFilter);
                    and.Add(defaultFilter);

                    condition = and;
                }

                return condition.JJ;
            }

            // With no argument list, only the default filter applies, if there is one.
            var arguments = application[BIN.N(483511)] ?? string.Empty;
            if (string.IsNullOrEmpty(arguments))
            {
                if (defaultFilter != null)
                {
                    condition = defaultFilter;
                    return defaultFilter.JJ;
                }
                return null;
            }


            var operators = application[BIN.N(483536)] ?? string.Empty;

            var args = arguments.Split(new[] { BIN.N(157734) }, StringSplitOptions.None);
            var ops = operators.Split(new[] { BIN.N(157734) }, StringSplitOptions.None);

            // Arguments and operators are paired by position. For example, two arguments with one
            // operator return null, which drops the default filter as well.
            if (args.Length != ops.Length)
            {
                WDA.R(BIN.N(483561));
                return null;
            }

            // Each argument and operator pair becomes one clause of an AND group, and the default
            // filter is added as a further clause.
            var conditions = new CGA(dataSet, CGA.LGA.And);
            for (var i = 0; i < args.Length; i++)
            {
                conditions.KJ(args[i], CGA.OGA.J, ops[i]);
            }
            if (defaultFilter != null)
            {
                conditions.Add(defaultFilter);
            }

            condition = conditions;
            return conditions.JJ;
        }

        #endregion


        /// <summary>
        /// Marked obsolete with error set to true, so any compiled use fails. The getter returns
        /// null and the setter ignores its value.
        /// </summary>
        [Obsolete("Not supported anymore, only for older components", true)]
        public REJ Request
        {
            get { return null; }
            set { }
        }


        public BPA ApplicationItem
        {
            get { return applicationItem; }
            set { applicationItem = value; }
        }

        /// <summary>
        /// Clears cached filter stages and the last search, but leaves the cached DataSet and
        /// favourites filter in place.
        /// </summary>
        internal void FHA()
        {
            filterCache.Clear();
            lastSearchResult = null;
        }



        /// <summary>
        /// A list with a settable Key, so LKA can build groups with a null Key or with the key from
        /// GroupBy.
        /// </summary>
        internal sealed class ContentGroup : List<CMSListContent>, IGrouping<String, CMSListContent>
        {
            private string key;

            public ContentGroup(IEnumerable<CMSListContent> items)
            {
                AddRange(items);
            }

            public string Key
            {
                get { return key; }
                set { key = value; }
            }
        }
        /// <summary>
        /// Identifies a chain of filter conditions by a hash computed from the conditions' hashes
        /// in the order they were added.
        /// </summary>
        [DebuggerDisplay("Has: {hashCode}")]
        internal sealed class FilterCacheKey
        {
            private List<YMA> conditions;
            private int hashCode;
            private readonly object syncRoot = new object();

            public FilterCacheKey()
            {
                conditions = new List<YMA>();
            }

            /// <summary>
            /// Copies the other key's conditions so later Add calls on this copy leave the original
            /// unchanged.
            /// </summary>
            public FilterCacheKey(FilterCacheKey other)
                : this()
            {
                lock (syncRoot)
                {
                    conditions.AddRange(other.conditions);
                    UpdateHashCode();
                }
            }

            /// <summary>
            /// Recomputes the hash on every Add, so a key must not be changed once it is stored in
            /// a dictionary.
            /// </summary>
            internal FilterCacheKey Add(YMA condition)
            {
                YEA.J(BIN.N(135659), condition);
                lock (syncRoot)
                {
                    conditions.Add(condition);
                    UpdateHashCode();
                }
                return this;
            }

            /// <summary>
            /// The hash is only updated from Add and the copy constructor. An empty key from the
            /// default constructor keeps hashCode at 0.
            /// </summary>
            private void UpdateHashCode()
            {
                int[] hashes;
                lock (syncRoot)
                {
                    hashes = new int[conditions.Count];
                    for (int i = 0; i < conditions.Count; i++)
                    {
                        hashes[i] = conditions[i].GetHashCode();
                    }
                    hashCode = REA.J(hashes);
                }
            }

            public override int GetHashCode()
            {
                lock (syncRoot)
                {
                    return hashCode;
                }
            }

            /// <summary>
            /// Two keys are equal when their stored hashes match. The condition lists themselves
            /// are not compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as FilterCacheKey;
                if (other == null) return false;
                lock (syncRoot)
                {
                    return other.hashCode.Equals(hashCode);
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
    }
}
