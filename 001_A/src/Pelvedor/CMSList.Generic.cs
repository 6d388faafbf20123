/*
 * Wraps a list of AMObject items with content-list metadata and loads its items on first use
 * through a caller-supplied LoadData delegate. Prepare is the entry point: the Guid indexer calls
 * it, and a typed list is filled at most once until IsLoaded is reset. Two locks divide the shared
 * state: internalUsageLock guards the loaded flag and the load itself, and externalUsageLock
 * guards State and the IsLoadedChanged handler. Field metadata, the data table and related-list
 * keys come from ICMSDataService, resolved from the service locator in every constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
	[DebuggerDisplay("CMS List: {Name}")]
	internal class CMSList<T> : List<T> where T : AMObject
	{
		#region Fields

		/// <summary>
		/// Resolved once per instance; DataFields, DataTable, ResolveRelatedCMSLists and ToString
		/// all depend on it.
		/// </summary>
		ICMSDataService cmsDataService;

		/// <summary>
		/// Lazy cache filled by the DataFields getter; null means it will be computed on the next
		/// read.
		/// </summary>
		List<AMDataField> ddfields;
		AMDataTable ddtable;
		
		bool isLoaded;

		/// <summary>
		/// Guards isLoaded and the clear-load-resolve sequence in Prepare.
		/// </summary>
		object internalUsageLock;
		/// <summary>
		/// Guards state and reads of the IsLoadedChanged handler.
		/// </summary>
		object externalUsageLock;

		CMSListState state;

		#endregion

		#region Constructors

		public CMSList()
			: base()
		{
			this.cmsDataService = ServiceLocator.Default.Resolve<ICMSDataService>();
			this.ApplicationItemId = Guid.Empty;
			this.IsActive = true;
			this.RelatedCmsLists = new ReadOnlyCollection<AMForeignKey>(new List<AMForeignKey>());
			this.ExternalRelatedCmsLists = new ReadOnlyCollection<AMForeignKey>(new List<AMForeignKey>());
			this.externalUsageLock = new object();
			this.internalUsageLock = new object();
			this.State = CMSListState.Unkown;
		}

		public CMSList(IEnumerable<T> items)
			: base(items)
		{
			this.cmsDataService = ServiceLocator.Default.Resolve<ICMSDataService>();
			this.ApplicationItemId = Guid.Empty;
			this.IsActive = true;
			this.RelatedCmsLists = new ReadOnlyCollection<AMForeignKey>(new List<AMForeignKey>());
			this.ExternalRelatedCmsLists = new ReadOnlyCollection<AMForeignKey>(new List<AMForeignKey>());
			this.externalUsageLock = new object();
			this.internalUsageLock = new object();
			this.State = CMSListState.Unkown;
		}

		/// <summary>
		/// Copies metadata from a non-generic list but leaves it unloaded, so the items must be
		/// loaded again.
		/// </summary>
		public CMSList(CMSList instance, bool copyContent)
			: this()
		{
			this.Id = instance.Id;
			this.Name = instance.Name;
			this.Description = instance.Description;
			this.IsActive = instance.IsActive;
			this.UserId = instance.UserId;
			this.ApplicationItemId = instance.ApplicationItemId;
			this.CmsListTypeId = instance.CmsListTypeId;
			this.ddfields = instance.DataFields;
			this.DataTableId = instance.DataTableId;
			this.RelatedCmsLists = instance.RelatedCmsLists;
			this.ExternalRelatedCmsLists = instance.ExternalRelatedCmsLists;
			this.SortExpression = instance.SortExpression;
			this.IsLoaded = false;
			this.externalUsageLock = new object();
			this.internalUsageLock = new object();
			this.State = CMSListState.Unkown;
		}

		#endregion

		#region Cloning

		public virtual CMSList<T> Copy()
		{
			return this.CopyAs<T>();
		}

		/// <summary>
		/// Builds a new list typed for TContentType with the same metadata; the items, LoadData and
		/// related-list keys are not carried over. DataFields and DataTable are the same object
		/// references, not copies.
		/// </summary>
		public virtual CMSList<TContentType> CopyAs<TContentType>() where TContentType : AMObject
		{
			return new CMSList<TContentType>
			{
				Id = this.Id,
				Name = this.Name,
				Description = this.Description,
				IsActive = this.IsActive,
				UserId = this.UserId,
				ApplicationItemId = this.ApplicationItemId,
				CmsListTypeId = this.CmsListTypeId,
				DataTableId = this.DataTableId,
				IsLoaded = this.IsLoaded,
				DataFields = this.DataFields,
				DataTable = this.DataTable,
				SortExpression = this.SortExpression
			};
		}

		#endregion

		#region Properties

        #region Public Properties

		public Guid Id { get; set; }

		public string Name { get; set; }

		public String Description { get; set; }

		public bool IsActive { get; set; }

		public Guid UserId { get; set; }

		public Guid ApplicationItemId { get; set; }

		public Guid CmsListTypeId { get; set; }

		public Guid? DataTableId { get; set; }

		public string SortExpression { get; set; }

		[XmlIgnore]
		public bool IsLoaded
		{
			get
			{
				lock (this.internalUsageLock)
					return this.isLoaded;
			}
			set
			{
				// The event is raised outside internalUsageLock, and only when the value actually
				// changes, so setting true twice notifies once.
				bool changed = false;
				lock (this.internalUsageLock)
				{
					if (this.isLoaded != value)
					{
						this.isLoaded = value;
						changed = true;
					}
				}
				if (changed)
				{
					EventHandler handler = null;
					lock (this.externalUsageLock)
						handler = this.IsLoadedChanged;
					if (handler != null)
						handler(this, EventArgs.Empty);
				}
			}
		}

		[XmlIgnore]
		internal CMSListState State
		{
			get
			{
				lock (this.externalUsageLock)
					return this.state;
			}
			set
			{
				lock (this.externalUsageLock)
					this.state = value;
			}
		}

        [XmlIgnore]
        public List<AMDataField> DataFields
        {
            get
            {
                if (this.ddfields == null)
                    this.ddfields = (this.DataTableId.HasValue ? this.cmsDataService.GetDataFieldsForCMSList(this) : new List<AMDataField>(AMDataField.DefaultLayout));
                return this.ddfields;
            }
            set { this.ddfields = value; }
        }

		[XmlIgnore]
		public AMDataTable DataTable
		{
			get
			{
				if (this.ddtable == null)
					this.ddtable = this.cmsDataService.GetDataTableForCMSList(this);
				return this.ddtable;
			}
			set { this.ddtable = value; }
		}

		[XmlIgnore]
		public ReadOnlyCollection<AMForeignKey> RelatedCmsLists { get; protected set; }

		[XmlIgnore]
		public ReadOnlyCollection<AMForeignKey> ExternalRelatedCmsLists { get; protected set; }

		[XmlIgnore]
		internal Func<object, bool> LoadData { get; set; }

		[XmlIgnore]
		public Dictionary<string, AMRelation> RelationCache { get; protected set; }

        #endregion

		#region Index Access

		public T this[Guid? index]
		{
			get
			{
				// A null id returns null without triggering a load.
				if (!index.HasValue)
					return default(T);
				this.Prepare();
				// Linear scan by Id after loading; returns null when no item matches.
				return this.FirstOrDefault(item => item.Id == index);
			}
		}

		#endregion

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns this so calls can be chained, as in list.Prepare().Count. If the list is already
		/// loaded or has no LoadData, nothing happens.
		/// </summary>
		public CMSList<T> Prepare()
		{
			if (!this.IsLoaded && this.LoadData != null)
			{
				try
				{
					lock (this.externalUsageLock)
						this.State = CMSListState.Loading;
					bool loaded;
					lock (this.internalUsageLock)
					{
						// Checked again under the lock so that two threads passing the outer check
						// do not both clear and reload the list.
						if (!this.isLoaded)
						{
							this.Clear();
							// LoadData receives the list itself and reports success; on false,
							// IsLoaded stays false and State ends as Error. Related lists are
							// still resolved either way.
							if (this.LoadData(this))
								this.IsLoaded = true;
							this.ResolveRelatedCMSLists();
						}
						loaded = this.isLoaded;
					}
					Log.TraceWithCategory("Cms", "{0} {1} items", this.Name, this.Count);
					lock (this.externalUsageLock)
						this.state = loaded ? CMSListState.Done : CMSListState.Error;
				}
				catch (Exception ex)
				{
					// Any exception from loading or resolving is logged rather than rethrown, so
					// the caller gets back a list that may be partly filled with State set to
					// Error.
					Log.Error(ex);
					lock (this.internalUsageLock)
						this.IsLoaded = false;
					lock (this.externalUsageLock)
						this.state = CMSListState.Error;
				}
			}
			return this;
		}

		#region Internal Functions

		internal void ResolveRelatedCMSLists()
		{
			this.RelatedCmsLists = this.cmsDataService.ResolveRelatedCmsLists(this);
			this.ExternalRelatedCmsLists = this.cmsDataService.ResolveExternalRelatedCmsLists(this);
		}

	    internal void ResetDataFields()
		{
			// The next DataFields read builds the field list again from DataTableId.
			lock (this.internalUsageLock)
				this.ddfields = null;
		}

		internal void RegisterRelation(string fieldPath, AMRelation relation)
		{
			if (this.RelationCache == null)
				this.RelationCache = new Dictionary<string, AMRelation>(StringComparer.OrdinalIgnoreCase);
			this.RelationCache[fieldPath] = relation;
		}

		#endregion

		#endregion

		#region Event

		internal event EventHandler IsLoadedChanged;

		internal void SubscribeToIsLoadedChangedEventWhenRequired(EventHandler onIsLoadedChanged, out bool didSubscribe)
		{
			Arg.NotNull("onIsLoadedChanged", onIsLoadedChanged);
			lock (this.externalUsageLock)
			{
				// Subscribing and the state check share externalUsageLock, so a caller either
				// subscribes before the list is loaded or learns through didSubscribe that no
				// notification will come.
				if (this.State != CMSListState.Done && !this.isLoaded)
				{
					this.IsLoadedChanged += onIsLoadedChanged;
					didSubscribe = true;
				}
				else
					didSubscribe = false;
			}
		}

		#endregion

		#region CMSList

		public override string ToString()
		{
			// Prefers the data table name over Name, giving for example "CMSList Orders, #3";
			// reading DataTable may call the data service the first time.
			return string.Format("CMSList {0}, #{1}", (this.DataTable != null) ? this.DataTable.Name : this.Name, this.Count);
		}

		#endregion

	}

}
