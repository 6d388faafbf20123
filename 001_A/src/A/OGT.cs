/*
 * Holds the items of a CMS list with its metadata and fills them on demand: Load calls a LoadData
 * delegate while data is missing and tracks progress in a ListDataState and an IsData flag. The
 * flag and the state sit behind two separate locks. Any change to the flag raises DataLoaded,
 * whose handlers are added through a lock-free compare-and-swap loop, and
 * SafeSubscribeToDataLoaded lets a caller wait for a load that is still pending. Schema data and
 * related lists come from a shared SnapshotsRetriever and are cached on the list. XmlDataProperty
 * lets a text property with a sort_order entry map values onto labelled numeric ranges.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Threading;
using System.Linq;
using Pelvedor.DataModel;
using System.Xml.Serialization;

namespace A
{
	[System.Diagnostics.DebuggerDisplay("CMS List: {Name}")]
	internal class CmsList<T> : global::System.Collections.Generic.List<T> where T : global::Pelvedor.DataModel.AMObject
	{
		/// <summary>
		/// Taken from SingletonPool in the two base constructors, so lists share one retriever for
		/// schemas and relations.
		/// </summary>
		SnapshotsRetriever snapshotsRetrieverProvider;
		List<DataProperty> cachedDataProperties;
		CmsCustomType cachedCustomProperties;
		bool isData;
		/// <summary>
		/// dataSyncLock guards isData and the schema reset; stateSyncLock guards dataState and the
		/// read of the event delegate when IsData changes.
		/// </summary>
		readonly object dataSyncLock;
		readonly object stateSyncLock;
		ListDataState dataState;
		EventHandler dataLoaded;
		Guid id;
		string name;
		string description;
		bool isActive;
		Guid userId;
		Guid applicationItemId;
		Guid cmsListTypeId;
		Guid? dataTableId;
		string sortExpression;

		public CmsList ()
		{
			snapshotsRetrieverProvider = SingletonPool.Instance.GetSingleton<SnapshotsRetriever> ();
			ApplicationItemId = Guid.Empty;
			IsActive = true;
			RelatedCmsLists = new ReadOnlyCollection<CmsListRelation> (new List<CmsListRelation> ());
			ExternalRelatedCmsLists = new ReadOnlyCollection<CmsListRelation> (new List<CmsListRelation> ());
			this.isData = false;
			stateSyncLock = new object ();
			dataSyncLock = new object ();
			dataState = ListDataState.Unavailable;
		}

		/// <summary>
		/// The items are copied in, yet IsData starts false, so a later Load with LoadData assigned
		/// clears them first.
		/// </summary>
		public CmsList (IEnumerable<T> values) : base (values)
		{
			snapshotsRetrieverProvider = SingletonPool.Instance.GetSingleton<SnapshotsRetriever> ();
			ApplicationItemId = Guid.Empty;
			IsActive = true;
			RelatedCmsLists = new ReadOnlyCollection<CmsListRelation> (new List<CmsListRelation> ());
			ExternalRelatedCmsLists = new ReadOnlyCollection<CmsListRelation> (new List<CmsListRelation> ());
			this.isData = false;
			stateSyncLock = new object ();
			dataSyncLock = new object ();
			dataState = ListDataState.Unavailable;
		}

		/// <summary>
		/// Takes the source's cached schema, so DataTableProperties needs no retriever call;
		/// LoadData is not set here, so Load does nothing until a caller assigns it.
		/// </summary>
		public CmsList (CmsListInfo cmsList, bool loadData) : this ()
		{
			this.Id = cmsList.Id;
			this.Name = cmsList.Name;
			this.Description = cmsList.Description;
			this.IsActive = cmsList.IsActive;
			this.UserId = cmsList.UserId;
			this.ApplicationItemId = cmsList.ApplicationItemId;
			this.CmsListTypeId = cmsList.CmsListTypeId;
			this.cachedDataProperties = ((CmsList<global::Pelvedor.CMSListContent>)cmsList).DataTableProperties;
			this.DataTableId = cmsList.DataTableId;
			this.RelatedCmsLists = cmsList.RelatedCmsLists;
			this.ExternalRelatedCmsLists = cmsList.ExternalRelatedCmsLists;
			this.SortExpression = cmsList.SortExpression;
			this.isData = false;

			dataSyncLock = new object ();
			stateSyncLock = new object ();
			dataState = ListDataState.Unavailable;
		}

		public Guid Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public string Description { get { return description; } set { description = value; } }
		public bool IsActive { get { return isActive; } set { isActive = value; } }
		public Guid UserId { get { return userId; } set { userId = value; } }
		public Guid ApplicationItemId { get { return applicationItemId; } set { applicationItemId = value; } }
		public Guid CmsListTypeId { get { return cmsListTypeId; } set { cmsListTypeId = value; } }
		public Guid? DataTableId { get { return dataTableId; } set { dataTableId = value; } }
		public string SortExpression { get { return sortExpression; } set { sortExpression = value; } }

		[XmlIgnore]
		public bool IsData {
			get {
				bool value;

				lock (dataSyncLock) {
					value = this.isData;
				}

				return value;
			}
			// DataLoaded is raised only when the value actually flips, in either direction;
			// assigning the same value again raises nothing.
			set {
				bool valueChanged = false;
				EventHandler eventHandler;

				lock (dataSyncLock) {
					if (this.isData != value) {
						this.isData = value;
						valueChanged = true;
					}
				}

				if (valueChanged) {
					// The null check and the call use one copied snapshot of the delegate, even if
					// handlers change in between.
					lock (stateSyncLock) {
						eventHandler = dataLoaded;
					}

					if (eventHandler != null) {
						eventHandler (this, EventArgs.Empty);
					}
				}
			}
		}

		[XmlIgnore]
		internal ListDataState DataState {
			get {
				ListDataState value;

				lock (stateSyncLock) {
					value = this.dataState;
				}

				return value;
			}
			set {
				lock (stateSyncLock) {
					this.dataState = value;
				}
			}
		}

		/// <summary>
		/// DataTable schema properties
		/// </summary>
		[XmlIgnore]
		public List<DataProperty> DataTableProperties {
			// Built once and reused: with a DataTableId the schema comes from the retriever, and
			// without one it is a fresh list seeded from DataProperty.Empties.
			// ForceReloadOfDataTableSchema or assigning null makes the next read rebuild it.
			get {
				if (cachedDataProperties == null)
					cachedDataProperties = DataTableId != null ? snapshotsRetrieverProvider.GetDataTableSchema (this) : new List<DataProperty> (DataProperty.Empties);

				return cachedDataProperties;
			}

			set { cachedDataProperties = value; }
		}

		/// <summary>
		/// DataTable schema user specific properties
		/// </summary>
		[XmlIgnore]
		public CmsCustomType DataTableCustomProperties {
			get {
				// A null result is not cached, so each read calls the retriever again.
				if (cachedCustomProperties == null) {
					cachedCustomProperties = snapshotsRetrieverProvider.GetDataTableCustomSchema (this);
				}
				return cachedCustomProperties;
			}
			set {
				cachedCustomProperties = value;
			}
		}

		[XmlIgnore]
		public global::System.Collections.ObjectModel.ReadOnlyCollection<CmsListRelation> RelatedCmsLists { get; protected set; }

		[XmlIgnore]
		public global::System.Collections.ObjectModel.ReadOnlyCollection<CmsListRelation> ExternalRelatedCmsLists { get; protected set; }

		/// <summary>
		/// Fills the list passed to it and returns whether data is now present; Load sets IsData
		/// only on true.
		/// </summary>
		[XmlIgnore]
		internal Func<object, bool> LoadData { get; set; }

		/// <summary>
		/// Relation data
		/// </summary>
		[XmlIgnore]
		public Dictionary<string, RelatedListData> RelationCache { get; protected set; }

		/// <summary>
		/// A null id returns default(T) without loading. Any other id first runs Load, then scans
		/// for the first item with that Id and returns default(T) if none matches.
		/// </summary>
		public T this [Guid? id] {
			get {
				if (!id.HasValue)
					return default (T);
				CmsList<T> cmsListData = Load ();
				return this.FirstOrDefault (o => o.Id == id);
			}
		}

		internal event EventHandler DataLoaded {
			// The new delegate is written only if the field still holds the snapshot it was
			// combined from; otherwise the loop retries with the value CompareExchange returned.
			add {
				System.EventHandler handler = dataLoaded;
				System.EventHandler assumed;
				do {
					assumed = handler;
					System.EventHandler h2 = (System.EventHandler)Delegate.Combine (assumed, value);
					handler = System.Threading.Interlocked.CompareExchange (ref dataLoaded, h2, assumed);
				} while (assumed != handler);
			}

			// Same retry loop with Delegate.Remove; removing a handler that is not subscribed
			// leaves the field unchanged.
			remove {
				System.EventHandler handler = dataLoaded;
				System.EventHandler assumed;
				do {
					assumed = handler;
					System.EventHandler h2 = (System.EventHandler)Delegate.Remove (assumed, value);
					handler = System.Threading.Interlocked.CompareExchange (ref dataLoaded, h2, assumed);
				} while (assumed != handler);
			}
		}


		/// <summary>
		/// Creates a new copy
		/// </summary>
		public virtual CmsList<T> GetCopy ()
		{
			return CopyTo<T> ();
		}

		/// <summary>
		/// Copies metadata, the load flag, the state and the custom schema, but not the items, the
		/// cached table schema, the relation lists, LoadData or RelationCache, so the copy holds no
		/// items. Reading DataTableCustomProperties here may call the retriever.
		/// </summary>
		public virtual CmsList<S> CopyTo<S> () where S : AMObject
		{
			var result = new CmsList<S> ();
			result.Id = Id;
			result.Name = Name;
			result.Description = Description;
			result.IsActive = IsActive;
			result.UserId = UserId;
			result.ApplicationItemId = ApplicationItemId;
			result.CmsListTypeId = CmsListTypeId;
			result.DataTableId = DataTableId;
			result.IsData = IsData;
			result.DataState = DataState;
			result.DataTableCustomProperties = DataTableCustomProperties;
			result.SortExpression = SortExpression;
			return result;
		}

		public CmsList<T> Load ()
		{
			// Runs only while data is absent and a loader is assigned; otherwise the list comes
			// back as is, with DataState untouched.
			if (!IsData && LoadData != null) {
				try {
					lock (stateSyncLock) {
						this.DataState = ListDataState.Loading;
					}
				
					lock (dataSyncLock) {
						// Cleared first because LoadData adds its items into this same list.
						Clear ();

						// A false result leaves IsData false while the state still ends as
						// Available, so the next Load runs the delegate again.
						if (LoadData (this)) {
							IsData = true;
						}
						// Related lists are refreshed even when the delegate reports no data.
						LoadRelatedDataLists ();
					}
					Log.Debug ("CmsList", "Cms List {0} loaded. Item count: {1}", Name, Count);

					lock (stateSyncLock) {
						this.dataState = ListDataState.Available;
					}

				} catch (Exception ex) {
					// The exception is swallowed, so callers learn of the failure only through
					// DataState being Failed. If the related-list lookup threw after IsData was
					// set, the flag flips back to false and DataLoaded is raised a second time.
					Log.Error (ex);

					lock (dataSyncLock) {
						IsData = false;
					}
					lock (stateSyncLock) {
						this.dataState = ListDataState.Failed;
					}
				}
			}
			return this;
		}

		internal void LoadRelatedDataLists ()
		{
			RelatedCmsLists = snapshotsRetrieverProvider.GetRelatedCmsLists (this);
			ExternalRelatedCmsLists = snapshotsRetrieverProvider.GetExternalRelatedCmsLists (this);

		}

		/// <summary>
		/// Clears out the cached DataTable schema
		/// </summary>
		internal void ForceReloadOfDataTableSchema ()
		{
			lock (dataSyncLock) {
				this.cachedDataProperties = null;
			}
		}

		/// <summary>
		/// Keys compare case-insensitively, so "Orders" and "orders" share one entry, and a
		/// repeated key overwrites the earlier value. RelationCache stays null until the first
		/// call.
		/// </summary>
		internal void CacheRelatedCmsListData (string key, RelatedListData value)
		{
			if (RelationCache == null)
				RelationCache = new Dictionary<string, RelatedListData> (StringComparer.OrdinalIgnoreCase);

			RelationCache [key] = value;
		}

		/// <summary>
		/// Subscribes callback to change notification if the list is not 
		/// loaded yet. Sets result to false if the list is already loaded.
		/// </summary>
		internal void SafeSubscribeToDataLoaded (EventHandler handler, out bool result)
		{
			Guard.NotNull ("handler", handler);

			// The state check and the subscribe happen under the lock that guards state writes in
			// Load. A list that is Loading or Failed and whose data has not loaded yet gets the
			// handler, and result tells the caller whether to wait.
			lock (stateSyncLock) {
				if (DataState != ListDataState.Available && !this.isData) {
					DataLoaded += handler;
					result = true;
				} else {
					result = false;
				}
			}
		}


		public override string ToString ()
		{
			// Prefers the custom schema's name, which may call the retriever; a list named Orders
			// with 3 items prints as "Orders [3]".
			string name = DataTableCustomProperties == null ? Name : DataTableCustomProperties.Name;
			return string.Format ("{0} [{1}]", name, Count);
		}
	}

	[System.Diagnostics.DebuggerDisplay("{Name}")]
	internal sealed class XmlDataProperty : DataProperty
	{
		string path;
		bool isMultilingual;

		/// <summary>
		/// Keyed by property name; the sort_order entry holds records with from, to and value
		/// fields that Range turns into labelled ranges.
		/// </summary>
		Dictionary<string, List<DataRecord>> extraProperties;

		public XmlDataProperty () : base ()
		{
			extraProperties = new Dictionary<string, List<DataRecord>> ();
		}

		internal string Path { get { return path; } set { path = value; } }

		internal bool IsMultilingual { get { return isMultilingual; } set { isMultilingual = value; } }

		/// <summary>
		/// Custom declared properties besides the default ones
		/// </summary>
		internal Dictionary<string, List<DataRecord>> ExtraProperties { get { return extraProperties; } private set { extraProperties = value; } }

		public override bool IsText { get { return DataTypeId == Constants.DataTypes.Text; } }

		/// <summary>
		/// Only text properties with a sort_order entry get the custom range; every other case uses
		/// the base range.
		/// </summary>
		public override ValueRange Range {
			get {
				if (DataTypeId == Constants.DataTypes.Text) {
					List<DataRecord> ranges;
					if (ExtraProperties.TryGetValue ("sort_order", out ranges)) {
						return CreateSortOrderRange (ranges);
					}

					return base.Range;
				}

				return base.Range;
			}
		}

		/// <summary>
		/// Uses the same test as Range, so it is true exactly when Range builds a sort-order range.
		/// </summary>
		public bool HasSortOrder { get {
				if (DataTypeId == Constants.DataTypes.Text) {
					return ExtraProperties.ContainsKey ("sort_order");
				}

				return false;
			} }

		/// <summary>
		/// Numbers pass through, non-numeric text becomes its string hash code, and null or empty
		/// text becomes 0.
		/// </summary>
		private double ToNumber (object numberLikeObject)
		{
			double? value = numberLikeObject.GetNumber ();

			if (value != null)
				return value.Value;

			string text = numberLikeObject.GetText ();
			if (string.IsNullOrEmpty (text))
				return 0;

			return text.GetHashCode ();
		}

		private ValueRange CreateSortOrderRange (List<DataRecord> boundaries)
		{
			// Ordering by To lets Pick stop at the first range that covers a value.
			List<Boundary> sortedBoundaries = boundaries.Select (o => Convert (o))
					  .OrderBy (o => o.To)
					  .ToList ();

			// The sorted list is built once here and reused each time the range maps a value
			// through Pick.
			return new ValueRange (o => Pick (sortedBoundaries, o));
		}

		private struct Boundary
		{
			public double From { get; set; }

			public double To { get; set; }

			public string Value { get; set; }

			/// <summary>
			/// Both ends are inclusive, so a value equal to From or To is covered.
			/// </summary>
			public bool Covers (double value)
			{
				return value >= From && value <= To;
			}
		}

		private Boundary Convert (DataRecord boundary)
		{
			// Each record's from and to pass through ToNumber, and its value is read as text.
			return new Boundary {
				From = ToNumber ((object)boundary ["from"]),
				To = ToNumber ((object)boundary ["to"]),
				Value = ((object)boundary ["value"]).GetText ()
			};
		}

		private string Pick (List<Boundary> boundaries, object o)
		{
			var value = ToNumber (o);

			var i = 0;
			// Boundaries are sorted by To, so this stops at the first range that covers the
			// value. For ranges 0–10 "Low" and 11–20 "High", the value 15 skips the first range
			// and gets "High".
			while (i < boundaries.Count && !boundaries [i].Covers (value)) { i++; }

			if (i < boundaries.Count) {
				var candidate = boundaries [i];
				// With the ranges above, 10.5 is covered by neither and falls through to the
				// original text.
				if (candidate.From <= value) {
					return boundaries [i].Value;
				}
			}

			// This fallback also applies when the boundary list is empty.
			return o.GetText ();
		}
	}
}
