using Pelvedor;
using Pelvedor.DataDisplay;
using Pelvedor.DataModel;
using Pelvedor.DataModel.Formula;
using Pelvedor.DatabaseInterface.DataAccess;
using Pelvedor.DatabaseInterface.Objects;
using Pelvedor.DatabaseInterface.Services;
using Pelvedor.DataManager;
using Pelvedor.DataModel.Core;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Collections;
using System.Diagnostics;


namespace Pelvedor
{
    /// <summary>
    /// Represents a collection of items coming from a datasource and a custom CMS List definition.
    /// </summary>
    [DebuggerDisplay("CMS List: {Name}")]
    internal partial class CMSList<T> : List<T> where T : AMObject
    {
        /// <summary>
        /// This is resolved when the list is constructed, so the service locator must be registered
        /// before any CMSList is created.
        /// </summary>
        private readonly ApplicationItemProvider localRepository = ServiceLocator.Current.Resolve<ApplicationItemProvider>();

        private List<CMSColumnDefinitionView> columns;
        private DataRowColumnMap objectMap;
        private bool isLoaded = false;
        private object loadLock;
        private object listsync;
        private LoadingState loadState = LoadingState.Default;

        public CMSList(CMSContentList list, bool loadColumns) : this()
        {
            this.Id = list.Id;
            this.Name = list.Name;
            this.Description = list.Description;
            this.IsActive = list.IsActive;
            this.UserId = list.UserId;
            this.ApplicationItemId = list.ApplicationItemId;
            this.CmsListTypeId = list.CmsListTypeId;
            // The source list's column list is shared by reference, not copied.
            this.Columns = list.Columns;
            this.DataTableId = list.DataTableId;
            this.RelatedCmsLists = list.RelatedCmsLists;
            this.ExternalRelatedCmsLists = list.ExternalRelatedCmsLists;
            this.SortExpression = list.SortExpression;
            this.isLoaded = false;

            this.loadLock = new object();
            this.listsync = new object();
            this.LoadingState = LoadingState.Default;
        }

