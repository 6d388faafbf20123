using System;

namespace A
{
    /// <summary>
    /// Enum with states for a Droid.DroidProgressDialog
    /// </summary>
    internal enum ProgressDialogState
    {
        /// <summary>
        /// States of a progress dialog, where Success, Error and Cancelled are final states.
        /// </summary>
        Hidden = 0,
        Showing = 1,
        Progress = 2,
        Success = 3,
        Error = 4,
        Cancelled = 5
    }
}
