/*
 * Declares the contract for a component that keeps a keyed set of applications, tracks the
 * selected one and its data, and schedules update checks. Callers select an application, mark
 * kinds of data for update, and ask when each kind was last updated. Update checks can be forced
 * or given a completion callback. Listeners learn of changes through the ApplicationChanged and
 * UpdateAvailable events.
 */
namespace A
{
    using Pelvedor;
    using CLU;
    using System;
    using System.Collections.Generic;
    using System.Data;

    internal interface IApplicationManager
    {
        Dictionary<string, ApplicationInfo> Applications { get; }
        ApplicationInfo CurrentApplication { get; }
        ApplicationItem CurrentApplicationData { get; }
        DateTime NextUpdateCheck { get; set; }
        TimeSpan NextUpdateCheckInterval { get; set; }
        event EventHandler<FWI> ApplicationChanged;
        event EventHandler<UWI> UpdateAvailable;
        bool IsInstalled(string applicationKey);
        void MarkForUpdate(EWI kind);
        void MarkForUpdate(EWI kind, TimeSpan validity);
        void MarkForUpdate(ApplicationInfo application, EWI kind);
        void MarkForUpdate(ApplicationInfo application, EWI kind, TimeSpan validity);
        void MarkForUpdate(string applicationKey, EWI kind);
        void MarkForUpdate(string applicationKey, EWI kind, TimeSpan validity);
        void ClearUpdateMarks(string applicationKey);
        long GetLastUpdate(EWI kind);
        long GetLastUpdate(EWI kind, ApplicationInfo application);
        string GetStorageKey(ApplicationInfo application, EWI kind);
        void CheckForUpdates();
        void CheckForUpdates(bool force);
        void CheckForUpdates(Action onCompleted);
        void CheckForUpdates(Action onCompleted, bool force);
        /// <summary>
        /// Import returns the resulting application through an out parameter and reports progress
        /// through the callback.
        /// </summary>
        void Import(DataSet data, ApplicationInfo application, out ApplicationInfo updatedApplication, ProgressCallback progress);
        void Load();
        bool Remove(string applicationKey);
        void Select(ApplicationInfo application);
        /// <summary>
        /// Initialize takes a callback that receives this manager.
        /// </summary>
        void Initialize(Action<IApplicationManager> onInitialized);
        void Clear();
        void Save(ApplicationInfo application);
        void SetApplicationData(ApplicationItem applicationData);
        void SetApplicationData(ApplicationItem applicationData, bool notify);
    }
}
