/*
 * Caches one value per key read from an item, building it on first request and reusing it
 * afterwards. Each Twitter subclass reads its key from item properties and builds its own value
 * object. The timeline and hashtag classes also each create a static MLJ cache once per type, with
 * 25 entries, a five-minute span and a reader that turns a MemoryStream into text.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace A
{
	abstract class ItemValueCache<TValue>
	{
		protected abstract TValue CreateValue(XGT item);

		/// <summary>
		/// Keys compare case-insensitively, so keys that differ only in letter case share one
		/// entry.
		/// </summary>
		Dictionary<string, TValue> values = new Dictionary<string, TValue>(StringComparer.InvariantCultureIgnoreCase);

		public ItemValueCache()
		{
		}

		protected virtual string GetKey(XGT item)
		{
			// An empty key makes GetValue return the default, so a subclass must override this to
			// cache anything.
			return string.Empty;
		}

		internal TValue GetValue(XGT item)
		{
			TValue value;
			string key;

			// For LH instances the item is set before GetKey runs, so the key code can read it.
			if (this is LH)
				(this as LH).ApplicationItem = item;

			try
			{
				key = GetKey(item);
			}
			catch (Exception ex)
			{
				// A failure while reading the key is passed to PET.O with the type name and ends
				// in the default value instead of an exception.
				PET.O(BWU.J(135770), GetType().Name, ex);
				return default(TValue);
			}

			if (string.IsNullOrEmpty(key))
				return default(TValue);

			if (!values.TryGetValue(key, out value))
			{
				value = CreateValue(item);
				// A null value is not stored, so CreateValue runs again on the next request for
				// that key.
				if (value != null)
					values.Add(key, value);
			}

			if (values.Count < 1)
				return default(TValue);
			
			return value;
		}
	}

	[Pelvedor.Preserve(AllMembers = true)]
	[VLJ("Twitter", 1, "timeline")]
	sealed class TwitterTimelineProperties : ItemValueCache<BYJ>
	{
		internal static MLJ<string, string> Cache;

		protected override string GetKey(XGT item)
		{
			return item[BWU.J(135883)];
		}

		protected override BYJ CreateValue(XGT item)
		{
			return new BYJ(item[BWU.J(135883)], 40);
		}

		static string ReadToEnd(MemoryStream stream)
		{
			// Disposing the reader also closes the stream.
			using (var reader = new StreamReader(stream))
				return reader.ReadToEnd(); 
		}

		static TwitterTimelineProperties()
		{
			var maxEntries = 25;
			var name = BWU.J(135892);
			var prefix = string.Empty;

			Cache = new MLJ<string, string>(maxEntries, name, prefix, ReadToEnd, new TimeSpan(0, 5, 0), 8, null);
		}
	}

	[Pelvedor.Preserve(AllMembers = true)]
	[VLJ("Twitter", 2, "hash")]
	sealed class TwitterHashtagProperties : ItemValueCache<MYJ>
	{
		internal static MLJ<string, string> Cache;

		protected override string GetKey(XGT item)
		{
			return item[BWU.J(135929)];
		}

		protected override MYJ CreateValue(XGT item)
		{
			return new XYJ(item[BWU.J(135929)], 40);
		}

		static string ReadToEnd(MemoryStream stream)
		{
			using (var reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}

		static TwitterHashtagProperties()
		{
			var maxEntries = 25;
			var name = BWU.J(135892);
			var prefix = string.Empty;

			Cache = new MLJ<string, string>(maxEntries, name, prefix, ReadToEnd, new TimeSpan(0, 5, 0), 8, null);
		}
	}

	[Pelvedor.Preserve(AllMembers = true)]
	[VLJ("Twitter", 3, "multiple users")]
	sealed class TwitterUsersProperties : ItemValueCache<MYJ>
	{
		protected override string GetKey(XGT item)
		{
			// Both properties are joined into the key, so the same users with a different list
			// value get their own cached entry.
			return item[BWU.J(135929)] + item[BWU.J(135938)];
		}

		protected override MYJ CreateValue(XGT item)
		{
			// Empty entries are dropped, so doubled or trailing separators add no blank names. The
			// list property is optional and gives an empty array when it is empty.
			var users = item[BWU.J(135929)].Split(new string[] { BWU.J(133813) }, StringSplitOptions.RemoveEmptyEntries);
			var lists = new string[0];
			if (!string.IsNullOrEmpty(item[BWU.J(135938)]))
				lists = item[BWU.J(135938)].Split(new string[] { BWU.J(133813) }, StringSplitOptions.RemoveEmptyEntries);

			return new EYJ(users, lists, 25);
		}
	}
}
