/*
 * Turns a data object into filtered, de-duplicated, sorted and grouped lists of CMSListContent
 * items. QIN drives the pipeline: DataList casts the data object, and NNN applies the argument,
 * relation, search, additional and favourites filters. ApplyDistinct then reduces by
 * DistinctField, KNN sorts with descriptions built lazily from VJN's expressions, and PNN groups
 * the result, which QIN then orders. Intermediate filter results are cached under composite IVN
 * keys built from the conditions applied so far. Replacing the data object or calling SIN clears
 * that cache and the remembered search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using System.Collections.ObjectModel;
using Pelvedor.Widgets.DataList;

namespace A {
  internal class XVN: TCL, EYL {
    internal XVN() {
    }

    /// <summary>
    /// Virtual defaults for subclasses: refreshing is allowed, GFN reports DateTime.MinValue, QP
    /// does nothing and ZFN yields no list.
    /// </summary>
    public virtual bool CanRefresh {
      get { return true; }
    }

    public virtual DateTime GFN {
      get { return DateTime.MinValue; }
    }

    internal const string ZZL = "DisableRelationalFilters";

    public virtual object DataObject {
      get {
        lock (this.syncRoot) {
          return this.dataObject;
        }
      }
      set {
        lock (this.syncRoot) {
          // Comparison is by reference, so assigning the same instance keeps the cached list,
          // search and filter results.
          if (this.dataObject != value) {
            this.dataObject = value;
            this.dataList = null;
            this.lastSearch = null;
            this.filterCache.Clear();
          }
        }
      }
    }

    internal LJL DataList {
      get {
        lock (this.syncRoot) {
          if (this.dataList == null) {
            // A data object that is not an LJL leaves this null, so the cast is retried on each
            // access and QIN returns null.
            this.dataList = this.DataObject as LJL;
          }
          return this.dataList;
        }
      }
    }

    internal ISL SearchFilter {
      get { return this.searchFilter; }
      set { this.searchFilter = value; }
    }

    internal Func<Pelvedor.CMSListContent, bool> AdditionalFilter {
      get { return this.additionalFilter; }
      set { this.additionalFilter = value; }
    }

    internal Func<Pelvedor.CMSListContent, string> GroupByExpression {
      get { return this.groupByExpression; }
      set { this.groupByExpression = value; }
    }

    internal Func<System.Linq.IGrouping<string, Pelvedor.CMSListContent>, object>
    SortGroupsExpression {
      get { return this.sortGroupsExpression; }
      set { this.sortGroupsExpression = value; }
    }

    internal bool ShowOnlyFavorites {
      get { return this.showOnlyFavorites; }
      set { this.showOnlyFavorites = value; }
    }

    internal virtual IList<Pelvedor.CMSListContent> UnGroupedResult {
      get { return this.unGroupedResult; }
      private set { this.unGroupedResult = value; }
    }

    internal string DistinctField {
      get { return this.distinctField; }
      set { this.distinctField = value; }
    }

    internal Collection<IOL<Pelvedor.CMSListContent>> SortDescriptions {
      get {
        lock (this.syncRoot) {
          if (this.sortDescriptions == null) {
            // Built lazily on first access after construction or VJN; YIN reads this property
            // again while building, which works because the field is already set and the lock is
            // re-entrant.
            this.YIN();
          }
          return this.sortDescriptions;
        }
      }
    }

    public virtual event LCL VNL;

    public virtual event NWL QKL;

    public virtual event Action LKL;

    public virtual event Action NKL;

    public virtual void VJN(string[] expressions) {
      lock (this.syncRoot) {
        this.sortExpressions = expressions;
        // Cleared so the next SortDescriptions access rebuilds descriptions from the new
        // expressions.
        this.sortDescriptions = null;
      }
    }

    internal IOL<Pelvedor.CMSListContent> YIN(JWL direction, string field) {
      Pelvedor.DataModel.AMDataField converter = null;
      // Reads the field directly, so if DataList has not been read yet no converter is looked up
      // and raw field values are used as keys.
      if (this.dataList != null) {
        if ((converter = Pelvedor.DataModel.AMDataField.GetFieldForItem(this.dataList, field)) != null && converter != null) {
          return new IOL<Pelvedor.CMSListContent>(direction,
            item => converter.OT(item.GetValue(field)), converter.asd());
        }
      }
      return new IOL<Pelvedor.CMSListContent>(direction, item => item.GetValue(field));
    }

    protected void YIN() {
      this.sortDescriptions = new Collection<IOL<Pelvedor.CMSListContent>>();
      if (this.sortExpressions == null) {
        return;
      }
      string order;
      string[] parts;
      foreach (
        string expression in this.sortExpressions
      ) {
        // Each expression is "field" or "field order". For example, "Name desc" splits into Name
        // and DESC after upper-casing and sorts with JWL.N, while "Name" alone or "Name asc" uses
        // JWL.Q. Splitting on a single space means "Name  desc" with two spaces yields three parts
        // and is skipped without a message.
        parts = expression.Trim().Split(' ');
        if (parts.Length == 1) {
          this.SortDescriptions.Add(this.YIN(JWL.Q, parts[0]));
        } else if (parts.Length == 2) {
          order = parts[1].ToUpper();
          if (order.Equals("ASC")) {
            this.SortDescriptions.Add(this.YIN(JWL.Q, parts[0]));
          } else if (order.Equals("DESC")) {
            this.SortDescriptions.Add(this.YIN(JWL.N, parts[0]));
          } else {
            YK.H("Cannot identify sort order on object with Hashcode: '{0}'", expression);
          }
        }
      }
    }

    public virtual void QP(bool force = false) { }

    public virtual bool ZFN<Q>(out IList<Q> a) {
      a = null;
      return false;
    }

    internal virtual IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> QIN() {
      lock (this.syncRoot) {
        LJL list = this.DataList;
        if (list == null) {
          return null;
        }
        IList<
          Pelvedor.CMSListContent
        > items = null;
        items = this.NNN(list);
        items = this.ApplyDistinct(items);
        // The sorted, ungrouped list is stored in UnGroupedResult as a flat list before grouping.
        this.UnGroupedResult = this.KNN(items);
        IEnumerable<
          IGrouping<string, Pelvedor.CMSListContent>
        > groups = this.PNN(this.UnGroupedResult);
        if (groups != null && this.SortGroupsExpression != null) {
          groups = groups.OrderBy(this.SortGroupsExpression);
        }
        if (groups != null && this.SortGroupsExpression == null) {
          // Without a custom expression, groups are ordered by key; the single group built when
          // there is no grouping expression has a null key.
          groups = groups.OrderBy(group => { return group.Key; });
        }
        return groups;
      }
    }

    private
    IList<Pelvedor.CMSListContent> ApplyDistinct(IList<Pelvedor.CMSListContent> items) {
      if (string.IsNullOrEmpty(this.DistinctField)) {
        return items;
      }
      // Passes each item's DistinctField value as the selector to ZSL.Q; an empty or null field
      // name skips this step.
      return ZSL.Q<Pelvedor.CMSListContent, object>(items, this.GetDistinctValue).ToList();
    }

    protected virtual IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> PNN(IList<Pelvedor.CMSListContent> items) {
      PEL.Q("Parameter: {0}", items);
      List<IGrouping<string, Pelvedor.CMSListContent>> result =
        new List<IGrouping<string, Pelvedor.CMSListContent>>();
      if (this.GroupByExpression == null) {
        // With no grouping expression every item goes into one JVN group with a null key, so the
        // caller still receives a list of groups.
        result.Add(new JVN(items) { Key = null });
        return result;
      }
      IEnumerable<
        IGrouping<string, Pelvedor.CMSListContent>
      > groups = items.GroupBy(this.GroupByExpression);
      // Each LINQ group is copied into a JVN, so the result is a materialised list of groups with
      // settable keys.
      result.AddRange(groups.Select(group => { return new JVN(group.ToList()) { Key = group.Key }; }));
      return result;
    }

    protected virtual IList<Pelvedor.CMSListContent> NNN(IEnumerable<Pelvedor.CMSListContent> items) {
      PEL.Q("Parameter: {0}", items);
      // Each cached stage extends the IVN key with its condition, so a cached entry depends on
      // every condition before it; the additional filter is applied without caching.
      IVN key = new IVN();
      IEnumerable<Pelvedor.CMSListContent> result = items;
      XDL condition = null;
      Func<Pelvedor.CMSListContent, bool> argumentFilter = this.GetArgumentFilter(out condition);
      if (argumentFilter != null) {
        key.J(condition);
        // Argument results are cached as the deferred Where query, so enumerating a cached entry
        // filters the source again.
        if (this.filterCache.ContainsKey(key)) {
          result = this.filterCache[key];
        }
        else {
          result = result.Where(argumentFilter);
          this.filterCache[key] = result;
        }
      }
      // Passes the argument condition in and gets back the combined condition, which extends the
      // key for this stage.
      Func<Pelvedor.CMSListContent, bool> relationFilter = this.GetRelationFilter(condition, out condition);
      if (relationFilter != null) {
        // A copy is made so the key already stored for the previous stage is not mutated; changing
        // it would alter its hash while it sits in the dictionary.
        key = new IVN(key);
        key.J(condition);
        if (this.filterCache.ContainsKey(key)) {
          result = this.filterCache[key];
        }
        else {
          result = result.Where(relationFilter);
          this.filterCache[key] = result;
        }
      }
      key = new IVN(key);
      ISL search = this.SearchFilter;
      if (search.SearchFilter != null) {
        key.J(search.SearchFilter);
        string phrase = search.SearchPhrase();
        if (this.filterCache.ContainsKey(key)) {
          result = this.filterCache[key];
        }
        else {
          if (this.lastSearch != null) {
            string lastPhrase = this.lastSearch.Value.Key;
            // Incremental search: if the new phrase is the last one plus one trailing character,
            // for example "ab" after "a", filtering starts from the last search result instead of
            // the earlier stages.
            if (!string.IsNullOrEmpty(lastPhrase) && !string.IsNullOrEmpty(phrase)
              && phrase.Length == lastPhrase.Length + 1 && phrase.StartsWith(lastPhrase)) {
              result = this.lastSearch.Value.Value;
            }
            else {
              // Any other change of phrase discards the remembered search, so filtering starts
              // from the current result.
              this.lastSearch = null;
            }
          }
          result = result.Where(search.SearchFilter.Function);
          // Search results are materialised with ToList, unlike the other cached stages, while
          // lastSearch keeps the unmaterialised query.
          this.filterCache[key] = result.ToList();
          this.lastSearch = new KeyValuePair<string, IEnumerable<Pelvedor.CMSListContent>>(phrase, result);
        }
      }
      if (this.AdditionalFilter != null) {
        result = result.Where(this.AdditionalFilter);
      }
      if (this.ShowOnlyFavorites) {
        if (this.favoritesFilter == null) {
          // Parsed once against the current DataList and reused on later calls.
          this.favoritesFilter = new Pelvedor.AMFilterParser(this.DataList).FromString(OJK.N(284354));
        }
        key = new IVN(key);
        key.J(this.favoritesFilter);
        if (this.filterCache.ContainsKey(key)) {
          result = this.filterCache[key];
        }
        else {
          result = result.Where(this.favoritesFilter.Function);
          this.filterCache[key] = result;
        }
      }
      // Materialised here, so callers get a list even when a cached deferred query was used.
      return result.ToList();
    }

    private Func<Pelvedor.CMSListContent, bool>
    GetRelationFilter(XDL previous, out XDL combined) {
      // combined starts as previous so that, on every early return, the caller's condition comes
      // back unchanged.
      combined = previous;
      LJL list = this.DataList;
      GPL item = this.ApplicationItem;
      if (item == null || list == null) {
        YK.QL("Cannot apply filter.");
        return null;
      }
      // The relation filter comes from the literal relationToFilter argument; an empty, whitespace
      // or unparsable value adds no condition.
      if (item.Arguments.ContainsKey("relationToFilter")) {
        string relation = CSL.Q<string>(this.ApplicationItem, "relationToFilter", string.Empty);
        if (!string.IsNullOrWhiteSpace(relation)) {
          XDL relationCondition = Pelvedor.AMFilterParser.Parse(list, relation);
          if (relationCondition != null) {
            if (previous != null) {
              // The previous condition and the relation condition are joined with And, so the
              // returned function tests both.
              Pelvedor.AMFilter group = new Pelvedor.AMFilter(list, Pelvedor.AMFilter.LogicOperator.And);
              group.Add(previous);
              group.Add(relationCondition);
              combined = group;
              return combined.Function;
            }
            combined = relationCondition;
            return combined.Function;
          }
        }
      }
      return null;
    }

    protected virtual IList<Pelvedor.CMSListContent>
    KNN(IEnumerable<Pelvedor.CMSListContent> items) {
      PEL.Q("Parameter: {0}", items);
      // Reading SortDescriptions here builds them if needed; with none, the items are only copied
      // to a list in their current order.
      if (this.SortDescriptions.Count > 0) {
        return this.ApplySorting(items).ToList();
      }
      return items.ToList();
    }

    private IOrderedEnumerable<Pelvedor.CMSListContent>
    ApplySorting(IEnumerable<Pelvedor.CMSListContent> items) {
      PEL.Q("Parameter: {0}", items);
      IOrderedEnumerable<Pelvedor.CMSListContent> ordered = null;
      for (int index = 0; index < this.SortDescriptions.Count; index++) {
        if (ordered == null) {
          // The first description starts the ordering from the raw items; each later one is given
          // the ordered sequence and true.
          ordered = this.SortDescriptions[index].J(items);
        }
        else {
          ordered = this.SortDescriptions[index].J(ordered, true);
        }
      }
      return ordered;
    }

    private Func<Pelvedor.CMSListContent, bool>
    GetArgumentFilter(out XDL condition) {
      condition = null;
      LJL list = this.DataList;
      GPL item = this.ApplicationItem;
      if (item == null || list == null) {
        YK.QL("Cannot apply filter.");
        return null;
      }
      XDL itemFilter = DLExtensions.GetFilterForRelatedParent(item);
      // When this item argument is true, the filter for the related parent is dropped.
      if (CSL.Q<bool>(item, OJK.N(284493), false)) {
        YK.H("Skip all filters.");
        itemFilter = null;
      }
      string selected = this.ApplicationItem[OJK.N(98785)];
      if (!string.IsNullOrWhiteSpace(selected)) {
        // A value matching WSInputParameter.Q is replaced by the result of WSInputParameter.I,
        // called with a null NTN, before it is parsed as a filter.
        if (Pelvedor.DataModel.WSInputParameter.Q.IsMatch(selected)) {
          selected = Pelvedor.DataModel.WSInputParameter.I(selected, (NTN) null).ToString();
        }
        XDL selectedCondition = Pelvedor.AMFilterParser.Parse(list, selected);
        condition = selectedCondition;
        if (!BN.W(item[OJK.N(284493)]) && itemFilter != null) {
          Pelvedor.AMFilter group = new Pelvedor.AMFilter(list, Pelvedor.AMFilter.LogicOperator.And);
          group.Add(selectedCondition);
          group.Add(itemFilter);
          condition = group;
        }
        return condition.Function;
      }
      else {
        string queryFields = item[OJK.N(118863)] ?? string.Empty;
        if (string.IsNullOrEmpty(queryFields)) {
          if (itemFilter != null) {
            condition = itemFilter;
            return itemFilter.Function;
          }
          return null;
        }
        string argumentValues = item[OJK.N(118888)] ?? string.Empty;
        // Fields and values are paired by position: "A,B" with "1,2" gives A equals 1 And B equals
        // 2. An empty value string splits to one empty entry, so a single field with no values
        // passes the count check, while "A,B" with "1" returns null.
        string[] fields = queryFields.Split(new string[] { "," }, StringSplitOptions.None);
        string[] values = argumentValues.Split(new string[] { "," }, StringSplitOptions.None);
        if (fields.Length != values.Length) {
          YK.U("Count of query string parameters is unequal to argument parameter.");
          return null;
        }
        Pelvedor.AMFilter combined = new Pelvedor.AMFilter(this.dataList, Pelvedor.AMFilter.LogicOperator.And);
        for (int index = 0; index < fields.Length; index++) {
          combined.AddFilter(fields[index], Pelvedor.AMFilter.Operator.Equals, values[index]);
        }
        if (itemFilter != null) {
          combined.Add(itemFilter);
        }
        condition = combined;
        return combined.Function;
      }
    }

    private readonly object syncRoot = new object();
    private object dataObject = null;
    private string[] sortExpressions = null;
    private LJL dataList = null;
    private XDL favoritesFilter = null;
    private Collection<
      IOL<Pelvedor.CMSListContent>
    > sortDescriptions = null;
    /// <summary>
    /// Maps composite condition keys to stage results; keys compare by hash only, as IVN's Equals
    /// shows.
    /// </summary>
    private Dictionary<
      IVN, IEnumerable<Pelvedor.CMSListContent>
    > filterCache = new Dictionary<
      IVN, IEnumerable<Pelvedor.CMSListContent>
    >();
    /// <summary>
    /// The phrase and result of the last search that was not served from the cache, used for
    /// incremental narrowing.
    /// </summary>
    private
    KeyValuePair<string, IEnumerable<Pelvedor.CMSListContent>>? lastSearch = null;
    private ISL searchFilter = null;
    private Func<
      Pelvedor.CMSListContent, bool
    > additionalFilter = null;
    private Func<
      Pelvedor.CMSListContent, string
    > groupByExpression = null;
    private Func<
      IGrouping<string, Pelvedor.CMSListContent>, object
    > sortGroupsExpression = null;
    private bool showOnlyFavorites = false;
    private IList<
      Pelvedor.CMSListContent
    > unGroupedResult = null;
    private string distinctField = null;

    /// <summary>
    /// Marked obsolete with error set to true, so any use of this property fails to compile; it
    /// returns null and ignores assignments.
    /// </summary>
    [ObsoleteAttribute("Not supported anymore, only for older components",
      error:true)]
    public
    Pelvedor.NetworkRequest Request {
      get { return null; }
      set { }
    }

    public
    GPL ApplicationItem {
      get { return this.applicationItem; }
      set { this.applicationItem = value; }
    }

    private GPL applicationItem = null;

    internal void SIN() {
      // Clears cached filter results and the remembered search without dropping the data list, so
      // the next QIN filters again.
      this.filterCache.Clear();
      this.lastSearch = null;
    }

    private object GetDistinctValue(Pelvedor.CMSListContent item) {
      return item.GetValue(this.DistinctField);
    }

    /// <summary>
    /// A list that also implements IGrouping, so PNN can return groups with a settable key,
    /// including null.
    /// </summary>
    internal sealed class JVN: List<Pelvedor.CMSListContent>,
    IGrouping<string, Pelvedor.CMSListContent>,
    IEnumerable<Pelvedor.CMSListContent>, System.Collections.IEnumerable {
      public JVN(IEnumerable<Pelvedor.CMSListContent> items) {
        this.AddRange(items);
      }

      public string Key {
        get {
          return this.key;
        }
        set {
          this.key = value;
        }
      }

      private string key = null;
    }

    /// <summary>
    /// Composite cache key holding the conditions applied so far; after every change its hash is
    /// recomputed through XEL.Q from the conditions' hashes.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Has: {hashCode}")]
    internal sealed class IVN {
      private readonly object syncRoot = new object();

      public IVN() : base() {
        this.conditions = new List<XDL>();
      }

      public IVN(IVN other) : this() {
        lock (this.syncRoot) {
          // Copies the other key's conditions, so extending this key leaves the original
          // unchanged.
          this.conditions.AddRange(other.conditions);
          this.UpdateHashCode();
        }
      }

      private List<XDL> conditions = null;
      private int hashCode = 0;

      internal IVN J(XDL condition) {
        PEL.Q("Parameter: {0}", condition);
        lock (this.syncRoot) {
          this.conditions.Add(condition);
          this.UpdateHashCode();
        }
        return this;
      }

      private void UpdateHashCode() {
        lock (this.syncRoot) {
          int[] hashes = new int[this.conditions.Count];
          for (int i = 0; i < this.conditions.Count; i++) {
            hashes[i] = this.conditions[i].GetHashCode();
          }
          this.hashCode = XEL.Q(hashes);
        }
      }

      public override int GetHashCode() {
        lock (this.syncRoot) {
          return this.hashCode;
        }
      }

      public override bool Equals(Object obj) {
        IVN other = obj as IVN;
        if (other == null) {
          return false;
        }
        lock (this.syncRoot) {
          // Equality compares only the stored hash codes, so two keys with the same combined hash
          // are treated as the same cache entry.
          return other.hashCode.Equals(this.hashCode);
        }
      }

      public override string ToString() {
        lock (this.syncRoot) {
          return this.hashCode.ToString();
        }
      }
    }
  }
}
