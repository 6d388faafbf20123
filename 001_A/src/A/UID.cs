/*
 * Holds a list of items with list metadata and fills it on demand through the LoadData delegate.
 * EnsureLoaded, also called by the Guid indexer, clears the items and runs LoadData once under
 * loadLock, and moves Status through OID.C to OID.Q, or to OID.G after an exception. statusLock
 * guards Status and the Loaded event, and loadLock guards hasLoaded; where both are held, loadLock
 * is taken first. Content nodes, the data map and related lists come from the same data provider,
 * and the first two are cached until cleared.
 */
using Pelvedor;
using Pelvedor.DataModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

namespace A
{
	[DebuggerDisplay("CMS List: {Name}")]
	internal class UID<T> : List<T> where T : AMObject
	{
		/// <summary>
		/// Resolved separately for each instance as it is constructed; every lazy fetch and
		/// related-list lookup goes through it.
		/// </summary>
		private UED dataProvider = DKD.cu_.U<UED>();

		private List<NUC> contentNodes;
		private XUC dataMap;

		/// <summary>
		/// Written only under loadLock; SubscribeLoaded reads it while holding statusLock instead.
		/// </summary>
		private bool hasLoaded;
		private object loadLock;
		private object statusLock;
		private OID status;

		public Guid Id { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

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
				bool obtained = false;
				bool atLeastOneItem;
				try
				{
					Monitor.Enter(this.loadLock, ref obtained);
					atLeastOneItem = this.hasLoaded;
				}
				finally
				{
					if (obtained)
					{
						Monitor.Exit(this.loadLock);
					}
				}

				return atLeastOneItem;
			}

			// Loaded fires only on an actual change, in either direction, and after this setter's
			// own locks are released; when called from EnsureLoaded, the caller still holds
			// loadLock while handlers run.
			set
			{
				bool obtained = false;
				bool fire = false;

				try
				{
					Monitor.Enter(this.loadLock, ref obtained);
					if (this.hasLoaded != value)
					{
						this.hasLoaded = value;
						fire = true;
					}
				}
				finally
				{
					if (obtained)
					{
						Monitor.Exit(this.loadLock);
					}
				}

				if (fire)
				{
					EventHandler handler = null;
					bool handlerObtained = false;

					try
					{
						Monitor.Enter(this.statusLock, ref handlerObtained);
						// The delegate is copied under statusLock so a concurrent SubscribeLoaded
						// cannot change it between the null check and the call.
						handler = this.Loaded;
					}
					finally
					{
						if (handlerObtained)
						{
							Monitor.Exit(this.statusLock);
						}
					}

					if (handler != null)
					{
						handler(this, EventArgs.Empty);
					}
				}
			}
		}

		[XmlIgnore]
		internal OID Status
		{
			get
			{
				bool obtained = false;
				OID status;
				try
				{
					Monitor.Enter(this.statusLock, ref obtained);
					status = this.status;
				}
				finally
				{
					if (obtained)
					{
						Monitor.Exit(this.statusLock);
					}
				}

				return status;
			}

			set
			{
				bool obtained = false;
				try
				{
					Monitor.Enter(this.statusLock, ref obtained);
					this.status = value;
				}
				finally
				{
					if (obtained)
					{
						Monitor.Exit(this.statusLock);
					}
				}
			}
		}

		[XmlIgnore]
		public List<NUC> ContentNodes
		{
			get
			{
				if (this.contentNodes == null)
				{
					// Without a DataTableId nothing is fetched and a new list built from NUC.I is
					// cached instead; setting null makes the next read fetch again.
					this.contentNodes = this.DataTableId.HasValue ? this.dataProvider.CC(this) : new List<NUC>(NUC.I);
				}

				return this.contentNodes;
			}

			set
			{
				this.contentNodes = value;
			}
		}

		[XmlIgnore]
		public XUC DataMap
		{
			get
			{
				if (this.dataMap == null)
				{
					// A null result is not cached, so the provider is asked again on each read.
					this.dataMap = this.dataProvider.DC(this);
				}

				return this.dataMap;
			}

			set
			{
				this.dataMap = value;
			}
		}

