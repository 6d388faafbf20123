/*
 * Wraps the platform list fragment so that each created view gets a generated id and is passed to
 * the OnView callback before it is returned.
 */
using System;
using Android.Support.V4.App;
using Android.Runtime;
using Android.Views;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Pelvedor.Components.Fragments.Generic
{
	internal class GenericListFragment : ListFragment
	{
		public Action<View> OnView { get; set; }

		public GenericListFragment(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
		{ 
		}

		internal GenericListFragment() : base()
		{
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);
			view.GenerateId();
			OnView.Dispatch(view);

			return view;
		}

		/// <summary>
		/// Returns ListView, which may differ from the view that OnCreateView returned.
		/// </summary>
		public View View => ListView;
	}
}
