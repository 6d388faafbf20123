using Android.Graphics.Drawables;
using Android.Widget;

namespace A
{
    /// <summary>
    ///     Interface for refreshing custom controls
    /// </summary>
    internal interface IRefreshable
    {
        /// <summary>
        /// Refreshes the control.
        /// </summary>
        void Refresh();
    }
}