		[XmlIgnore]
		public ReadOnlyCollection<YUC> RelatedCmsLists { get; protected set; }

		[XmlIgnore]
		public ReadOnlyCollection<YUC> ExternalRelatedCmsLists { get; protected set; }

		[XmlIgnore]
		internal Func<object, bool> LoadData { get; set; }

		[XmlIgnore]
		public Dictionary<string, JUC> RelationCache { get; protected set; }

		public T this[Guid? id]
		{
			get
			{
				// A null id returns default(T) without triggering a load; otherwise the first item
				// with a matching Id wins if duplicates exist.
				if (!id.HasValue)
				{
					return default(T);
				}
				this.EnsureLoaded();
				return this.FirstOrDefault(x => x.Id == id);
			}
		}

		internal event EventHandler Loaded;

		public UID()
		{
			this.ApplicationItemId = Guid.Empty;
			this.IsActive = true;
			this.RelatedCmsLists = new ReadOnlyCollection<YUC>(new List<YUC>());
			this.ExternalRelatedCmsLists = new ReadOnlyCollection<YUC>(new List<YUC>());
			this.statusLock = new object();
			this.loadLock = new object();
			this.Status = OID.I;
		}

		public UID(IEnumerable<T> collection)
			: base(collection)
		{
			this.ApplicationItemId = Guid.Empty;
			this.IsActive = true;
			this.RelatedCmsLists = new ReadOnlyCollection<YUC>(new List<YUC>());
			this.ExternalRelatedCmsLists = new ReadOnlyCollection<YUC>(new List<YUC>());
			this.statusLock = new object();
			this.loadLock = new object();
			this.Status = OID.I;
		}

		public UID(FCD cList, bool resetForExecution)
			: this()
		{
			this.Id = cList.Id;
			this.Name = cList.Name;
			this.Description = cList.Description;
			this.IsActive = cList.IsActive;
			this.UserId = cList.UserId;
			this.ApplicationItemId = cList.ApplicationItemId;
			this.CmsListTypeId = cList.CmsListTypeId;

			// The cast requires cList to be a UID<CMSListContent>, and reading ContentNodes may
			// trigger its provider fetch; the node list is shared by reference, not copied.
			this.contentNodes = ((UID<CMSListContent>)cList).ContentNodes;

			this.DataTableId = cList.DataTableId;
			this.RelatedCmsLists = cList.RelatedCmsLists;
			this.ExternalRelatedCmsLists = cList.ExternalRelatedCmsLists;
			this.SortExpression = cList.SortExpression;

			this.IsLoaded = false;

			this.statusLock = new object();
			this.loadLock = new object();
			this.Status = OID.I;
		}

		public virtual UID<T> Clone()
		{
			return this.Clone<T>();
		}

		public virtual UID<TItem> Clone<TItem>() where TItem : AMObject
		{
			// The clone starts empty and unloaded; items, LoadData, related lists and the relation
			// cache are not copied, while contentNodes and dataMap share the source's references.
			UID<TItem> list = new UID<TItem>();
			list.Id = this.Id;
			list.Name = this.Name;
			list.Description = this.Description;
			list.IsActive = this.IsActive;
			list.UserId = this.UserId;
			list.ApplicationItemId = this.ApplicationItemId;
			list.CmsListTypeId = this.CmsListTypeId;
			list.DataTableId = this.DataTableId;
			list.IsLoaded = false;
			list.contentNodes = this.contentNodes;
			list.dataMap = this.dataMap;
			list.SortExpression = this.SortExpression;

			return list;
		}

