using Android.Net;
using System;

namespace A {
    /// <summary>
    ///     Interface with expected settings. Currently only used for the client view.
    /// </summary>
    internal interface IClientSettings {
        /// <summary>
        /// Whether the client view is enabled.
        /// </summary>
        bool IsEnabled { get; }
        /// <summary>
        /// App id shown in the client view.
        /// </summary>
        string ApplicationId { get; }
        /// <summary>
        /// Size of the client view.
        /// </summary>
        int Width { get; }
        int Height { get; }
        /// <summary>
        /// Theme name used by the client view.
        /// </summary>
        string Theme { get; }

        /// <summary>
        ///     Gets the specified setting key from the settings.
        /// </summary>
        /// <param name="key">Key to retrieve the value for from the settings.</param>
        /// <returns>The value for the setting, or null if the key did not exist.</returns>
        object GetSetting(string key);
    }
}
