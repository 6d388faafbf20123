/*
 * Prepares the application items for several content-list widgets and adds page actions once a
 * widget is running. The static PreInitializeWidget picks a populate helper by the item's widget
 * id. Each helper writes list-template and layout values onto the parent item. It then finds or
 * creates one child item that acts as the detail or data source, so repeated calls do not add
 * duplicate children. The instance overrides run later on the live activity: one adds an Open
 * action for local CMS lists, the other a Checkout action. Both read flags that the helpers copied
 * onto the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvedor.Resources;

namespace Pelvedor
{
    /// <summary>
    /// Each attribute ties one data-provider name to this activity class.
    /// </summary>
    [DataProvider("Personen")]
    [DataProvider("Discografie")]
    [DataProvider("Producten")]
    [DataProvider("FAQ")]
    [DataProvider("Locaties")]
    [DataProvider("PDF")]
    [DataProvider("Link")]
    internal sealed class CreateApplicationActivity : WidgetActivity
    {
        /// <summary>
        /// Set to true on the discography track-list child created in
        /// PopulateDiscographyApplicationItem.
        /// </summary>
        internal const string IsTrackListProperty = "IsTrackList";

        /// <summary>
        /// Read as a boolean by OnCreateWidget and copied from the parent onto the products child,
        /// so the checkout flag follows the item tree.
        /// </summary>
        internal const string IsCheckoutEnabledKey = "IsCheckoutEnabled";
        /// <summary>
        /// LoginActivity reads this key from itself and copies it onto the sign-in child item.
        /// </summary>
        internal const string CmsListDetailTemplateProperty = "DetailTemplate";
        /// <summary>
        /// Marks items whose list is served locally. PreInitializeWidget skips discography
        /// population when it is true, OnWidgetStarted adds an Open action when it is true, and the
        /// discography child is created with it set.
        /// </summary>
        internal const string UseLocalCmsListEnabledKey = "UseLocalCMSList";

        public CreateApplicationActivity()
        {
        }

        /// <summary>
        /// Xamarin.Android constructor the runtime uses when it wraps an existing Java-side
        /// instance.
        /// </summary>
        public CreateApplicationActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void OnWidgetStarted()
        {
            // The base start runs first, because ApplicationItem and PageController are used
            // below.
            base.OnWidgetStarted();

            // The flag defaults to false, so items that lack the key get no Open action.
            if (ApplicationItem.GetValue<bool>(CreateApplicationActivity.UseLocalCmsListEnabledKey, false))
            {
                // The detail property wins. The page property is only used when the detail lookup
                // returns null.
                var url = PageController.GetValue(ApplicationItem.DetailProperty) ?? PageController.GetValue(ApplicationItem.PageProperty);
                var applicationId = url.GetVariable();
                // AddOpenAction is passed as the callback for the id taken from the URL.
                StringUtility.IfValid(applicationId, this.AddOpenAction);
            }
        }

        protected override void OnCreateWidget()
        {
            // The checkout action goes in after the base widget is created, so the action bar it
            // clears already exists.
            base.OnCreateWidget();
            var applicaiton = ServiceConnectionResolver.Instance;
            if (applicaiton != null)
            {
                if (applicaiton.Checkout != null)
                {
                    if (string.Equals(ApplicationItem.WidgetId, WidgetIdUtility.Pelvedor_Checkout, StringComparison.OrdinalIgnoreCase))
                    {
                        // All of these must hold before the action is added: the resolver instance
                        // exists, its Checkout is non-null, the widget id is the checkout id, and
                        // IsCheckoutEnabled reads true. If any one fails, the action bar is left
                        // as the base class built it.
                        if (this[CreateApplicationActivity.IsCheckoutEnabledKey].ToBoolean())
                        {
                            // Existing action-bar entries are cleared first, so Checkout is added
                            // to an empty bar.
                            this.AMActionBar.NotDestroyed(actionBar => actionBar.Clear());
                            // The lambda captures the resolver's Checkout object and hands it to
                            // StartCheckout with true when the action fires.
                            this.PageController.AddAction(CustomResources.Checkout, () => this.StartCheckout(applicaiton.Checkout, true), Pelvedor.ActionIcon.None, Pelvedor.ActionPriority.Normal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an item's child tree before its widget exists. It compares the widget id
        /// case-insensitively against each known id, and the first match wins. Ids that match
        /// nothing leave the item unchanged. A null item throws before any comparison runs.
        /// </summary>
        public static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            applicationItem.ThrowIfNull(ControllerResources.applicationItem);

            if (string.Equals(applicationItem.WidgetId, WidgetIdUtility.Pelvedor_CMSListDiscography, StringComparison.OrdinalIgnoreCase))
            {
                // Discography population only runs when the local-list flag is false or missing.
                if (applicationItem.GetValue<bool>(CreateApplicationActivity.UseLocalCmsListEnabledKey, false) == false)
                {
                    PopulateDiscographyApplicationItem(applicationItem);
                }
            }
            else if (string.Equals(applicationItem.WidgetId, WidgetIdUtility.Pelvedor_CMSListFAQ, StringComparison.OrdinalIgnoreCase))
            {
                PopulateFAQApplicationItem(applicationItem);
            }
            else if (string.Equals(applicationItem.WidgetId, WidgetIdUtility.Pelvedor_CMSListLocation, StringComparison.OrdinalIgnoreCase))
            {
                PopulateLocationApplicationItem(applicationItem);
            }
            else if (string.Equals(applicationItem.WidgetId, WidgetIdUtility.Pelvedor_CMSListPeople, StringComparison.OrdinalIgnoreCase))
            {
                PopulatePeopleApplicationItem(applicationItem);
            }
            else if (string.Equals(applicationItem.WidgetId, WidgetIdUtility.Pelvedor_Checkout, StringComparison.OrdinalIgnoreCase))
            {
                PopulateProductsApplicationItem(applicationItem);
            }
            else if (string.Equals(applicationItem.WidgetId, WidgetIdUtility.Pelvedor_CMSFeaturedItems, StringComparison.OrdinalIgnoreCase) || string.Equals(applicationItem.WidgetId, WidgetIdUtility.Pelvedor_CMSFeaturedItems, StringComparison.OrdinalIgnoreCase))
            {
                PopulateMoreApplicationItem(applicationItem);
            }
            else if (string.Equals(applicationItem.WidgetId, WidgetIdUtility.Pelvedor_FileStore, StringComparison.OrdinalIgnoreCase))
            {
                PopulateFilesApplicationItem(applicationItem);
            }
        }

        /// <summary>
        /// The captured url is opened through NavigationUtility with fixed option flags. The action
        /// goes under TemplateConstants.OpenActionId at normal priority.
        /// </summary>
        private void AddOpenAction(string url)
        {
            this.PageController.AddAction(TemplateConstants.OpenActionId, Pelvedor.ActionIcon.None, () => NavigationUtility.OpenUrl(url, null, false, true, true, false, false, true, null), CustomResources.Open, Pelvedor.ActionPriority.Normal);
        }

        private static void PopulatePeopleApplicationItem(ApplicationItem applicationItem)
        {
            applicationItem.ThrowIfNull(ControllerResources.applicationItem);

            // A template already on the item is kept through IfEmpty. The people list template is
            // only the fallback. Layout is copied from the CMS layout value.
            var popPeopleListTemplate = applicationItem.SetValue(GeneralProperty.Template, applicationItem[GeneralProperty.Template].IfEmpty(TemplateResources.PeopleListItem), true)
                .SetValue(GeneralProperty.Layout, applicationItem[GeneralProperty.CmsLayout])
                .SetValue(GeneralProperty.ListStyle, TemplateConstants.CardListStyle)
                .SetValue(TemplateProperty.items.SetView, TemplateResources.PelveDorCMSFeaturedItems)
                .SetValue(GeneralProperty.IsClickable, true);

            // A missing tablet flag is replaced by FalseValue before ToBoolean, so empty means no
            // split view.
            if (applicationItem[GeneralProperty.IsTabletLayout].IfEmpty(TemplateConstants.FalseValue).ToBoolean())
            {
                var namePeopleList = applicationItem.SetValue(GeneralProperty.SplitLayout, WidgetResources.SplitView, false);
            }

            // Any existing child whose controller type resolves to DataSource is reused. A new
            // child is only built when none is found.
            var popPeopleDetail = applicationItem.Children.FirstOrDefault(x => x.ControllerType == ControllerTypeResolver.Resolve(ControllerResources.DataSource));
            if (popPeopleDetail == null)
            {
                // The new detail child takes the parent's caption and key. Its detail template is
                // the parent's items attribute when set, otherwise the people detail template.
                popPeopleDetail = applicationItem.CreateApplicationItem(applicationItem.Caption, ControllerTypeResolver.Resolve(ControllerResources.DataSource), new KeyValuePair<string, string>[0])
                    .SetValue(TemplateProperty.items.Attribute, applicationItem[TemplateProperty.items.Attribute].IfEmpty(TemplateResources.PeopleDetailItem), true)
                    .SetValue(TemplateProperty.items.Key, applicationItem[GeneralProperty.Key])
                    .SetValue(TemplateProperty.items.WidgetPadId, TemplateConstants.DetailItem)
                    .SetValue(TemplateProperty.items.Style, TemplateConstants.ListItemStyle);
                popPeopleDetail.Widget = ControllerResources.DataSource;
                popPeopleDetail.WidgetId = WidgetIdUtility.Pelvedor_DataSource;
                popPeopleDetail.IsClientOnly = false;
                popPeopleDetail.IsDataSource = true;
            }
        }

        private static void PopulateDiscographyApplicationItem(ApplicationItem applicationItem)
        {
            applicationItem.ThrowIfNull(ControllerResources.applicationItem);

            // The discography list template is set unconditionally, unlike the people list, which
            // keeps an existing template.
            var discographyListItemTemplate = applicationItem.SetValue(GeneralProperty.Template, TemplateResources.DiscographyListItem, true)
                .SetValue(GeneralProperty.SortList, true)
                .SetValue(GeneralProperty.ShowImages, true)
                .SetValue(GeneralProperty.LayoutRows, applicationItem[GeneralProperty.LayoutColumns] == "3" ? 5 : 0)
                .SetValue(GeneralProperty.ItemLayout, TemplateConstants.GridLayout)
                .SetValue(GeneralProperty.ItemStyle, TemplateConstants.ListItemStyle)
                .SetValue(GeneralProperty.ViewType, WidgetResources.ListView)
                .SetValue(GeneralProperty.IsClickable, true);

            // Here the child is found by its Widget name matching LocalDataSource
            // case-insensitively, not by controller type as the other helpers do.
            var discographyListTemplate = applicationItem.Children.FirstOrDefault(x => string.Equals(x.Widget, ControllerResources.LocalDataSource, StringComparison.OrdinalIgnoreCase));
            if (discographyListTemplate == null)
            {
                // The track-list child carries the same discography widget id as its parent and
                // has the local-list flag set. It also uses the parent's Widget value and a
                // dedicated data-source script.
                discographyListTemplate = applicationItem.CreateApplicationItem(applicationItem.Caption, ControllerTypeResolver.Resolve(ControllerResources.LocalDataSource), new KeyValuePair<string, string>[0])
                    .SetValue(GeneralProperty.Template, TemplateResources.DiscographyTrackListItem)
                    .SetValue(TemplateProperty.items.PadId, TemplateConstants.DiscographyList)
                    .SetValue(TemplateProperty.items.Index, TemplateConstants.DiscographyIndex)
                    .SetValue(GeneralProperty.ShowIndex, true)
                    .SetProperty(CreateApplicationActivity.IsTrackListProperty, true)
                    .SetProperty(CreateApplicationActivity.UseLocalCmsListEnabledKey, true);
                discographyListTemplate.Widget = applicationItem.Widget;
                discographyListTemplate.WidgetId = WidgetIdUtility.Pelvedor_CMSListDiscography;
                discographyListTemplate.IsClientOnly = false;
                discographyListTemplate.IsDataSource = true;
                discographyListTemplate.Script = ApplicationTreeBuilderConstants.PelvedorDiscograhyDataSource;
            }

            // TrackListView is applied to the child whether it was just created or already
            // existed.
            var trackListTemplate = discographyListTemplate.SetValue(GeneralProperty.ViewType, WidgetResources.TrackListView);
        }

        private static void PopulateFAQApplicationItem(ApplicationItem applicationItem)
        {
            applicationItem.ThrowIfNull(ControllerResources.applicationItem);

            // The FAQ list template is written unconditionally. Layout follows the parent's CMS
            // layout value.
            var faqListTemplate = applicationItem.SetValue(GeneralProperty.Template, TemplateResources.FAQListItem, true)
                .SetValue(GeneralProperty.Layout, applicationItem[GeneralProperty.CmsLayout])
                .SetValue(GeneralProperty.ListStyle, TemplateConstants.CardListStyle)
                .SetValue(TemplateProperty.items.SetView, TemplateResources.PelveDorCMSFeaturedItems)
                .SetValue(GeneralProperty.IsClickable, true);

            if (applicationItem[GeneralProperty.IsTabletLayout].IfEmpty(TemplateConstants.FalseValue).ToBoolean())
            {
                var faqList = applicationItem.SetValue(GeneralProperty.SplitLayout, WidgetResources.SplitView, false);
            }

            var faqDetailApplicationItem = applicationItem.Children.FirstOrDefault(x => x.ControllerType == ControllerTypeResolver.Resolve(ControllerResources.DataSource));
            if (faqDetailApplicationItem == null)
            {
                // The FAQ detail child gets an empty caption, where the other helpers pass the
                // parent's caption.
                faqDetailApplicationItem = applicationItem.CreateApplicationItem(string.Empty, ControllerTypeResolver.Resolve(ControllerResources.DataSource), new KeyValuePair<string, string>[0])
                    .SetValue(TemplateProperty.items.Attribute, TemplateResources.FAQDetailItem, true)
                    .SetValue(TemplateProperty.items.Key, applicationItem[GeneralProperty.Key])
                    .SetValue(TemplateProperty.items.WidgetPadId, TemplateConstants.FAQDetailItem);
                faqDetailApplicationItem.Widget = ControllerResources.DataSource;
                faqDetailApplicationItem.WidgetId = WidgetIdUtility.Pelvedor_DataSource;
                faqDetailApplicationItem.IsClientOnly = false;
                faqDetailApplicationItem.IsDataSource = true;
            }
        }

        private static void PopulateLocationApplicationItem(ApplicationItem applicationItem)
        {
            // The location list is configured as a grid view with images and distance shown.
            var locationListItemTemplate = applicationItem.SetValue(GeneralProperty.Template, TemplateResources.PoiListItem, true)
                .SetValue(GeneralProperty.ShowImages, true)
                .SetValue(GeneralProperty.ShowDistance, true)
                .SetValue(GeneralProperty.LayoutRows, 1, false)
                .SetValue(TemplateProperty.items.Index, TemplateConstants.PoiIndex)
                .SetValue(GeneralProperty.Orientation, TemplateConstants.Vertical)
                .SetValue(GeneralProperty.Vertical, false)
                .SetValue(GeneralProperty.Miniaturenavigation, false)
                .SetValue("v11", true)
                .SetValue(GeneralProperty.ViewType, WidgetResources.GridView)
                .SetValue(GeneralProperty.IsClickable, true);

            // Only the first placement of the location-list type counts. No placement at all
            // leaves the layout unsplit.
            var featuredItemPlacement = ServiceConnectionResolver.Instance.GetFeaturedItemPlacements(applicationItem.Id)
                .FirstOrDefault(x => x.CmsListTypeId == CmsListType.LocationList);
            if (featuredItemPlacement != null)
            {
                // The split grid is only applied when that placement's Count is above 1. For
                // example, Count 1 keeps a single list, while Count 2 or more adds the grid split
                // with the POI index rows.
                if (featuredItemPlacement.Count > 1)
                {
                    var locationGrid = applicationItem.SetValue(GeneralProperty.SplitLayout, TemplateConstants.GridLayout)
                        .SetValue(GeneralProperty.SplitLayoutRows, TemplateConstants.PoiIndex);
                }
            }

            var locationListTemplate = applicationItem.Children.FirstOrDefault(x => x.ControllerType == ControllerTypeResolver.Resolve(ControllerResources.DataSource));
            if (locationListTemplate == null)
            {
                // The POI detail child gets distance-tracking values: the key
                // "trackingDistanceInMeter" set to the string "40", and the default tracking
                // interval.
                locationListTemplate = applicationItem.CreateApplicationItem(applicationItem.Caption, ControllerTypeResolver.Resolve(ControllerResources.DataSource), new KeyValuePair<string, string>[0])
                    .SetValue(TemplateProperty.items.Attribute, TemplateResources.PoiDetail, true)
                    .SetValue(TemplateProperty.items.Key, applicationItem[GeneralProperty.Key])
                    .SetValue(TemplateProperty.items.WidgetPadId, TemplateConstants.PoiDetail)
                    .SetValue("v1_1218883538", true)
                    .SetValue("trackingDistanceInMeter", "40")
                    .SetValue(GeneralProperty.TrackingInterval, TemplateConstants.DefaultTrackingInterval);
                locationListTemplate.Widget = ControllerResources.DataSource;
                locationListTemplate.WidgetId = WidgetIdUtility.Pelvedor_DataSource;
                locationListTemplate.IsClientOnly = false;
                locationListTemplate.IsDataSource = true;
            }
        }

        private static void PopulateProductsApplicationItem(ApplicationItem applicationItem)
        {
            applicationItem.ThrowIfNull(ControllerResources.applicationItem);

            // Both the list and detail templates can be overridden by the checkout ListTemplate
            // and DetailTemplate values on the parent. The products templates apply only when
            // those values are empty.
            var productsListItemTemplate = applicationItem.SetValue(GeneralProperty.Template, applicationItem[TemplateProperty.checkout.ListTemplate].IfEmpty(TemplateResources.ProductsListItem), true)
                .SetValue(GeneralProperty.Layout, applicationItem[GeneralProperty.CmsLayout])
                .SetValue(GeneralProperty.ListStyle, TemplateConstants.CardListStyle)
                .SetValue(TemplateProperty.items.SetView, TemplateResources.PelveDorCMSFeaturedItems)
                .SetValue(GeneralProperty.IsClickable, true);

            if (applicationItem[GeneralProperty.IsTabletLayout].IfEmpty(TemplateConstants.FalseValue).ToBoolean())
            {
                var productName = applicationItem.SetValue(GeneralProperty.SplitLayout, WidgetResources.SplitView, false);
            }

            var productsListTemplate = applicationItem.Children.FirstOrDefault(x => x.ControllerType == ControllerTypeResolver.Resolve(ControllerResources.DataSource));
            if (productsListTemplate == null)
            {
                // The checkout flag is copied from the parent so that OnCreateWidget can read it
                // later.
                productsListTemplate = applicationItem.CreateApplicationItem(applicationItem.Caption, ControllerTypeResolver.Resolve(ControllerResources.DataSource), new KeyValuePair<string, string>[0])
                    .SetValue(TemplateProperty.items.Attribute, applicationItem[TemplateProperty.checkout.DetailTemplate].IfEmpty(TemplateResources.ProductsDetailItem), true)
                    .SetValue(TemplateProperty.items.Key, applicationItem[GeneralProperty.Key])
                    .SetValue(CreateApplicationActivity.IsCheckoutEnabledKey, applicationItem[CreateApplicationActivity.IsCheckoutEnabledKey])
                    .SetValue(TemplateProperty.items.WidgetPadId, TemplateConstants.DetailItem)
                    .SetValue(TemplateProperty.items.Style, TemplateConstants.ListItemStyle);
                productsListTemplate.Widget = ControllerResources.DataSource;
                productsListTemplate.WidgetId = WidgetIdUtility.Pelvedor_DataSource;
                productsListTemplate.IsClientOnly = false;
                productsListTemplate.IsDataSource = true;
            }
        }

        private static void PopulateMoreApplicationItem(ApplicationItem applicationItem)
        {
            // The featured-items item always gets the default list template, with the
            // SplitViewDefault variant for tablets.
            var objMoreList = applicationItem.SetValue(GeneralProperty.Template, TemplateResources.DefaultListItem, true)
                .SetValue(GeneralProperty.IsClickable, true);

            if (applicationItem[GeneralProperty.IsTabletLayout].IfEmpty(TemplateConstants.FalseValue).ToBoolean())
            {
                var appItem = applicationItem.SetValue(GeneralProperty.SplitLayout, WidgetResources.SplitViewDefault, false);
            }

            // This helper looks for a DataSourceItem child, not a DataSource. It also never sets
            // IsDataSource on the child it creates.
            var objMoreDetailItem = applicationItem.Children.FirstOrDefault(x => x.ControllerType == ControllerTypeResolver.Resolve(ControllerResources.DataSourceItem));
            if (objMoreDetailItem == null)
            {
                // Title and subtitle attributes are copied from the parent onto the new detail
                // child.
                objMoreDetailItem = applicationItem.CreateApplicationItem(applicationItem.Caption, ControllerTypeResolver.Resolve(ControllerResources.DataSourceItem), new KeyValuePair<string, string>[0])
                    .SetValue(TemplateProperty.items.DetailAttribute, TemplateConstants.DefaultDetailItem)
                    .SetValue(TemplateProperty.items.TitleAttribute, applicationItem[TemplateProperty.items.TitleAttribute])
                    .SetValue(TemplateProperty.items.SubtitleAttribute, applicationItem[TemplateProperty.items.SubtitleAttribute]);
                objMoreDetailItem.Widget = ControllerResources.DataSourceItem;
                objMoreDetailItem.WidgetId = WidgetIdUtility.Pelvedor_DataSourceItem;
                objMoreDetailItem.IsClientOnly = false;
            }
        }

        /// <summary>
        /// The file store sets no list template on the parent. It only adds a tablet split and a
        /// PDF viewer child.
        /// </summary>
        private static void PopulateFilesApplicationItem(ApplicationItem applicationItem)
        {
            if (applicationItem[GeneralProperty.IsTabletLayout].IfEmpty(TemplateConstants.FalseValue).ToBoolean())
            {
                var fileName = applicationItem.SetValue(GeneralProperty.SplitLayout, WidgetResources.SplitView, false);
            }

            var filesListDataSourceItem = applicationItem.Children.FirstOrDefault(x => x.ControllerType == ControllerTypeResolver.Resolve(ControllerResources.PdfViewer));
            if (filesListDataSourceItem == null)
            {
                // The PDF viewer child is marked as not being a data source, unlike the other
                // helpers' children.
                filesListDataSourceItem = applicationItem.CreateApplicationItem(applicationItem.Caption, ControllerTypeResolver.Resolve(ControllerResources.PdfViewer), new KeyValuePair<string, string>[0])
                    .SetValue(TemplateProperty.items.OpenerTemplateId, ApplicationBundleUtility.TemplateIdPDFOpener);
                filesListDataSourceItem.Widget = ControllerResources.PdfViewer;
                filesListDataSourceItem.WidgetId = WidgetIdUtility.Pelvedor_PdfViewer;
                filesListDataSourceItem.IsClientOnly = false;
                filesListDataSourceItem.IsDataSource = false;
            }
        }
    }
}
