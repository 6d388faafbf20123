// Stand-in for Mono.Android's Android.Widget.IAdapter: the items of an AdapterView and the view of each.
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
	public partial interface IAdapter : IJavaObject
	{
		int Count { get; }

		bool HasStableIds { get; }

		bool IsEmpty { get; }

		int ViewTypeCount { get; }

		Java.Lang.Object GetItem(int position);

		long GetItemId(int position);

		int GetItemViewType(int position);

		View GetView(int position, View convertView, ViewGroup parent);

		void RegisterDataSetObserver(DataSetObserver observer);

		void UnregisterDataSetObserver(DataSetObserver observer);
	}
}
