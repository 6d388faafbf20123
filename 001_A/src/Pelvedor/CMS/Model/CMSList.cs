using Pelvedor.IoC;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Pelvedor.DataModel;

namespace Pelvedor.CMS.Model
{
    /// <summary>
    /// A strongly typed list of CMS objects.
    /// </summary>
    [DebuggerDisplay("CMS List: {Name}")]
    internal class CMSList<T> : List<T> where T : AMObject
    {
        private readonly CMSListDataAccess dataAccess;
        private List<IAMObject> data;
        private CMSListRepresentationTemplate listRepresentationTemplate;
        private bool isContentLoaded;
        /// <summary>
        /// contentLoadedLock guards isContentLoaded and the load itself. lookupStateLock guards
        /// contentLoadedLookupState and every read or change of ContentLoaded.
        /// </summary>
        private readonly object contentLoadedLock;
        private readonly object lookupStateLock;
        private CMSListLookupState contentLoadedLookupState;
        private Guid id;
        private string name;
        private string description;
        private bool isActive;
        private Guid userId;
        private Guid applicationItemId;
        private Guid cmsListTypeId;
        private Guid? dataTableId;
        private string sortExpression;
        private ReadOnlyCollection<CMSDependentCmsListRelation> relatedCmsLists;
        private ReadOnlyCollection<CMSDependentCmsListRelation> externalRelatedCmsLists;
        private Func<object, bool> loadData;
        private Dictionary<string, RelationTable> relationCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="CMSList{T}"/> class.
        /// </summary>
        public CMSList()
            : base()
        {
            // Resolved at construction, so the service locator must be set up before any list is
            // created.
            this.dataAccess = ServiceLocator.Current.Resolve<CMSListDataAccess>();

            this.ApplicationItemId = Guid.Empty;
            this.IsActive = true;
            // Both relation collections start empty rather than null and stay that way until
            // LoadRelatedCmsLists replaces them.
            this.relatedCmsLists = new ReadOnlyCollection<CMSDependentCmsListRelation>(new List<CMSDependentCmsListRelation>());
            this.externalRelatedCmsLists = new ReadOnlyCollection<CMSDependentCmsListRelation>(new List<CMSDependentCmsListRelation>());
            this.contentLoadedLock = new object();
            this.lookupStateLock = new object();
            // Stays Unknown until EnsureContentIsLoaded runs with a LoadData delegate set.
            this.contentLoadedLookupState = CMSListLookupState.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CMSList{T}"/> class.
        /// </summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        public CMSList(IEnumerable<T> collection)
            : base(collection)
        {
            this.dataAccess = ServiceLocator.Current.Resolve<CMSListDataAccess>();

            this.ApplicationItemId = Guid.Empty;
            this.IsActive = true;
            this.relatedCmsLists = new ReadOnlyCollection<CMSDependentCmsListRelation>(new List<CMSDependentCmsListRelation>());
            this.externalRelatedCmsLists = new ReadOnlyCollection<CMSDependentCmsListRelation>(new List<CMSDependentCmsListRelation>());
            this.contentLoadedLock = new object();
            this.lookupStateLock = new object();
            this.contentLoadedLookupState = CMSListLookupState.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CMSList{T}"/> class.
        /// </summary>
        /// <param name="list">The CMS list to derive from.</param>
        /// <param name="lazyLoadContent">Determines wether the list content should be loaded instantly or loaded during first access to the 'Items' property.</param>
        public CMSList(CMSListDefinition list, bool lazyLoadContent)
            : this()
        {
            this.Id = list.Id;
            this.name = list.Name;
            this.description = list.Description;
            this.isActive = list.IsActive;
            this.userId = list.UserId;
            this.applicationItemId = list.ApplicationItemId;
            this.cmsListTypeId = list.CmsListTypeId;
            // The definition is cast to CMSList<CMSListContent>, so it must be one. Reading its
            // Items may fetch them now, and this list then shares that item list rather than
            // copying it.
            this.data = ((CMSList<CMSListContent>)list).Items;
            this.dataTableId = list.DataTableId;
            this.relatedCmsLists = list.RelatedCmsLists;
            this.externalRelatedCmsLists = list.ExternalRelatedCmsLists;
            this.sortExpression = list.SortExpression;

            // Already false from the chained constructor, and the setter only notifies on a
            // change, so no ContentLoaded event is raised here.
            this.IsContentLoaded = false;

            this.lookupStateLock = new object();
            this.contentLoadedLock = new object();
            this.contentLoadedLookupState = CMSListLookupState.Unknown;
        }

        /// <summary>
        /// Occurs when the content of the list has been loaded.
        /// </summary>
        internal event EventHandler ContentLoaded;

        /// <summary>
        /// Gets or sets the id of the list.
        /// </summary>
        public Guid Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// Gets or sets the name of the list.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the description of the list.
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the list is active.
        /// </summary>
        public bool IsActive
        {
            get { return this.isActive; }
            set { this.isActive = value; }
        }

        /// <summary>
        /// Gets or sets the owner of the list.
        /// </summary>
        public Guid UserId
        {
            get { return this.userId; }
            set { this.userId = value; }
        }

        /// <summary>
        /// Gets or sets the application item to which this list belongs.
        /// </summary>
        public Guid ApplicationItemId
        {
            get { return this.applicationItemId; }
            set { this.applicationItemId = value; }
        }

        /// <summary>
        /// Gets or sets the type identifier of the list.
        /// </summary>
        public Guid CmsListTypeId
        {
            get { return this.cmsListTypeId; }
            set { this.cmsListTypeId = value; }
        }

        /// <summary>
        /// Gets or sets the optional id of the representation table to use with this list.
        /// </summary>
        public Guid? DataTableId
        {
            get { return this.dataTableId; }
            set { this.dataTableId = value; }
        }

        /// <summary>
        /// Gets or sets the sort expression.
        /// </summary>
        public string SortExpression
        {
            get { return this.sortExpression; }
            set { this.sortExpression = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the content of the list is loaded.
        /// </summary>
        [XmlIgnore]
        public bool IsContentLoaded
        {
            get
            {
                lock (this.contentLoadedLock)
                {
                    return this.isContentLoaded;
                }
            }

            set
            {
                // Only a real change notifies, so setting the same value twice raises
                // ContentLoaded once. A change back to false raises it too.
                bool valueChanged = false;

                lock (this.contentLoadedLock)
                {
                    if (this.isContentLoaded != value)
                    {
                        this.isContentLoaded = value;
                        valueChanged = true;
                    }
                }

                // Check if we should notify...
                if (valueChanged)
                {
                    EventHandler notificationSender;

                    // The handler is read under the same lock that RegisterContentAccessHandler
                    // holds while adding, then invoked from the local copy.
                    lock (this.lookupStateLock)
                    {
                        notificationSender = this.ContentLoaded;
                    }

                    if (notificationSender != null)
                    {
                        notificationSender(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the content lookup state of this instance.
        /// </summary>
        [XmlIgnore]
        internal CMSListLookupState ContentLoadedLookupState
        {
            get
            {
                lock (this.lookupStateLock)
                {
                    return this.contentLoadedLookupState;
                }
            }

            set
            {
                lock (this.lookupStateLock)
                {
                    this.contentLoadedLookupState = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a list of the data rows.
        /// </summary>
        /// <value>The items.</value>
        [XmlIgnore]
        public List<IAMObject> Items
        {
            get
            {
                // Null means the items have not been fetched yet, and UpdateData resets it to null
                // so the next read fetches again. Without a DataTableId the list gets an empty
                // item list.
                if (this.data == null)
                {
                    this.data = this.DataTableId.HasValue
                        ? this.dataAccess.GetItemsInCmsList<T>(this)
                        : new List<IAMObject>(IAMObject.EmptyArray); // Dummy content.
                }

                return this.data;
            }

            set
            {
                this.data = value;
            }
        }

        /// <summary>
        /// Gets or sets the list representation template.
        /// </summary>
        /// <value>The list representation template.</value>
        [XmlIgnore]
        public CMSListRepresentationTemplate ListRepresentationTemplate
        {
            get
            {
                if (this.listRepresentationTemplate == null)
                {
                    this.listRepresentationTemplate = this.dataAccess.GetListRepresentationTemplate<T>(this);
                }

                return this.listRepresentationTemplate;
            }

            set
            {
                this.listRepresentationTemplate = value;
            }
        }

        /// <summary>
        /// Replaced by LoadRelatedCmsLists on each content load.
        /// </summary>
        [XmlIgnore]
        public ReadOnlyCollection<CMSDependentCmsListRelation> RelatedCmsLists
        {
            get { return this.relatedCmsLists; }
            protected set { this.relatedCmsLists = value; }
        }

        [XmlIgnore]
        public ReadOnlyCollection<CMSDependentCmsListRelation> ExternalRelatedCmsLists
        {
            get { return this.externalRelatedCmsLists; }
            protected set { this.externalRelatedCmsLists = value; }
        }

        /// <summary>
        /// Gets or sets the LoadData delegate.
        /// </summary>
        /// <value>The LoadData delegate.</value>
        [XmlIgnore]
        internal Func<object, bool> LoadData
        {
            get { return this.loadData; }
            set { this.loadData = value; }
        }

        /// <summary>
        /// Gets a dictionary of all relationtables associated with this list.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, RelationTable> RelationCache
        {
            get { return this.relationCache; }
            protected set { this.relationCache = value; }
        }

        /// <summary>
        /// Gets the item with the specified id, loading the content of the list first.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The matching item, or <c>null</c>.</returns>
        public T this[Guid? id]
        {
            get
            {
                // A null id returns null without triggering a content load.
                if (!id.HasValue)
                {
                    return null;
                }

                this.EnsureContentIsLoaded();
                // This searches the list's own elements, which LoadData fills, not the Items
                // collection.
                return this.FirstOrDefault(t => t.Id == id.Value);
            }
        }

        /// <summary>
        /// Returns a meta data description of the cmslist and its content.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Reading ListRepresentationTemplate fetches it through data access on the first call.
            // Count is the number of loaded elements, not the size of Items.
            string cmsName = Name;
            if (ListRepresentationTemplate != null)
            {
                cmsName = ListRepresentationTemplate.Name;
            }
            return String.Format("CMSList [{0}] ({1} instances)", cmsName, base.Count);
        }

        /// <summary>
        /// Creates a copy of the definition of this list.
        /// </summary>
        /// <returns>The copy.</returns>
        public virtual CMSList<T> Clone()
        {
            return this.Clone<T>();
        }

        /// <summary>
        /// Creates a copy of the definition of this list for another item type.
        /// </summary>
        /// <typeparam name="TItem">The item type of the copy.</typeparam>
        /// <returns>The copy.</returns>
        public virtual CMSList<TItem> Clone<TItem>() where TItem : AMObject
        {
            // Only the definition is copied. Items and the template are shared by reference, and
            // reading them here may fetch them first. Loaded elements, related lists, LoadData and
            // the relation cache are not carried over.
            CMSList<TItem> copy = new CMSList<TItem>();
            copy.Id = this.Id;
            copy.Name = this.Name;
            copy.Description = this.Description;
            copy.IsActive = this.IsActive;
            copy.UserId = this.UserId;
            copy.ApplicationItemId = this.ApplicationItemId;
            copy.CmsListTypeId = this.CmsListTypeId;
            copy.DataTableId = this.DataTableId;
            copy.Items = this.Items;
            copy.ListRepresentationTemplate = this.ListRepresentationTemplate;
            copy.IsContentLoaded = this.IsContentLoaded;
            copy.SortExpression = this.SortExpression;
            return copy;
        }

        /// <summary>
        /// Ensures that the content of this list has been loaded.
        /// </summary>
        public CMSList<T> EnsureContentIsLoaded()
        {
            // Without a LoadData delegate this returns the list unchanged, and the lookup state
            // stays as it was.
            if (!this.IsContentLoaded)
            {
                if (this.LoadData != null)
                {
                    try
                    {
                        lock (this.lookupStateLock)
                        {
                            // The monitor is reentrant, so taking lookupStateLock again inside the
                            // property is fine.
                            this.ContentLoadedLookupState = CMSListLookupState.LookupInFlight;
                        }

                        lock (this.contentLoadedLock)
                        {
                            // Clear existing items - we're doing this work without the knowledge if anyone else has previously loaded the content.
                            base.Clear();

                            // A false result leaves IsContentLoaded false, so the next call loads
                            // again. Related lists are still loaded and the state still becomes
                            // Positive.
                            if (this.LoadData(this))
                            {
                                this.IsContentLoaded = true;
                            }

                            this.LoadRelatedCmsLists();
                        }

                        lock (this.lookupStateLock)
                        {
                            // Once the state is Positive, RegisterContentAccessHandler stops
                            // adding handlers.
                            this.contentLoadedLookupState = CMSListLookupState.Positive;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and not rethrown. The caller gets the list with
                        // whatever LoadData added before the failure, and the state becomes
                        // Negative.
                        LogEntry.Error(ex);

                        lock (this.contentLoadedLock)
                        {
                            this.IsContentLoaded = false;
                        }

                        lock (this.lookupStateLock)
                        {
                            this.contentLoadedLookupState = CMSListLookupState.Negative;
                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Loads all cms data related to this list which is used to display items in the cms list UI.
        /// </summary>
        internal void LoadRelatedCmsLists()
        {
            this.RelatedCmsLists = this.dataAccess.LoadRelatedCmsLists(this);
            this.ExternalRelatedCmsLists = this.dataAccess.LoadExternalRelatedCmsLists(this);
        }

        /// <summary>
        /// Clears the current list of data.
        /// </summary>
        internal void UpdateData()
        {
            // Monitor.Enter with the ref flag means Exit only runs if the lock was really taken.
            // Taking contentLoadedLock waits for a running load to finish before the items are
            // dropped.
            bool lockWasTaken = false;
            object lockObject = null;

            try
            {
                // Force all other executing users to wait.
                Monitor.Enter(lockObject = this.contentLoadedLock, ref lockWasTaken);

                // Only Items is reset. Loaded elements and IsContentLoaded are left as they are.
                this.data = null;
            }
            finally
            {
                if (lockWasTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// The cache is created on first use with case-insensitive keys. Adding an existing key
        /// replaces its table.
        /// </summary>
        internal void AddToRelationCache(string key, RelationTable table)
        {
            if (this.relationCache == null)
            {
                this.relationCache = new Dictionary<string, RelationTable>(StringComparer.OrdinalIgnoreCase);
            }

            this.relationCache[key] = table;
        }

        /// <summary>
        /// The handler is added only while the lookup state is not Positive. memberAdded tells the
        /// caller whether to wait for ContentLoaded or whether the content is already there.
        /// </summary>
        internal void RegisterContentAccessHandler(EventHandler value, out bool memberAdded)
        {
            Tracer.Write("Registering content access handler {0}", value);

            bool lockWasTaken;
            object lockObject;

            #region AcquireLookupStateLock
            lockWasTaken = false;
            lockObject = null;

            try
            {
                // Force all other executing users to wait.
                Monitor.Enter(lockObject = this.lookupStateLock, ref lockWasTaken);

                if (this.contentLoadedLookupState != CMSListLookupState.Positive)
                {
                    this.ContentLoaded += value;
                    memberAdded = true;

                    return;
                }
            }
            finally
            {
                if (lockWasTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
            #endregion

            // Reached only when the lookup state was Positive and nothing was added.
            memberAdded = false;
        }
    }
}
