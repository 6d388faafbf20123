/*
 * Shows a TZD list fragment inside a plain FrameLayout. When LYM() holds at view creation, it
 * builds a child item from the application item, carrying the parent list and a selection
 * callback, and then posts ShowContent to create and attach the fragment. GYM asks that fragment
 * to refresh. OnDestroyView destroys the fragment and removes the child item from its parent and
 * from the application.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Locations;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views.InputMethods;

using Pelvedor;

namespace A
{
	sealed class YID : XZD
	{
		UQ contentFragment;
		XCD listItem;

		public YID(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

		public YID() { }

		internal YID(QLM owner) : base(0, owner) { }

		TZD AsListFragment(UQ fragment)
		{
			return fragment as TZD;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return new FrameLayout(Activity);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			if (LYM())
			{
				listItem = DataContainer.ApplicationItem.DU(DataContainer.ApplicationItem.Caption, typeof(TZD));
				// The child item receives the parent list and an ItemSelected callback, so
				// selections in the fragment reach this class's ItemSelected.
				listItem[ "Item"] = DataContainer.ApplicationItem["ParentCMSList"];
				listItem.Arguments["ItemSelected"] = new Action<CMSListContent>(OnItemSelected);
				OV.CD(ShowContent);
			}
			base.OnViewCreated(view, savedInstanceState);
		}

		protected override void GYM()
		{
			var listFragment = AsListFragment(contentFragment);
			if (listFragment != null)
			{
				// The refresh is posted through OV.CD, and only when the content fragment is a
				// TZD.
				OV.CD(() => listFragment.RZM());
			}
		}

		public override void OnDestroyView()
		{
			if (contentFragment != null)
			{ contentFragment.Destroy(); }
			if (listItem != null)
			{
				if (listItem.Parent != null)
				{ listItem.Parent.Children.Remove(listItem); }
				var application = FLM.DLM.W.BD;
				if (application != null)
				{ application.Items.Remove(listItem); }
			}
			base.OnDestroyView();
		}

		protected override void EYM()
		{
		}

		internal override void SYM()
		{
		}

		internal override JP.DataListView ZYM
		{
			get
			{
				return JP.DataListView.JavaScript;
			}
		}

		void OnItemSelected (CMSListContent item)
		{
			ItemSelected(item);
		}

		void ShowContent ()
		{
			// If OV.us does not return a UQ, nothing is attached.
			contentFragment = OV.us (listItem) as UQ;
			if (contentFragment != null)
			{
				WMD.D(contentFragment, View, -1, -1, false, null);
			}
		}
	}
}