		/// <summary>
		/// Ensures that all items in the list are loaded.
		/// </summary>
		public UID<T> EnsureLoaded()
		{
			// The unlocked check is repeated on hasLoaded inside loadLock, so concurrent callers
			// load only once and later ones skip the work.
			if (!this.IsLoaded)
			{
				if (this.LoadData != null)
				{
					try
					{
						bool obtained = false;
						try
						{
							Monitor.Enter(this.statusLock, ref obtained);
							this.Status = OID.C;
						}
						finally
						{
							if (obtained)
							{
								Monitor.Exit(this.statusLock);
							}
						}

						bool getdata = false;
						try
						{
							Monitor.Enter(this.loadLock, ref getdata);
							if (!this.hasLoaded)
							{
								// Clearing first keeps a retry from appending to items left by an
								// earlier failed or false-returning load.
								this.Clear();

								// If LoadData returns false the list stays unloaded, yet related
								// lists are still fetched and Status still ends at OID.Q, so the
								// next call loads again.
								if (this.LoadData(this))
								{
									this.IsLoaded = true;
								}

								this.LoadRelatedLists();
							}
						}
						finally
						{
							if (getdata)
							{
								Monitor.Exit(this.loadLock);
							}
						}

						QKD.U(RMB.C(232324), RMB.C(232331), new object[] { this.Name, this.Count });

						bool obtained2 = false;
						try
						{
							Monitor.Enter(this.statusLock, ref obtained2);
							this.status = OID.Q;
						}
						finally
						{
							if (obtained2)
							{
								Monitor.Exit(this.statusLock);
							}
						}
					}
					catch (Exception ex)
					{
						// Any exception, including one from LoadRelatedLists or the logging call,
						// leaves the list unloaded with Status set to OID.G.
						QKD.W(ex);

						bool obtained = false;
						try
						{
							Monitor.Enter(this.loadLock, ref obtained);
							this.IsLoaded = false;
						}
						finally
						{
							if (obtained)
							{
								Monitor.Exit(this.loadLock);
							}
						}

						bool obtained2 = false;
						try
						{
							Monitor.Enter(this.statusLock, ref obtained2);
							this.status = OID.G;
						}
						finally
						{
							if (obtained2)
							{
								Monitor.Exit(this.statusLock);
							}
						}
					}
				}
			}

			return this;
		}

		internal void LoadRelatedLists()
		{
			this.RelatedCmsLists = this.dataProvider.EC(this);
			this.ExternalRelatedCmsLists = this.dataProvider.GC(this);
		}

		internal void ResetContentNodes()
		{
			bool obtained = false;
			try
			{
				Monitor.Enter(this.loadLock, ref obtained);
				this.contentNodes = null;
			}
			finally
			{
				if (obtained)
				{
					Monitor.Exit(this.loadLock);
				}
			}
		}

		internal void CacheRelation(string relationName, JUC cToRel)
		{
			// Created on first use with case-insensitive keys, so names differing only by case
			// share one entry and a repeated name overwrites the earlier relation.
			if (this.RelationCache == null)
			{
				this.RelationCache = new Dictionary<string, JUC>(StringComparer.OrdinalIgnoreCase);
			}

			this.RelationCache[relationName] = cToRel;
		}

		/// <summary>
		/// The check and the subscription run under statusLock. isLoaded is true when the handler
		/// was attached and false when Status was already OID.Q or the list had already loaded,
		/// and nothing was attached.
		/// </summary>
		internal void SubscribeLoaded(EventHandler handleLoaded, out bool isLoaded)
		{
			CWD.I(RMB.C(232358), handleLoaded);
			bool obtained = false;

			try
			{
				Monitor.Enter(this.statusLock, ref obtained);
				// Status is read through its getter, which re-enters statusLock; hasLoaded is read
				// without loadLock.
				if (this.Status != OID.Q && !this.hasLoaded)
				{
					this.Loaded += handleLoaded;
					isLoaded = true;
					return;
				}
			}
			finally
			{
				if (obtained)
				{
					Monitor.Exit(this.statusLock);
				}
			}

			isLoaded = false;
		}

		public override string ToString()
		{
			// Reading DataMap may trigger a provider fetch; its Name is preferred over the list's
			// own Name.
			return string.Format(RMB.C(232393), this.DataMap != null ? this.DataMap.Name : this.Name, this.Count);
		}
	}
}
