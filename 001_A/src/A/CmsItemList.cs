namespace A
{
    using Pelvedor;
    using Pelvedor.DataModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This class represents a list of CMS items that can be data-bound and loaded on demand.
    /// </summary>
    [DebuggerDisplay("CMS List: {Name}")]
    internal class CmsItemList<T> : List<T>
        where T : AMObject
    {
#region Members

        /// <summary>
        /// This field is a shared instance of the list services that this class uses to perform its functions.
        /// </summary>
        private readonly QVI listServices = Pelvedor.IoC.ServiceLocator.Default.Resolve<QVI>();

        /// <summary>
        /// This object is an instance variable for the Fields property.
        /// </summary>
        private List<XCU> fields;

        /// <summary>
        /// This object is an instance variable for the DataModel property.
        /// </summary>
        private HCU dataModel;

        /// <summary>
        /// This object is an instance variable for the IsDataLoaded property.
        /// </summary>
        private bool isDataLoaded;

        /// <summary>
        /// This object is an instance variable for the State property.
        /// </summary>
        private LUI state;

        /// <summary>
        /// This object synchronizes access to the loaded data of the list.
        /// </summary>
        private readonly object dataLock;

        /// <summary>
        /// This object synchronizes access to the load state of the list.
        /// </summary>
        private readonly object stateLock;

        /// <summary>
        /// This object is an instance variable for the Id property.
        /// </summary>
        private Guid id;

        /// <summary>
        /// This object is an instance variable for the Name property.
        /// </summary>
        private string name;

        /// <summary>
        /// This object is an instance variable for the Description property.
        /// </summary>
        private string description;

        /// <summary>
        /// This object is an instance variable for the IsActive property.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// This object is an instance variable for the UserId property.
        /// </summary>
        private Guid userId;

        /// <summary>
        /// This object is an instance variable for the ApplicationItemId property.
        /// </summary>
        private Guid applicationItemId;

        /// <summary>
        /// This object is an instance variable for the CmsListTypeId property.
        /// </summary>
        private Guid cmsListTypeId;

        /// <summary>
        /// This object is an instance variable for the DataTableId property.
        /// </summary>
        private Guid? dataTableId;

        /// <summary>
        /// This object is an instance variable for the SortExpression property.
        /// </summary>
        private string sortExpression;

        /// <summary>
        /// This object is an instance variable for the RelatedCmsLists property.
        /// </summary>
        private ReadOnlyCollection<UNI> relatedCmsLists;

        /// <summary>
        /// This object is an instance variable for the ExternalRelatedCmsLists property.
        /// </summary>
        private ReadOnlyCollection<UNI> externalRelatedCmsLists;

        /// <summary>
        /// This object is an instance variable for the LoadData property.
        /// </summary>
        private Func<object, bool> loadData;

        /// <summary>
        /// This object is an instance variable for the RelationCache property.
        /// </summary>
        private Dictionary<string, NNI> relationCache;

#endregion

#region Construction

        /// <summary>
        /// This constructor creates a new, empty CMS List.
        /// </summary>
        public CmsItemList()
        {
            // An empty id marks the list as not tied to any application item until the
            // configuration sets one.
            ApplicationItemId = System.Guid.Empty;
            IsActive = true;

            // Both relation collections start empty rather than null so callers can enumerate them
            // before any load.
            RelatedCmsLists = new ReadOnlyCollection<UNI>(new List<UNI>());
            ExternalRelatedCmsLists = new ReadOnlyCollection<UNI>(new List<UNI>());

            // The locks are created before State is assigned because the State setter locks on
            // stateLock.
            dataLock = new object();
            stateLock = new object();
            // Every new list starts in the N state; LoadContent moves it to U, then Q on success
            // or R on failure.
            State = LUI.N;
        }

        /// <summary>
        /// This constructor creates a new CMS List that contains the given items.
        /// </summary>
        /// <param name="items"></param>
        public CmsItemList(IEnumerable<T> items) : base(items)
        {
            // The items passed in are copied into the list, but IsDataLoaded stays false, so a
            // later LoadContent with a LoadData delegate clears them and loads again.
            ApplicationItemId = System.Guid.Empty;
            IsActive = true;

            RelatedCmsLists = new ReadOnlyCollection<UNI>(new List<UNI>());
            ExternalRelatedCmsLists = new ReadOnlyCollection<UNI>(new List<UNI>());

            // Set the synchronization lock objects.
            dataLock = new object();
            // stateLock must exist before the State assignment below, which takes it.
            stateLock = new object();
            State = LUI.N;
        }

        /// <summary>
        /// This constructor creates a new CMS List as a copy of the configuration of the given list.
        /// The content of the given list is not copied.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="unused"></param>
        public CmsItemList(CMSList list, bool unused) : this()
        {
            // Set simple properties first.
            Id = list.Id;
            // Only configuration is copied; items, LoadData, the relation cache and the data model
            // are not, so the new list loads its own content.
            Name = list.Name;
            Description = list.Description;
            IsActive = list.IsActive;
            UserId = list.UserId;
            ApplicationItemId = list.ApplicationItemId;
            CmsListTypeId = list.CmsListTypeId;
            // This cast throws InvalidCastException unless the given list is a CmsItemList of
            // CMSListContent; the field is assigned directly so the Fields getter does not fetch
            // fields here.
            this.fields = ((CmsItemList<CMSListContent>)list).Fields;
            DataTableId = list.DataTableId;
            // The related collections are shared by reference with the source list until
            // RefreshRelatedLists replaces them.
            RelatedCmsLists = list.RelatedCmsLists;
            ExternalRelatedCmsLists = list.ExternalRelatedCmsLists;

            SortExpression = list.SortExpression;

            // A copy always starts unloaded; the value already equals the default, so no
            // LoadedChanged event fires.
            IsDataLoaded = false;

            // Set the synchronization lock objects.
            dataLock = new object();
            stateLock = new object();

            // Always start with an empty state.
            State = LUI.N;
        }

        #endregion

#region Properties

        /// <summary>
        /// This property gets/sets the primary key value of this list's configuration in the database.
        /// </summary>
        public Guid Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        /// <summary>
        /// This property gets/sets the human-readable name of the CmsList.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// This property gets/sets a description of what the list contains.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

        /// <summary>
        /// This property gets/sets a flag that determines whether the list is active or not.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                isActive = value;
            }
        }

        /// <summary>
        /// This property gets/sets the user id associated with the list.
        /// </summary>
        public Guid UserId
        {
            get
            {
                return userId;
            }

            set
            {
                userId = value;
            }
        }

        /// <summary>
        /// This property gets/sets the related application item that this list is associated with.
        /// </summary>
        public Guid ApplicationItemId
        {
            get
            {
                return applicationItemId;
            }

            set
            {
                applicationItemId = value;
            }
        }

        /// <summary>
        /// This property gets/sets the id of the list type this list is an implementation of.
        /// </summary>
        public Guid CmsListTypeId
        {
            get
            {
                return cmsListTypeId;
            }

            set
            {
                cmsListTypeId = value;
            }
        }

        /// <summary>
        /// This property gets/sets the id of the data table used to populate the list.
        /// </summary>
        public Guid? DataTableId
        {
            get
            {
                return dataTableId;
            }

            set
            {
                dataTableId = value;
            }
        }


        /// <summary>
        /// This property gets/sets a sorting expression for the list's items.
        /// </summary>
        public string SortExpression
        {
            get
            {
                return sortExpression;
            }

            set
            {
                sortExpression = value;
            }
        }

        /// <summary>
        /// This property gets/sets a boolean indicating whether the List has loaded its data.
        /// </summary>
        [XmlIgnore]
        public bool IsDataLoaded
        {
            get
            {
                // Reads take dataLock so a caller never sees the flag change halfway through a
                // load that holds the same lock.
                lock (dataLock)
                {
                    return isDataLoaded;
                }
            }

            // Only raise the LoadedChanged event if the given value differs from the current value.
            set
            {
                // The change is decided under dataLock, but the event is raised outside it so
                // handlers run without holding the data lock.
                bool changed = false;
                lock (dataLock)
                {
                    if (isDataLoaded != value)
                    {
                        isDataLoaded = value;
                        changed = true;
                    }
                }

                if (changed)
                {
                    EventHandler handler;
                    // The handler is read under stateLock because RegisterLoadedHandler adds
                    // handlers under that lock.
                    lock (stateLock)
                    {
                        handler = LoadedChanged;
                    }

                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// This property gets/sets the load state of the list.
        /// </summary>
        [XmlIgnore]
        internal LUI State
        {
            get
            {
                lock (stateLock)
                {
                    return state;
                }
            }

            set
            {
                lock (stateLock)
                {
                    state = value;
                }
            }
        }

        /// <summary>
        /// This property defines the fields of the list.  When not set, they are retrieved through the list services
        /// if the list is based on a data table, or taken from the default fields otherwise.
        /// </summary>
        [XmlIgnore]
        public List<XCU> Fields
        {
            get
            {
                if (fields == null)
                {
                    // Fields are fetched once and cached; a list with a data table asks the list
                    // services, others get a fresh copy of the default fields, so changing it does
                    // not alter XCU.N. ResetFields clears the cache.
                    fields = DataTableId.HasValue ? listServices.UU<T>(this) : new List<XCU>(XCU.N);
                }

                return fields;
            }

            set
            {
                fields = value;
            }
        }

        /// <summary>
        /// This property returns an initialized DataModel for this List, whether content is actually loaded or not.  This provides
        /// direct access to the DataModel in applications without going through an AmObject to access the DataModel.
        /// </summary>
        [XmlIgnore]
        public HCU DataModel
        {
            get
            {
                if (dataModel == null)
                {
                    // The data model is built on first access even when no content is loaded, and
                    // is kept until set again.
                    dataModel = listServices.IU<T>(this);
                }

                return dataModel;
            }

            set
            {
                dataModel = value;
            }
        }

        /// <summary>
        /// This property gets/sets the lists that are related to this List.
        /// </summary>
        [XmlIgnore]
        public ReadOnlyCollection<UNI> RelatedCmsLists
        {
            get
            {
                return relatedCmsLists;
            }

            protected set
            {
                relatedCmsLists = value;
            }
        }

        /// <summary>
        /// This property gets/sets the external lists that are related to this List.
        /// </summary>
        [XmlIgnore]
        public ReadOnlyCollection<UNI> ExternalRelatedCmsLists
        {
            get
            {
                return externalRelatedCmsLists;
            }

            protected set
            {
                externalRelatedCmsLists = value;
            }
        }

        /// <summary>
        /// This property gets/sets a delegate that loads data for this object.  It is used by the LoadContent method
        /// to populate the list.
        /// </summary>
        [XmlIgnore]
        internal Func<object, bool> LoadData
        {
            get
            {
                return loadData;
            }

            set
            {
                loadData = value;
            }
        }

        /// <summary>
        /// This property gets the cache of relations of this list, keyed by name.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, NNI> RelationCache
        {
            get
            {
                return relationCache;
            }

            protected set
            {
                relationCache = value;
            }
        }

        /// <summary>
        /// This property overloads the indexer for this List to return the item with the given id.
        /// </summary>
        [IndexerName("VU")]
        public T this[Guid? itemId]
        {
            get
            {
                // A null id returns the default value without loading content.
                if (!itemId.HasValue)
                {
                    return default(T);
                }

                // The return value is unused; the call is made because LoadContent fills this same
                // list, which the lookup below then searches.
                CmsItemList<T> content = LoadContent();
                // Returns the first item with a matching id, or the default value when none
                // matches, including after a failed load.
                return this.FirstOrDefault(x => x.Id == itemId);
            }
        }
        #endregion

#region Events

        /// <summary>
        /// This event fires anytime the IsDataLoaded property's value changes.
        /// </summary>
        internal event EventHandler LoadedChanged;

        #endregion

#region Methods

        /// <summary>
        /// This method returns a copy of the configuration of this list.  Redirects to CreateCopy&lt;&gt;.
        /// </summary>
        /// <returns></returns>
        public virtual CmsItemList<T> CreateCopy()
        {
            return CreateCopy<T>();
        }
        
        /// <summary>
        /// This method is overridable in derived classes to return a copy of the configuration of this list
        /// as a specific item type.
        /// </summary>
        /// <typeparam name="TItem"></typeparam>
        /// <returns></returns>
        public virtual CmsItemList<TItem> CreateCopy<TItem>()
            where TItem : AMObject
        {
            CmsItemList<TItem> content = new CmsItemList<TItem>();
            content.Id = Id;
            content.Name = Name;
            content.Description = Description;
            content.IsActive = IsActive;
            content.UserId = UserId;
            content.ApplicationItemId = ApplicationItemId;
            content.CmsListTypeId = CmsListTypeId;
            content.DataTableId = DataTableId;
            // State and the cached Fields and DataModel are shared with the copy, but IsDataLoaded
            // is not, so the copy can report a loaded state while holding no items.
            content.State = State;
            content.Fields = Fields;
            content.DataModel = DataModel;
            content.SortExpression = SortExpression;

            return content;
        }

        /// <summary>
        /// This method loads the content of the list through the LoadData delegate if it has not been loaded yet.
        /// </summary>
        /// <returns></returns>
        public CmsItemList<T> LoadContent()
        {
            // If no data content has been loaded and a delegate is present to do so, then load the data.
            if (!IsDataLoaded)
            {
                // With no delegate the list is left as it is, and IsDataLoaded and State do not
                // change.
                if (LoadData != null)
                {
                    try
                    {
                        lock (stateLock)
                        {
                            // U marks a load in progress; State takes stateLock again, which is
                            // allowed because C# locks are re-entrant.
                            State = LUI.U;
                        }

                        bool loaded;
                        lock (dataLock)
                        {
                            if (!isDataLoaded)
                            {
                                // Make sure list is empty - the load populates directly into this list.
                                base.Clear();

                                // Do the load - this loads content and related lists.
                                if (LoadData(this))
                                {
                                    // If the delegate returns false the list stays unloaded, so the
                                    // next call tries again, and the state below becomes R.
                                    IsDataLoaded = true;
                                }

                                // Relations are refreshed after every load attempt that does not
                                // throw, whether or not it returned true.
                                RefreshRelatedLists();
                            }

                            loaded = isDataLoaded;
                        }

                        ZWI.C(WEB.U(231809), WEB.U(231816), new object[] { Name, Count });

                        lock (stateLock)
                        {
                            // The field is written directly, under the same lock the State
                            // property uses.
                            state = loaded ? LUI.Q : LUI.R;
                        }
                    }
                    catch (Exception e)
                    {
                        ZWI.H(e);

                        lock (dataLock)
                        {
                            // An exception from the delegate, the relation refresh or the logging
                            // ends with the list unloaded and in state R, so a later call retries;
                            // items added before the exception stay in the list.
                            IsDataLoaded = false;
                        }

                        lock (stateLock)
                        {
                            state = LUI.R;
                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// This method refreshes the lists that are related to this list.
        /// </summary>
        internal void RefreshRelatedLists()
        {
            RelatedCmsLists = listServices.QU<T>(this);
            ExternalRelatedCmsLists = listServices.LU<T>(this);
        }

        /// <summary>
        /// This method clears the fields of the list so they are retrieved again.
        /// </summary>
        internal void ResetFields()
        {
            lock (dataLock)
            {
                fields = null;
            }
        }

        /// <summary>
        /// This method adds a key/value pair to the RelationCache of the list, lazyloading it if necessary.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="relation"></param>
        internal void AddRelation(string key, NNI relation)
        {
            if (RelationCache == null)
            {
                // Lookups ignore case, so keys that differ only in case replace each other.
                RelationCache = new Dictionary<string, NNI>(StringComparer.OrdinalIgnoreCase);
            }

            // A key already present is overwritten instead of throwing.
            RelationCache[key] = relation;
        }

        /// <summary>
        /// This method registers the given handler to be notified of the load state of this list instance.
        /// If the list is already loaded, the handler is not registered and false is returned.
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="registered"></param>
        internal void RegisterLoadedHandler(EventHandler handler, out bool registered)
        {
            // The handler is checked before the lock is taken; a null handler is not added, yet
            // registered can still be true.
            BHI.N(WEB.U(231843), handler);
            lock (stateLock)
            {
                // Register the handler for notification when the list is loaded.
                if (State != LUI.Q)
                {
                    if (handler != null)
                    {
                        LoadedChanged += handler;
                    }

                    // States other than Q, including R, accept the handler; it runs whenever
                    // IsDataLoaded next changes.
                    registered = true;
                }
                else
                {
                    // The list is already loaded.  No further callback notification is possible.
                    registered = false;
                }
            }
        }

        /// <summary>
        /// This method returns a string that describes this list.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The DataModel getter builds the model when needed, so this normally shows the
            // model's name and the item count.
            return string.Format(WEB.U(231878), DataModel == null ? Name : DataModel.Name, Count);
        }
#endregion
    }
}
