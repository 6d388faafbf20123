/*
 * Runs list widgets for several CMS content kinds and prepares each application item's
 * configuration before such a widget is shown. PreInitializeWidget is the static entry point: it
 * picks a template method by the item's WidgetId. Each template method writes list settings
 * through chained THT calls and adds a child item, a detail or for discography a track list, only
 * when no matching child exists yet. At runtime, OnWidgetStart can add a share action built from
 * the item's caption. AMSetupControls adds a checkout action to the products widget when the
 * application has a checkout and the item's checkout flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Pelvedor;
using Pelvedor.Resources;
using MitaDex;


namespace A
{
	using Pelvedor.Controls.ActionBar;

	[FLJ ("Link")]
	[FLJ ("PDF")]
	[FLJ ("Producten")]
	[FLJ ("Locaties")]
	[FLJ ("Personen")]
	[FLJ ("FAQ")]
	[FLJ ("Discografie")]
	internal sealed class CmsListWidgetController : Pelvedor.Widgets.DLController
	{
		internal const string IsTrackListParameterName = "IsTrackList";
		internal const string IsCheckoutEnabledParameterName = "IsCheckoutEnabled";
		internal const string DetailTemplateParameterName = "DetailTemplate";
		internal const string UseLocalCMSListParameterName = "UseLocalCMSList";
		internal const string UseParentThemingParameterName = "UseParentTheming";

		public CmsListWidgetController ()
		{
		}

		public CmsListWidgetController (IntPtr handle, JniHandleOwnership ownership) : base (handle, ownership)
		{
		}

		protected override void OnWidgetStart ()
		{
			base.OnWidgetStart ();

			// CreateDiscographyTemplate writes this same key while configuring a track list child;
			// items without the setting default to false and get no share action.
			if (THT.G<bool> (ApplicationItem, BWU.J (159029), false)) {

				object itemCaption = ((PN)this).YKT.GetValue (BWU.J (159052));

				// When the first caption value is null the second is tried; if both are null,
				// DBString's conversion of null is what CHT.G receives.
				if (itemCaption == null) {
					itemCaption = ((PN)this).YKT.GetValue (BWU.J (159071));
				}

				// AddShareAction is handed over as a callback, so whether the share action is
				// added depends on CHT.G.
				CHT.G (Global.DBString (itemCaption), AddShareAction);
			}
		}

		protected override void AMSetupControls ()
		{
			base.AMSetupControls ();

			var applicationInfo = Pelvedor.AppData.Services.IApplicationService.CurrentApplication;
			// Without a current application or a checkout on it, no checkout action is added.
			if (applicationInfo != null && applicationInfo.Checkout != null) {
				// Only the products widget qualifies, matched case-insensitively by the id
				// PreInitializeWidget routes to CreateProductsTemplate, and only when its checkout
				// flag converts to true; the action's lambda captures applicationInfo from this
				// setup.
				if (string.Equals (ApplicationItem.WidgetId, BWU.J (22488), StringComparison.OrdinalIgnoreCase) &&
					Global.DBBool ((object)this [BWU.J (124553)])) {

					// The info button is removed through NotDestroyed so that an action bar
					// already torn down is not touched.
					Pelvedor.AndroidExtensions.NotDestroyed (AMActionBar, actionBar => actionBar.RemoveInfoButton ());

					((PN)this).YKT.D (
						IZT.U [BWU.J (159094)],
						() => WCT (applicationInfo.Checkout, true),
						ActionIcon.None,
						ActionPriority.Normal);
				}
			}
		}

		/// <summary>
		/// Configures the discography list item and makes sure a track list child exists. The child
		/// reuses the parent's Widget and the discography WidgetId, and its settings are given the
		/// same key that PreInitializeWidget checks before calling this method.
		/// </summary>
		static void CreateDiscographyTemplate (XGT applicationItem)
		{
			LST.G (BWU.J (153931), applicationItem);

			// Any value other than the fixed one, including a missing one, gives mode 0; only an
			// exact match gives 5.
			int trackNumberMode = applicationItem [BWU.J (159103)] == BWU.J (83828) ? 5 : 0;

			var listItem = THT.G (applicationItem, BWU.J (85477), TemplateResources.DiscographyListItem, true);
			listItem = THT.J (listItem, BWU.J (157916), true);
			listItem = THT.J (listItem, BWU.J (157811), true);
			listItem = THT.J (listItem, BWU.J (157788), trackNumberMode);
			listItem = THT.J (listItem, BWU.J (159120), BWU.J (159161));
			listItem = THT.J (listItem, BWU.J (159170), BWU.J (159211));
			listItem = THT.J (listItem, BWU.J (159226), BWU.J (30518));
			THT.J (listItem, BWU.J (159249), true);

			// The lookup by Widget name is case-insensitive, so running this again reuses the
			// existing track list instead of adding a second one.
			var trackList = applicationItem.Children.FirstOrDefault (child => string.Equals (child.Widget, BWU.J (159280), StringComparison.OrdinalIgnoreCase));
			if (trackList == null) {
				trackList = applicationItem.CreateChild (applicationItem.Caption, NZT.Z (BWU.J (159280)), new KeyValuePair<string, string>[0]);
				trackList = THT.J (trackList, BWU.J (85477), TemplateResources.DiscographyTrackListItem);
				trackList = THT.J (trackList, BWU.J (158936), BWU.J (159303));
				trackList = THT.J (trackList, BWU.J (157247), BWU.J (159358));
				trackList = THT.J (trackList, BWU.J (157439), true);

				var trackListSettings = THT.G (trackList, BWU.J (159379), (object)true);
				trackListSettings = THT.G (trackListSettings, BWU.J (159412), (object)true);
				THT.G (trackListSettings, BWU.J (159029), (object)true);

				trackList.Widget = applicationItem.Widget;
				trackList.WidgetId = BWU.J (22123);
				trackList.IsClientOnly = false;
				trackList.IsDataSource = true;
				trackList.Script = BWU.J (159461);
			}

			// This write sits outside the if block, so it is applied to a newly created and an
			// already existing track list alike.
			THT.J (trackList, BWU.J (159226), BWU.J (35263));
		}

		/// <summary>
		/// Writes the FAQ list settings, one more setting when a value read from the item converts
		/// to true, and a detail child created once.
		/// </summary>
		static void CreateFaqTemplate (XGT applicationItem)
		{
			LST.G (BWU.J (153931), applicationItem);

			var listItem = THT.G (applicationItem, BWU.J (85477), TemplateResources.FAQListItem, true);
			listItem = THT.J (listItem, BWU.J (159615), applicationItem [BWU.J (122201)]);
			listItem = THT.J (listItem, BWU.J (159654), BWU.J (159693));
			listItem = THT.J (listItem, BWU.J (159720), TemplateResources.PelveDorCMSFeaturedItems);
			THT.J (listItem, BWU.J (159249), true);

			if (Global.DBBool ((object)PHT.G (applicationItem [BWU.J (159763)], BWU.J (83096)))) {
				THT.G (applicationItem, BWU.J (157554), BWU.J (159790), false);
			}

			// The detail is matched by ControllerType; when one exists, none of the detail
			// settings below are written again.
			var detail = applicationItem.Children.FirstOrDefault (child => child.ControllerType == NZT.Z (BWU.J (159825)));
			if (detail == null) {
				// Unlike the other detail children built in this class, this one gets an empty
				// caption rather than the item's caption.
				detail = applicationItem.CreateChild (string.Empty, NZT.Z (BWU.J (159825)), new KeyValuePair<string, string>[0]);
				detail = THT.G (detail, BWU.J (105332), TemplateResources.FAQDetailItem, true);
				detail = THT.J (detail, BWU.J (104660), applicationItem [BWU.J (104693)]);
				detail = THT.J (detail, BWU.J (159848), BWU.J (159875));

				THT.G (detail, BWU.J (159379), (object)true);

				detail.Widget = BWU.J (159825);
				detail.WidgetId = BWU.J (24605);
				detail.IsClientOnly = false;
				detail.IsDataSource = true;
			}
		}

		static void CreatePeopleTemplate (XGT applicationItem)
		{
			LST.G (BWU.J (153931), applicationItem);

			// The item's own value under the same key is passed to PHT.G together with the
			// built-in people template, and the result is written back under that key.
			var listItem = THT.G (applicationItem, BWU.J (85477), PHT.G (applicationItem [BWU.J (85477)], TemplateResources.PeopleListItem), true);
			listItem = THT.J (listItem, BWU.J (159615), applicationItem [BWU.J (122201)]);
			listItem = THT.J (listItem, BWU.J (159654), BWU.J (159693));
			listItem = THT.J (listItem, BWU.J (159720), TemplateResources.PelveDorCMSFeaturedItems);
			THT.J (listItem, BWU.J (159249), true);

			if (Global.DBBool ((object)PHT.G (applicationItem [BWU.J (159763)], BWU.J (83096)))) {
				THT.G (applicationItem, BWU.J (157554), BWU.J (159790), false);
			}

			var detail = applicationItem.Children.FirstOrDefault (child => child.ControllerType == NZT.Z (BWU.J (159825)));
			if (detail == null) {
				detail = applicationItem.CreateChild (applicationItem.Caption, NZT.Z (BWU.J (159825)), new KeyValuePair<string, string>[0]);
				detail = THT.G (detail, BWU.J (105332), PHT.G (applicationItem [BWU.J (105332)], TemplateResources.PeopleDetailItem), true);
				detail = THT.J (detail, BWU.J (104660), applicationItem [BWU.J (104693)]);
				detail = THT.J (detail, BWU.J (159848), BWU.J (159938));
				detail = THT.J (detail, BWU.J (159961), BWU.J (159211));

				THT.G (detail, BWU.J (159379), (object)true);

				detail.Widget = BWU.J (159825);
				detail.WidgetId = BWU.J (24605);
				detail.IsClientOnly = false;
				detail.IsDataSource = true;
			}
		}

		/// <summary>
		/// Unlike the other list templates it does not call LST.G, and it adds two more settings
		/// depending on how many location entries the application holds for this item.
		/// </summary>
		static void CreateLocationsTemplate (XGT applicationItem)
		{
			var listItem = THT.G (applicationItem, BWU.J (85477), TemplateResources.PoiListItem, true);
			listItem = THT.J (listItem, BWU.J (157811), true);
			listItem = THT.J (listItem, BWU.J (157846), true);
			listItem = THT.G (listItem, BWU.J (157788), 1, false);
			listItem = THT.J (listItem, BWU.J (157247), BWU.J (159992));
			listItem = THT.J (listItem, BWU.J (160025), BWU.J (160042));
			listItem = THT.J (listItem, BWU.J (158897), false);
			listItem = THT.J (listItem, BWU.J (160081), true);
			listItem = THT.J (listItem, BWU.J (159226), BWU.J (33511));
			THT.J (listItem, BWU.J (159249), true);

			var cmsLists = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.akl (applicationItem.Id);
			var locationList = cmsLists.FirstOrDefault (list => list.CmsListTypeId == Pelvedor.Environment.CmsTypes.Locaties);
			// The extra settings are written only when a locations-type list exists with more than
			// one entry; for example a Count of 1 skips them and a Count of 2 writes them.
			if (locationList != null && locationList.Count > 1) {
				var mapItem = THT.J (applicationItem, BWU.J (157554), BWU.J (159161));
				THT.J (mapItem, BWU.J (157579), BWU.J (159992));
			}

			var detail = applicationItem.Children.FirstOrDefault (child => child.ControllerType == NZT.Z (BWU.J (159825)));
			if (detail == null) {
				detail = applicationItem.CreateChild (applicationItem.Caption, NZT.Z (BWU.J (159825)), new KeyValuePair<string, string>[0]);
				detail = THT.G (detail, BWU.J (105332), TemplateResources.PoiDetail, true);
				detail = THT.J (detail, BWU.J (104660), applicationItem [BWU.J (104693)]);
				detail = THT.J (detail, BWU.J (159848), BWU.J (160114));
				detail = THT.J (detail, BWU.J (160165), true);
				detail = THT.J (detail, BWU.J (158078), BWU.J (84587));
				detail = THT.J (detail, BWU.J (158105), BWU.J (84613));

				THT.G (detail, BWU.J (159379), (object)true);

				detail.Widget = BWU.J (159825);
				detail.WidgetId = BWU.J (24605);
				detail.IsClientOnly = false;
				detail.IsDataSource = true;
			}
		}

		static void CreateProductsTemplate (XGT applicationItem)
		{
			LST.G (BWU.J (153931), applicationItem);

			// Products reads its list and detail templates from separate item settings rather than
			// from the key being written, as the people template does.
			var listItem = THT.G (applicationItem, BWU.J (85477), PHT.G (applicationItem [BWU.J (160220)], TemplateResources.ProductsListItem), true);
			listItem = THT.J (listItem, BWU.J (159615), applicationItem [BWU.J (122201)]);
			listItem = THT.J (listItem, BWU.J (159654), BWU.J (159693));
			listItem = THT.J (listItem, BWU.J (159720), TemplateResources.PelveDorCMSFeaturedItems);
			THT.J (listItem, BWU.J (159249), true);

			if (Global.DBBool ((object)PHT.G (applicationItem [BWU.J (159763)], BWU.J (83096)))) {
				THT.G (applicationItem, BWU.J (157554), BWU.J (159790), false);
			}

			var detail = applicationItem.Children.FirstOrDefault (child => child.ControllerType == NZT.Z (BWU.J (159825)));
			if (detail == null) {
				detail = applicationItem.CreateChild (applicationItem.Caption, NZT.Z (BWU.J (159825)), new KeyValuePair<string, string>[0]);
				detail = THT.G (detail, BWU.J (105332), PHT.G (applicationItem [BWU.J (160241)], TemplateResources.ProductsDetailItem), true);
				detail = THT.J (detail, BWU.J (104660), applicationItem [BWU.J (104693)]);
				// The checkout setting is copied to the detail so that its AMSetupControls can decide whether
				// to show the checkout action.
				detail = THT.J (detail, BWU.J (124553), applicationItem [BWU.J (124553)]);
				detail = THT.J (detail, BWU.J (159848), BWU.J (159938));
				detail = THT.J (detail, BWU.J (159961), BWU.J (159211));

				THT.G (detail, BWU.J (159379), (object)true);

				detail.Widget = BWU.J (159825);
				detail.WidgetId = BWU.J (24605);
				detail.IsClientOnly = false;
				detail.IsDataSource = true;
			}
		}

		/// <summary>
		/// The link detail copies two item settings as they stand and gets a controller type and
		/// WidgetId of its own.
		/// </summary>
		static void CreateLinkTemplate (XGT applicationItem)
		{
			var listItem = THT.G (applicationItem, BWU.J (85477), TemplateResources.DefaultListItem, true);
			THT.J (listItem, BWU.J (159249), true);

			if (Global.DBBool ((object)PHT.G (applicationItem [BWU.J (159763)], BWU.J (83096)))) {
				THT.G (applicationItem, BWU.J (157554), BWU.J (86083), false);
			}

			var detail = applicationItem.Children.FirstOrDefault (child => child.ControllerType == NZT.Z (BWU.J (160266)));
			if (detail == null) {
				detail = applicationItem.CreateChild (applicationItem.Caption, NZT.Z (BWU.J (160266)), new KeyValuePair<string, string>[0]);
				detail = THT.J (detail, BWU.J (102289), BWU.J (160281));
				detail = THT.J (detail, BWU.J (93249), applicationItem [BWU.J (93249)]);
				detail = THT.J (detail, BWU.J (160302), applicationItem [BWU.J (160302)]);

				THT.G (detail, BWU.J (159379), (object)true);

				detail.Widget = BWU.J (160266);
				detail.WidgetId = BWU.J (23656);
				detail.IsClientOnly = false;
			}
		}

		static void CreatePdfTemplate (XGT applicationItem)
		{
			if (Global.DBBool ((object)PHT.G (applicationItem [BWU.J (159763)], BWU.J (83096)))) {
				THT.G (applicationItem, BWU.J (157554), BWU.J (159790), false);
			}

			THT.G (applicationItem, BWU.J (85477), TemplateResources.PdfListItem, true);

			var detail = applicationItem.Children.FirstOrDefault (child => child.ControllerType == NZT.Z (BWU.J (160333)));
			if (detail == null) {
				detail = applicationItem.CreateChild (applicationItem.Caption, NZT.Z (BWU.J (160333)), new KeyValuePair<string, string>[0]);
				detail = THT.J (detail, BWU.J (160352), BWU.J (160373));

				THT.G (detail, BWU.J (159379), (object)true);

				detail.Widget = BWU.J (160333);
				detail.WidgetId = BWU.J (28036);
				detail.IsClientOnly = false;
				detail.IsDataSource = false;
			}
		}

		/// <summary>
		/// Static, so it needs no controller instance and can run on the application item directly.
		/// LST.G is called first, then at most one template method runs.
		/// </summary>
		public static void PreInitializeWidget (XGT applicationItem)
		{
			LST.G (BWU.J (153931), applicationItem);

			// We only create a Track List 
			// template here if the Track List 
			// is no already available.
			if (string.Equals (applicationItem.WidgetId, BWU.J (22123), StringComparison.OrdinalIgnoreCase)) {

				// The track list child shares this WidgetId, and CreateDiscographyTemplate writes
				// this same key while building that child.
				if (!THT.G<bool> (applicationItem, BWU.J (159029), false)) {
					CreateDiscographyTemplate (applicationItem);
				}
			} else {
				// All id comparisons ignore case; an id matching none of the branches gets no
				// template, leaving only the LST.G call above.
				if (string.Equals (applicationItem.WidgetId, BWU.J (22415), StringComparison.OrdinalIgnoreCase)) {
					CreateFaqTemplate (applicationItem);
				} else if (string.Equals (applicationItem.WidgetId, BWU.J (22196), StringComparison.OrdinalIgnoreCase)) {
					CreateLocationsTemplate (applicationItem);
				} else if (string.Equals (applicationItem.WidgetId, BWU.J (21174), StringComparison.OrdinalIgnoreCase)) {
					CreatePeopleTemplate (applicationItem);
				} else if (string.Equals (applicationItem.WidgetId, BWU.J (22488), StringComparison.OrdinalIgnoreCase)) {
					CreateProductsTemplate (applicationItem);
				} else if (
					string.Equals (applicationItem.WidgetId, BWU.J (23437), StringComparison.OrdinalIgnoreCase) ||
					string.Equals (applicationItem.WidgetId, BWU.J (23437), StringComparison.OrdinalIgnoreCase)
				) {
					CreateLinkTemplate (applicationItem);
				} else if (string.Equals (applicationItem.WidgetId, BWU.J (27890), StringComparison.OrdinalIgnoreCase)) {
					CreatePdfTemplate (applicationItem);
				}
			}
		}

		/// <summary>
		/// Adds an action whose handler opens the given text through UIManager.OpenUrl; the text is
		/// captured when the action is added.
		/// </summary>
		void AddShareAction (string shareText)
		{
			((PN)this).YKT.D (
				BWU.J (160408),
				ActionIcon.None,
				() => {
					UIManager.OpenUrl (shareText, null, false, true, true, false, false, true, null, false);
				},
				IZT.U [BWU.J (160415)],
				ActionPriority.Normal);
		}
	}
}
