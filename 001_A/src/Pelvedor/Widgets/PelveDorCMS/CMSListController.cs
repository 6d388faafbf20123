/*
 * Configures CMS-backed list screens before they start, and adds purchase and cart actions once
 * they run. PreInitializeWidget picks a setup routine by the item's WidgetId. Each routine writes
 * display properties onto the ApplicationItem: templates, views, search fields and featured items.
 * When no matching child exists yet, the routine also creates one detail child for the selected
 * entry, which is a detail list, a track list, a web page or a PDF viewer. The discography
 * track-list child reuses the discography WidgetId with IsTrackList set, so PreInitializeWidget
 * skips it, and OnWidgetStart gives it a Buy action. AMSetupControls adds a cart action to product
 * lists when checkout is available.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls.ActionBar;
using static Pelvedor.AppData.Services;
using MitaDex;
using Android.Graphics;
using Android.Util;
using Pelvedor.Resources;
using ZXing.Net.Mobile.Android;
using System.Linq;
using Android.Views.InputMethods;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Text;
using Pelvedor.Components;
using static Android.Views.ViewGroup;
using Android.Content.PM;
using Android.Provider;
using Android.Views.Animations;
using Java.Lang;
using String = System.String;
using Exception = System.Exception;
using Newtonsoft.Json.Linq;
using Environment = Pelvedor.Environment;

namespace Pelvedor.Widgets.PelveDorCMS
{
	[Widget("Discografie")]
	[Widget("FAQ")]
	[Widget("Locaties")]
	[Widget("Personen")]
	[Widget("Producten")]
	[Widget("Link")]
	[Widget("PDF")]
	internal class CMSListController : DLController
	{
		/// <summary>
		/// Set to true only on the track-list child that SetupDiscography creates; OnWidgetStart
		/// and PreInitializeWidget both read it, with false as the default.
		/// </summary>
		internal const string IsTrackListArgument = "IsTrackList";
		/// <summary>
		/// Read as a bool in AMSetupControls, and copied from a product list onto its newly created
		/// detail child.
		/// </summary>
		internal const string IsCheckoutEnabledProperty = "IsCheckoutEnabled";
		internal const string DetailItemTemplate = "DetailTemplate";
		/// <summary>
		/// Set to true by every setup routine except SetupPdf.
		/// </summary>
		internal const string UseLocalCMSListProperty = "UseLocalCMSList";
		/// <summary>
		/// Added as an argument, not a property, on each detail child that a setup routine creates.
		/// </summary>
		internal const string UseParentThemingProperty = "UseParentTheming";

		/// <summary>
		/// Only a track-list screen gets a Buy action, which opens the active entry's iTunesUrl
		/// value or, when that value is null, its PurchaseUrl. The ?? operator falls back only on
		/// null, so an empty iTunesUrl is not replaced by PurchaseUrl, and IfNotNullEmpty then
		/// registers nothing.
		/// </summary>
		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();

			if (ApplicationItem.GetArgument(IsTrackListArgument, false))
			{
				(ActiveCMSListContentItem.GetValue("iTunesUrl") ?? ActiveCMSListContentItem.GetValue("PurchaseUrl"))
					.DBString().IfNotNullEmpty(purchaseUrl =>
					{
						Actions.RegisterAction("buy", ActionIcon.None, () => UIManager.OpenUrl(purchaseUrl), L.S["Buy"]);
			});
			}
		}

		public CMSListController() : base()
		{
		}

		/// <summary>
		/// The Xamarin runtime uses this constructor to wrap an existing Java instance.
		/// </summary>
		public CMSListController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// Adds a Cart action only when all three checks pass: the current application has a
		/// Checkout, this item's WidgetId is the one PreInitializeWidget routes to SetupProducts
		/// (compared case-insensitively), and IsCheckoutEnabled reads as true. If there is no
		/// application or no checkout, the whole block is skipped.
		/// </summary>
		protected override void AMSetupControls()
		{
			base.AMSetupControls();

			var application = IApplicationService.CurrentApplication;
			if (application?.Checkout != null && string.Equals(ApplicationItem.WidgetId, "9C2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase) &&
				this[IsCheckoutEnabledProperty].DBBool())
			{
				// for now, remove info button because i'm not sure we will allow the shopping cart with items bought by user, where do we show it?
				AMActionBar.NotDestroyed(a => a.RemoveInfoButton());
				Actions.RegisterAction(L.S["Cart"], () => ShowChild(application.Checkout), ActionIcon.None, ActionPriority.Normal);
			}
		}

		#region Discography

		/// <summary>
		/// Sets up a discography screen with list and cover-flow views, using Name and ImageId for
		/// the cover flow. DefaultView becomes 5 when the Weergave property is "2" and 0 for any
		/// other value, including null.
		/// </summary>
		private static void SetupDiscography(ApplicationItem applicationItem)
		{
			Arg.NotNull(nameof(applicationItem), applicationItem);

			applicationItem
				.AddPropertyIfNotAlreadyPresent(ItemTemplateProperty, TemplateResources.DiscographyListItem, true)
				.AddProperty(CoverFlowEnabledProperty, true)
				.AddProperty(ListViewEnabledProperty, true)
				.AddProperty(DefaultViewProperty, applicationItem["Weergave"] == "2" ? 5 : 0) //5 is filmstrip mode
				.AddProperty(CoverFlowTitleFieldProperty, "Name")
				.AddProperty(CoverFlowImageFieldProperty, "ImageId")
				.AddProperty(DataTableIdProperty, "FB28102E-FBD6-E111-BE16-00155D130A1E")
				.AddProperty(UseLocalCMSListProperty, true);

			// Finds the child by the Widget name Discografie, compared case-insensitively, instead
			// of by controller type as the other setups do; the created child copies the parent's
			// Widget value.
			ApplicationItem detailListView =
				applicationItem.Children
					.FirstOrDefault(child => string.Equals(child.Widget, "Discografie", StringComparison.OrdinalIgnoreCase));

			if (detailListView == null)
			{
				detailListView = applicationItem.CreateChild(applicationItem.Caption, Widget.FindView("Discografie"));

				// The filter keeps rows whose Category__id equals the {data:Id} placeholder, and
				// DiscNumber supplies the headers. The IsTrackList argument makes
				// PreInitializeWidget leave this child alone and makes OnWidgetStart offer Buy.
				detailListView
					.AddProperty(ItemTemplateProperty, TemplateResources.DiscographyTrackListItem)
					.AddProperty(FilterExpressionProperty, "Category__id == \"{data:Id}\"")
					.AddProperty(HeaderFieldProperty, "DiscNumber")
					.AddProperty(ShowParentItemInHeaderProperty, true)
					.AddArgument(UseParentThemingProperty, true)
					.AddArgument("DisableRelationalFilters", true)
					.AddArgument(IsTrackListArgument, true);

				detailListView.Widget				= applicationItem.Widget;
				// Because this is the discography WidgetId, PreInitializeWidget enters the
				// discography branch for this child, where the IsTrackList check stops the setup.
				detailListView.WidgetId				= "782C102E-FBD6-E111-BE16-00155D130A1E";
				detailListView.IsClientOnly			= false;
				detailListView.IsDataSource			= true;
				// When an item is selected, the script passes the screen's data list and the
				// selected item to playtracklist.
				detailListView.Script				= "screen.selectItem => app.playtracklist(screen.datalist, screen.selecteditem)";
			}

			// Runs for an existing child as well as a new one, so a track list found by the search
			// above also gets this data table.
			detailListView.AddProperty(DataTableIdProperty, "FC28102E-FBD6-E111-BE16-00155D130A1E");
		}

		#endregion


		#region FAQ

		/// <summary>
		/// Sets up a FAQ list whose header featured items follow ShowContentInHeader and include
		/// only entries with a non-empty ImageId. The search bar is on unless ShowSearchBar says
		/// otherwise, because a null or empty value counts as "true".
		/// </summary>
		private static void SetupFaq(ApplicationItem applicationItem)
		{
			Arg.NotNull(nameof(applicationItem), applicationItem);

			applicationItem
				.AddPropertyIfNotAlreadyPresent(ItemTemplateProperty, TemplateResources.FAQListItem, true)
				.AddProperty(EnableFeaturedItemsProperty, applicationItem["ShowContentInHeader"])
				.AddProperty(FeaturedItemsFilterProperty, "ImageId != \"\"")
				.AddProperty(FeaturedItemsTemplateProperty, TemplateResources.PelveDorCMSFeaturedItems)
				.AddProperty(UseLocalCMSListProperty, true);

			if (applicationItem["ShowSearchBar"].OrWhenNullOrEmpty("true").DBBool())
			{
				applicationItem.AddPropertyIfNotAlreadyPresent(SearchFieldsProperty, "name||description", false);
			}

			// The detail child is matched by the LijstDetail controller type; if one already
			// exists, none of its properties are changed.
			ApplicationItem detailListView =
				applicationItem.Children
					.FirstOrDefault(child => child.ControllerType == Widget.FindView("LijstDetail"));

			if (detailListView == null)
			{
				// Unlike the other setups, this creates the detail child with an empty caption.
				// Sharing follows the parent's Share property and sends the name and description
				// on two lines.
				detailListView = applicationItem.CreateChild(string.Empty, Widget.FindView("LijstDetail"));

				detailListView
					.AddPropertyIfNotAlreadyPresent("template", TemplateResources.FAQDetailItem, true)
					.AddProperty(IsSharingEnabledProperty, applicationItem["Share"])
					.AddProperty("ShareTemplate", "{data:name}\r\n{data:description}")

					.AddArgument(UseParentThemingProperty, true);

				detailListView.Widget				= "LijstDetail";
				detailListView.WidgetId				= "C6780B44-BA46-48A3-9FBE-D5221947F097";
				detailListView.IsClientOnly			= false;
				detailListView.IsDataSource			= true;
			}
		}

		#endregion

		#region People

		/// <summary>
		/// Sets up a people list with the same featured-item and search rules as SetupFaq. The list
		/// template comes from the item's own ItemTemplate and the detail template from its
		/// template property, each falling back to the people default when null or empty. Sharing
		/// sends the name together with the ImageId image.
		/// </summary>
		private static void SetupPeople(ApplicationItem applicationItem)
		{
			Arg.NotNull(nameof(applicationItem), applicationItem);

			applicationItem
				.AddPropertyIfNotAlreadyPresent(ItemTemplateProperty, applicationItem[ItemTemplateProperty].OrWhenNullOrEmpty(TemplateResources.PeopleListItem), true)
				.AddProperty(EnableFeaturedItemsProperty, applicationItem["ShowContentInHeader"])
				.AddProperty(FeaturedItemsFilterProperty, "ImageId != \"\"")
				.AddProperty(FeaturedItemsTemplateProperty, TemplateResources.PelveDorCMSFeaturedItems)
				.AddProperty(UseLocalCMSListProperty, true);

			if (applicationItem["ShowSearchBar"].OrWhenNullOrEmpty("true").DBBool())
			{
				applicationItem.AddPropertyIfNotAlreadyPresent(SearchFieldsProperty, "name||description", false);
			}

			ApplicationItem detailListView = 
				applicationItem.Children
				               .FirstOrDefault(child => child.ControllerType == Widget.FindView("LijstDetail"));

			if (detailListView == null)
			{
				detailListView = applicationItem.CreateChild(applicationItem.Caption, Widget.FindView("LijstDetail"));

				detailListView
					.AddPropertyIfNotAlreadyPresent("template", applicationItem["template"].OrWhenNullOrEmpty(TemplateResources.PeopleDetailItem), true)
					.AddProperty(IsSharingEnabledProperty, applicationItem["Share"])
					.AddProperty("ShareTemplate", "{data:name}")
					.AddProperty("ShareImageField", "ImageId")

					.AddArgument(UseParentThemingProperty, true);

				detailListView.Widget				= "LijstDetail";
				detailListView.WidgetId				= "C6780B44-BA46-48A3-9FBE-D5221947F097";
				detailListView.IsClientOnly			= false;
				detailListView.IsDataSource			= true;
			}
		}

		#endregion

		#region Locaties

		/// <summary>
		/// Sets up a locations list with list and map views: pins come from LocatieType.ImageId,
		/// headers from LocatieType.Name, and clustering is on. DefaultView is set to 1 only when
		/// no value is already present.
		/// </summary>
		private static void SetupLocations(ApplicationItem applicationItem)
		{
			applicationItem
				.AddPropertyIfNotAlreadyPresent(ItemTemplateProperty, TemplateResources.PoiListItem, true)
				.AddProperty(ListViewEnabledProperty, true)
				.AddProperty(MapViewEnabledProperty, true)
				.AddPropertyIfNotAlreadyPresent(DefaultViewProperty, 1, false)
				.AddProperty(HeaderFieldProperty, "LocatieType.Name")
				.AddProperty(MapViewPinFieldProperty, "LocatieType.ImageId")
				.AddProperty(GroupAlphabeticallyProperty, false)
				.AddProperty("EnableClustering", true)
				.AddProperty(DataTableIdProperty, "E628102E-FBD6-E111-BE16-00155D130A1E")
				.AddProperty(UseLocalCMSListProperty, true);

			// Search fields are added only when the item's CMS list of location types has a Count
			// above 1; a Count of 1, or no such list, means no search. ShowSearchBar is not
			// consulted here.
			var cmsList =
				IApplicationService.CurrentApplication
					.GetCmsLists(applicationItem.Id)
					.FirstOrDefault(c => c.CmsListTypeId == Environment.CmsTypes.LocatieTypes);

			if (cmsList != null && cmsList.Count > 1)
			{
				applicationItem
					.AddProperty(SearchFieldsProperty, "Name")
					.AddProperty(SearchLookupFieldsProperty, "LocatieType.Name");
			}

			ApplicationItem detailListView =
				applicationItem.Children
							   .FirstOrDefault(child => child.ControllerType == Widget.FindView("LijstDetail"));

			if (detailListView == null)
			{
				detailListView = applicationItem.CreateChild(applicationItem.Caption, Widget.FindView("LijstDetail"));

				// The detail screen offers navigation using the lat and long fields, and shares
				// the name and adres on two lines.
				detailListView
					.AddPropertyIfNotAlreadyPresent("template", TemplateResources.PoiDetail, true)
					.AddProperty(IsSharingEnabledProperty, applicationItem["Share"])
					.AddProperty("ShareTemplate", "{data:name}\r\n{data:adres}")
					.AddProperty("IsNavigateToLocationEnabled", true)
					.AddProperty("LatitudeField", "lat")
					.AddProperty("LongitudeField", "long")

					.AddArgument(UseParentThemingProperty, true);

				detailListView.Widget			= "LijstDetail";
				detailListView.WidgetId			= "C6780B44-BA46-48A3-9FBE-D5221947F097";
				detailListView.IsClientOnly		= false;
				detailListView.IsDataSource		= true;
			}
		}

		#endregion

		#region Products

		/// <summary>
		/// Sets up a product list in which ListLayout and DetailLayout, when non-empty, replace the
		/// default list and detail templates. IsCheckoutEnabled is copied only onto a newly created
		/// detail child, so this step never updates an existing one.
		/// </summary>
		private static void SetupProducts(ApplicationItem applicationItem)
		{
			Arg.NotNull(nameof(applicationItem), applicationItem);

			applicationItem
				.AddPropertyIfNotAlreadyPresent(ItemTemplateProperty, applicationItem["ListLayout"].OrWhenNullOrEmpty(TemplateResources.ProductsListItem), true)
				.AddProperty(EnableFeaturedItemsProperty, applicationItem["ShowContentInHeader"])
				.AddProperty(FeaturedItemsFilterProperty, "ImageId != \"\"")
				.AddProperty(FeaturedItemsTemplateProperty, TemplateResources.PelveDorCMSFeaturedItems)
				.AddProperty(UseLocalCMSListProperty, true);

			if (applicationItem["ShowSearchBar"].OrWhenNullOrEmpty("true").DBBool())
			{
				applicationItem.AddPropertyIfNotAlreadyPresent(SearchFieldsProperty, "name||description", false);
			}

			ApplicationItem detailListView =
				applicationItem.Children
				               .FirstOrDefault(child => child.ControllerType == Widget.FindView("LijstDetail"));

			if (detailListView == null)
			{
				detailListView = applicationItem.CreateChild(applicationItem.Caption, Widget.FindView("LijstDetail"));

				detailListView
					.AddPropertyIfNotAlreadyPresent("template", applicationItem["DetailLayout"].OrWhenNullOrEmpty(TemplateResources.ProductsDetailItem), true)
					.AddProperty(IsSharingEnabledProperty, applicationItem["Share"])
					.AddProperty(IsCheckoutEnabledProperty, applicationItem[IsCheckoutEnabledProperty])
					.AddProperty("ShareTemplate", "{data:name}")
					.AddProperty("ShareImageField", "ImageId")

					.AddArgument(UseParentThemingProperty, true);

				detailListView.Widget				= "LijstDetail";
				detailListView.WidgetId				= "C6780B44-BA46-48A3-9FBE-D5221947F097";
				detailListView.IsClientOnly			= false;
				detailListView.IsDataSource			= true;
			}
		}

		#endregion

		#region Urls

		/// <summary>
		/// Sets up a link list whose detail is a WebPage loading the entry's {data:url}, with
		/// PrevNextButtons and CanOpenExternal passed on from the parent. Search covers only the
		/// name, and this child's IsDataSource is left untouched.
		/// </summary>
		private static void SetupUrls(ApplicationItem applicationItem)
		{
			applicationItem
				.AddPropertyIfNotAlreadyPresent(ItemTemplateProperty, TemplateResources.DefaultListItem, true)
				.AddProperty(UseLocalCMSListProperty, true);

			if (applicationItem["ShowSearchBar"].OrWhenNullOrEmpty("true").DBBool())
			{
				applicationItem.AddPropertyIfNotAlreadyPresent(SearchFieldsProperty, "name", false);
			}

			ApplicationItem detailWebPage =
				applicationItem.Children
							   .FirstOrDefault(child => child.ControllerType == Widget.FindView("WebPage"));

			if (detailWebPage == null)
			{
				detailWebPage = applicationItem.CreateChild(applicationItem.Caption, Widget.FindView("WebPage"));

				detailWebPage
					.AddProperty("url", "{data:url}")
					.AddProperty("PrevNextButtons", applicationItem["PrevNextButtons"])
					.AddProperty("CanOpenExternal", applicationItem["CanOpenExternal"])
					
					.AddArgument(UseParentThemingProperty, true);

				detailWebPage.Widget				= "WebPage";
				detailWebPage.WidgetId				= "D131487F-A7D0-4F9A-A5DE-9E1D030036C6";
				detailWebPage.IsClientOnly			= false;
			}
		}

		#endregion
		#region Pdf
		/// <summary>
		/// Sets up a PDF list whose PDFViewer detail receives the entry's DocumentId. Unlike the
		/// other routines, it does not set UseLocalCMSList, and it marks the child IsDataSource
		/// false.
		/// </summary>
		private static void SetupPdf(ApplicationItem applicationItem)
		{		
			if (applicationItem["ShowSearchBar"].OrWhenNullOrEmpty("true").DBBool())
			{
				applicationItem.AddPropertyIfNotAlreadyPresent(SearchFieldsProperty, "name||description", false);
			}

			applicationItem.AddPropertyIfNotAlreadyPresent(ItemTemplateProperty, TemplateResources.PdfListItem, true);

			ApplicationItem detailPdf =
				applicationItem.Children
							   .FirstOrDefault(child => child.ControllerType == Widget.FindView("PDFViewer"));

			if (detailPdf == null)
			{
				detailPdf = applicationItem.CreateChild(applicationItem.Caption, Widget.FindView("PDFViewer"));

				detailPdf
					.AddProperty("DocumentId", "{data:DocumentId}")					
					
					.AddArgument(UseParentThemingProperty, true);

				detailPdf.Widget = "PDFViewer";
				detailPdf.WidgetId = "ba943634-7612-4fac-92f4-c47f1649007a";
				detailPdf.IsClientOnly = false;
				detailPdf.IsDataSource = false;
			}
		}
		#endregion

		/// <summary>
		/// Routes an item to exactly one setup by its WidgetId, compared case-insensitively; an id
		/// that matches no branch leaves the item unchanged. Every setup looks for its detail child
		/// first, so calling this again does not add a second child.
		/// </summary>
		[Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			Arg.NotNull(nameof(applicationItem), applicationItem);

			if (string.Equals(applicationItem.WidgetId, "782C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase))
			{
				// The track-list child shares this WidgetId but has IsTrackList set to true, so it
				// falls through without any setup.
				if (!applicationItem.GetArgument(IsTrackListArgument, false))
				{
					SetupDiscography(applicationItem);
					return;
				}
			}
			else if (string.Equals(applicationItem.WidgetId, "7F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase))
			{
				SetupFaq(applicationItem);
				return;
			}
			else if (string.Equals(applicationItem.WidgetId, "942C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase))
			{
				SetupLocations(applicationItem);
				return;
			}
			else if (string.Equals(applicationItem.WidgetId, "992C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase))
			{
				SetupPeople(applicationItem);
				return;
			}
			else if (string.Equals(applicationItem.WidgetId, "9C2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase))
			{
				SetupProducts(applicationItem);
				return;
			}
			else if (string.Equals(applicationItem.WidgetId, "902C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase) ||
				string.Equals(applicationItem.WidgetId, "902C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase))
			{
				SetupUrls(applicationItem);
				return;
			}
			else if (string.Equals(applicationItem.WidgetId, "b3e4043d-3000-4d70-95f8-476b03901f76", StringComparison.OrdinalIgnoreCase))
			{
				SetupPdf(applicationItem);
				return;
			}
		}
        
	}
}
