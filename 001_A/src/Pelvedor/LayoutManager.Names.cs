using Android.Content;
using Android.Support.V4.App;
using Android.Views;

namespace Pelvedor
{
	/// <summary>BuildView under the name TJ that the copies in A/ (BA) call.</summary>
	internal partial class LayoutManager
	{
		internal static LayoutTemplate TJ(LayoutDefinition definitionCell, View parent, Style style, Fragment parentFragment = null)
		{
			return BuildView(definitionCell, parent, style, parentFragment);
		}

		internal static LayoutTemplate TJ(LayoutDefinition definitionCell, Context context, View parent, Style style, Fragment parentFragment = null)
		{
			return BuildView(definitionCell, context, parent, style, parentFragment);
		}
	}
}
