/*
 * Tracks which keys each requesting owner holds and how many holds each key has, on top of the XVI
 * cache base. It also builds file paths for keys by image size. Owners are identified by their
 * Guid Id: registering a key for an owner counts it once, and releasing that key or the whole
 * owner hands each key to T. O(owner, key) takes the usageCounts lock while holding the
 * requestKeys lock, so the two locks nest in that order.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Pelvedor;

    internal sealed partial class GVI<I> : XVI<string, I>
    {
        private Dictionary<string, int> usageCounts;
        private Dictionary<Guid, List<string>> requestKeys;

        public GVI(I owner, IVI<string, I> source, HVI<string, I> handler, string directory) : this(owner, source, handler, ZCM.D(216813), directory)
        {
        }

        public GVI(I owner, IVI<string, I> source, HVI<string, I> handler, string name, string directory) : base(owner, source, handler, name, directory, 6)
        {
            this.usageCounts = new Dictionary<string, int>();
            this.requestKeys = new Dictionary<Guid, List<string>>();
            // Files stay valid for 360 days, and the in-memory layer of the base is switched off.
            this.Timeout = new TimeSpan(360, 0, 0, 0);
            this.UseMemoryCache = false;
        }

        internal void O(string key)
        {
            lock (this.usageCounts)
            {
                if (this.usageCounts.ContainsKey(key))
                {
                    this.usageCounts[key] = this.usageCounts[key] + 1;
                }
                else
                {
                    this.usageCounts[key] = 1;
                }
                ZZH.I(ZCM.D(216637), ZCM.D(216658), new object[] { key, this.usageCounts[key] });
            }
        }

        /// <summary>
        /// A repeated registration of the same key for the same owner is ignored, so one owner adds
        /// at most one to a key's count; a null list left in the map is replaced first.
        /// </summary>
        internal void O(BPI owner, string key)
        {
            lock (this.requestKeys)
            {
                if (!(this.requestKeys.ContainsKey(owner.Id)))
                {
                    this.requestKeys.Add(owner.Id, new List<string>());
                }
                if (this.requestKeys[owner.Id] == null)
                {
                    this.requestKeys[owner.Id] = new List<string>();
                }
                if (!(this.requestKeys[owner.Id].Contains(key)))
                {
                    this.requestKeys[owner.Id].Add(key);
                    this.O(key);
                }
            }
        }

        internal void T(BPI owner, string key)
        {
            lock (this.requestKeys)
            {
                if (!(this.requestKeys.ContainsKey(owner.Id)))
                {
                    return;
                }
                if (this.requestKeys[owner.Id] == null)
                {
                    return;
                }
                if (this.requestKeys[owner.Id].Contains(key))
                {
                    this.requestKeys[owner.Id].Remove(key);
                    this.T(key);
                }
            }
        }

        /// <summary>
        /// Keys are collected and removed after the loop, because removing from a List while
        /// enumerating it throws InvalidOperationException. The owner's entry stays in the map with
        /// an empty list.
        /// </summary>
        internal void O(BPI owner)
        {
            List<string> released;
            lock (this.requestKeys)
            {
                if (this.requestKeys.ContainsKey(owner.Id))
                {
                    released = new List<string>();
                    foreach (string key in this.requestKeys[owner.Id])
                    {
                        this.T(key);
                        released.Add(key);
                    }
                    released.ForEach(d => this.requestKeys[owner.Id].Remove(d));
                }
            }
        }

        /// <summary>
        /// Thumb, Small and Raw put the key and the size's enum name into one format string, and
        /// Mobile appends a fixed suffix to the key. Any other size yields an empty string in place
        /// of a path.
        /// </summary>
        internal string O(string key, ImageRequestSize size)
        {
            QVH.D(ZCM.D(110253), key);
            switch (size)
            {
                case ImageRequestSize.Thumb:
                case ImageRequestSize.Small:
                case ImageRequestSize.Raw:
                    return Path.Combine(this.BaseDirectory, string.Format(ZCM.D(216790), key, size.ToString()));
                case ImageRequestSize.Mobile:
                    return Path.Combine(this.BaseDirectory, key + ZCM.D(123332));
                default:
                    return string.Empty;
            }
        }
    }
}
