/*
 * Describes an Android search bar made of a layout container, a text input and an action button,
 * with text-change handling and clearing.
 */
using Android.Widget;

namespace A
{
    internal interface ISearchBar
    {
        LinearLayout Container { get; }
        EditText Input { get; }
        Button ActionButton { get; }

        /// <summary>
        /// The signature fits EditText's TextChanged event, so the method can be subscribed to it
        /// directly.
        /// </summary>
        void OnTextChanged(object sender, Android.Text.TextChangedEventArgs e);
        void Clear();
    }
}
