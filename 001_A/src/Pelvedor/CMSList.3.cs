using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Statics = Pelvedor.ApplicationManager.StaticResources;

using RelationCache = System.Collections.Generic.Dictionary<string, Pelvedor.Relation>;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Pelvedor
{
    /// <summary>
    /// Base list of content objects with lazy loading of field definitions and metadata, and a
    /// thread-safe loaded flag that raises an event on change.
    /// </summary>
    [DebuggerDisplay("CMS List: {Name}")]
    internal partial class CMSList<T> : List<T> where T : DataModel.AMObject
    {
        private Pelvedor.CMSListManager Data_Modell_Service;

        private List<Field> data;
        private Metadata metadata;
        private ReadOnlyCollection<RelatedCMSList> relatedCmsLists;
        private ReadOnlyCollection<RelatedCMSList> externalRelatedCmsLists;
        private bool dataLoaded;
        private object dataLoadedLock;
        private object dataLoadStatusLock;
        private LoadStatus dataLoadStatus;

        /// <summary>
        /// The manager is resolved here, so every instance, including clones, needs it registered
        /// before construction.
        /// </summary>
        public CMSList()
        {
            this.Data_Modell_Service = SaverBase.Instance.Resolve<Pelvedor.CMSListManager>();

            this.ApplicationItemId = Guid.Empty;
            this.IsActive = true;
            this.RelatedCmsLists = new ReadOnlyCollection<RelatedCMSList>(new List<RelatedCMSList>());
            this.ExternalRelatedCmsLists = new ReadOnlyCollection<RelatedCMSList>(new List<RelatedCMSList>());

            this.dataLoadStatusLock = new object();
            this.dataLoadedLock = new object();
            this.DataLoadStatus = LoadStatus.NotStarted;
        }

        public CMSList(IEnumerable<T> elements) : base(elements)
        {
            this.Data_Modell_Service = SaverBase.Instance.Resolve<Pelvedor.CMSListManager>();

            this.ApplicationItemId = Guid.Empty;
            this.IsActive = true;
            this.RelatedCmsLists = new ReadOnlyCollection<RelatedCMSList>(new List<RelatedCMSList>());
            this.ExternalRelatedCmsLists = new ReadOnlyCollection<RelatedCMSList>(new List<RelatedCMSList>());

            this.dataLoadStatusLock = new object();
            this.dataLoadedLock = new object();
            this.DataLoadStatus = LoadStatus.NotStarted;
        }

        /// <summary>
        /// Copies the definition of another list but starts unloaded with no items and no metadata,
        /// so the first access loads them again.
        /// </summary>
        public CMSList(CMSLists clone, bool setDataLoaded)
            : this()
        {
            this.Id = clone.Id;
            this.Name = clone.Name;
            this.Description = clone.Description;
            this.IsActive = clone.IsActive;
            this.UserId = clone.UserId;
            this.ApplicationItemId = clone.ApplicationItemId;
            this.CmsListTypeId = clone.CmsListTypeId;
            this.data = clone.Data;
            this.DataTableId = clone.DataTableId;
            this.RelatedCmsLists = clone.RelatedCmsLists;
            this.ExternalRelatedCmsLists = clone.ExternalRelatedCmsLists;
            this.SortExpression = clone.SortExpression;
            this.DataLoaded = false;

            // These repeat what this() already created; the new objects replace them before any
            // other code can use this instance.
            this.dataLoadStatusLock = new object();
            this.dataLoadedLock = new object();
            this.DataLoadStatus = LoadStatus.NotStarted;
        }

        #region Properties

        /// <summary>
        /// Gets or set the id of the CMSList
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the CMSList
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the CMSList
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets wether this CMSList is active
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the Id of the user which created this CMSList
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// Gets or sets to which application item this CMSList belongs
        /// </summary>
        public Guid ApplicationItemId { get; set; }

        /// <summary>
        /// Gets or sets the Id of the type of the CMSList like Simple, Generic, Inquiry etc.
        /// </summary>
        public Guid CmsListTypeId { get; set; }

        /// <summary>
        /// Gets or sets the Id of the table this CMSList is displaying, if any
        /// </summary>
        public Guid? DataTableId { get; set; }

        /// <summary>
        /// Gets the table this CMSList is displaying: the one of the current application with <see cref="DataTableId"/>
        /// </summary>
        [XmlIgnore]
        public DataModel.AMDataTable DataTable
        {
            get
            {
                var app = AppData.Services.IApplicationService.CurrentApplication;
                return DataTableId.HasValue && app != null ? app.DataTables.FirstOrDefault(table => table.Id == DataTableId.Value) : null;
            }
        }

        /// <summary>
        /// Gets or sets the default sort expression of the CMSList
        /// </summary>
        public string SortExpression { get; set; }


        /// <summary>
        /// Gets or sets wether the Data of the CMSList has been loaded yet
        /// </summary>
        [XmlIgnore]
        public bool DataLoaded
        {
            get
            {
                lock (this.dataLoadedLock)
                {
                    return this.dataLoaded;
                }
            }

            // The handler runs outside both locks so a listener that reads the list or its status
            // cannot deadlock. It fires only on an actual change.
            set
            {
                bool valueChanged = false;

                lock (this.dataLoadedLock)
                {
                    if (this.dataLoaded != value)
                    {
                        this.dataLoaded = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    // Notify all the listeners
                    EventHandler handlerCopy = null;
                    // The event is read under the status lock, the same one
                    // SetDataLoadedChangedEventIfNotCompleted holds when subscribing, so a handler
                    // added during a load is seen.
                    lock (this.dataLoadStatusLock)
                    {
                        handlerCopy = this.DataLoadedChangedEvent;
                    }

                    if (handlerCopy != null)
                    {
                        handlerCopy(this, EventArgs.Empty);
                    }
                }
            }
        }

        [XmlIgnore]
        internal LoadStatus DataLoadStatus
        {
            get
            {
                lock (this.dataLoadStatusLock)
                {
                    return this.dataLoadStatus;
                }
            }

            set
            {
                lock (this.dataLoadStatusLock)
                {
                    this.dataLoadStatus = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Data of this CMSList
        /// </summary>
        [XmlIgnore]
        public List<Field> Data
        {
            // First access calls the manager when a table is set; otherwise it starts from a copy
            // of Field.EmptyList. The check is not locked.
            get
            {
                if (this.data == null)
                {
                    if (DataTableId != null)
                    {
                        this.data = this.Data_Modell_Service.GetCMSListData(this);
                    }
                    else
                    {
                        this.data = new List<Field>(Field.EmptyList);
                    }
                }

                return this.data;
            }

            set
            {
                this.data = value;
            }
        }

        /// <summary>
        /// Gets or sets the Metadata of this CMSList
        /// </summary>
        [XmlIgnore]
        public Metadata Metadata
        {
            // Fetched on first access; a null result is fetched again next time.
            get
            {
                if (this.metadata == null)
                {
                    this.metadata = this.Data_Modell_Service.GetMetaData(this);
                }

                return this.metadata;
            }

            set
            {
                this.metadata = value;
            }
        }

        [XmlIgnore]
        public ReadOnlyCollection<RelatedCMSList> RelatedCmsLists
        {
            get { return this.relatedCmsLists; }
            protected set { this.relatedCmsLists = value; }
        }

        [XmlIgnore]
        public ReadOnlyCollection<RelatedCMSList> ExternalRelatedCmsLists
        {
            get { return this.externalRelatedCmsLists; }
            protected set { this.externalRelatedCmsLists = value; }
        }

        [XmlIgnore]
        internal Func<object, bool> LoadData { get; set; }

        /// <summary>
        /// Caches the related entites of this CMSList
        /// </summary>
        [XmlIgnore]
        public RelationCache RelationCache { get; protected set; }


        /// <summary>
        /// This event is raised when the data has been loaded
        /// </summary>
        internal event EventHandler DataLoadedChangedEvent;
        #endregion

        #region Methods

        public virtual CMSList<T> Clone()
        {
            return this.Clone<T>();
        }


        /// <summary>
        /// Loads the data of this CMSList
        /// </summary>
        /// <returns>CMSList with this instance containing the data of this instance</returns>
        public CMSList<T> Load()
        {
            // Does nothing without a LoadData delegate, leaving the status NotStarted.
            if (!this.DataLoaded)
            {
                if (this.LoadData != null)
                {
                    try
                    {
                        lock (this.dataLoadStatusLock)
                        {
                            this.DataLoadStatus = LoadStatus.InProgress;
                        }

                        // Clearing, filling and setting the flag happen under the loaded-flag lock
                        // so readers of DataLoaded wait for the whole fill. The DataLoaded setter
                        // takes this lock again, which works because Monitor locks are reentrant.
                        lock (this.dataLoadedLock)
                        {
                            this.Clear();
                            // A false result leaves DataLoaded false, yet the status still reaches
                            // Completed, so a later call runs the load again.
                            bool loaded = this.LoadData(this);
                            lock (this.dataLoadStatusLock)
                            {
                                this.dataLoadStatus = LoadStatus.Completed;
                            }

                            if (loaded)
                            {
                                this.DataLoaded = true;
                            }

                            LoadRelations();
                        }

                        TraceMessage.Write(Statics.COMPLETE_HAS_BEEN_FINISHED, "Loading data", new object[] { this.Name, this.Count });
                        lock (this.dataLoadStatusLock)
                        {
                            // The field is set directly, so the change event fires only through
                            // DataLoaded, not here.
                            this.dataLoadStatus = LoadStatus.Completed;
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceMessage.Error(ex);
                        lock (this.dataLoadedLock)
                        {
                            this.DataLoaded = false;
                        }

                        lock (this.dataLoadStatusLock)
                        {
                            this.dataLoadStatus = LoadStatus.Failed;
                        }
                    }
                }
            }

            return this;
        }

        internal void LoadRelations()
        {
            this.RelatedCmsLists = this.Data_Modell_Service.GetRelatedCmsLists(this);
            this.ExternalRelatedCmsLists = this.Data_Modell_Service.GetExternalRelatedCmsLists(this);
        }

        /// <summary>
        /// Removes the cached CMSListData. So the next operation that needs data will trigger a load.
        /// </summary>
        internal void ResetLoadedData()
        {
            // Clears only the field definitions; items and the DataLoaded flag are kept.
            lock (this.dataLoadedLock)
            {
                this.data = null;
            }
        }

        internal void CacheRelation(string key, Relation data)
        {
            if (this.RelationCache == null)
            {
                // Keys compare case-insensitively; a repeated key overwrites the earlier relation.
                this.RelationCache = new RelationCache(StringComparer.OrdinalIgnoreCase);
            }
            this.RelationCache[key] = data;
        }

        /// <summary>
        /// Sets the DataLoadedChangedEvent if loading has not completed yet. If loading has completed it returns false.
        /// </summary>
        /// <param name="dataLoadedChangedHandler">The new EventHandler</param>
        /// <param name="setHandlerSuccessfully">Indicates wether the event handler has been set successfully</param>
        internal void SetDataLoadedChangedEventIfNotCompleted(EventHandler dataLoadedChangedHandler, out bool setHandlerSuccessfully)
        {
            DataTrace.Log("Event", dataLoadedChangedHandler);

            // Checking and subscribing under the status lock make sure a handler is either added
            // before Completed is set or refused, so callers can load directly when it returns
            // false.
            lock (this.dataLoadStatusLock)
            {
                if (this.DataLoadStatus != LoadStatus.Completed)
                {
                    this.DataLoadedChangedEvent += dataLoadedChangedHandler;
                    setHandlerSuccessfully = true;
                }
                else
                {
                    setHandlerSuccessfully = false;
                }
            }
        }
        #endregion


        public override string ToString()
        {
            string name = this.Name;
            // The metadata name wins over Name; reading Metadata may fetch it from the manager.
            if (this.Metadata != null)
            {
                name = this.Metadata.Name;
            }

            return string.Format(Statics.CMS_LIST_TRACE_OUTPUT, name, this.Count);
        }
    }
}
