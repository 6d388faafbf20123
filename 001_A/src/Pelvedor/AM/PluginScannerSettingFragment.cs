/*
 * Shows scanner settings as grouped pages of SettingItem rows, each drawn by the widget that its
 * item builds. InitContainer rebuilds the pages from SettingsBuilder and sets a fresh adapter. It
 * runs on resume, once the list view is initialized, from RefreshList, and after a permission
 * update that succeeds. Before every rebuild, and when the view is destroyed, CleanUpPageItems
 * runs each item's CleanUp delegate. OnPhotoCapture starts a background authorization update and
 * shows its reply in a dialog on the UI thread.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Pelvedor.DataModel;

namespace Pelvedor.AM
{
	[UseCacheUsage("Settings")]
	sealed class PluginScannerSettingFragment : ListViewFragment<SettingItem, LinearLayout, FileListHolder<SettingItem>>
	{
		List<PluginTitleStringItems> pageItems;

		public PluginScannerSettingFragment()
			: base(Resource.Layout.qrsettings_container,
			Resource.Id.pageContainerList,
			Resource.Layout.pagecontainer_item_group,
			Resource.Layout.page_item,
			Resource.Id.pageContainer)
		{
		}

		public PluginScannerSettingFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		#region Workflow

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// AdjustPan pans the window instead of resizing it when the soft keyboard opens.
			Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);
		}

		public override void OnResume()
		{
			base.OnResume();

			InitContainer();
		}

		public override void OnDestroyView()
		{
			CleanUpPageItems();
			base.OnDestroyView();
		}

		protected override void ListViewInitialized()
		{
			base.ListViewInitialized();

			InitContainer();

			// Letting rows take focus before the list, and keeping the list itself unfocusable,
			// lets input widgets inside rows receive focus.
			this.ListView.DescendantFocusability = DescendantFocusability.AfterDescendants;
			this.ListView.Focusable = false;
		}

		#endregion

		void InitContainer()
		{
			if (!AndroidExtensions.IsUIInvisible(this.ListView))
			{
				if (ApplicationItem != null)
				{
					// The old items' CleanUp delegates run before the items are replaced, so no
					// replaced item is skipped.
					CleanUpPageItems();
					pageItems = SettingsBuilder.BuildSettingItems(ApplicationItem, this).ToList();
					this.ListView.Adapter = PrepareListViewAdapter<PluginTitleStringItems>(
						pageItems,
							(p) => p.name,
							(p) => p.items);
				}
			}
		}

		protected override void OnBindHolder(int position, FileListHolder<SettingItem> holder, SettingItem element)
		{
			base.OnBindHolder(position, holder, element);
			try
			{
				WidgetContainer widget = element.GetWidget(null, ApplicationItem.Scope);
				// If the holder already shows this exact widget, the row is left as it is.
				// Otherwise the previous widget's view leaves the frame before the new one is
				// added.
				if (holder.ItemContentUI == widget)
				{
					return;
				}
				var previous = holder.ItemContentUI;
				holder.ItemContentUI = widget;

				var itemFrame = holder.View.GetChildById<LinearLayout>(Resource.Id.pageContainerList);
				if (previous != null)
				{
					itemFrame.RemoveView(previous.VisualRoot);
				}
				// Avoids adding a view that the frame already contains.
				if (AndroidExtensions.ContainsChild(itemFrame, holder.ItemContentUI.VisualRoot, false))
				{
					return;
				}				
				AndroidExtensions.SetPadding(itemFrame, 20);
										
				itemFrame.SetBackgroundColor(ColorHelper.WithAlpha(Color.White, 0.15f));
				
				AndroidExtensions.AddTo(holder.ItemContentUI.VisualRoot, itemFrame, int.MaxValue);
			}
			catch { }
		}

		protected override void OnItemClick(FileListHolder<SettingItem> holder)
		{
			base.OnItemClick(holder);
			bool handled = holder.DataObject.Execute();
		}

		void CleanUpPageItems()
		{
			if(pageItems != null)
			{
				foreach (PluginTitleStringItems page in pageItems)
				{
					foreach (SettingItem item in page.items)
					{
						if (item.CleanUp != null)
						{
							item.CleanUp();
						}
					}
				}
			}
			// Cleared so that a second call does not run the same CleanUp delegates again.
			pageItems = null;
		}

		public void ShowInfoMessage(string title, string message)
        {
            AlertHelper.ShowCommonMessageDialog(title, message);
        }

		protected void RefreshSubSystemCommand(Permissions.AuthorizationLevel authLevel)
		{
			var cmsservice = ServiceContainer.Default.Resolve<CMSWebService>();
			var user = MitaDex.Instance.ApplicationUserInstance;
			// The web call runs on a thread-pool thread and its reply is handled on the UI thread.
			// A call that throws counts as a null reply, which shows the unknown-error dialog.
			bool queued = System.Threading.ThreadPool.QueueUserWorkItem(o =>
			{
				DataSet response;
				try
				{
					response = cmsservice.UpdateAuthorizationLevel(user.Id, (int)authLevel);
				}
				catch (Exception)
				{
					response = null;
				}
				AndroidHelper.RunOnUIThread(() => 
				{
					if (response != null && response.Tables.Contains("command"))
					{
						// The command table is disposed once it has been read.
						using (var rs = response.Tables["command"])
						{
							object actr = StringHelper.SelectValue(rs, new string[] { "local='true'" });
							int itemCount = StringHelper.IntValue(actr);
							// A zero count from the local='true' lookup is treated as success. The
							// new level is shown, the user refresh starts without being awaited,
							// and the settings are rebuilt at once.
							if (itemCount == 0)
							{
								ShowInfoMessage(FrameworkResources.R[""],
									string.Format(FrameworkResources.R["Permit updated as </B></UL>{0}</UL><B>."], FrameworkResources.R[authLevel.ToString()]));
								var refreshing = user.Refresh().ConfigureAwait(false);
								InitContainer();
							}
							else
							{
								ShowInfoMessage(FrameworkResources.R["Update Lookup"], StringHelper.NVL(StringHelper.SelectValue(rs, new string[] { "errorText" })));
							}
						}
					}
					else
					{
						ShowInfoMessage(FrameworkResources.R["Update Lookup"], FrameworkResources.R["Unknown error"]);
					}
				});
			});
		}
		
		public void RefreshList()
		{
			InitContainer();
		}

		public void OnPhotoCapture(bool hasCapture)
		{

			if (hasCapture)
			{
				// A captured photo requests the Boss level; without a capture only a message is
				// shown.
				RefreshSubSystemCommand(Permissions.AuthorizationLevel.Boss);
			}
			else
			{
				 new Pelvedor.Scripting.Application().ShowMessage(FrameworkResources.R["Not Captured"]);
			}
		}
	}
}
