using AndroidExtensions = Pelvedor.AndroidExtensions;
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;
using A;

namespace sdkapijavaexemplos
{
	/// <summary>
	/// A data details fragment with JavaScript interface.
	/// </summary>
	sealed class DataDetailsJsInterface : ModuleFragment
	{
		/// <summary>
		/// The hosted fragment. It is null until the posted ActiveData_Action runs, and it is also
		/// null when the created fragment is not a TS.
		/// </summary>
		private TS ActiveFragment;
		private ApplicationItem ActiveDataContent;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:sdkapijavaexemplos.DataDetailsJsInterface"/> class.
		/// </summary>
		/// <param name="handle">Handle.</param>
		/// <param name="transfer">Transfer.</param>
		public DataDetailsJsInterface(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:sdkapijavaexemplos.DataDetailsJsInterface"/> class.
		/// </summary>
		public DataDetailsJsInterface()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:sdkapijavaexemplos.DataDetailsJsInterface"/> class.
		/// </summary>
		/// <param name="application">Application.</param>
		internal DataDetailsJsInterface(LPJ application)
			: base(0, application)
		{
		}

		/// <summary>
		/// Tries to convert the input into data set.
		/// </summary>
		/// <returns>The data set.</returns>
		/// <param name="data">Data.</param>
		private SP GetData(TS data)
		{
			// Returns null when the hosted fragment is not an SP, so a refresh does nothing for
			// other fragment types.
			return data as SP;
		}

		/// <summary>
		/// Raises the create view event.
		/// </summary>
		/// <param name="inflater">Inflater.</param>
		/// <param name="container">Container.</param>
		/// <param name="savedInstanceState">Bundle.</param>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return new FrameLayout(base.Activity);
		}

		/// <summary>
		/// Raises the view created event.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="savedInstanceState">Bundle.</param>
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			if (UNJ())
			{
				// Creates a child item of type SP under the application item. It has to be
				// detached again in OnDestroyView, or it stays in the item tree.
				ActiveDataContent = DataContainer.ApplicationItem.AR(DataContainer.ApplicationItem.Caption, typeof(SP), new KeyValuePair<string, string>[0]);
				ActiveDataContent[KNU.D(131336)] = DataContainer.ApplicationItem[KNU.D(281560)];
				// The hosted view calls this delegate when an item is picked, and the pick is
				// passed on to this fragment's ItemSelected.
				ActiveDataContent.Arguments[KNU.D(156016)] = new Action<CMSListContent>(ApplicationItemSelected);
				// Posted rather than run now. This lets base.OnViewCreated finish before the child
				// fragment is created and attached to View.
				MM.ND(new Action(ActiveData_Action));
			}
			base.OnViewCreated(view, savedInstanceState);
		}

		/// <summary>
		/// Action for the calling ActiveData
		/// </summary>
		private void ActiveData_Action()
		{
			this.ActiveFragment = MM.agy(ActiveDataContent) as TS;
			if (this.ActiveFragment != null)
			{
				KB.V<TS>(this.ActiveFragment, View, -1, -1, false, null);
			}
		}

		/// <summary>
		/// Raises the refresh data content right event.
		/// </summary>
		protected override void RNJ()
		{
			SP fragment = GetData(this.ActiveFragment);
			if (fragment != null)
			{
				// Posted to the UI thread, because the hosted fragment's refresh may touch its
				// views.
				MM.ND(new Action(delegate
				{
					fragment.WQJ();
				}));
			}
		}

		/// <summary>
		/// Raises the destroy view event.
		/// </summary>
		public override void OnDestroyView()
		{
			// The child fragment is destroyed before its item is unlinked, so it does not outlive
			// the item it shows.
			AndroidExtensions.Destroy(this.ActiveFragment, -1, -1, null);
			if (ActiveDataContent != null)
			{
				if (ActiveDataContent.Parent != null)
				{
					// The item is removed from its parent and also from the application's item
					// list. Otherwise every recreation of the view leaves one more entry behind.
					ActiveDataContent.Parent.Children.Remove(ActiveDataContent);
				}
				Pelvedor.ApplicationInfo application = RCD.JCD.H.C;
				if (application != null)
				{
					application.Items.Remove(ActiveDataContent);
				}
			}
			base.OnDestroyView();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void GNJ()
		{
		}

		/// <summary>
		/// Clears the cache.
		/// </summary>
		internal override void XNJ()
		{
		}

		/// <summary>
		/// Gets the type of the data.
		/// </summary>
		/// <value>The type of the data.</value>
		internal override Pelvedor.Environment.DataListView VNJ
		{
			get
			{
				return Pelvedor.Environment.DataListView.JavaScript;
			}
		}

		/// <summary>
		/// Raises the application item selected event.
		/// </summary>
		/// <param name="entry">Entry.</param>
		private void ApplicationItemSelected(CMSListContent entry)
		{
			ItemSelected(entry);
		}
	}
}
