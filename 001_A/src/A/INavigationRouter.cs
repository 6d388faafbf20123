using Android.Net;

namespace A {
    /// <summary>
    ///     Interface for a router that can route to external locations, such as System://Browser, and for a
    ///     readable url property
    ///     which is used to populate WebView.Url and can be used for debugging
    /// </summary>
    internal interface INavigationRouter {
        /// <summary>
        /// Url shown in WebView.Url and used for debugging.
        /// </summary>
        string ReadableUrl { get; }
        /// <summary>
        /// May route to external targets instead of the web view.
        /// </summary>
        void Navigate(FOL url);
        void GoBack();
        // Fullscreen navigtion is attempted
        event System.Action<string> FullscreenNavigationAttempted;
        // The WebView failed to navigate to a url itself
        event System.Action NavigationFailed;
        /// <summary>
        /// Reloads the current url.
        /// </summary>
        void Reload();
    }
}
