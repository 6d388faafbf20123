/*
 * Settings list screen. Reload asks SettingsBuilder for grouped rows and binds them through a
 * separated adapter, with each group's Caption as the header and its Settings as the items. Each
 * cell hosts the row's own layout, and a tap is passed to the row's ExecuteClick. Rows from the
 * previous build are kept in lastRows so their CleanUp hooks run before every rebuild and when the
 * view is destroyed. UpdateUserLevel sends an authorization change to the usage service on a
 * worker thread, then reports the outcome and reloads on the UI thread. OnUpgradeCodeEntered uses
 * it to raise the level to Boss.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Android.Runtime;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using MitaDex;
namespace Pelvedor
{
	using Content = SettingsRow;
	[Widget("Settings")]
    internal class SettingsViewControllerNew : BaseList<Content, LinearLayout, DWTemplateViewHolder<Content>>
	{
		/// <summary>
		/// Rows of the last build, kept only so their CleanUp hooks can be run later.
		/// </summary>
		private List<SettingsRows> lastRows;

		public SettingsViewControllerNew()
            : base(Resource.Layout.AMListWithBusyGradient, Resource.Id.Panel, Resource.Layout.AMListCell, Resource.Id.MainTemplateView, Resource.Id.lvActiveWidget)
		{ }

		public SettingsViewControllerNew(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
		{

		}

		#region Widget implementation
		public override void OnCreate (global::Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// The window pans when the soft keyboard opens instead of resizing.
			Activity.Window.SetSoftInputMode (SoftInput.AdjustPan);
		}

		public override void OnResume ()
		{
			base.OnResume ();
			// Rows are rebuilt on every resume.
			Reload ();
		}
		
		public override void OnDestroyView ()
		{
			CleanUpRows ();
			base.OnDestroyView ();
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart ();
			Reload ();
			// With AfterDescendants and a non-focusable list, controls inside the cells can take
			// focus ahead of the list itself.
			ListView.DescendantFocusability = DescendantFocusability.AfterDescendants;
			ListView.Focusable = false;
		}

		protected override void DrawCell (int position, DWTemplateViewHolder<Content> view, Content item)
		{
			base.DrawCell (position, view, item);

			try
			{
				// If the recycled holder already hosts this row's layout, nothing needs to change.
				var layout = item.LoadLayout(null, ApplicationItem.Style);
				if (view.Layout == layout)
					return;

				// A recycled holder still carries the previous row's layout; that layout is
				// detached from the panel before the new one is attached.
				if (view.Layout != null)
					view.View.FindView<LinearLayout>(Resource.Id.Panel).RemoveView(view.Layout.VisualRoot);
				view.Layout = layout;
				
				var contentContainer = view.View.FindView<LinearLayout>(Resource.Id.Panel);
                // When the visual root is already a child of the container, the padding, the
                // background and the add are all skipped.
                if (contentContainer.ContainsChild(view.Layout.VisualRoot, false))
                    return;

				contentContainer.SetPadding(20);
				// White at 15% opacity sets the cell apart from the list background.
				contentContainer.SetBackgroundColor(Color.White.FromAlpha(0.15f));

				view.Layout.VisualRoot.AddTo(contentContainer, int.MaxValue);
			}
			catch { }
            
        }

		protected override void ItemClick(DWTemplateViewHolder<Content> view)
		{
			base.ItemClick (view);
            view.DataObject.ExecuteClick();
		}
		#endregion
		#region Functionality

		private void Reload()
		{
			// A destroyed list or a missing application item ends the reload without touching the
			// rows.
			if (ListView.IsDestroyed()) return;
			if (ApplicationItem == null) return;

			// Hooks of the old rows run before the new rows replace them.
			CleanUpRows();
			lastRows = SettingsBuilder.BuildSettings(ApplicationItem, this);
			ListView.Adapter = BuildSeperatedObjectAdapter<SettingsRows>(lastRows,
				d => d.Caption, d => d.Settings);
		}

		private void CleanUpRows()
		{
			if (lastRows != null)
			{
				foreach (var block in lastRows)
				{
					foreach (var item in block.Settings)
					{
						if (item.CleanUp != null)
							item.CleanUp();
					}
				}
			}
			// lastRows is cleared in every case, so hooks never run twice for the same build.
			lastRows = null;
		}

		public void ShowMessage(string title, string message)
        {
            DWAlertView.Show(title, message);
        }

		protected void UpdateUserLevel(Environment.AuthorizationLevel authorizationLevel)
		{
			var usageService = ServiceLocator.Default.Resolve<IPelvedorUsageService>();
			var user = AppData.MitaDex.DreamApp.ApplicationUserInstance;

			// The service call runs on the thread pool; an exception becomes a null result and is
			// handled like a missing "Result" table.
			System.Threading.ThreadPool.QueueUserWorkItem(state => {
				DataSet dsResult;
				try { dsResult = usageService.UpdateAuthorizationLevel(user.Id, (int)authorizationLevel); }
				catch (Exception) { dsResult = null; }
				// The result is handled back on the UI thread, where dialogs and Reload can touch
				// the views.
				UIManager.Execute(() => {
					if (dsResult == null || !dsResult.Tables.Contains("Result"))
					{
						ShowMessage (L.S ["Sorry, something went wrong"], L.S ["The authorization level could not be assigned to this user."]);
						return;
					}

					using (DataTable dtResult = dsResult.Tables["Result"])
					{
						// A Status of 0 counts as success: a message names the new level, the user
						// is updated without waiting for completion, and the list is rebuilt. Any
						// other status shows the "Message" field.
						if (Global.DBInt(Global.FirstField(dtResult, "Status")) == 0)
					    {
					        ShowMessage(L.S[""], String.Format(L.S["You've upgraded your app to authorization level {0}"], L.S[authorizationLevel.ToString()]));
						    user.Update().ConfigureAwait(false);
					        Reload();
					    }
					    else
					    {
					        ShowMessage(L.S["Sorry, something went wrong"], Global.DBString(Global.FirstField(dtResult, "Message")));
					    }
					}
				});
			});
		}

	    public void Rebuild()
	    {
	        Reload();
	    }

		public void OnUpgradeCodeEntered(bool isValid)
		{
			if (isValid) {
				// A valid code requests the Boss level; an invalid code shows only an alert.
				UpdateUserLevel (Environment.AuthorizationLevel.Boss);
			} else {
				new Application ().ShowAlert(L.S["Invalid code"]);
			}
		}

	    #endregion
	}
}
