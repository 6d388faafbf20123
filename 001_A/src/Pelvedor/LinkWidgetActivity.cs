/*
 * Sets up and runs a list widget that serves several content kinds, chosen by widget id. The
 * static PreInitializeWidget compares the item's widget id without case and calls one
 * PreInitialize method. That method writes settings onto the AppItem and adds an inner controller
 * only when no child of that controller type exists yet, so repeated calls add no extra children.
 * At run time OnSetupComplete can add one page action per string in a section value.
 * OnSuccessfulCmsRetrieved can add a checkout action for the store widget id, testing the same key
 * that PreInitializeStore copies onto its inner controller.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Pelvedor.Resources;
using static Pelvedor.Language;

namespace Pelvedor
{
    [ClassTranslation("PDF")]
    [ClassTranslation("Producten")]
    [ClassTranslation("Locaties")]
    [ClassTranslation("FAQ")]
    [ClassTranslation("Personen")]
    [ClassTranslation("Link")]
    [ClassTranslation("Discografie")]
    internal sealed class LinkWidgetActivity : AMWidget
    {
        #region Extension Properties
        //--- Application Extensions ---//
        internal const string E_IsTrackList = "IsTrackList";
        internal const string E_IsCheckoutEnabled = "IsCheckoutEnabled";
        internal const string E_DetailTemplate = "DetailTemplate";
        internal const string E_UseLocalCMSList = "UseLocalCMSList";
        internal const string E_UseParentTheming = "UseParentTheming";
        #endregion

        public LinkWidgetActivity() { }
        /// <summary>
        /// The Android runtime calls this constructor when it wraps an existing Java instance; the
        /// handle and its ownership go straight to the base.
        /// </summary>
        public LinkWidgetActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnSetupComplete()
        {
            base.OnSetupComplete();
            // The extension defaults to false, so items without it get no track actions.
            // PreInitializeWidget checks this same key to skip discography set-up, and
            // PreInitializeDiscography passes it to A on its inner controller.
            if (ApplicationItem.GetExtension<bool>(StringTable.Get(287677), false))
            {
                var trackLinks = SectionController.GetValue(StringTable.Get(287700));
                // The second key is tried only when the first returns null; an empty but non-null
                // value from the first key is kept.
                if (trackLinks == null) trackLinks = SectionController.GetValue(StringTable.Get(287719));
                // Each string in the list becomes its own page action, so a value with three
                // entries gives three actions.
                Cast.ToStringList(trackLinks).ForEach(AddTrackListAction);
            }
        }

        protected override void OnSuccessfulCmsRetrieved()
        {
            base.OnSuccessfulCmsRetrieved();
            // Each condition must hold in turn: application info is present, checkout is
            // configured, the widget id equals one table entry ignoring case, and this widget's
            // value under one key converts to true. If any one fails, neither the cart icon nor
            // the action is added.
            var applicationInfo = ApplicationState.Current.Session.ApplicationInfo;
            if (applicationInfo != null)
            {
                if (applicationInfo.Checkout != null)
                {
                    // This widget id also routes an item to PreInitializeStore, which copies the
                    // key tested next onto its inner controller.
                    if (string.Equals(ApplicationItem.WidgetId, StringTable.Get(34212), StringComparison.OrdinalIgnoreCase))
                    {
                        if (Cast.ToBool(this[StringTable.Get(34285)]))
                        {
                            //--- Not destroyed ---//
                            AMActionBar.NotDestroyed(ab => ab.DisplayCartIcon());
                            // The lambda reads applicationInfo.Checkout when the action runs and
                            // passes it, with true, to CheckoutSection.
                            var button = SectionController.ExecutePageAction(IconResources.Icons[StringTable.Get(287742)], () => CheckoutSection(applicationInfo.Checkout, true), ActionIcon.None, ActionPriority.Normal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses new to hide the base's static method, so which version runs depends on the type
        /// named at the call site. Calls made through AMWidget still run the base version.
        /// </summary>
        public new static void PreInitializeWidget(AppItem applicationItem)
        {
            Assert.NotNull(StringTable.Get(106598), applicationItem);

            // Ids are compared without case and the first match wins; an id that matches none of
            // the branches leaves the item unchanged.
            if (string.Equals(applicationItem.WidgetId, StringTable.Get(287902), StringComparison.OrdinalIgnoreCase))
            {
                // Discography set-up is skipped when this extension is true.
                // PreInitializeDiscography gives its inner controller this same widget id and
                // passes this key to A.
                if (!applicationItem.GetExtension<bool>(StringTable.Get(287677), false))
                {
                    PreInitializeDiscography(applicationItem);
                }
            }
            else if (string.Equals(applicationItem.WidgetId, StringTable.Get(137736), StringComparison.OrdinalIgnoreCase)) { PreInitializeFaq(applicationItem); }
            else if (string.Equals(applicationItem.WidgetId, StringTable.Get(288831), StringComparison.OrdinalIgnoreCase)) { PreInitializePOI(applicationItem); }
            else if (string.Equals(applicationItem.WidgetId, StringTable.Get(288904), StringComparison.OrdinalIgnoreCase)) { PreInitializePeople(applicationItem); }
            else if (string.Equals(applicationItem.WidgetId, StringTable.Get(34212), StringComparison.OrdinalIgnoreCase)) { PreInitializeStore(applicationItem); }
            else if (string.Equals(applicationItem.WidgetId, StringTable.Get(137152), StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(applicationItem.WidgetId, StringTable.Get(137152), StringComparison.OrdinalIgnoreCase)) { PreInitializeLinkList(applicationItem); }
            else if (string.Equals(applicationItem.WidgetId, StringTable.Get(288977), StringComparison.OrdinalIgnoreCase)) { PreInitializePDF(applicationItem); }
        }

        /// <summary>
        /// Sets the discography list templates, then ensures one inner track-list page exists. The
        /// check looks at the child's controller type, so a child already present is reused and not
        /// duplicated.
        /// </summary>
        private static void PreInitializeDiscography(AppItem applicationItem)
        {
            Assert.NotNull(StringTable.Get(106598), applicationItem);

            var s = applicationItem
                .AT(StringTable.Get(17417), TemplateResources.DiscographyListItem, true)
                .AT(StringTable.Get(250765), true)
                .AT(StringTable.Get(250660), true);
            // When the item's value under one key equals one table entry, columns is 5. Any other
            // value, including a missing one, gives 0.
            var columns = applicationItem[StringTable.Get(87579)] == StringTable.Get(15786) ? 5 : 0;
            var listSettings = s
                .AT(StringTable.Get(250637), columns)
                .AT(StringTable.Get(277392), StringTable.Get(88753))
                .AT(StringTable.Get(277433), StringTable.Get(194308))
                .AT(StringTable.Get(118793), StringTable.Get(287751))
                .AT(StringTable.Get(118762), true);

            // The match uses the same Internationalize result that is passed to
            // CreateInnerController below, so a child made by an earlier call is found.
            var innerListItems = applicationItem.Children.FirstOrDefault(item => item.ControllerType == Internationalize(StringTable.Get(287824)));
            if (innerListItems == null)
            {
                // The new child takes the parent's caption and gets the track-list template and
                // its own settings.
                innerListItems = applicationItem.CreateInnerController(applicationItem.Caption, Internationalize(StringTable.Get(287824)))
                .AT(StringTable.Get(17417), TemplateResources.DiscographyTrackListItem)
                .AT(StringTable.Get(98785), StringTable.Get(287847))
                .AT(StringTable.Get(251544), StringTable.Get(130850))
                .AT(StringTable.Get(250338), true);
                var flags = innerListItems
                .A(StringTable.Get(107889), true)
                .A(StringTable.Get(284493), true)
                .A(StringTable.Get(287677), true);

                //--- Extensions ---//
                innerListItems.Widget = applicationItem.Widget;
                // The child gets the discography widget id, while its Widget above is copied from
                // the parent.
                innerListItems.WidgetId = StringTable.Get(287902);
                innerListItems.IsClientOnly = false;
                innerListItems.IsDataSource = true;
                innerListItems.Script = StringTable.Get(287975);
            }

            // This runs whether the child was just created or already existed, so an existing
            // child gets the value too. It writes the same key as the parent's list settings, but
            // with a different value.
            var filterHTML = innerListItems.AT(StringTable.Get(118793), StringTable.Get(288129));
        }

        private static void PreInitializePDF(AppItem applicationItem)
        {
            // An empty value under the key is replaced by a fallback string before the bool
            // conversion, so an unset key takes whatever that fallback converts to. FAQ, People,
            // Store and LinkList repeat this step.
            if (Cast.ToBool(StringHelper.IfEmpty(applicationItem[StringTable.Get(288229)], StringTable.Get(15054))))
            {
                var listType = applicationItem.AT(StringTable.Get(250453), StringTable.Get(288256), false);
            }

            var s = applicationItem.AT(StringTable.Get(17417), TemplateResources.PdfListItem, true);
            // Only one content child is made; later calls find it by controller type and leave it
            // unchanged.
            if (applicationItem.Children.FirstOrDefault(item => item.ControllerType == Internationalize(StringTable.Get(70899))) == null)
            {
                var contentItem = applicationItem.CreateInnerController(applicationItem.Caption, Internationalize(StringTable.Get(70899)))
                .AT(StringTable.Get(178163), StringTable.Get(288723));
                var clientFlag = contentItem.A(StringTable.Get(107889), true);

                //--- Extensions ---//
                contentItem.Widget = StringTable.Get(70899);
                // Widget, set just above, holds the raw table string, while the child lookup
                // compares ControllerType with its internationalized form.
                contentItem.WidgetId = StringTable.Get(288758);
                contentItem.IsClientOnly = false;
                // Unlike the FAQ, People, POI and Store children, this child is not marked as a
                // data source.
                contentItem.IsDataSource = false;
            }
        }

        private static void PreInitializeFaq(AppItem applicationItem)
        {
            Assert.NotNull(StringTable.Get(106598), applicationItem);

            // The item's value under one key is copied to another key along with the list
            // settings; People and Store repeat this copy.
            var s = applicationItem
                .AT(StringTable.Get(17417), TemplateResources.FAQListItem, true)
                .AT(StringTable.Get(261956), applicationItem[StringTable.Get(37252)])
                .AT(StringTable.Get(280283), StringTable.Get(288202))
                .AT(StringTable.Get(280203), TemplateResources.PelveDorCMSFeaturedItems)
                .AT(StringTable.Get(118762), true);

            if (Cast.ToBool(StringHelper.IfEmpty(applicationItem[StringTable.Get(288229)], StringTable.Get(15054))))
            {
                var listType = applicationItem.AT(StringTable.Get(250453), StringTable.Get(288256), false);
            }

            if (applicationItem.Children.FirstOrDefault(item => item.ControllerType == Internationalize(StringTable.Get(268922))) == null)
            {
                // This child gets an empty caption, while the other PreInitialize methods pass the
                // parent's caption. It also copies one of the parent's values into its detail
                // settings.
                var contentItem = applicationItem
                .CreateInnerController(string.Empty, Internationalize(StringTable.Get(268922)))
                .AT(StringTable.Get(45771), TemplateResources.FAQDetailItem, true)
                .AT(StringTable.Get(45131), applicationItem[StringTable.Get(25037)])
                .AT(StringTable.Get(61348), StringTable.Get(288291));
                var clientFlag = contentItem.A(StringTable.Get(107889), true);

                //--- Extensions ---//
                contentItem.Widget = StringTable.Get(268922);
                // The FAQ, People, POI and Store children share this controller type, Widget and
                // WidgetId, so only the settings written above set them apart.
                contentItem.WidgetId = StringTable.Get(119844);
                contentItem.IsClientOnly = false;
                contentItem.IsDataSource = true;
            }
        }

        private static void PreInitializePeople(AppItem applicationItem)
        {
            Assert.NotNull(StringTable.Get(106598), applicationItem);

            // A template already set on the item is kept; the default list template is used only
            // when that value is empty. The detail template below follows the same rule.
            var s = applicationItem
                .AT(StringTable.Get(17417), StringHelper.IfEmpty(applicationItem[StringTable.Get(17417)], TemplateResources.PeopleListItem), true)
                .AT(StringTable.Get(261956), applicationItem[StringTable.Get(37252)])
                .AT(StringTable.Get(280283), StringTable.Get(288202))
                .AT(StringTable.Get(280203), TemplateResources.PelveDorCMSFeaturedItems)
                .AT(StringTable.Get(118762), true);

            if (Cast.ToBool(StringHelper.IfEmpty(applicationItem[StringTable.Get(288229)], StringTable.Get(15054))))
            {
                var listType = applicationItem.AT(StringTable.Get(250453), StringTable.Get(288256), false);
            }

            // The lookup uses the same controller type as the FAQ child, so one existing detail
            // child of that type stops a new one from being created.
            if (applicationItem.Children.FirstOrDefault(item => item.ControllerType == Internationalize(StringTable.Get(268922))) == null)
            {
                var contentItem = applicationItem
                .CreateInnerController(applicationItem.Caption, Internationalize(StringTable.Get(268922)))
                .AT(StringTable.Get(45771), StringHelper.IfEmpty(applicationItem[StringTable.Get(45771)], TemplateResources.PeopleDetailItem), true)
                .AT(StringTable.Get(45131), applicationItem[StringTable.Get(25037)])
                .AT(StringTable.Get(61348), StringTable.Get(119698))
                .AT(StringTable.Get(280968), StringTable.Get(194308));
                var clientFlag = contentItem.A(StringTable.Get(107889), true);

                //--- Extensions ---//
                contentItem.Widget = StringTable.Get(268922);
                contentItem.WidgetId = StringTable.Get(119844);
                contentItem.IsClientOnly = false;
                contentItem.IsDataSource = true;
            }
        }

        private static void PreInitializePOI(AppItem applicationItem)
        {
            // The POI list is set to one column, with a false third argument where most AT calls
            // here pass true or nothing.
            var s = applicationItem
                .AT(StringTable.Get(17417), TemplateResources.PoiListItem, true)
                .AT(StringTable.Get(250660), true)
                .AT(StringTable.Get(250695), true)
                .AT(StringTable.Get(250637), 1, false)
                .AT(StringTable.Get(251544), StringTable.Get(288354))
                .AT(StringTable.Get(280926), StringTable.Get(288387))
                .AT(StringTable.Get(251821), false)
                .AT(StringTable.Get(288426), true)
                .AT(StringTable.Get(118793), StringTable.Get(288459))
                .AT(StringTable.Get(118762), true);

            //--- Check if we have more than one location list ---//
            var cmsLists = ApplicationState.Current.Session.ApplicationInfo.GetCmsLists(applicationItem.Id);
            // Only the first list of POI type is checked. With two or more entries the map
            // settings below are written; with one entry, none, or no such list they are not.
            var poiList = cmsLists.FirstOrDefault(cmsList => cmsList.CmsListTypeId == CmsListType.POI.Value);
            if (poiList != null && poiList.Count > 1)
            {
                var mapController = applicationItem
                    .AT(StringTable.Get(250453), StringTable.Get(88753))
                    .AT(StringTable.Get(250478), StringTable.Get(288354));
            }

            //--- Set up inner list item controller ---//
            if (applicationItem.Children.FirstOrDefault(item => item.ControllerType == Internationalize(StringTable.Get(268922))) == null)
            {
                // The detail child uses the parent's caption and the shared detail controller
                // type, and gets further detail settings.
                var innerItem = applicationItem
                    .CreateInnerController(applicationItem.Caption, Internationalize(StringTable.Get(268922)))
                    .AT(StringTable.Get(45771), TemplateResources.PoiDetail, true)
                    .AT(StringTable.Get(45131), applicationItem[StringTable.Get(25037)])
                    .AT(StringTable.Get(61348), StringTable.Get(288532))
                    .AT(StringTable.Get(281031), true)
                    .AT(StringTable.Get(217442), StringTable.Get(16545))
                    .AT(StringTable.Get(217469), StringTable.Get(16571));
                var clientFlag = innerItem.A(StringTable.Get(107889), true);

                //--- Extensions ---//
                innerItem.Widget = StringTable.Get(268922);
                innerItem.WidgetId = StringTable.Get(119844);
                innerItem.IsClientOnly = false;
                innerItem.IsDataSource = true;
            }
        }

        private static void PreInitializeStore(AppItem applicationItem)
        {
            Assert.NotNull(StringTable.Get(106598), applicationItem);

            // The list template override is read from a different key than the one written here,
            // and the detail template below also reads its own key.
            var s = applicationItem
                .AT(StringTable.Get(17417), StringHelper.IfEmpty(applicationItem[StringTable.Get(288583)], TemplateResources.ProductsListItem), true)
                .AT(StringTable.Get(261956), applicationItem[StringTable.Get(37252)])
                .AT(StringTable.Get(280283), StringTable.Get(288202))
                .AT(StringTable.Get(280203), TemplateResources.PelveDorCMSFeaturedItems)
                .AT(StringTable.Get(118762), true);

            if (Cast.ToBool(StringHelper.IfEmpty(applicationItem[StringTable.Get(288229)], StringTable.Get(15054))))
            {
                var listType = applicationItem.AT(StringTable.Get(250453), StringTable.Get(288256), false);
            }

            if (applicationItem.Children.FirstOrDefault(item => item.ControllerType == Internationalize(StringTable.Get(268922))) == null)
            {
                // The child also gets the parent's value under the key that
                // OnSuccessfulCmsRetrieved tests before it offers checkout.
                var contentItem = applicationItem
                .CreateInnerController(applicationItem.Caption, Internationalize(StringTable.Get(268922)))
                .AT(StringTable.Get(45771), StringHelper.IfEmpty(applicationItem[StringTable.Get(288604)], TemplateResources.ProductsDetailItem), true)
                .AT(StringTable.Get(45131), applicationItem[StringTable.Get(25037)])
                .AT(StringTable.Get(34285), applicationItem[StringTable.Get(34285)])
                .AT(StringTable.Get(61348), StringTable.Get(119698))
                .AT(StringTable.Get(280968), StringTable.Get(194308));
                var clientFlag = contentItem.A(StringTable.Get(107889), true);

                //--- Extensions ---//
                contentItem.Widget = StringTable.Get(268922);
                contentItem.WidgetId = StringTable.Get(119844);
                contentItem.IsClientOnly = false;
                contentItem.IsDataSource = true;
            }
        }

        private static void PreInitializeLinkList(AppItem applicationItem)
        {
            var s = applicationItem
                .AT(StringTable.Get(17417), TemplateResources.DefaultListItem, true)
                .AT(StringTable.Get(118762), true);

            // This uses the same empty-value fallback as the other methods, but writes a different
            // list-type value.
            if (Cast.ToBool(StringHelper.IfEmpty(applicationItem[StringTable.Get(288229)], StringTable.Get(15054))))
            {
                var listType = applicationItem.AT(StringTable.Get(250453), StringTable.Get(18023), false);
            }

            if (applicationItem.Children.FirstOrDefault(item => item.ControllerType == Internationalize(StringTable.Get(276311))) == null)
            {
                // The child copies two of the parent's values under the same keys.
                var innerItem = applicationItem.CreateInnerController(applicationItem.Caption, Internationalize(StringTable.Get(276311)))
                .AT(StringTable.Get(30010), StringTable.Get(288629))
                .AT(StringTable.Get(20435), applicationItem[StringTable.Get(20435)])
                .AT(StringTable.Get(78990), applicationItem[StringTable.Get(78990)]);
                var clientFlag = innerItem.A(StringTable.Get(107889), true);

                //--- Extensions ---//
                innerItem.Widget = StringTable.Get(276311);
                innerItem.WidgetId = StringTable.Get(288650);
                // IsDataSource is not assigned, so the child keeps whatever value it had after
                // CreateInnerController.
                innerItem.IsClientOnly = false;
            }
        }

        /// <summary>
        /// Each action captures its own url, so running it opens that url; the other arguments to
        /// LinkHandler.Open are fixed. This overload takes the title first and the icon later.
        /// </summary>
        private void AddTrackListAction(string url)
        {
            var action = SectionController.ExecutePageAction(
                StringTable.Get(289050),
                ActionIcon.None,
                () => LinkHandler.Open(url, null, false, true, true, false, false, true, null, false),
                IconResources.Icons[StringTable.Get(289057)],
                ActionPriority.Normal);
        }
    }
}
