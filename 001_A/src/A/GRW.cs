/*
 * Three-member enum; an unset field of this type holds I.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;


namespace A
{
    internal enum GRW { I, W, V }
}
