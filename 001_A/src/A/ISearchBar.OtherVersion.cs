/*
 * Declares an Android search bar with a layout, an input field, a submit button, a text-change
 * handler and a Submit method.
 */
using Android.Text;
using Android.Widget;

namespace A
{
	internal interface ISearchBar
	{
		LinearLayout Container { get; }

		EditText Input { get; }

		Button SubmitButton { get; }

		void OnTextChanged(object sender, TextChangedEventArgs e);

		void Submit();
	}
}
