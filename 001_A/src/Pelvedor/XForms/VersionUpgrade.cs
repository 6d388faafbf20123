/*
 * Carries an app's deployment state: current and latest deployment ids, store and update links,
 * logging, analytics and push switches, check intervals, and extra named values reached through a
 * string indexer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Pelvedor.DataModel;

namespace Pelvedor.XForms
{
    [DebuggerDisplay("Current deployment: '{Current}' >> Latest deployment: '{Latest}'")]
    internal sealed class VersionUpgrade : AMObject
    {

        #region Properties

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
        /// Reading any key before ExtraFields exists, or a key it lacks, gives null rather than
        /// throwing.
        /// </summary>
        public object this[string key]
        {
            get
            {
                if (ExtraFields == null) return null;
                if (ExtraFields.ContainsKey(key) == false)
                    return null;

                return ExtraFields[key];
            }
            set
            {
                // The first write creates the dictionary with case-insensitive ordinal keys, so
                // "Foo" and "FOO" share one slot; a dictionary assigned from outside keeps its own
                // comparer.
                if(ExtraFields == null)
                    ExtraFields = new Dictionary<string,object>(StringComparer.OrdinalIgnoreCase);

                // Writing an existing key replaces its value instead of throwing.
                if (ExtraFields.ContainsKey(key) == false)
                    ExtraFields.Add(key, value);
                else
                    ExtraFields[key] = value;
            }
        }
		public string AvailableStoreVersion { get; set; }
		public string RequiredStoreVersion { get; set; }
        #endregion

    }
}
