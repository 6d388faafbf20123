/*
 * Contract exposing an Android LinearLayout, EditText and Button. It adds N, whose signature
 * matches a text-changed event handler, and a parameterless C.
 */
using Android.Text;
using Android.Widget;

namespace A
{
    internal interface FNO
    {
        LinearLayout O
        {
            get;
        }

        EditText J
        {
            get;
        }

        Button V
        {
            get;
        }

        void N(object sender, TextChangedEventArgs e);
        void C();
    }
}
