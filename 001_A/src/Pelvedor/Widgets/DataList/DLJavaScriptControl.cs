using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;


namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// Hosts a custom script-driven page over the list. It builds a child application item for that
	/// page and shows the resulting form inside this fragment's view.
	/// </summary>
	internal class DLJavaScriptControl : DLControl
	{
		public DLJavaScriptControl (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{ }

		public DLJavaScriptControl () : base()
		{ }

		internal DLJavaScriptControl (DLDataContainer dataContainer) : base(artificialId: 0, dataContainer: dataContainer)
		{ }

		CustomJSViewController GetJavaScriptController (WidgetBase controller)
		{
			return controller as CustomJSViewController;
		}

		public override global::Android.Views.View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = new FrameLayout (Activity);

			return view;
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			if (this.IsApplicationItemAvailable ())
			{
				// The child item reuses the parent's caption, takes its script source from the
				// parent's JavaScript_Src setting, and routes item selection back through
				// ItemSelected.
				_javaScriptApplicationItem = this.DataContainer.ApplicationItem.CreateChild (this.DataContainer.ApplicationItem.Caption, typeof (CustomJSViewController));
				_javaScriptApplicationItem ["src"] = this.DataContainer.ApplicationItem ["JavaScript_Src"];
				_javaScriptApplicationItem.Arguments["navigateToDetailHandler"] = new Action<CMSListContent> (item => this.ItemSelected (item));
				// The form is created and attached on the UI thread. Until this runs,
				// _javaScriptView is null, and HandleDataChanged ignores data changes.
				UIManager.Execute(() => {
					this._javaScriptView = UIManager.CreateForm(this._javaScriptApplicationItem) as WidgetBase;
					if (this._javaScriptView != null)
					{
						this._javaScriptView.DisplayAt (this.View);	
					}
				});
			}

			base.OnViewCreated (view, savedInstanceState);
		}

		protected override void HandleDataChanged()
		{
			var jsController = this.GetJavaScriptController(this._javaScriptView);
			if (jsController != null)
			{
				UIManager.Execute(() => jsController.UpdateCurrentCollection());
			}
		}
		public override void OnDestroyView()
		{
			this._javaScriptView.Destroy ();

			// The temporary child item is removed from its parent and from the current
			// application, so each view creation adds its own item and does not leave it behind.
			if (this._javaScriptApplicationItem != null)
			{
				if (this._javaScriptApplicationItem.Parent != null)
				{
					this._javaScriptApplicationItem.Parent.Children.Remove (_javaScriptApplicationItem);
				}

				var app = AppData.Services.IApplicationService.CurrentApplication;
				if (app != null)
				{
					app.Items.Remove (this._javaScriptApplicationItem);
				}
			}

			base.OnDestroyView ();
		}

		protected override void SetupControl ()
		{
		}

		internal override void CleanUp ()
		{
		}

		internal override Pelvedor.Include.Environment.DataListView ViewType
		{
			get { return Pelvedor.Include.Environment.DataListView.JavaScript; }
		}

		WidgetBase _javaScriptView;
		ApplicationItem _javaScriptApplicationItem;
	}
}
