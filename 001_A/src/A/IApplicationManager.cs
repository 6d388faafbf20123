/*
 * Contract for managing installed applications: a dictionary of loaded applications, the current
 * application and item, update checks scheduled through NextUpdateCheck and its interval, cache
 * size and path queries, and opening items. ApplicationChanged and UpdateAvailable events notify
 * listeners.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Pelvedor;

namespace A
{
    internal interface IApplicationManager
    {
        Dictionary<string, ApplicationInfo> Applications { get; }
        ApplicationInfo CurrentApplication { get; }
        GPL CurrentApplicationItem { get; }
        // When to check for modifications again
        DateTime NextUpdateCheck { get; set; }
        // The interval at which to check for modifications
        TimeSpan NextUpdateCheckInterval { get; set; }
        event EventHandler<GJN> ApplicationChanged;
        event EventHandler<EJN> UpdateAvailable;
        bool IsLoaded(string applicationId);
        void CheckForUpdates(UpdateScope scope);
        /// <summary>
        /// Each CheckForUpdates target (all, an ApplicationInfo, or an application ID) has an
        /// overload that adds a TimeSpan interval.
        /// </summary>
        void CheckForUpdates(UpdateScope scope, TimeSpan interval);
        void CheckForUpdates(ApplicationInfo application, UpdateScope scope);
        void CheckForUpdates(ApplicationInfo application, UpdateScope scope, TimeSpan interval);
        void CheckForUpdates(string applicationId, UpdateScope scope);
        void CheckForUpdates(string applicationId, UpdateScope scope, TimeSpan interval);
        void ClearCache(string applicationId);
        long GetCacheSize(UpdateScope scope);
        long GetCacheSize(UpdateScope scope, ApplicationInfo application);
        string GetCachePath(ApplicationInfo application, UpdateScope scope);
        void Update();
        void Update(bool force);
        void Update(Action onCompleted);
        void Update(Action onCompleted, bool force);
        /// <summary>
        /// The updated application comes back through the out parameter, and progress is reported
        /// through the ProgressCallback.
        /// </summary>
        void ProcessUpdate(DataSet data, ApplicationInfo application, out ApplicationInfo updatedApplication, ProgressCallback progress);
        void Initialize();
        bool IsInstalled(string applicationId);
        void Load(ApplicationInfo application);
        /// <summary>
        /// WhenReady hands the manager itself to the callback, so the callback needs no separate
        /// reference.
        /// </summary>
        void WhenReady(Action<IApplicationManager> onReady);
        void Reset();
        void Remove(ApplicationInfo application);
        void Open(GPL item);
        void Open(GPL item, bool animated);
    }
}
