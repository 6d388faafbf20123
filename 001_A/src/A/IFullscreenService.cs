namespace A {
    /// <summary>
    ///     Interface for functions relating to fullscreen mode
    /// </summary>
    internal interface IFullscreenService {
        /// <summary>
        ///     Open a page in fullscreen mode
        /// </summary>
        /// <param name="url"></param>
        /// <param name="title"></param>
        void OpenModal(string url, string title = null);

        /// <summary>
        /// Blocks the caller until the modal returns a result or the timeout, in milliseconds, runs
        /// out.
        /// </summary>
        string OpenModalAndWait(string url, bool showCloseButton = false, int timeout = 1000);

        /// <summary>
        /// Completes with the result string once the modal page is closed.
        /// </summary>
        System.Threading.Tasks.Task<string> OpenModalForResult(string url);

        /// <summary>
        /// Closes the modal that was opened for this url.
        /// </summary>
        void CloseModal(string url);
    }
}
