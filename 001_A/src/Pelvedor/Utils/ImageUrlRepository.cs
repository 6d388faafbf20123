/*
 * Builds a list of QuickImage entries from a CMS image list and exposes two events whose handler
 * chains are updated without locking. The constructor passes each CMS entry to AddImageUrl. That
 * method derives image URLs from the entry's id, strips HTML tags from its name and appends the
 * result. Readers get the list through QuickImages, and OnRepositoryChanged raises the change
 * event to every subscriber.
 */
namespace Pelvedor.Utilities
{
    #region

    using System.Collections.Generic;
    using HubImageSlider;
    using System;
    using System.Linq;
    using global::Android.Runtime;
    #endregion

    /// <summary>
    /// Preserve with AllMembers keeps every member of this class when the Android linker trims code
    /// that looks unused.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal sealed class ImageUrlsRepository : ImageUrlRepository<QuickImage>
    {
        private List<QuickImage> _quickImages;
        private ImageRepositoryChangedEventHandler _imageRepositoryChanged;
        private RepositoryChangedEventHandler _newImageAddedToRepository;
        /// <summary>
        /// Guards reads of _quickImages and its initial fill; the event fields rely on
        /// compare-and-swap instead.
        /// </summary>
        private object _lockObject = new object();
        public ImageUrlsRepository()
        {
        }

        public ImageUrlsRepository(CMSListContentArray images)
        {
            this._quickImages = new List<QuickImage>();

            if (images != null)
            {
                lock (_lockObject)
                {
                    // All stops at the first false, but AddImageUrl always returns true, so every
                    // entry is added; an empty array adds nothing and still yields true, and the
                    // result is not used.
                    bool result = images.All(i => this.AddImageUrl(i));
                }
            }
        }

        /// <summary>
        /// The lock covers only reading the field; the caller receives the same list instance held
        /// here, not a copy.
        /// </summary>
        public List<QuickImage> QuickImages { get { lock (_lockObject) { return this._quickImages; } } }
        public void OnRepositoryChanged()
        {
            // Runs the whole combined handler chain; does nothing when there are no subscribers.
            if (_imageRepositoryChanged != null)
                _imageRepositoryChanged();
        }

        private void OnNewImageAddedToRepository(object newImage)
        {
            if (_newImageAddedToRepository != null)
                _newImageAddedToRepository(newImage);
        }

        public event ImageRepositoryChangedEventHandler ImageRepositoryChanged
        {
            add
            {
                ImageRepositoryChangedEventHandler handler = this._imageRepositoryChanged;
                ImageRepositoryChangedEventHandler assumedHandler;
                // Reads the current chain, builds a combined one and stores it only if the field
                // still holds what was read; otherwise CompareExchange returns the newer chain and
                // the loop retries, so concurrent subscriptions are not lost.
                do
                {
                    assumedHandler = handler;
                    ImageRepositoryChangedEventHandler newHandler =
                        (ImageRepositoryChangedEventHandler)Delegate.Combine(assumedHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._imageRepositoryChanged, newHandler, assumedHandler);
                } while (handler != assumedHandler);
            }
            remove
            {
                ImageRepositoryChangedEventHandler handler = this._imageRepositoryChanged;
                ImageRepositoryChangedEventHandler assumedHandler;
                // Same retry loop with Delegate.Remove; removing a handler that is not subscribed
                // leaves the chain unchanged.
                do
                {
                    assumedHandler = handler;
                    ImageRepositoryChangedEventHandler newHandler =
                        (ImageRepositoryChangedEventHandler)Delegate.Remove(assumedHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._imageRepositoryChanged, newHandler, assumedHandler);
                } while (handler != assumedHandler);
            }
        }

        public event RepositoryChangedEventHandler NewImageAddedToRepository
        {
            add
            {
                RepositoryChangedEventHandler handler = this._newImageAddedToRepository;
                RepositoryChangedEventHandler assumedHandler;
                // Same compare-and-swap pattern as ImageRepositoryChanged, applied to the
                // per-image notification field.
                do
                {
                    assumedHandler = handler;
                    RepositoryChangedEventHandler newHandler =
                        (RepositoryChangedEventHandler)Delegate.Combine(assumedHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._newImageAddedToRepository, newHandler, assumedHandler);
                } while (handler != assumedHandler);
            }
            remove
            {
                RepositoryChangedEventHandler handler = this._newImageAddedToRepository;
                RepositoryChangedEventHandler assumedHandler;
                do
                {
                    assumedHandler = handler;
                    RepositoryChangedEventHandler newHandler =
                        (RepositoryChangedEventHandler)Delegate.Remove(assumedHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._newImageAddedToRepository, newHandler, assumedHandler);
                } while (handler != assumedHandler);
            }
        }

        private bool AddImageUrl(CMSListContent image)
        {
            // Both URL arguments come from the same ImageId, so they are identical, and the
            // display name has HTML tags removed.
            QuickImage newImage = new QuickImage(ImageFactory.BuildUrl(image.ImageId), ImageFactory.BuildUrl(image.ImageId), StringUtils.CleanHtmlTags(image.Name));
            this._quickImages.Add(newImage);
            return true;
        }
    }

    /// <summary>
    /// Signature for NewImageAddedToRepository handlers; the new item is passed untyped as object.
    /// </summary>
    public delegate void RepositoryChangedEventHandler(object newObj);
}
