/*
 * Carries deployment and runtime settings: the current and latest deployment ids, update, store
 * and logging options. It also keeps an open-ended ExtraFields dictionary, read and written
 * through a string indexer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Pelvedor.DataModel
{
	[DebuggerDisplay("Current deployment: '{Current}' >> Latest deployment: '{Latest}'")]
	class AMDeploymentInfo : AMObject
	{
		public Guid Current { get; set; }

		public Guid Latest { get; set; }

		public bool UpdateRuntimeRequired { get; set; }

		public string ImageUrl { get; set; }

		public string UsageUrl { get; set; }

		public string UpdateUrl { get; set; }

		public string iOSUrl { get; set; }

		public string GooglePlayUrl { get; set; }

		public string WP7Url { get; set; }

		public int PushLogsInterval { get; set; }

		public int UpdateCheckInterval { get; set; }

		public bool PushMessageEnabled { get; set; }

		public string RuntimeVersion { get; set; }

		public DateTime LatestDeploymentDate { get; set; }

		public bool IsLogsEnabled { get; set; }

		public bool IsAnalyticsEnabled { get; set; }

		public int ApplicationStatus { get; set; }

		public Dictionary<string, object> ExtraFields { get; set; }

		/// <summary>
		/// Returns null when the dictionary is absent or lacks the key, so a missing key cannot be
		/// told apart from a stored null.
		/// </summary>
		public object this[string key]
		{
			get
			{
				if (ExtraFields == null)
				{
					return null;
				}

				if (ExtraFields.ContainsKey(key) == false)
				{
					return null;
				}

				return ExtraFields[key];
			}

			set
			{
				// The dictionary is created on the first write, with case-insensitive keys; a
				// dictionary assigned from outside keeps its own comparer.
				this.ExtraFields = ExtraFields ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

				// Adds a new key or overwrites an existing one, so writing a key twice never
				// throws.
				if (ExtraFields.ContainsKey(key) == false)
				{
					ExtraFields.Add(key, value);
				}
				else
				{
					ExtraFields[key] = value;
				}
			}
		}

		public string AvailableStoreVersion { get; set; }

		public string RequiredStoreVersion { get; set; }

	}
}
