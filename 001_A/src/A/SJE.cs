/*
 * Counts how often each URL is in use and records which owner requested which URLs, so an owner
 * can release everything it took at once. Adding through an owner raises a URL's count only the
 * first time that owner asks for it, and removing through an owner releases via AE(url). XE(id,
 * size) builds a cache file path for an image variant.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace A
{
	internal sealed partial class SJE<TValue> : IJE<string, TValue>
	{
		private Dictionary<string, int> referenceCounts;

		private Dictionary<Guid, List<string>> requestedUrls;

		public SJE(TValue owner, JTE<string, TValue> loadHandler, GTE<string, TValue> saveHandler, string folder) : this(owner, loadHandler, saveHandler, GPO.O(220373), folder)
		{
		}

		public SJE(TValue owner, JTE<string, TValue> loadHandler, GTE<string, TValue> saveHandler, string name, string folder) : base(owner, loadHandler, saveHandler, name, folder, 6)
		{
			this.referenceCounts = new Dictionary<string, int>();
			this.requestedUrls = new Dictionary<Guid, List<string>>();
			// Entries expire after 360 days (the arguments are days, hours, minutes and seconds).
			this.Timeout = new TimeSpan(360, 0, 0, 0);
			this.UseMemoryCache = false;
		}

		internal void XE(string url)
		{
			// This lock is also entered while the owner methods hold the requestedUrls lock; keep
			// that lock order when adding code to avoid deadlock.
			lock (this.referenceCounts)
			{
				if (this.referenceCounts.ContainsKey(url))
				{
					this.referenceCounts[url] = this.referenceCounts[url] + 1;
				}
				else
				{
					this.referenceCounts[url] = 1;
				}
				QXL.Z(GPO.O(220197), GPO.O(220218), new object[]
				{
					url,
					this.referenceCounts[url]
				});
			}
		}

		internal void XE(BHL owner, string url)
		{
			lock (this.requestedUrls)
			{
				if (!this.requestedUrls.ContainsKey(owner.Id))
				{
					this.requestedUrls.Add(owner.Id, new List<string>());
				}
				if (this.requestedUrls[owner.Id] == null)
				{
					this.requestedUrls[owner.Id] = new List<string>();
				}
				if (!this.requestedUrls[owner.Id].Contains(url))
				{
					this.requestedUrls[owner.Id].Add(url);
					// Counted only on first addition, so repeated requests by the same owner add a
					// single reference.
					this.XE(url);
				}
			}
		}

		internal void AE(BHL owner, string url)
		{
			lock (this.requestedUrls)
			{
				if (!this.requestedUrls.ContainsKey(owner.Id))
				{
					return;
				}
				if (this.requestedUrls[owner.Id] == null)
				{
					return;
				}
				if (this.requestedUrls[owner.Id].Contains(url))
				{
					this.requestedUrls[owner.Id].Remove(url);
					this.AE(url);
				}
			}
		}

		internal void XE(BHL owner)
		{
			lock (this.requestedUrls)
			{
				if (this.requestedUrls.ContainsKey(owner.Id))
				{
					// URLs are copied out and removed after the loop, because removing from the
					// list while enumerating it would throw; the owner's entry itself remains, now
					// empty.
					List<string> list = new List<string>();
					foreach (string url in this.requestedUrls[owner.Id])
					{
						this.AE(url);
						list.Add(url);
					}
					list.ForEach(delegate(string removed)
					{
						this.requestedUrls[owner.Id].Remove(removed);
					});
				}
			}
		}

		internal string XE(string id, Pelvedor.ImageRequestSize size)
		{
			CJL.H(GPO.O(106996), id);
			Pelvedor.ImageRequestSize imageRequestSize = size;
			if (imageRequestSize == Pelvedor.ImageRequestSize.Thumb || imageRequestSize == Pelvedor.ImageRequestSize.Small || imageRequestSize == Pelvedor.ImageRequestSize.Raw)
			{
				// The file name is formatted from the id and the enum's name, e.g. "Thumb".
				return Path.Combine(base.BaseDirectory, string.Format(GPO.O(220350), id, size.ToString()));
			}
			if (imageRequestSize != Pelvedor.ImageRequestSize.Mobile)
			{
				// Sizes other than Thumb, Small, Raw and Mobile have no file and yield an empty
				// string.
				return string.Empty;
			}
			return Path.Combine(base.BaseDirectory, id + GPO.O(120005));
		}
	}
}
