/*
 * Runs a two-role beacon hide-and-seek game. OnShow hides the list and builds a role picker.
 * Choosing a role sets the list filter, swaps the visible layout, stores the role in the "Duck"
 * property and starts beacon monitoring. On each update, a duck only refreshes its views. A hunter
 * instead finds the nearest beacon with a usable distance and turns its proximity into a hint on
 * the hunter label. "Duck" is set before StartMonitoringBeaconChanges because both the
 * advertisement and the update handler read it.
 */
using Android.Runtime;
using MitaDex;
using System;
using System.Linq;

namespace Pelvedor
{
	[Widget("DuckHunt"),PelvedorID("3C29432D-3AD0-431E-A177-AAC5CCE3A749")]
	internal class DuckHuntController : Widgets.DLController
	{
		/// <summary>
		/// Role picker markup; the names btnDuck and btnHunter must match the FindControl lookups
		/// in LoadSetupTemplate.
		/// </summary>
		private readonly string TemplateSetup = @"<container direction=""vertical"" width=""fill_parent"" align=""top"" version=""2"" min-height=""44"" margin=""3""><label name=""Label1"" text=""Join the game. Hide the ducks for the hunter to find. What do you want to be?"" margin=""15"" maxlines=""auto"" fontsize=""25"" textcolor=""Body"" detectlinks=""false"" halign=""center"" /><container direction=""vertical"" width=""fill_parent"" margin=""10,0,0,0""><button name=""btnDuck"" value=""Duck"" height=""72"" fontsize=""30"" margin=""15""></button><button name=""btnHunter"" value=""Hunter"" height=""72"" fontsize=""30"" margin=""15""></button></container></container>";
		/// <summary>
		/// Hunter screen markup; lblHunter is looked up by name in HunterButtonClicked and then
		/// written by UpdateHunterLabelText.
		/// </summary>
		private readonly string TemplateHunter = @"<container direction=""vertical"" width=""fill_parent"" align=""top"" version=""2"" min-height=""44"" margin=""3""><image height=""130"" margin=""50"" value=""http://icons.iconarchive.com/icons/icons8/ios7/256/Animals-Duck-icon.png"" parallax=""100"" scaletype=""ScaleAspectFit"" halign=""center"" valign=""center""></image><label name=""lblHunter"" text=""No duck in sight."" margin=""10"" maxlines=""auto"" fontsize=""25"" textcolor=""Body"" detectlinks=""false"" halign=""center""></label></container>";
		protected LayoutTemplate layoutPicker;
		protected LayoutTemplate layoutHunter;
		private DWButton btnDuck;
		private DWButton btnHunter;
		private DWLabel lblHunter;

		public DuckHuntController()
		{

		}

		public DuckHuntController(IntPtr ptr, JniHandleOwnership transfer)
			: base(ptr, transfer)
		{
		}

		#region Pelvedor Setup and Model controls

