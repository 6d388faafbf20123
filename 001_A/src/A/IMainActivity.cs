using System;

using Android.App;

namespace A {
    /// <summary>
    ///     Interface definition for an interface for the main activity
    /// </summary>
    internal interface IMainActivity {
        /// <summary>
        /// Raised after a modal dialog has closed.
        /// </summary>
        event EventHandler ModalDialogClosed;
        // Allows determining whether a modal dialog is open
        bool IsModalDialogOpen { get; }
        /// <summary>
        /// Closes the open modal dialog.
        /// </summary>
        void CloseModalDialog();
    }
}
