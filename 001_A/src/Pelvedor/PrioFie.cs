/*
 * Turns application items that feed photo widgets into content objects, and defines an attribute
 * that marks classes for IoC registration. PhotoDataSourceProvider is tied by its attributes to
 * several photo data source names. Given an item, it picks the effective data source item, then
 * either hands photo-from-album widgets to ResolveSingleDataSice or wraps the converted listing of
 * the collapsed item in a PhotoModel. PhotoModel keeps that listing and an optional data source
 * item, and serves photo lists sorted by Order, locking on the listing while reading.
 * IoCRegistrationAttribute only records a service type, registration kind and tag for whatever
 * reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Pelvedor.BusinessLogic;
using Pelvedor.CMS;
using Pelvedor.CMS.Providers;
using Pelvedor.Client;
using Pelvedor.Extensions;
using Pelvedor.Models;

namespace Pelvedor
{
    [Preserve(AllMembers = true)]
    [ContentDataSourceAttribute("FotoPicasaDataSource", 0)]
    [ContentDataSourceAttribute("FotoFlickrDataSource", 0)]
    [ContentDataSourceAttribute("FotoFacebookAlbumDataSource", 0, "Facebook")]
    [ContentDataSourceAttribute("FotoInstagramDataSource", 0)]
    [ContentDataSourceAttribute("FotoUploadDataSource", 0)]
    [ContentDataSourceAttribute("foto2")]
    internal sealed class PhotoDataSourceProvider : CMSContentProvider<ICMSContent>
    {
        public PhotoDataSourceProvider()
        {
        }

        /// <summary>
        /// The identifier is built from the logical top, so a client-only item and the ancestor it
        /// climbs to yield the same identifier.
        /// </summary>
        protected override string GetDataSourceIdentifier(ApplicationItem item)
        {
            return string.Format(Strings.ds0, GetDataSourceLogicalTop(item).Id);
        }

        protected override ICMSContent GetBusinessLogicDS(ApplicationItem item)
        {
            // An item that is not itself a data source but has exactly one data source is replaced
            // by that data source; with zero or several data sources, or a null collection, the
            // item is kept as given.
            if (!item.IsDataSource)
            {
                if (item.DataSources != null)
                {
                    if (item.DataSources.Count == 1) item = item.DataSources.First();
                }
            }
            var logicalTop = GetDataSourceLogicalTop(item);
            // The top is taken from the item as it is, while the listing source is taken from
            // item.Collapse(), so the two may be different items.
            var logicalBottom = GetDataSourceLogicalTop(item.Collapse());

            // The check is case-insensitive under the current culture and runs after the
            // substitution above, so it reads the Widget of the substituted item.
            if (item.Widget.Equals("photofromalbum", StringComparison.CurrentCultureIgnoreCase))
            {
                return new ResolveSingleDataSice().Resolve(item);
            }

            // The top item is passed only when it is itself a data source; otherwise PhotoModel
            // gets null and uk() falls back to KDC.
            return new PhotoModel(Utils.Convert(logicalBottom, true), logicalTop.IsDataSource ? logicalTop : null);
        }

        /// <summary>
        /// Climbs past client-only items to the nearest ancestor that is not client-only. Returns
        /// the item itself when the item reached has no parent.
        /// </summary>
        private ApplicationItem GetDataSourceLogicalTop(ApplicationItem item)
        {
            if (item.IsClientOnly && item.Parent != null)
            {
                return GetDataSourceLogicalTop(item.Parent);
            }

            if (item.Parent == null) return item;
            return item;
        }
    }
    internal sealed class PhotoModel : ICMSContent
    {
        /// <summary>
        /// Shared listing that KDC and uk() lock on while they read it.
        /// </summary>
        private CMSListingContent listing;
        private ApplicationItem dataSource;
        private CMSListContent activePhoto;
        private object dataObject;


        public PhotoModel(CMSListingContent listingContent, ApplicationItem dataSourceItem)
        {
            dataSource = dataSourceItem;
            // A null listing is rejected, but a null data source item is allowed and means uk()
            // does no filtering by item.
            if (listingContent == null)
                throw new ArgumentNullException("dataSourceListing");


            lock (this)
            {
                listing = listingContent;
            }
        }

        /// <summary>
        /// Returns a new list of copies of the entries that have an ImageId or a Url, sorted by
        /// Order; for example, entries with Order 3 (Url set) and Order 1 (neither set) give a
        /// one-item list holding a copy of the Order 3 entry.
        /// </summary>
        public List<CMSListContent> KDC
        {
            get
            {
                lock (listing)
                {
                    return
                        listing.Where(
                            content =>
                                !string.IsNullOrEmpty(content.ImageId) ||
                                !string.IsNullOrEmpty(content.Url))
                            .OrderBy(content => content.Order)
                            .Select(content => new CMSListContent(content))
                            .ToList();
                }
            }
        }

        public CMSListContent ActivePhoto
        {
            get { return activePhoto; }
            set
            {
                activePhoto = value;
            }
        }


        /// <summary>
        /// With a data source item, keeps the entries whose ApplicationItemId equals its Id, sorted
        /// by Order; unlike KDC, these are the listing's own entries rather than copies, and
        /// entries without an ImageId or Url are kept.
        /// </summary>
        public List<CMSListContent> uk()
        {
            if (dataSource == null)
            {
                return KDC;
            }

            lock (listing)
            {
                return
                    listing.Where(BelongsToDataSource)
                        .OrderBy(content => content.Order)
                        .ToList();
            }
        }

        /// <summary>
        /// Always reads as null; any value assigned is discarded.
        /// </summary>
        public MGT Request
        {
            get { return null; }
            set { }
        }

        public object DataObject
        {
            get { return dataObject; }
            set { dataObject = value; }
        }

        public event ContentUpdatedHandler QCT;

        public event ContentFailedHandler OCT;

        public event Action VCT;

        public event Action RCT;

        /// <summary>
        /// Raises QCT when a handler is subscribed; otherwise does nothing.
        /// </summary>
        public void RG(bool force = false)
        {
            QCT?.Invoke();
        }

        public bool CanRefresh => false;

        /// <summary>
        /// Reads the clock on every access instead of reporting a stored time.
        /// </summary>
        public DateTime BDC => DateTime.Now;

        /// <summary>
        /// uk() returns a List&lt;CMSListContent&gt;, and IList&lt;T&gt; is invariant, so the cast
        /// succeeds only when T is CMSListContent; for any other T, a is null and the result is
        /// false.
        /// </summary>
        public bool RLC<T>(out IList<T> a)
        {
            a = uk() as IList<T>;
            return a != null;
        }


        /// <summary>
        /// Called only from uk(), after dataSource has been checked for null.
        /// </summary>
        private bool BelongsToDataSource(CMSListContent content)
        {
            var widgetId = content.ApplicationItemId;
            return widgetId.Equals(dataSource.Id);
        }
    }
    /// <summary>
    /// At most one per class, and derived classes do not inherit it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class IoCRegistrationAttribute : Attribute
    {
        /// <summary>
        /// Chains to the three-argument constructor with a null tag and Singleton registration.
        /// </summary>
        public IoCRegistrationAttribute(Type serviceType)
            : this(serviceType, null)
        {
        }

        public IoCRegistrationAttribute(Type serviceType, object tag)
            : this(serviceType, IoC.RegistrationType.Singleton, tag)
        {
        }

        public IoCRegistrationAttribute(Type serviceType, IoC.RegistrationType registrationType, object tag)
        {
            serviceType.ArgumentNull("?");
            ServiceType = serviceType;
            RegistrationType = registrationType;
            Tag = tag;
        }

        internal Type ServiceType { get; private set; }
        internal IoC.RegistrationType RegistrationType { get; private set; }
        internal object Tag { get; private set; }
    }
}
