/*
 * Caches values keyed by image id on top of HSJ, with a long timeout and the memory cache turned
 * off, and evicts an entry once its reference count drops to zero. Owner-level methods record
 * which keys each owner Id holds, so a key counts once per owner however often it is added.
 * RemoveReferences releases all of an owner's keys at once. GetFilePath maps an id and image size
 * to a file under the base directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pelvedor;

namespace A
{
    internal sealed class ImageCache<TValue> : HSJ<string, TValue>
    {
        private Dictionary<string, int> referenceCounts;
        private Dictionary<Guid, List<string>> ownerReferences;

        public ImageCache(TValue defaultValue, CSJ<string, TValue> reader, DSJ<string, TValue> writer, string name)
            : this(defaultValue, reader, writer, BWU.J(219296), name)
        {
        }

        public ImageCache(TValue defaultValue, CSJ<string, TValue> reader, DSJ<string, TValue> writer, string folder, string name)
            : base(defaultValue, reader, writer, folder, name, 6)
        {
            referenceCounts = new Dictionary<string, int>();
            ownerReferences = new Dictionary<Guid, List<string>>();
            // Entries stay valid for 360 days.
            Timeout = new TimeSpan(360, 0, 0, 0);
            UseMemoryCache = false;
        }

        internal void AddReference(string key)
        {
            // Counts have their own lock. The owner methods take the ownerReferences lock first
            // and then this one, so the nesting always runs in that order.
            lock (referenceCounts)
            {
                if (referenceCounts.ContainsKey(key))
                {
                    referenceCounts[key] = referenceCounts[key] + 1;
                }
                else
                {
                    referenceCounts[key] = 1;
                }
                PET.O(BWU.J(219120), BWU.J(219141), new object[] { key, referenceCounts[key] });
            }
        }

        internal void AddReference(Pelvedor.ApplicationItem owner, string key)
        {
            lock (ownerReferences)
            {
                if (!ownerReferences.ContainsKey(owner.Id))
                {
                    ownerReferences.Add(owner.Id, new List<string>());
                }
                // An owner entry that holds a null list is given a fresh list before use.
                if (ownerReferences[owner.Id] == null)
                {
                    ownerReferences[owner.Id] = new List<string>();
                }
                // A key this owner already holds is ignored, so adding it twice for the same owner
                // raises the count once, while two owners holding it raise it to 2.
                if (!ownerReferences[owner.Id].Contains(key))
                {
                    ownerReferences[owner.Id].Add(key);
                    AddReference(key);
                }
            }
        }

        internal void RemoveReference(Pelvedor.ApplicationItem owner, string key)
        {
            lock (ownerReferences)
            {
                if (!ownerReferences.ContainsKey(owner.Id))
                {
                    return;
                }
                if (ownerReferences[owner.Id] == null)
                {
                    return;
                }
                // Only a key this owner holds lowers the count, so a repeated removal, or a
                // removal for an owner that never added the key, changes nothing.
                if (ownerReferences[owner.Id].Contains(key))
                {
                    ownerReferences[owner.Id].Remove(key);
                    RemoveReference(key);
                }
            }
        }

        internal void RemoveReference(string key)
        {
            lock (referenceCounts)
            {
                // Keys that were never counted are ignored.
                if (referenceCounts.ContainsKey(key))
                {
                    referenceCounts[key] = referenceCounts[key] - 1;
                    // Going from 1 to 0 evicts; the count is dropped only when Remove succeeds, so a
                    // failed eviction keeps a zero or negative count that the next removal lowers
                    // further.
                    if (referenceCounts[key] <= 0)
                    {
                        if (base.Remove(key))
                        {
                            PET.O(BWU.J(219120), BWU.J(219192), new object[] { key, base.Count });
                            referenceCounts.Remove(key);
                        }
                    }
                    else
                    {
                        PET.O(BWU.J(219120), BWU.J(219141), new object[] { key, referenceCounts[key] });
                    }
                }
            }
        }

        internal void RemoveReferences(Pelvedor.ApplicationItem owner)
        {
            lock (ownerReferences)
            {
                if (ownerReferences.ContainsKey(owner.Id))
                {
                    List<string> released = new List<string>();
                    // RemoveReference(key) only touches referenceCounts, so the owner's list is
                    // not changed during the loop; the keys are removed from it afterwards. The
                    // owner's entry then stays in the map with an empty list.
                    foreach (string key in ownerReferences[owner.Id])
                    {
                        RemoveReference(key);
                        released.Add(key);
                    }
                    released.ForEach(key => ownerReferences[owner.Id].Remove(key));
                }
            }
        }

        internal string GetFilePath(string id, ImageRequestSize size)
        {
            Guard.NotNull(BWU.J(106916), id);
            switch (size)
            {
                // Thumb, Small and Raw share one name format built from the id and the size name,
                // so each size gets its own file. Mobile uses the id plus the same suffix as
                // CachedImageFile. Any other size returns an empty string rather than a path.
                case ImageRequestSize.Thumb:
                case ImageRequestSize.Small:
                case ImageRequestSize.Raw:
                    return Path.Combine(BaseDirectory, string.Format(BWU.J(219273), id, size.ToString()));
                case ImageRequestSize.Mobile:
                    return Path.Combine(BaseDirectory, id + BWU.J(119842));
                default:
                    return string.Empty;
            }
        }
    }
}
