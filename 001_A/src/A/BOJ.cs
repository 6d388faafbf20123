/*
 * Holds one deployment and version record: the current and latest deployment ids, a runtime-update
 * flag, several URLs, intervals, feature flags and store versions, plus an open set of extra
 * values reached through a string indexer. Every named property reads and writes its own backing
 * field directly. The nullable flags and status read as false or 0 until they are first assigned.
 * The indexer creates its dictionary on the first write, and before that it answers null to every
 * read.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;

namespace A
{
    /// <summary>
    /// The debugger shows the current and latest deployment ids side by side.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Current deployment: '{Current}' >> Latest deployment: '{Latest}'")]
    internal sealed class BOJ : AMObject
    {
        private Guid VersionGUID;

        private Guid LatestVersionGUID;

        private bool UpdateRuntimeRequiredField;

        string _ImageUrl;

        string _VideoUrl;

        string _UpdateUrl;

        string _iOSUrl;

        string _GooglePlayUrl;

        string _wp7URL;

        int _PushLogsInterval;

        int _UpdateCheckInterval;

        bool _PushMessageEnabled;

        string _RuntimeVersion;

        DateTime _LatestDeploymentDate;

        /// <summary>
        /// This stays null until assigned, and the IsLogsEnabled getter then reports false.
        /// </summary>
        bool? _IsLogsEnabled;

        bool? _IsAnalyticsEnabled;

        /// <summary>
        /// This stays null until assigned, and the ApplicationStatus getter then reports 0.
        /// </summary>
        int? _ApplicationStatus;

        Dictionary<string, object> _extraFields;

        string _availableStoreVersion;

        string _requiredStoreVersion;

        public Guid Current { get { return VersionGUID; } set { VersionGUID = value; } }

        public Guid Latest { get { return LatestVersionGUID; } set { LatestVersionGUID = value; } }

        public bool UpdateRuntimeRequired { get { return UpdateRuntimeRequiredField; } set { UpdateRuntimeRequiredField = value; } }

        public string ImageUrl { get { return _ImageUrl; } set { _ImageUrl = value; } }
        /// <summary>
        /// UsageUrl is stored in the _VideoUrl field.
        /// </summary>
        public string UsageUrl { get { return _VideoUrl; } set { _VideoUrl = value; } }
        public string UpdateUrl { get { return _UpdateUrl; } set { _UpdateUrl = value; } }
        public string iOSUrl { get { return _iOSUrl; } set { _iOSUrl = value; } }
        public string GooglePlayUrl { get { return _GooglePlayUrl; } set { _GooglePlayUrl = value; } }
        public string WP7Url { get { return _wp7URL; } set { _wp7URL = value; } }
        public int PushLogsInterval { get { return _PushLogsInterval; } set { _PushLogsInterval = value; } }
        public int UpdateCheckInterval { get { return _UpdateCheckInterval; } set { _UpdateCheckInterval = value; } }
        public bool PushMessageEnabled { get { return _PushMessageEnabled; } set { _PushMessageEnabled = value; } }
        public string RuntimeVersion { get { return _RuntimeVersion; } set { _RuntimeVersion = value; } }
        public DateTime LatestDeploymentDate { get { return _LatestDeploymentDate; } set { _LatestDeploymentDate = value; } }
        /// <summary>
        /// GetValueOrDefault turns an unset flag into false, so callers cannot tell "never set"
        /// from "set to false".
        /// </summary>
        public bool IsLogsEnabled { get { return _IsLogsEnabled.GetValueOrDefault(false); } set { _IsLogsEnabled = value; } }
        public bool IsAnalyticsEnabled { get { return _IsAnalyticsEnabled.GetValueOrDefault(); } set { _IsAnalyticsEnabled = value; } }
        /// <summary>
        /// An unset status reads as 0, the same as an explicit 0.
        /// </summary>
        public int ApplicationStatus { get { return _ApplicationStatus.GetValueOrDefault(); } set { _ApplicationStatus = value; } }


        /// <summary>
        /// Assigning here replaces the whole dictionary along with its key comparer, so
        /// case-insensitive lookup holds only for a dictionary the indexer created.
        /// </summary>
        public Dictionary<string, object> ExtraFields { get { return _extraFields; } set { _extraFields = value; } }

        public object this[string name]
        {
            get
            {
                // Reading before any write returns null instead of throwing.
                if (ExtraFields == null)
                    return null;

                // A missing name also returns null, so it cannot be told apart from a stored null.
                if (!ExtraFields.ContainsKey(name))
                    return null;

                return ExtraFields[name];
            }
            set
            {
                // The dictionary is created on the first write with OrdinalIgnoreCase, so "Mode"
                // and "mode" share one slot.
                ExtraFields = ExtraFields ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                // An existing key is overwritten rather than passed to Add, which would throw on a
                // duplicate key.
                if (ExtraFields.ContainsKey(name))
                    ExtraFields[name] = value;
                else
                    ExtraFields.Add(name, value);
            }
        }



        /// <summary>
        /// latest store version available on the store(only for android and ios)
        /// </summary>
        public string AvailableStoreVersion { get { return _availableStoreVersion; } set { _availableStoreVersion = value; } }

        /// <summary>
        /// compatibility with the store(only for android and ios) 
        /// </summary>
        public string RequiredStoreVersion { get { return _requiredStoreVersion; } set { _requiredStoreVersion = value; } }
    }
}
