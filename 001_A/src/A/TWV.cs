/*
 * Single parameterless Refresh call, grouped under a data-methods region.
 */
using Android.Content;
using Android.Views;
namespace A
{
    internal interface TWV
    {
        #region Data methods

        void Refresh();
        #endregion
    }
}
