/*
 * Declares an Android search bar that exposes its layout, field and button, a text-change handler
 * and ClearSearch.
 */
namespace A
{
    using Android.Widget;

    internal interface ISearchBar
    {
        LinearLayout Container { get; }
        EditText SearchField { get; }
        Button SearchButton { get; }
        void OnTextChanged(object sender, Android.Text.TextChangedEventArgs e);
        void ClearSearch();
    }
}
