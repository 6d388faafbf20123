/*
 * Serves a photo list from an in-memory CMSDataSource as a sync data source that does no fetching:
 * Refresh only raises DataUpdated and Request always returns null. GetItems returns the items
 * belonging to the given component, ordered by Order, or, without a component, the Items
 * projection of items that have an image id or a url. Reads of the source lock on the source
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Photo list built from locally stored content items.
	/// </summary>
	internal sealed class FotoFacebookManager : RestDataSourceItemSync
	{
		private CMSDataSource _source;
		private DataSourceItem _component;
		private CMSListContent _activePhoto;
		private object _dataObject;

		public FotoFacebookManager (CMSDataSource source, DataSourceItem component)
		{
			_component = component;
			if (source == null) {
				throw new ArgumentNullException (nameof (source));
			}
			lock (this) {
				_source = source;
			}
		}

		public event DataUpdatedHandler DataUpdated;

		public event DataFailedHandler DataFailed;

		public event Action LoadingStarted;

		public event Action LoadingFinished;

		public List<CMSListContent> Items {
			get {
				lock (_source) {
					return _source.Where (item => !string.IsNullOrEmpty (item.ImageId) || !string.IsNullOrEmpty (item.Url))
						.OrderBy (item => item.Order)
						.Select (item => new CMSListContent (item))
						.ToList ();
				}
			}
		}

		public CMSListContent ActivePhoto {
			get {
				return _activePhoto;
			}
			set {
				_activePhoto = value;
			}
		}

		public HttpWebRequestData Request {
			get {
				return null;
			}
			set {
			}
		}

		public object DataObject {
			get {
				return _dataObject;
			}
			set {
				_dataObject = value;
			}
		}

		public bool CanRefresh {
			get {
				return false;
			}
		}

		public DateTime LastUpdated {
			get {
				return DateTime.Now;
			}
		}

		public List<CMSListContent> GetItems ()
		{
			if (_component == null) {
				return Items;
			}
			lock (_source) {
				// Unlike Items, this branch returns the source's own objects instead of copying
				// each into a new CMSListContent, and it does not filter on image id or url.
				return _source.Where (IsComponentItem).OrderBy (item => item.Order).ToList ();
			}
		}

		public void Refresh (bool forceRefresh = false)
		{
			DataUpdated?.Invoke ();
		}

		public bool TryGetItems<T> (out IList<T> items)
		{
			// Succeeds only when a List<CMSListContent> can be cast to IList<T>, for example with
			// T = CMSListContent; for any other T, items is null and false is returned.
			items = GetItems () as IList<T>;
			return items != null;
		}

		private bool IsComponentItem (CMSListContent item)
		{
			Guid id = item.ApplicationItemId;
			return id.Equals (_component.Id);
		}
	}
}