		protected override void AMSetupControls()
		{
			// Assigned before calling the base so the template is already in place when the base
			// setup runs.
			this[ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/DuckHunt/Templates/IBeaconListItemTemplate.xml");
			base.AMSetupControls();
		}

		protected void StartMonitoringBeaconChanges()
		{
			var beaconService = bjl.DataObject as BeaconService;

			// If the data object is not a BeaconService, nothing is subscribed or advertised.
			if (beaconService != null)
			{
				beaconService.OnUpdated += HandleOnUpdated;
				beaconService.StartAdvertising("DuckHunt", new PropertyBag()
						.Add("UUID", ApplicationItem.WidgetId)
						.Add("service", "DuckHunt")
						.Add("screenActive", "1")
						.Add("duck", this["Duck"])
				);
			}
		}

		protected void StopMonitoringBeaconChanges()
		{
			var beaconService = bjl.DataObject as BeaconService;

			if (beaconService != null)
			{
				// Passing the same method reference removes the handler that
				// StartMonitoringBeaconChanges added.
				beaconService.OnUpdated -= HandleOnUpdated;
				beaconService.StopAdvertising();
			}
		}
		#endregion

		private void HandleOnUpdated(object sender, EventArgs e)
		{
			Log.InfoWithCategory("DuckHunt", "Got update trigger");

			// A duck only refreshes its views; lblHunter is never created on that path, so the
			// label code below must not run for it.
			if (Global.DBBool(this["Duck"]))
			{
				NotifyAllViewsAsync();
				return;
			}

			var result = activeView.DataContainer.GetResult();

			if (result == null)
			{
				UpdateHunterLabelText("No duck in sight.");
				Log.InfoWithCategory("DuckHunt", "No result");
				return;
			}

			// Flattens the grouped results into one list of rows.
			var data = result.SelectMany(group => group.ToList()).ToList();

			if (data == null)
			{
				UpdateHunterLabelText("No duck in sight.");
				Log.InfoWithCategory("DuckHunt", "No data");
				return;
			}

			// We filter out any results where we don't have a valid distance value

			var closestDuck = data
						.Where(x => !Global.DBString(x["distance"]).Equals("- -"))
						.OrderBy(x => Global.DBDouble(Global.DBString(x["distance"]).OrWhenNullOrEmpty("0").Replace(" m", string.Empty)))
						.FirstOrDefault();

			// Distances are strings like "3.2 m". The " m" suffix is stripped and a null or empty
			// value becomes 0 before parsing, so "3.2 m" sorts as 3.2. Rows showing "- -" were
			// already dropped, and an empty list leaves closestDuck null.
			if (closestDuck == null)
			{
				UpdateHunterLabelText("No duck in sight.");
				Log.InfoWithCategory("DuckHunt", "No duck found in the list");
				return;
			}

			var proximity = Global.DBString(closestDuck["proximity"]);

			// Any proximity other than far, near or immediate, including an empty one, falls back
			// to the no-duck message.
			switch (proximity)
			{
				case "far":
					UpdateHunterLabelText("You're freezing cold!");
					break;
				case "near":
					UpdateHunterLabelText("You're getting warmer.");
					break;
				case "immediate":
					UpdateHunterLabelText("You found the duck.");
					break;
				default:
					UpdateHunterLabelText("No duck in sight.");
					break;
			}

			Log.InfoWithCategory("DuckHunt", "Duck found at range: {0}", proximity);
		}

		private void UpdateHunterLabelText(string text)
		{
			// The assignment runs through UIManager.Execute; it depends on lblHunter, which only
			// HunterButtonClicked sets.
			UIManager.Execute(() =>
			{
				lblHunter.Text = text;
			});
		}

		protected void LoadSetupTemplate()
		{
			var template = LayoutTemplate.LoadDefinition(TemplateSetup);
			// Builds the picker into ContentView; both LoadOSViewFor methods later hide its
			// VisualRoot.
			layoutPicker = LayoutManager.BuildView(template, ContentView, Theme);
			btnDuck = layoutPicker.FindControl<DWButton>("btnDuck");
			btnDuck.OnClick += DuckButtonClicked;
			btnHunter = layoutPicker.FindControl<DWButton>("btnHunter");
			btnHunter.OnClick += HunterButtonClicked;
		}

		private void DuckButtonClicked(object sender, EventArgs e)
		{
			// Duck mode shows the list, filtered to Major 2 rows that have a known distance.
			this[FilterExpressionProperty] = "Major == 2 AND Distance != '- -'";

			LoadOSViewForDuck();

			this["Duck"] = "1";

			StartMonitoringBeaconChanges();
		}

		private void HunterButtonClicked(object sender, EventArgs e)
		{
			// Hunter mode filters to Major 3 and hides the list, leaving only the label layout
			// built below.
			this[FilterExpressionProperty] = "Major == 3";

			var template = LayoutTemplate.LoadDefinition(TemplateHunter);
			layoutHunter = LayoutManager.BuildView(template, ContentView, Theme);
			lblHunter = layoutHunter.FindControl<DWLabel>("lblHunter");

			LoadOSViewForHunter();

			this["Duck"] = "0";

			StartMonitoringBeaconChanges();
		}

		/// <summary>
		/// Static defaults applied to the item before any instance exists: advertiser on, screen
		/// active, service type, a Major 2 filter and the empty-list message.
		/// </summary>
		public static void PreInitializeWidget(ApplicationItem item)
		{
			item[EmptyViewTextProperty] = "There are no hunters to find you! You're safe for now.";

			item[FilterExpressionProperty] = "Major == 2";
			item["screenActive"] = "1";
			item["IsAdvertiser"] = "1";
			item["serviceType"] = "DuckHunt";
		}

		private void LoadOSViewForDuck()
		{
			ListHidden = false;
			layoutPicker.VisualRoot.Visibility = global::Android.Views.ViewStates.Gone;
		}

		private void LoadOSViewForHunter()
		{
			ListHidden = true;
			layoutPicker.VisualRoot.Visibility = global::Android.Views.ViewStates.Gone;
		}

		private bool ListHidden
		{
			set
			{
				// Does nothing while the active view has no native view yet; the property has no
				// getter.
				if (activeView.View != null)
					activeView.View.Visibility = value ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
			}
		}

		public override void OnShow()
		{
			// Hides the list until a role is chosen, then builds the picker again on every show.
			base.OnShow();
			ListHidden = true;
			LoadSetupTemplate();
		}
	}
}
