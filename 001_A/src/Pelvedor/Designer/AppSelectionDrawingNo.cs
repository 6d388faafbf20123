/*
 * Shows the installed applications as a list, with controls to sort, search, delete and start
 * them, enter a drawing number, log in, and pick device simulation and environment.
 * AMSetupControls finds the controls, wires their handlers and calls InitListControl, which builds
 * the data container, its sort and its search filter. Refresh then rebuilds the rows from
 * ApplicationList through AppToCmsItem, and it runs on every resume, after the sort switch changes
 * and after an environment switch. SelectItem starts the chosen app, or opens drawing number entry
 * for the ApplicationInfo.Empty row. Refresh skips the reload while the list is still null, so
 * rows only appear once setup has run.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;

using System.Collections.Generic;
using Pelvedor.Controls;
using Pelvedor.Scripting;
using Pelvedor.UI;
using Pelvedor.Widgets.DataList;
using MitaDex;

namespace Pelvedor.Designer
{
	[WidgetLayout("Designer/Assets/AppSelectionDrawingNo.xml")]

	[AMLayout(Resource.Layout.designer_screen_appselection)]
	[AMRootID(Resource.Id.MainLayout)]
	class AppSelectionDrawingNo : DesignerBase
	{
		/// <summary>
		/// Non-null while a launch is pending; SelectItem ignores further taps until the listener's
		/// callback sets it back to null.
		/// </summary>
		protected AppLaunchListener appLaunchListener;
		protected DLListControl list;
		protected DWAdvancedSearchBar searchBar;
		protected IDWSwitch sortSwitch;
		/// <summary>
		/// True sorts by Name ascending, false by Date descending; MakeSort and the sort switch
		/// both read it.
		/// </summary>
		protected bool sortByName;

		protected bool isSearching;
		/// <summary>
		/// The setter also re-runs UpdateEmptyViewText, so a subclass can show different empty text
		/// while a search is active.
		/// </summary>
		public bool IsSearching
		{
			get { return isSearching; }
			set
			{
				isSearching = value;
				UpdateEmptyViewText();
			}
		}

		protected bool RefreshOnAppear = true;
		/// <summary>
		/// Empty here; subclasses override it to adjust the empty-list text.
		/// </summary>
		protected virtual void UpdateEmptyViewText()
		{
		}

		/// <summary>
		/// While true, Refresh leaves the activity indicator up and skips UpdateEmptyViewText.
		/// </summary>
		protected bool isLoading;

		public AppSelectionDrawingNo() : base(false)
		{
			// The default is name sort only for the AppSelection subtype; AMSetupControls may
			// replace it with the saved setting.
			sortByName = this is AppSelection;
		}
		/// <summary>
		/// The base version clears both runtime location ids before every start; an override must
		/// do its own clearing if it needs it.
		/// </summary>
		public virtual void StartApp(ApplicationInfo app)
		{
            Runtime.Instance.StartLocation = Guid.Empty;
            Runtime.Instance.AfterUpdateLocation = Guid.Empty;
			Runtime.StartApplication(app, false,false);
		}

		/// <summary>
		/// Builds one list row per app; the ExtraFields keys feed the sort ("Date"), the search
		/// ("DrawingNo"), and SelectItem and DeleteApplication ("instance").
		/// </summary>
		CMSListContent AppToCmsItem(ApplicationInfo app)
		{
			var content = new CMSListContent
			{
				Name = app.Name,
				Description = app.Description,
				ImageId = app.Icon
			};

			content.ExtraFields.Add("icon", app.Icon);
			content.ExtraFields.Add("ModifiedOn", app.ModifiedOn);
			content.ExtraFields.Add("LastStarted", app.LastStarted);
			// The placeholder gets DateTime.MaxValue, so under the descending Date sort it is
			// always the first row.
			if (app == ApplicationInfo.Empty)
				content.ExtraFields.Add("Date", DateTime.MaxValue);
			else
			{
				// An app never started has LastStarted == MinValue and falls back to ModifiedOn,
				// e.g. modified Monday and never run sorts by Monday.
				content.ExtraFields.Add("Date", app.LastStarted == DateTime.MinValue ? app.ModifiedOn : app.LastStarted);
			}
			// True only for the placeholder row.
			content.ExtraFields.Add("StartApp", app == ApplicationInfo.Empty);
			content.ExtraFields.Add("AppTypeDescription", app.AppTypeDescription);
			content.ExtraFields.Add("AppType", app.AppType);
			content.ExtraFields.Add("IsDemo", app.IsDemo);
			content.ExtraFields.Add("IsLive", app.IsLive);
			content.ExtraFields.Add("instance", app);
			content.ExtraFields.Add("DrawingNo", app.DrawingNo);
			content.ExtraFields.Add("User", app.OwnerName);
			return content;
		}

		protected virtual List<ApplicationInfo> ApplicationList()
		{
			var iapps = AppData.Services.IApplicationService.InstalledApplications;
			// Drops the entry keyed "1000AB" and keeps only the values; dictionary order doesn't
			// matter because the container sorts afterwards.
			return iapps.Where(kvp => kvp.Key != "1000AB").Select(kvp => kvp.Value).ToList();
		}

		CMSList DataAsCmsList()
		{
			var cmsdata = ApplicationList().Select(kvp => AppToCmsItem(kvp)).AsEnumerable();
			var data = new CMSList(ApplicationItem);
			data.AddRange(cmsdata);
			return data;
		}

		void MakeSort(DLDataContainer container)
		{
			// Clearing first keeps exactly one sort expression, so repeated calls from the sort
			// switch never stack sorts.
			container.SortExpressions.Clear();
			if (sortByName)
				container.SortExpressions.Add(container.MakeSortExpressionForField(SortDirection.Ascending, "Name"));
			else
				container.SortExpressions.Add(container.MakeSortExpressionForField(SortDirection.Descending, "Date"));
		}

		/// <summary>
		/// The whole setup is in one try block; an exception is logged, and controls after the
		/// failing step stay unwired.
		/// </summary>
		protected override void AMSetupControls()
		{
			base.AMSetupControls();
			try
			{
				sortSwitch = FindControl<IDWSwitch>("btnSort");
				if (sortSwitch != null)
				{
					// The switch starts at the default, then a saved non-empty setting overrides
					// both the switch and sortByName.
					sortSwitch.On = sortByName;
					var result = SystemInfo.LoadSetting("btnSortSetting");
					if (!String.IsNullOrEmpty(result))
						sortSwitch.On = sortByName = MitaDex.Global.DBBool(result);

					sortSwitch.ValueChanged += (sender, e) =>
					{
						sortByName = sortSwitch.On;
						SystemInfo.SaveSetting("btnSortSetting", sortByName);
						// Re-sorts the existing container and then reloads the rows; the choice is
						// persisted first, so it survives a restart.
						MakeSort(list.DataContainer);
						Refresh();
					};
				}
				searchBar = FindControl<DWAdvancedSearchBar>("searchbar");

				// Must run after searchBar is found, because InitListControl attaches the search
				// filter only when searchBar is set.
				list = FindControl<DLListControl>("list");
				InitListControl();
				var btnDrawingNo = FindControl<DWButton>("btnDrawingNo");
				if (btnDrawingNo != null)
				{
					btnDrawingNo.OnClick += (object sender, EventArgs e) =>
					{
						StartEnterDrawingNo();
					};
				}

				// login button
				var btnLogin = this.FindControl<DWButton>("btnLogin");
				if (btnLogin != null)
				{
					btnLogin.OnClick += (object sender, EventArgs e) =>
					{
						Launch(typeof(LoginController));
					};
				}

				var device = FindControl<DWTabView>("deviceSelection");
				if (device != null)
				{
					if (AppData.DeviceSimulation == AMDeviceSimulation.None)
					{
						// Picks a device simulation from the form factor only when none is set; a
						// saved choice is kept.
						AppData.DeviceSimulation = AppData.IsTablet ? AMDeviceSimulation.Tablet10Inch : AMDeviceSimulation.Phone;
					}
					// The tab index is the enum's integer value, so the tab order must match the
					// AMDeviceSimulation order.
					device.SelectedIndex = (int)AppData.DeviceSimulation;
					device.ValueChanged += (object sender, EventArgs e) =>
					{
						AppData.DeviceSimulation = (AMDeviceSimulation)device.SelectedIndex;
					};
				}

				var environment = FindControl<DWTabView>("environment");
				if (environment != null)
				{
					// Each tab's Tag holds an environment as an int; when no tab matches, the
					// selection is left as is.
					var i = environment.Tags.IndexOf((int)AppData.Environment);
					if (i >= 0)
					{
						environment.SelectedIndex = i;
					}

					environment.ValueChanged += (object sender, EventArgs e) =>
					{
						var env = (AMEnvironment)environment.Tags[environment.SelectedIndex];
						SetEnvironment(env);
					};
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}

		/// <summary>
		/// Does nothing when env is already active. Otherwise it switches the environment, leaves
		/// the app action scope, rebuilds the "designer" image cache and reattaches the current
		/// activity. Then AppSelection closes the app, and any other screen reloads its list.
		/// </summary>
		protected void SetEnvironment(AMEnvironment env)
		{
            if (AppData.Environment != env)
            {
                MitaDexManager.SwitchEnvironment(env);
                ActionsController.LeaveScope(ActionScope.App);
                Runtime.Instance.InitImageCache("designer");

                Runtime.ApplicationInstance.CurrentActivity = Activity;
                if (this is AppSelection)
                {
                    Runtime.CloseApp();
                    return;
                }
                Refresh();
            }
        }
		/// <summary>
		/// Deletes on the service by DrawingNo, then removes only this row locally instead of
		/// running a full Refresh.
		/// </summary>
		void DeleteApplication(CMSListContent item)
		{
			AppData.Services.IApplicationService.DeleteApplication((item.GetValue("instance") as ApplicationInfo).DrawingNo);
			list.DataContainer.CMSList.Remove(item);
			list.NotifyDataChanged(null);
		}

		void InitListControl()
		{
			list.EmptyViewText = "No apps opened yet...";
			// Tablet AppSelection screens use 3 columns in landscape and 2 in portrait; every
			// other case uses 1.
			list.Columns = AppData.IsTablet && this is AppSelection ? AppData.IsLandscapeOrientation ? 3 : 2 : 1;
			list.ItemSelected = SelectItem;
			// Every row can be deleted, but only the confirmation dialog's "Yes" runs
			// DeleteApplication; "No" does nothing.
			list.CanDeleteItemDelegate = (item) => { return true; };
			list.DeleteItemDelegate = (item) =>
			{
				DWAlertView.Show(Activity, L.S["Delete application?"],
					string.Format(L.S["Are you sure you want to delete {0}?"], item.Name),
					L.S["Yes"], (s, e) => { DeleteApplication(item); },
					L.S["No"], null);
			};

			// Starts with an empty CMSList; rows arrive on the first Refresh.
			var dataContainer = new DLDataContainer
			{
				DataObject = new CMSList(),
				ApplicationItem = this.ApplicationItem
			};
			MakeSort(dataContainer);
			list.SetDataContainer(dataContainer);
			if (searchBar != null)
			{
				searchBar.Update += Search;
				// The search matches on DrawingNo and Name.
				list.DataContainer.SearchFilter = searchBar.CreateSearchFilter(list.DataContainer.CMSList, new string[] { "DrawingNo", "Name" }, new string[] { });
			}
		}
		void Search(string value)
		{
			// A null or empty query counts as not searching.
			this.IsSearching = !String.IsNullOrEmpty(value);
			list.NotifyDataChanged(null);
		}

		/// <summary>
		/// Replaces the data object with a fresh CMSList and redraws, then finishes the loading UI
		/// unless isLoading is set.
		/// </summary>
		public void Refresh()
		{
			if (list != null)
			{
				list.DataContainer.DataObject = DataAsCmsList();
				list.NotifyDataChanged(null);
			}
			if (!isLoading)
			{
				HideActivityIndicator();
				UpdateEmptyViewText();
			}
		}

		public void SelectItem(CMSListContent item)
		{
			var app = item.GetValue("instance") as ApplicationInfo;
			// The placeholder row opens drawing number entry instead of starting an app.
			if (app == ApplicationInfo.Empty)
			{
				StartEnterDrawingNo();
			}
			else
			{
				if (appLaunchListener == null)
				{
					// The callback clears the field once the launch is done, so the next tap can
					// start an app.
					appLaunchListener = new AppLaunchListener(() =>
					{
						appLaunchListener = null;
					});
					FixProgressIndicator(item, appLaunchListener);

					StartApp(app);
				}
			}
		}

		private void FixProgressIndicator(CMSListContent item, AppLaunchListener launcher)
		{
			ShowActivityIndicator();

			// Completion may come off the UI thread, so hiding the indicator is routed through
			// UIManager.Execute.
			launcher.OnDone += () => UIManager.Execute(HideActivityIndicator);
		}

		void StartEnterDrawingNo()
		{
			Activity.StartActivity(new Intent(Activity, typeof(DrawingNumberActivity)));
		}

		public override void OnResume()
		{
			base.OnResume();

			// Reloading on every resume picks up changes made while another activity was in front.
			Refresh();
		}
	}
}
