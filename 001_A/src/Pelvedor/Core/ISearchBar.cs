/*
 * Android search bar parts: a LinearLayout container, an EditText field and a Button, with
 * text-change handling and clearing.
 */
using Android.Text;
using Android.Widget;

namespace Pelvedor.Core
{
	internal interface ISearchBar
	{
		LinearLayout Container { get; }
		global::Android.Widget.EditText SearchField { get; }
		Button SearchButton { get; }

		void OnTextChanged(object sender, TextChangedEventArgs e);
		void ClearSearch();
	}
}
