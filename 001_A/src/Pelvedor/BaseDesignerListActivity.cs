/*
 * An extension of BaseDesignerActivity that only adds ISupportsDataTask. Its three data-task
 * callbacks are empty virtual hooks for subclasses, and its constructors pass straight through, so
 * layout, action bar and view caching behave as in the base class.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Pelvedor.Controls.ActionBar;

namespace Pelvedor
{
	[Activity (WindowSoftInputMode = SoftInput.AdjustResize|SoftInput.StateHidden, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.KeyboardHidden|global::Android.Content.PM.ConfigChanges.Orientation|global::Android.Content.PM.ConfigChanges.ScreenSize)]
	class BaseDesignerListActivity<TRoot> : BaseDesignerActivity<TRoot>, ISupportsDataTask where TRoot:View
	{
		public BaseDesignerListActivity() : base() {
		}

		public BaseDesignerListActivity (int layout, int root) : base (layout, root)
		{
		}

		public BaseDesignerListActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		#region ISupportsDataTask implementation
		/// <summary>
		/// Empty by default; subclasses override whichever of the three stages they need.
		/// </summary>
		public virtual void DataTaskInitialized ()
		{
		}

		public virtual void DataTaskStarted ()
		{
		}

		public virtual void DataTaskCompleted ()
		{
		}
		#endregion

	}
}
