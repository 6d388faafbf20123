// Stand-in for the support library's Android.Support.V4.App.ListFragment: a fragment whose view is a ListView showing
// its ListAdapter.
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	using View = global::Android.Views.View;

	public partial class ListFragment : Fragment
	{
		// The id that Android gives the list of a ListFragment (android.R.id.list).
		const int ListId = 0x0102000a;

		IListAdapter adapter;

		public ListFragment()
		{
		}

		protected ListFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public ListView ListView { get; private set; }

		public IListAdapter ListAdapter
		{
			get { return adapter; }
			set
			{
				adapter = value;
				if (ListView != null)
					ListView.Adapter = value;
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			ListView = new ListView(inflater.Context);
			ListView.Id = ListId;
			if (adapter != null)
				ListView.Adapter = adapter;
			return ListView;
		}

		public override void OnDestroyView()
		{
			ListView = null;
			base.OnDestroyView();
		}
	}
}
