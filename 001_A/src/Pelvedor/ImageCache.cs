/*
 * Specialises the generic cache for images and counts how many subscribers hold each image id.
 * Subscriptions come either directly by id or through an application item, which records the ids
 * it uses so that each pair is counted once. When an id's count drops to zero the entry is handed
 * to the base Remove, which disposes the cached value. The constructor turns memory caching off
 * and sets a 360-day expiry, so images are served from disk files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using MitaDex;
using File = System.IO.File;
using KEY = System.String;

namespace Pelvedor
{
    partial class ImageCache<TImage> : Cache<string, TImage>
    {
        /// <summary>
        /// Subscriber count per image id; a count can reach zero or below and stay here when Remove
        /// finds nothing to remove.
        /// </summary>
        private Dictionary<string, int> references;
        /// <summary>
        /// Image ids held by each application item, keyed by the item's Id; used so one item adds
        /// at most one count per id.
        /// </summary>
        private Dictionary<Guid, List<string>> applicationItemReferences;

        public ImageCache(TImage defaultImage, DynamicConvertorDelegate<KEY, TImage> convertor,
            DynamicFromFileDelegate<string, TImage> fileConvertor,
            string baseDirectory)
            : this(defaultImage, convertor, fileConvertor, "GlobalImageCache", baseDirectory)
        {
        }

        /// <param name="defaultImage"></param>
        /// <param name="convertor"></param>
        /// <param name="identifier">Name of the cache, used for debugging purposes.</param>
        /// <param name="baseDirectory">Directory where the files must be cached.</param>
        public ImageCache(TImage defaultImage, DynamicConvertorDelegate<KEY, TImage> convertor,
            DynamicFromFileDelegate<string, TImage> fileConvertor,
            string identifier, string baseDirectory)
            : base(defaultImage, convertor, fileConvertor, identifier, baseDirectory)
        {
            references = new Dictionary<string, int>();
            applicationItemReferences = new Dictionary<Guid, List<string>>();

            // Files younger than 360 days are read from disk without a new download.
            Timeout = new TimeSpan(360, 0, 0, 0);

            // With memory caching off, the base indexer returns default, nothing is stored in
            // memory, and ProcessResponse fires completion only after the file has been written.
            UseMemoryCache = false;
        }

        internal void Subscribe(string id)
        {
            lock (references)
            {
                if (references.ContainsKey(id))
                {
                    references[id] += 1;
                }
                else
                {
                    references[id] = 1;
                }

                Log.TraceWithCategory("Imagecache", "Image '{0}' refcount: {1}", id, references[id]);
            }
        }

        internal void Subscribe(ApplicationItem appItem, string id)
        {
            lock (applicationItemReferences)
            {
                if (!applicationItemReferences.ContainsKey(appItem.Id))
                {
                    applicationItemReferences.Add(appItem.Id, new List<string>());
                }

                if (applicationItemReferences[appItem.Id] == null)
                {
                    applicationItemReferences[appItem.Id] = new List<string>();
                }

                // A repeated Subscribe for the same item and id does nothing, so the shared count
                // rises only once per pair.
                if (!applicationItemReferences[appItem.Id].Contains(id))
                {
                    applicationItemReferences[appItem.Id].Add(id);
                    Subscribe(id);
                }
            }
        }

        internal void Unsubscribe(ApplicationItem appItem, string id)
        {
            lock (applicationItemReferences)
            {
                if (!applicationItemReferences.ContainsKey(appItem.Id))
                    return;
                if (applicationItemReferences[appItem.Id] == null)
                    return;

                if (applicationItemReferences[appItem.Id].Contains(id))
                {
                    applicationItemReferences[appItem.Id].Remove(id);
                    Unsubscribe(id);
                }
            }
        }

        internal void Unsubscribe(string id)
        {
            lock (references)
            {
                if (references.ContainsKey(id))
                {
                    references[id] -= 1;

                    // For example, two subscribers give a count of 2; the second Unsubscribe
                    // brings it to 0 and triggers removal.
                    if (references[id] <= 0)
                    {
                        // The count entry is dropped only when Remove actually finds and removes
                        // the memory entry.
                        if (Remove(id))
                        {
                            Log.TraceWithCategory("Imagecache", "Image '{0}' removed. {1} still in cache.", id, Count);
                            references.Remove(id);
                        }
                    }
                    else
                    {
                        Log.TraceWithCategory("Imagecache", "Image '{0}' refcount: {1}", id, references[id]);
                    }
                }
            }
        }

        internal void Unsubscribe(ApplicationItem appItem)
        {
            lock (applicationItemReferences)
            {
                if (applicationItemReferences.ContainsKey(appItem.Id))
                {
                    // Ids are collected first and removed afterwards because the list cannot be
                    // changed while the foreach walks it; the item's key itself stays, holding an
                    // empty list.
                    var purged = new List<string>();
                    foreach (var applicationId in applicationItemReferences[appItem.Id])
                    {
                        Unsubscribe(applicationId);
                        purged.Add(applicationId);
                    }

                    purged.ForEach(id => applicationItemReferences[appItem.Id].Remove(id));
                }
            }
        }

        internal string LocalFile(string id, ImageRequestSize size)
        {
            Arg.NotNullOrEmpty(nameof(id), id);

            // For id "abc", Small gives "abc.Small.png" and Mobile gives "abc.png", both under
            // BaseDirectory.
            switch (size)
            {
                case ImageRequestSize.Thumb:
                case ImageRequestSize.Small:
                case ImageRequestSize.Raw:
                    return Path.Combine(BaseDirectory, string.Format("{0}.{1}.png", id, size.ToString()));
                case ImageRequestSize.Mobile:
                    return Path.Combine(BaseDirectory, id + ".png");
                default:
                    // Any other size yields an empty string rather than a path.
                    return string.Empty;
            }
        }
    }
}
