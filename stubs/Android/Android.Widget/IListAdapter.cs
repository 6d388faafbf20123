// Stand-in for Mono.Android's Android.Widget.IListAdapter: an adapter of a list, whose items may be disabled.
namespace Android.Widget
{
	public partial interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled();

		bool IsEnabled(int position);
	}
}
