using System.Collections.Generic;
using System.Data;

namespace Pelvedor.Services
{
    /// <summary>
    /// MergeContent and MergeDataSet return a count of update operations, so a result of 0 means
    /// the update dataset had nothing to apply.
    /// </summary>
    internal partial interface IApplicationUpdateService
    {
        /// <summary>
        /// Settable, so the client used for update calls can be replaced after construction.
        /// </summary>
        IPelvedorService Client { get; set; }

        /// <summary>
        /// Takes no drawing number, so unlike CheckForUpdate it cannot pick out one app's update.
        /// </summary>
        void CancelUpdate();

        /// <summary>
        /// Checks if a new version of the application is available.
        /// </summary>
        /// <param name="drawingNumber">The drawing number.</param>
        /// <param name="forceFullUpdate">Forces a full dataset to be downloaded</param>
        /// <returns>A list of components that require an update</returns>
        List<string> CheckForUpdate(string drawingNumber, ProgressCallback progressCallback = null, bool forceFullUpdate = false);

        /// <summary>
        /// Merges the content updates with the specified application instance.
        /// </summary>
        /// <param name="dsContentUpdates">The dataset containing the content updates.</param>
        /// <param name="app">The app.</param>
        int MergeContent(DataSet dsContentUpdates, ApplicationInfo app);

        /// <summary>
        /// Merges both specified <see cref="DataSet"/> instances.
        /// </summary>
        /// <param name="dsSource">The source dataset.</param>
        /// <param name="dsUpdates">The dataset containing the updates.</param>
        /// <returns>The number of update operations</returns>
        int MergeDataSet(DataSet dsSource, DataSet dsUpdates);

        /// <summary>
        /// The active <see cref="ApplicationInfo" /> instance is updated with the <see cref="DataSet" /> provided by the server.
        /// </summary>
        /// <param name="app">The app.</param>
        bool UpdateApplicationInfo(ApplicationInfo app);
    }
}
