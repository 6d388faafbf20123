/*
 * Defines an eight-value state enum whose first three names and default numbers (0 to 2) match
 * BasicState.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;
using Android.Net;

namespace Pelvedor
{
    internal enum ExtendedState
    {
        None,
        Unknown,
        Idle,
        /// <summary>
        /// Running through Done take the default numbers 3 to 7.
        /// </summary>
        Running,
        Queued,
        Valid,
        Gone,
        Done
    }
}
