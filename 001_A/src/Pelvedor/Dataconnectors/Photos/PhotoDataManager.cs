/*
 * Serves photos from an in-memory CMSList as an IDataSource, with no network work behind it.
 * ApplyFilter picks the list to hand out: without a filter item it returns Photos, the entries
 * that have an image id or a URL, wrapped anew and ordered by Order. With a filter item it returns
 * the entries whose ApplicationItemId equals the filter's Id, ordered the same way but unwrapped
 * and without the image check. Reads of the list lock on listInstance.
 */
using System;
using System.Linq;

namespace Pelvedor.Dataconnectors.Photos
{
    class PhotoDataManager : IDataSource
    {
        private CMSList listInstance;
        private ApplicationItem DatasourceFilter;

        public System.Collections.Generic.List<CMSListContent> Photos
        {
            get
            {
                lock (listInstance)
                {
                    // Each entry is passed through the CMSListContent constructor, so callers
                    // receive new objects rather than the list's own entries.
                    return new System.Collections.Generic.List<CMSListContent>(from photo in listInstance where !string.IsNullOrEmpty(photo.ImageId) || !string.IsNullOrEmpty(photo.Url) orderby photo.Order select new CMSListContent(photo));
                }
            }
        }

        public CMSListContent ActivePhoto { get; set; }

        public PhotoDataManager(CMSList cmsList, ApplicationItem DatasourceFilter)
        {
            this.DatasourceFilter = DatasourceFilter;
            if (cmsList == null)
                throw new ArgumentNullException("It's not allowed to set a NULL ref as datasource for the photodatamanager");
            lock (this)
            {
                listInstance = cmsList;
            }
        }
        public System.Collections.Generic.List<CMSListContent> ApplyFilter()
        {
            if (DatasourceFilter == null)
            {
                return Photos;
            }
            lock (listInstance)
            {
                return new System.Collections.Generic.List<CMSListContent>(from photo in listInstance where photo.ApplicationItemId.Equals(DatasourceFilter.Id) orderby photo.Order select photo);
            }
        }
        public event DataSourceUpdateCompletedEventHandler UpdateCompleted;

        public event DataSourceUpdateFailedEventHandler UpdateFailed;

        public event Action DidStartParsing;

        public event Action DidStartUpdating;

        public void Update(bool forceRefresh = false)
        {
            // Raises completion at once, if anybody has subscribed.
            UpdateCompleted?.Invoke();
        }

        public NetworkRequest Request
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        public bool CanRefresh
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always returns the current time, so the data never looks stale.
        /// </summary>
        public DateTime DataAge
        {
            get
            {
                return DateTime.Now;



            }
        }
        public object DataObject
        {
            get;
            set;
        }

        /// <summary>
        /// Succeeds only when T is CMSListContent; for any other T, such as object, the as cast
        /// gives null and false is returned.
        /// </summary>
        public bool TryParseDataAsList<T>(out System.Collections.Generic.IList<T> list)
        {
            list = ApplyFilter() as System.Collections.Generic.IList<T>;
            return list != null;
        }
    }

}
