/*
 * Contract for an Android search bar exposing its layout container, text input and search button,
 * along with a text-changed handler and a Clear operation.
 */
using Android.Widget;
namespace A
{
    internal interface ISearchBar
    {
        LinearLayout Container { get; }
        EditText Input { get; }
        Button SearchButton { get; }
        void OnTextChanged(object sender, Android.Text.TextChangedEventArgs e);
        void Clear();
    }
}
