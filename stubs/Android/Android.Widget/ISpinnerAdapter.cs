// Stand-in for Mono.Android's Android.Widget.ISpinnerAdapter: an adapter with a view for the drop-down list.
using Android.Views;

namespace Android.Widget
{
	public partial interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}
}
