/*
 * Exposes a linear layout, an edit text and a button. D has the TextChanged handler shape, so it
 * can be attached to the edit text's text-changed event.
 */
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.Media;
using Android.Text;
using Android.Widget;

namespace A
{
    internal interface IME
    {
        LinearLayout H
        {
            get;
        }
        EditText O
        {
            get;
        }
        Button I
        {
            get;
        }
        void D (object H, TextChangedEventArgs O);
        void V ();
    }
}
