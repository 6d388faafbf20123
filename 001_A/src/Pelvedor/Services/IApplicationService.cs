using Android.Net.Wifi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pelvedor.Services
{
    /// <summary>
    /// Interface for the application service.
    /// </summary>
    internal partial interface IApplicationService
    {
        /// <summary>
        /// The getter returns a mutable Dictionary, so any caller can add or remove installed
        /// applications without going through this service. Dictionary is not safe for concurrent
        /// writers, so wrap such changes in PerformSynchronizedOperation, the member documented for
        /// locking concurrent access. Reading a key that is not present through the indexer throws
        /// KeyNotFoundException, so use TryGetValue when the app may not be installed.
        /// </summary>
        Dictionary<string, ApplicationInfo> InstalledApplications { get; }

        /// <summary>
        /// Gets the current (displayed) application.
        /// </summary>
        /// <value>The current application.</value>
        ApplicationInfo CurrentApplication { get; }

        /// <summary>
        /// Gets the current application item.
        /// </summary>
        /// <value>The current application item.</value>
        ApplicationItem CurrentApplicationItem { get; }

        /// <summary>
        /// Gets or sets the next application update check.
        /// </summary>
        /// <value>The next update check.</value>
        DateTime NextUpdateCheck { get; set; }

        /// <summary>
        /// Gets or sets the next application update check interval.
        /// </summary>
        /// <value>The next update check interval.</value>
        TimeSpan NextUpdateCheckInterval { get; set; }

        /// <summary>Occurs when the current (main) application is changed.</summary>
        event EventHandler<ApplicationChangedEventArgs> CurrentApplicationChanged;

        /// <summary>Occurs when current application item changed.</summary>
        event EventHandler<ApplicationItemChangedEventArgs> CurrentApplicationItemChanged;

        /// <summary>
        /// Activates the application.
        /// </summary>
        /// <param name="drawingNumber">The drawing number.</param>
        bool ActivateApplication(string drawingNumber);

        /// <summary>
        /// Clears the application cache for all locally installed apps.
        /// </summary>
        /// <param name="cacheType">The cache type.</param>
        void ClearApplicationCache(ApplicationCacheType cacheType);

        /// <summary>
        /// Clears the application cache for all locally installed apps.
        /// </summary>
        /// <param name="cacheType">The cache type.</param>
        /// <param name="fileTimeOut">Files with a modified date older than this timeout will be kept</param>
        void ClearApplicationCache(ApplicationCacheType cacheType, TimeSpan fileTimeOut);

        /// <summary>
        /// Clears the application cache for the specified app.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="cacheType">Type of the cache.</param>
        void ClearApplicationCache(ApplicationInfo application, ApplicationCacheType cacheType);

        /// <summary>
        /// Clears the application cache for the specified app.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="cacheType">Type of the cache.</param>
        /// <param name="fileTimeOut">Files with a modified date older than this timeout will be kept</param>
        void ClearApplicationCache(ApplicationInfo application, ApplicationCacheType cacheType, TimeSpan fileTimeOut);

        /// <summary>
        /// Clears the application cache for the specified app.
        /// </summary>
        /// <param name="applicationDrawingNumber">The application drawing number.</param>
        /// <param name="cacheType">Type of the cache.</param>
        void ClearApplicationCache(string applicationDrawingNumber, ApplicationCacheType cacheType);

        /// <summary>
        /// Clears the application cache for the specified app.
        /// </summary>
        /// <param name="applicationDrawingNumber">The application drawing number.</param>
        /// <param name="cacheType">Type of the cache.</param>
        /// <param name="fileTimeOut">Files with a modified date older than this timeout will be kept</param>
        void ClearApplicationCache(string applicationDrawingNumber, ApplicationCacheType cacheType, TimeSpan fileTimeOut);

        /// <summary>
        /// Deletes the application.
        /// </summary>
        /// <param name="drawingNumber">The drawing number.</param>
        void DeleteApplication(string drawingNumber);

        /// <summary>
        /// Gets the size of the application cache.
        /// </summary>
        /// <param name="cacheType">Type of the cache.</param>
        /// <returns>The size of the cached contents</returns>
        long GetApplicationCacheSize(ApplicationCacheType cacheType);

        /// <summary>
        /// Gets the size of the application cache.
        /// </summary>
        /// <param name="cacheType">Type of the cache.</param>
        /// <param name="application">The application.</param>
        long GetApplicationCacheSize(ApplicationCacheType cacheType, ApplicationInfo application);

        /// <summary>
        /// Gets the application folder path for cache type.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="cacheType">Type of the cache.</param>
        string GetApplicationFolderPathForCacheType(ApplicationInfo application, ApplicationCacheType cacheType);

        /// <summary>Determines if update check is allowed and if the user wants to check for updates 
        /// and calls IsApplicationUpdateAvailable(bool) to perform the actual check.</summary>
        void IsApplicationUpdateAvailable();

        /// <summary>Determines whether an update is available for the current application.
        /// </summary>
        void IsApplicationUpdateAvailable(bool force);

        /// <summary>
        /// Determines whether an update is available for the current application.
        /// </summary>
        /// <param name="onUpdateAvailable">An optional callback, which is executed when an update is available.</param>
        void IsApplicationUpdateAvailable(Action onUpdateAvailable);

        /// <summary>
        /// Determines whether an update is available for the current application.
        /// </summary>
        /// <param name="onUpdateAvailable">An optional callback, which is executed when an update is available.</param>
        /// <param name="force">Indicates whether the check should be performed independently of the wish of the user</param>
        void IsApplicationUpdateAvailable(Action onUpdateAvailable, bool force);

        /// <summary>
        /// Loads the application by the given application structure.
        /// </summary>
        /// <param name="applicationStructure">The application structure.</param>
        /// <param name="currentApplication">The current application.</param>
        /// <param name="newApplication">The new application.</param>
        /// <param name="progress">The callback used as a progress indicator.</param>
        void LoadApplication(
            DataSet applicationStructure,
            ApplicationInfo currentApplication, out ApplicationInfo newApplication, ProgressCallback progress);

        /// <summary>
        /// Loads all installed applications from the repository file.
        /// </summary>
        void LoadApplications();

        /// <summary>
        /// Loads the installed application.
        /// </summary>
        /// <param name="drawingNumber">The drawing number.</param>
        bool LoadInstalledApplication(string drawingNumber);

        /// <summary>
        /// Moves the lock widgets to the first position.
        /// </summary>
        /// <param name="applicationInstance">The application instance.</param>
        void MoveLockContentWidgets(ApplicationInfo applicationInstance);

        /// <summary>
        /// Performs an operation with lock to concurrent access.
        /// </summary>
        /// <param name="operation">The operation.</param>
        void PerformSynchronizedOperation(Action<IApplicationService> operation);

        /// <summary>
        /// Takes no parameters, so it works on the service's own state, such as
        /// InstalledApplications, rather than on a list passed in. It pairs with LoadApplications,
        /// which is documented as reading the installed applications from the repository file. When
        /// you change what one of them handles, change the other to match.
        /// </summary>
        void SaveApplications();

        /// <summary>
        /// Sets the current application.
        /// </summary>
        /// <param name="newApplication">The new application.</param>
        void SetCurrentApplication(ApplicationInfo newApplication);

        /// <summary>
        /// Sets the current application item.
        /// </summary>
        /// <param name="newApplicationItem">The new application item.</param>
        void SetCurrentApplicationItem(ApplicationItem newApplicationItem);

        /// <summary>
        /// Sets the current application item.
        /// </summary>
        /// <param name="newApplicationItem">The new application item.</param>
        /// <param name="multiTaskOperation">if set to <c>true</c> [multi task operation].</param>
        void SetCurrentApplicationItem(ApplicationItem newApplicationItem, bool multiTaskOperation);
    }
}