        [XmlIgnore]
        public bool IsLoaded
        {
            get
            {
                lock (this.listsync)
                {
                    return this.isLoaded;
                }
            }
            set
            {
                bool isChanged = false;

                lock (this.listsync)
                {
                    if (this.isLoaded != value)
                    {
                        this.isLoaded = value;
                        isChanged = true;
                    }
                }

                // The event is raised outside listsync, and only when the value actually changed.
                // Setting the same value twice notifies once.
                if (isChanged)
                {
                    EventHandler handler;
                    // The handler is read under loadLock because the callback overload of
                    // EnsureLoaded subscribes under that same lock. A subscriber added at the same
                    // moment is then either seen here or not added yet.
                    lock (this.loadLock)
                    {
                        handler = this.LoadingStateChanged;
                    }
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        [XmlIgnore]
        internal LoadingState LoadingState
        {
            get
            {
                lock (this.loadLock)
                {
                    return this.loadState;
                }
            }
            set
            {
                lock (this.loadLock)
                {
                    this.loadState = value;
                }
            }
        }

        [XmlIgnore]
        /// <summary>
        /// Returns a list of columns to display with name and description.
        /// </summary>
        public List<CMSColumnDefinitionView> Columns
        {
            get
            {
                if (this.columns == null)
                {
                    // Columns are fetched once and cached until ResetCache. Without a data table,
                    // the defaults are copied into a new list so edits to this list leave
                    // DefaultColumns untouched.
                    this.columns = this.DataTableId.HasValue
                        ? this.localRepository.FetchColumns<T>(this)
                        : new List<CMSColumnDefinitionView>(CMSColumnDefinitionView.DefaultColumns);
                }
                return this.columns;
            }
            set
            {
                this.columns = value;
            }
        }
        [XmlIgnore]
        public DataRowColumnMap ObjectMap
        {
            get
            {
                if (this.objectMap == null)
                {
                    // The map is fetched once and kept. ResetCache does not clear it.
                    this.objectMap = this.localRepository.FetchObjectMap<T>(this);
                }
                return this.objectMap;
            }
            set
            {
                this.objectMap = value;
            }
        }
        /// <summary>
        /// Fetch an item from the cms list using the specified identifier. May return null if no matching item are found.
        /// <example>
        /// // Contains a list of all items in the cms list.
        /// var allResults = cmsList;
        /// // The id of item we need to fetch.
        /// var id = new Guid ( "XXXXXXXXXXXXXXXXXXXXXXXXXXX" );
        /// // Fetch the item from the collection. The result may be null.
        /// var result = cmsList [ id ];
        /// </example>
        /// </summary>
        public T this[Guid? id]
        {
            get
            {
                // A null id returns null without triggering a load.
                if (id == null)
                {
                    return null;
                }

                this.EnsureLoaded();
                // This is a linear scan over all items after loading. It returns null when no item
                // matches and the first match when ids repeat.
                return this.Where(m => m.Id == id).FirstOrDefault();
            }
        }

        internal event EventHandler LoadingStateChanged;


        /// <summary>
        /// Only the settings are copied. The clone starts with no items, columns, object map or
        /// relation cache, and with empty related lists.
        /// </summary>
        public virtual CMSList<U> Clone<U>() where U : AMObject
        {
            var clone = new CMSList<U>();
            clone.Id = this.Id;
            clone.Name = this.Name;
            clone.Description = this.Description;
            clone.IsActive = this.IsActive;
            clone.UserId = this.UserId;
            clone.ApplicationItemId = this.ApplicationItemId;
            clone.CmsListTypeId = this.CmsListTypeId;
            clone.DataTableId = this.DataTableId;
            // Setting IsLoaded on the new clone raises its LoadingStateChanged, which has no
            // subscribers yet.
            clone.IsLoaded = this.IsLoaded;
            clone.LoadingState = this.LoadingState;
            clone.LoadingState = this.LoadingState;
            clone.LoadingState = this.LoadingState;
            clone.SortExpression = this.SortExpression;
            return clone;
        }

        /// <summary>
        /// Load items from datasource if not loaded.
        /// </summary>
        /// <returns></returns>
        public CMSList<T> EnsureLoaded()
        {
            if (this.IsLoaded == false)
            {
                if (this.LoadData != null)
                {
                    try
                    {
                        // We do this first to avoid loading twice.
                        lock (this.loadLock)
                        {
                            // Loading is set before the list is cleared and refilled, so handlers
                            // and readers can see that a load is under way. Note that it is still
                            // set to Loaded when LoadData returns false.
                            this.LoadingState = LoadingState.Loading;
                        }
                        // Clear, LoadData and CacheRelatedData all run under listsync, so no other
                        // thread can read or add items while the list is half filled. The IsLoaded
                        // setter takes listsync again on the same thread; that works because
                        // Monitor locks are reentrant.
                        lock (this.listsync)
                        {
                            if (!this.isLoaded)
                            {
                                // First clear any previously added items. We also would not want to start adding items while 
                                // another thread is being loaded. 
                                this.Clear();
                                // Load the data using the custom callback.
                                if (this.LoadData(this))
                                {
                                    // IsLoaded only becomes true when the callback reports success. A
                                    // false result leaves the list unloaded, so the next EnsureLoaded
                                    // call tries the load again.
                                    this.IsLoaded = true;
                                }
                                // Related lists are refreshed even when LoadData returned false.
                                this.CacheRelatedData();
                            }
                        }

                        // Logging runs after the listsync lock is released, so the log call never
                        // extends the time other threads wait to read or fill the list.
                        LogEntry.Create(Strings.CmsListLoadedTitle, Strings.CmsListLoadedMessage, new object[] { this.Name, this.Count });
                        lock (this.loadLock)
                        {
                            this.LoadingState = LoadingState.Loaded;
                        }
                    }
                    catch (Exception x)
                    {
                        // On failure the list is marked unloaded and Failed, so a later call can
                        // retry the load. Items added before the exception stay in the list.
                        LogEntry.FromException(x);
                        lock (this.listsync)
                        {
                            this.IsLoaded = false;
                        }
                        lock (this.loadLock)
                        {
                            this.LoadingState = LoadingState.Failed;
                        }
                    }
                }
            }
            return this;
        }

        internal void CacheRelatedData()
        {
            this.RelatedCmsLists = localRepository.FetchRelatedLists<T>(this);
            this.ExternalRelatedCmsLists = localRepository.FetchExternalLists<T>(this);
        }
        /// <summary>
        /// Reset list cache if present. 
        /// </summary>
        internal void ResetCache()
        {
            lock (this.listsync)
            {
                // Only the column cache is dropped. The next Columns read fetches again.
                this.columns = null;
            }
        }
        internal void UsingConnection(string name, DataRelationView connection)
        {
            if (this.RelationCache == null)
            {
                // Names are matched ignoring case. Using the same name again replaces the earlier
                // connection.
                this.RelationCache = new Dictionary<string, DataRelationView>(StringComparer.OrdinalIgnoreCase);
            }
            this.RelationCache[name] = connection;
        }

        internal void EnsureLoaded(EventHandler handler, out bool result)
        {
            AMLog.Debug(Strings.CmsListEnsureLoadedWithCallback, handler);

            // Checking the state and subscribing happen under one lock, so a handler is only
            // attached while the list is neither Loaded nor IsLoaded. When result is true the caller should wait
            // for LoadingStateChanged. When it is false the data is ready now and no event will
            // come. The event is raised by IsLoaded changes, not by LoadingState changes.
            lock (this.loadLock)
            {
                if (this.LoadingState != LoadingState.Loaded && !this.isLoaded)
                {
                    this.LoadingStateChanged += handler;
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
        }

    }
    /// <summary>
    /// Represents a CMS list of content items. 
    /// </summary>
    [DebuggerDisplay ( "CMS List: {Name}", Name = "{Name}" )]
    sealed class CMSContentList : CMSList<Pelvedor.CMSListContent>
    {

        public CMSContentList() : this(null)
        {

        }
        public CMSContentList(ApplicationItemView app) : base()
        {
            if (app != null)
            {
                this.ApplicationItemId = app.Id;
            }
        }

        /// <summary>
        /// Fetch an item from the cms list using the specified identifier. May return null if no matching item are found.
        /// <example>
        /// // Contains a list of all items in the cms list.
        /// var allResults = cmsList;
        /// // The id of item we need to fetch.
        /// var id = new Guid ( "XXXXXXXXXXXXXXXXXXXXXXXXXXX" );
        /// // Fetch the item from the collection. The result may be null.
        /// var result = cmsList [ id ];
        /// </example>
        /// </summary>
        public new Pelvedor.CMSListContent this[Guid? id]
        {
            get
            {
                return base[id];
            }
        }

        public CMSList<U> CloneTo<U>() where U : Pelvedor.CMSListContent
        {
            // Create a new typed list of the same CmsList.
            var objectCopy = new List<U>(this.Count);
            // Copy objects to the new list. 
            foreach (var entity in this)
            {
                // U must have a public constructor that takes a CMSListContent; otherwise
                // Activator throws. Every item becomes a new U, so the two lists share no item
                // objects.
                var objClone = Activator.CreateInstance(typeof(U), entity);
                var entityClone = (U)objClone;
                objectCopy.Add(entityClone);
            }
            // Create a new list...
            var list = base.Clone<U>();
            list.AddRange(objectCopy);
            return list;
        }
        /// <summary>
        /// Returns a cloned list, using the same settings.
        /// </summary>
        public new CMSContentList Clone()
        {
            var clone = new CMSContentList();
            clone.Id = this.Id;
            clone.Name = this.Name;
            clone.Description = this.Description;
            clone.IsActive = this.IsActive;
            clone.UserId = this.UserId;
            clone.ApplicationItemId = this.ApplicationItemId;
            clone.CmsListTypeId = this.CmsListTypeId;
            clone.DataTableId = this.DataTableId;

            clone.IsLoaded = this.IsLoaded;
            clone.LoadingState = this.LoadingState;
            clone.LoadingState = this.LoadingState;
            clone.LoadingState = this.LoadingState;

            // The related lists and the relation cache dictionary are shared by reference, not
            // copied. A later UsingConnection on either list changes what the other sees, unless
            // the cache was still null here.
            clone.RelatedCmsLists = this.RelatedCmsLists;
            clone.ExternalRelatedCmsLists = this.ExternalRelatedCmsLists;
            clone.RelationCache = this.RelationCache;
            clone.SortExpression = this.SortExpression;

            return clone;
        }
        /// <summary>
        /// Create a new item belonging to the collection. 
        /// </summary>
        public Pelvedor.CMSListContent NewObject(string name = null)
        {
            // Create a new entity.
            var result = new Pelvedor.CMSListContent()
            {
                ApplicationItemId = this.ApplicationItemId,
                Name = name,
                Order = 1 + (this.Count == 0 ? 0 : this.Max(m => m.Order)),
                // Set the CmsListId or objects won't be fetched from database when they are expected to exist in the cache.
                CMSListId = this.Id,
            };
            return result;
        }

        public new CMSContentList EnsureLoaded()
        {
            return (CMSContentList)base.EnsureLoaded();
        }

        /// <summary>
        /// Filters the items of the list using the specified filter expression.
        /// </summary>
        public CMSContentList Filter(string filter)
        {
            var query = new ListFilterParser(this).Parse(filter);
            // The parsed query replaces the items of this list. It does not build a separate list.
            return CmsListHelper.ReplaceItems(this, query);
        }

        /// <summary>
        /// Applies the text template to every item and joins the results.
        /// </summary>
        public string Concat(string textTemplate)
        {
            var template = new TextTemplate(textTemplate);
            var builder = new StringBuilder();
            foreach (var item in this)
            {
                // Results are joined with no separator. An empty list returns an empty string.
                builder.Append(template.Format(item));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Gets the first item in the collection. 
        /// </summary>
        public Pelvedor.CMSListContent First
        {
            get
            {
                // Assure that first returns null if no matching item exists.
                return this.FirstOrDefault();
            }
        }
        /// <summary>
        /// Gets the last item in the list.
        /// </summary>
        public Pelvedor.CMSListContent Last
        {
            get
            {
                // Assure that last returns null if no matching item exists.
                return this.LastOrDefault();
            }
        }

        /// <summary>
        /// Sorts objects by the values of the column with the specified name.
        /// </summary>
        /// <param name="name">The name of the column to sort by.</param>
        public CMSContentList GroupBy(string name)
        {
            var column = this.Columns?.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

            // We are unable to sort anything if we don't have columns.
            if (this.Columns == null)
            {
                return this;
            }

            // An unknown column name is logged and the list is returned unsorted.
            if (column == null)
            {
                LogEntry.Create(Strings.CmsListGroupByColumnNotFound, new object[] { name, this.ToString() });
                return this;
            }

            // Values are converted by the column definition before comparing, so for example
            // numbers stored as text sort by the column's own ordering.
            return CmsListHelper.ReplaceItems(this, Enumerable.OrderBy(this, o => column.ConvertValue(o.GetValue(name)), column.GetOrderComparer()));
        }
        /// <summary>
        /// Sort objects in the list and return an updated list sorted by the specified criterias. 
        /// </summary>
        public CMSContentList OrderBy()
        {
            // An implicit sort key is chosen from the list type and stored in SortExpression, so
            // later calls reuse it. For an unknown type SortExpression stays empty and the list is
            // returned unsorted.
            if (string.IsNullOrEmpty(this.SortExpression))
            {
                string sortBy = "";
                if (this.CmsListTypeId == KnownIdentities.CmsListTypeList)
                {
                    sortBy = "Order";
                }
                else if (this.CmsListTypeId == KnownIdentities.CmsListTypeTable)
                {
                    sortBy = "Name";
                }
                else if
                (this.CmsListTypeId == KnownIdentities.CmsListTypeCustomList

                   || this.CmsListTypeId == KnownIdentities.CmsListTypeDataGrid
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeQueryListConverter
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeSchedule
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeFeedListConverter
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeManual
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeExecute
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeDashboard
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeCustomReporting
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeCustomReportingAggregateQuery
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeCustomDataGrid
                   || this.CmsListTypeId == KnownIdentities.CmsListTypeDashboardGrid)
                {
                    sortBy = "TimeSlot";
                }
                else if (this.CmsListTypeId == KnownIdentities.CmsListTypeAlbum)
                {
                    sortBy = "Order";
                }
                else if (this.CmsListTypeId == KnownIdentities.CmsListTypeAppMenu)
                {
                    sortBy = "Order";
                }
                
                if (!string.IsNullOrEmpty(sortBy))
                {
                    LogEntry.Create(Strings.CmsListImplicitSortExpressionDebug, new object[] { this.Id, this.CmsListTypeId });

                    this.SortExpression = sortBy;
                }
            }
            return this.OrderBy(this.SortExpression);
        }
        /// <summary>
        /// Sort objects in the list and return an updated list sorted by the specified sort expression. 
        /// </summary>
        public CMSContentList OrderBy(string sortExpression)
        {
            return this.InternalOrderBy(sortExpression);
        }
        /// <summary>
        /// Sorts the list using the specified criterias. 
        /// </summary>
        /// <param name="sortExpression"></param>
        /// <returns></returns>
        private CMSContentList InternalOrderBy(string sortExpression)
        {
            // Null or empty means no sorting, and the list is returned unchanged.
            if (string.IsNullOrEmpty(sortExpression))
            {
                return this;
            }
            var sorters = new List<ListOrderer<Pelvedor.CMSListContent>>();
            // Clauses are split on the column separator and on commas, with empty entries dropped.
            // "Name desc, Order" gives two clauses and therefore two sort keys.
            var clauses = sortExpression.Split(new[] { PropertyValue.SplitColumnClauses, "," }, StringSplitOptions.RemoveEmptyEntries);
            // The default sorting strategy.
            foreach (var clause in clauses)
            {
                // Get column and its orientation (asc, desc or default).
                var items = clause.Trim().Split(' ');
                // A single word is a column name sorted in the default direction.
                if (items.Length == 1)
                {
                    sorters.Add(new ListOrderer<Pelvedor.CMSListContent>(m => (m.GetValue(items[0]))));
                }
                else
                {
                    // Get reference name... 
                    var reference = string.Join(PropertyValue.SplitColumnClauses, items.Except(new[] { items.Last() }));
                    // Get orientation, which could be default asc or desc.
                    string order = items.Last();
                    if (order.Equals(OrderModifier.Desc))
                    {
                        sorters.Add(new ListOrderer<Pelvedor.CMSListContent>(SortDirection.Descending, m => m.GetValue(reference)));
                    }
                    else if (order.Equals(OrderModifier.Asc))
                    {
                        sorters.Add(new ListOrderer<Pelvedor.CMSListContent>(SortDirection.Ascending, m => m.GetValue(reference)));
                    }
                    else
                    {
                        // When the last word is not a known direction, the whole trimmed-free
                        // clause is used as the column reference.
                        sorters.Add(new ListOrderer<Pelvedor.CMSListContent>(m => (m.GetValue(clause))));
                    }
                }
            }

            IOrderedEnumerable<Pelvedor.CMSListContent> elements = null;
            // Now that are sorters are defined, sort the imported set. 
            for (int i = 0; i < sorters.Count; i++)
            {
                // The first key does the main ordering. Each later key gets true, so it is applied
                // on top of the keys before it.
                if (elements == null)
                {
                    elements = sorters[i].OrderBy(this);
                }
                else
                {
                    elements = sorters[i].OrderBy(elements, true);
                }
            }
            // With no sorters, for example when the expression holds only separators, the list is
            // left as it was.
            if (elements != null)
            {
                // The sorted sequence is lazy and reads from this same list, so it must be copied
                // with ToList before Clear. Clearing first would sort an empty list and drop every
                // item.
                var results = elements.ToList();
                this.Clear();
                this.AddRange(results);
            }
            return this;
        }
    }
}
