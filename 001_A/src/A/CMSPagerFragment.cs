/*
 * Prepares CMS list widgets before they are shown, and adds action-bar entries to the pager at
 * runtime. PreInitializeWidget compares the item's WidgetId case-insensitively against a chain of
 * keys and passes the item to at most one list builder; an ID that matches nothing changes
 * nothing. Each builder writes list-template settings through chained RUI calls. It then creates a
 * detail or track-list child with UE only when no child of that kind exists yet, so running it
 * again on the same item adds no duplicates. VIK and IZK first run their base versions, then
 * register a link action or a checkout action when their conditions hold.
 */
using System;
using System.Linq;
using Pelvedor;
using Pelvedor.Controls.ActionBar;

namespace A {
    [GK("Producten")] // Products
    [GK("Personen")] // People
    [GK("PDF")]
    [GK("Link")]
    [GK("Discografie")] // Discography
    [GK("FAQ")]
    [GK("Locaties")] // Locations
    internal sealed class CMSPagerFragment : KTK {
        /// <summary>
        /// Each constant's value is its own identifier text through nameof, so renaming a constant
        /// also changes the key string it supplies.
        /// </summary>
        internal const string IsTrackList                       = nameof(IsTrackList);
        internal const string IsCheckoutEnabled                 = nameof(IsCheckoutEnabled);
        internal const string DetailTemplate                    = nameof(DetailTemplate);
        internal const string UseLocalCMSList                   = nameof(UseLocalCMSList);
        internal const string UseParentTheming                  = nameof(UseParentTheming);

        public CMSPagerFragment() {
        }

        /// <summary>
        /// Handle constructor that Xamarin.Android uses when it wraps an existing Java object; it
        /// does no setup of its own.
        /// </summary>
        public CMSPagerFragment(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {
        }

        /// <summary>
        /// A link action is registered only when the boolean read under key 289144 is true, with
        /// false passed as the default. That key is the same one PreInitializeWidget checks on the
        /// discography branch. The value comes from the active content item's first key, or from
        /// its second key when the first returns null. It is passed through SK.aen to YUI.Q, with
        /// AddLinkAction as the callback.
        /// </summary>
        protected override void VIK() {
            base.VIK();
            if (RUI.Q<bool>(ApplicationItem, MBZ.I(289144), false)) {
                var linkValue = ActiveCMSListContentItem.GetValue(MBZ.I(289167))
                    ?? ActiveCMSListContentItem.GetValue(MBZ.I(289186));
                YUI.Q(SK.aen(linkValue), new Action<string>(AddLinkAction));
            }
        }

        /// <summary>
        /// A checkout entry is added only when three things hold: the current application exists
        /// and has a Checkout, the widget ID matches the key that routes to ProductsList, and SK.R
        /// accepts this fragment's value under 34164. ProductsList copies that 34164 value onto its
        /// detail child. Because of the null-conditional access, a missing application skips all of
        /// this.
        /// </summary>
        protected override void IZK() {
            base.IZK();

            var appInfo = Pelvedor.AppData.Services.IApplicationService.CurrentApplication;
            if (appInfo?.Checkout != null) {
                if (string.Equals(ApplicationItem.WidgetId, MBZ.I(34091), StringComparison.OrdinalIgnoreCase) && SK.R(this[MBZ.I(34164)])) {
                    AndroidExtensions.NotDestroyed<AMActionBar>(AMActionBar, actionBar => actionBar.JI());
                    // The lambda captures appInfo, so the checkout that is shown is the one read
                    // when IZK ran.
                    Actions.RegisterAction(NZ.O[MBZ.I(289209)], () => ShowChild(appInfo.Checkout, true), ActionIcon.None, ActionPriority.Normal);
                }
            }
        }

        /// <summary>
        /// BHI.Q runs on every item before routing. The else-if chain stops at the first matching
        /// ID and each branch returns, so one item never receives two list configurations.
        /// </summary>
        public static void PreInitializeWidget(DPI applicationItem) {
            BHI.Q(MBZ.I(107314), applicationItem);
            if (string.Equals(applicationItem.WidgetId, MBZ.I(289369), StringComparison.OrdinalIgnoreCase)) {
                // When the flag is set, the discography item falls through with no configuration.
                // The track-list child built in DiscographyList gets WidgetId 289369 and is passed
                // key 289144 with true, which ties it to this check.
                if (!RUI.Q<bool>(applicationItem, MBZ.I(289144), false)) {
                    DiscographyList(applicationItem); return;
                }
            } else if (string.Equals(applicationItem.WidgetId, MBZ.I(138345), StringComparison.OrdinalIgnoreCase)) {
                FAQList(applicationItem); return;
            } else if (string.Equals(applicationItem.WidgetId, MBZ.I(290298), StringComparison.OrdinalIgnoreCase)) {
                POIList(applicationItem); return;
            } else if (string.Equals(applicationItem.WidgetId, MBZ.I(290371), StringComparison.OrdinalIgnoreCase)) {
                PeopleList(applicationItem); return;
            } else if (string.Equals(applicationItem.WidgetId, MBZ.I(34091), StringComparison.OrdinalIgnoreCase)) {
                ProductsList(applicationItem); return;
            } else if (string.Equals(applicationItem.WidgetId, MBZ.I(137761), StringComparison.OrdinalIgnoreCase) || string.Equals(applicationItem.WidgetId, MBZ.I(137761), StringComparison.OrdinalIgnoreCase)) {
                DefaultList(applicationItem); return;
            } else if (string.Equals(applicationItem.WidgetId, MBZ.I(290444), StringComparison.OrdinalIgnoreCase)) {
                PdfList(applicationItem);
            }
        }

        // Discography List ItemData
        private static void DiscographyList(DPI item) {
            BHI.Q(MBZ.I(107314), item);
            // RUI.Q and each RUI.I call return the object the next call works on, so the result is
            // reassigned at every step; the result of the last call in the chain is not kept.
            var listItem = RUI.Q(item, MBZ.I(17423), Pelvedor.Resources.TemplateResources.DiscographyListItem, true);
            listItem = RUI.I(listItem, MBZ.I(252036), true);
            listItem = RUI.I(listItem, MBZ.I(251931), true);

            // The anchor value is 5 when the item's value under 88283 equals the string from key
            // 15792, and 0 otherwise; POIList passes 1 under the same key 251908.
            var anchor = item[MBZ.I(88283)] == MBZ.I(15792) ? 5 : 0;

            listItem = RUI.I(listItem, MBZ.I(251908), anchor);
            listItem = RUI.I(listItem, MBZ.I(278859), MBZ.I(89457));
            listItem = RUI.I(listItem, MBZ.I(278900), MBZ.I(194759));
            listItem = RUI.I(listItem, MBZ.I(119429), MBZ.I(289218));
            RUI.I(listItem, MBZ.I(119398), true);

            /*
             * Add the Track List Item template
             */
            var trackList = item.Children.FirstOrDefault(child => string.Equals(child.Widget, MBZ.I(289291), StringComparison.OrdinalIgnoreCase));

            if (trackList == null) {
                // A new child takes the parent's caption and Widget, but gets its own WidgetId and
                // Script, and IsDataSource true.
                trackList = item.UE(item.Caption, AUI.U(MBZ.I(289291)));
                trackList = RUI.I(trackList, MBZ.I(17423), Pelvedor.Resources.TemplateResources.DiscographyTrackListItem);
                trackList = RUI.I(trackList, MBZ.I(99501), MBZ.I(289314));
                trackList = RUI.I(trackList, MBZ.I(252815), MBZ.I(131459));
                trackList = RUI.I(trackList, MBZ.I(251609), true);
                RUI.Q(RUI.Q(RUI.Q(trackList, MBZ.I(108605), true), MBZ.I(285960), true), MBZ.I(289144), true);
                trackList.Widget = item.Widget;
                trackList.WidgetId = MBZ.I(289369);
                trackList.IsClientOnly = false;
                trackList.IsDataSource = true;
                trackList.Script = MBZ.I(289442);
            }
            // This runs whether the child was found or just created, so an existing track list
            // also gets this value under 119429. The value differs from the one the list item
            // receives under the same key.
            RUI.I(trackList, MBZ.I(119429), MBZ.I(289596));
        }

        // Frequently Asked Questions
        private static void FAQList(DPI item) {
            BHI.Q(MBZ.I(107314), item);
            var listItem = RUI.Q(item, MBZ.I(17423), Pelvedor.Resources.TemplateResources.FAQListItem, true);
            // Copies the parent's value under 37131 to 263227 and uses the shared featured-items
            // template; ProductsList and PeopleList repeat these same three settings.
            listItem = RUI.I(listItem, MBZ.I(263227), item[MBZ.I(37131)]);
            listItem = RUI.I(listItem, MBZ.I(281750), MBZ.I(289669));
            listItem = RUI.I(listItem, MBZ.I(281670), Pelvedor.Resources.TemplateResources.PelveDorCMSFeaturedItems);
            RUI.I(listItem, MBZ.I(119398), true);

            // When SK.R accepts the result of DUI.Q on the item's value under 289696 and the 15060
            // key, the item itself gets 289723 under 251724, with false as the last argument.
            // DefaultList writes 18029 there instead.
            if (SK.R(DUI.Q(item[MBZ.I(289696)], MBZ.I(15060)))) {
                RUI.Q(item, MBZ.I(251724), MBZ.I(289723), false);
            }

            // The detail child is created only if no child already has this controller type.
            // Unlike the POI, product and people details, the FAQ detail is given an empty caption
            // rather than the item's caption.
            if (item.Children.FirstOrDefault(child => child.ControllerType == AUI.U(MBZ.I(270347))) == null) {
                var detail = RUI.Q(item.UE(string.Empty, AUI.U(MBZ.I(270347))), MBZ.I(45816), Pelvedor.Resources.TemplateResources.FAQDetailItem, true);
                detail = RUI.I(detail, MBZ.I(45176), item[MBZ.I(25043)]);
                detail = RUI.I(detail, MBZ.I(61098), MBZ.I(289758));
                RUI.Q(detail, MBZ.I(108605), true);
                detail.Widget = MBZ.I(270347);
                detail.WidgetId = MBZ.I(120480);
                detail.IsClientOnly = false;
                detail.IsDataSource = true;
            }
        }

        // Locations (POI)
        private static void POIList(DPI item) {
            /* POI List Item */
            var listItem = RUI.Q(item, MBZ.I(17423), Pelvedor.Resources.TemplateResources.PoiListItem, true);
            listItem = RUI.I(listItem, MBZ.I(251931), true);
            listItem = RUI.I(listItem, MBZ.I(251966), true);
            listItem = RUI.Q(listItem, MBZ.I(251908), 1, false);
            listItem = RUI.I(listItem, MBZ.I(252815), MBZ.I(289821));
            listItem = RUI.I(listItem, MBZ.I(282393), MBZ.I(289854));
            listItem = RUI.I(listItem, MBZ.I(253092), false);
            listItem = RUI.I(listItem, MBZ.I(289893), true);
            listItem = RUI.I(listItem, MBZ.I(119429), MBZ.I(289926));
            RUI.I(listItem, MBZ.I(119398), true);

            // CurrentApplication is read here without a null check, so it must be set before this
            // runs. The extra settings apply only when the first list of type PB.YP.R for this
            // item ID has a Count above 1, e.g. 2; with a Count of 1, or with no such list,
            // nothing changes.
            var mapItem = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.amm(item.Id).FirstOrDefault(list => list.CmsListTypeId == PB.YP.R);
            if (mapItem != null && mapItem.Count > 1) {
                RUI.I(RUI.I(item, MBZ.I(251724), MBZ.I(89457)), MBZ.I(251749), MBZ.I(289821));
            }

            /* POI Detail Item */
            if (item.Children.FirstOrDefault(child => child.ControllerType == AUI.U(MBZ.I(270347))) == null) {
                var detail = RUI.Q(item.UE(item.Caption, AUI.U(MBZ.I(270347))), MBZ.I(45816), Pelvedor.Resources.TemplateResources.PoiDetail, true);
                detail = RUI.I(detail, MBZ.I(45176), item[MBZ.I(25043)]);
                detail = RUI.I(detail, MBZ.I(61098), MBZ.I(289999));
                detail = RUI.I(detail, MBZ.I(282498), true);
                detail = RUI.I(detail, MBZ.I(218544), MBZ.I(16551));
                detail = RUI.I(detail, MBZ.I(218571), MBZ.I(16577));
                RUI.Q(detail, MBZ.I(108605), true);
                detail.Widget = MBZ.I(270347);
                detail.WidgetId = MBZ.I(120480);
                detail.IsClientOnly = false;
                detail.IsDataSource = true;
            }
        }

        // Products
        private static void ProductsList(DPI item) {
            BHI.Q(MBZ.I(107314), item);
            // The list template is the item's own value under 290050, passed to DUI.Q with the
            // built-in products template as the second argument. The detail template follows the
            // same pattern with key 290071.
            var listItem = RUI.Q(item, MBZ.I(17423), DUI.Q(item[MBZ.I(290050)], Pelvedor.Resources.TemplateResources.ProductsListItem), true);
            listItem = RUI.I(listItem, MBZ.I(263227), item[MBZ.I(37131)]);
            listItem = RUI.I(listItem, MBZ.I(281750), MBZ.I(289669));
            listItem = RUI.I(listItem, MBZ.I(281670), Pelvedor.Resources.TemplateResources.PelveDorCMSFeaturedItems);
            RUI.I(listItem, MBZ.I(119398), true);

            if (SK.R(DUI.Q(item[MBZ.I(289696)], MBZ.I(15060)))) {
                RUI.Q(item, MBZ.I(251724), MBZ.I(289723), false);
            }

            if (item.Children.FirstOrDefault(child => child.ControllerType == AUI.U(MBZ.I(270347))) == null) {
                var detail = RUI.Q(item.UE(item.Caption, AUI.U(MBZ.I(270347))), MBZ.I(45816), DUI.Q(item[MBZ.I(290071)], Pelvedor.Resources.TemplateResources.ProductsDetailItem), true);
                detail = RUI.I(detail, MBZ.I(45176), item[MBZ.I(25043)]);
                // This value under 34164 is what IZK later passes to SK.R when it decides whether
                // to register the checkout action.
                detail = RUI.I(detail, MBZ.I(34164), item[MBZ.I(34164)]);
                detail = RUI.I(detail, MBZ.I(61098), MBZ.I(120334));
                detail = RUI.I(detail, MBZ.I(282435), MBZ.I(194759));
                RUI.Q(detail, MBZ.I(108605), true);
                detail.Widget = MBZ.I(270347);
                detail.WidgetId = MBZ.I(120480);
                detail.IsClientOnly = false;
                detail.IsDataSource = true;
            }
        }

        // People
        private static void PeopleList(DPI item) {
            BHI.Q(MBZ.I(107314), item);
            // People reads its template argument from the same key 17423 it writes to, and the
            // detail does the same with 45816.
            var listItem = RUI.Q(item, MBZ.I(17423), DUI.Q(item[MBZ.I(17423)], Pelvedor.Resources.TemplateResources.PeopleListItem), true);
            listItem = RUI.I(listItem, MBZ.I(263227), item[MBZ.I(37131)]);
            listItem = RUI.I(listItem, MBZ.I(281750), MBZ.I(289669));
            listItem = RUI.I(listItem, MBZ.I(281670), Pelvedor.Resources.TemplateResources.PelveDorCMSFeaturedItems);
            RUI.I(listItem, MBZ.I(119398), true);

            if (SK.R(DUI.Q(item[MBZ.I(289696)], MBZ.I(15060)))) {
                RUI.Q(item, MBZ.I(251724), MBZ.I(289723), false);
            }

            if (item.Children.FirstOrDefault(child => child.ControllerType == AUI.U(MBZ.I(270347))) == null) {
                var detail = RUI.Q(item.UE(item.Caption, AUI.U(MBZ.I(270347))), MBZ.I(45816), DUI.Q(item[MBZ.I(45816)], Pelvedor.Resources.TemplateResources.PeopleDetailItem), true);
                detail = RUI.I(detail, MBZ.I(45176), item[MBZ.I(25043)]);
                detail = RUI.I(detail, MBZ.I(61098), MBZ.I(120334));
                detail = RUI.I(detail, MBZ.I(282435), MBZ.I(194759));
                RUI.Q(detail, MBZ.I(108605), true);
                detail.Widget = MBZ.I(270347);
                detail.WidgetId = MBZ.I(120480);
                detail.IsClientOnly = false;
                detail.IsDataSource = true;
            }
        }

        // Default list
        private static void DefaultList(DPI item) {
            // The template and the 119398 setting are written in one nested call, and this builder
            // has no BHI.Q call of its own.
            RUI.I(RUI.Q(item, MBZ.I(17423), Pelvedor.Resources.TemplateResources.DefaultListItem, true), MBZ.I(119398), true);
            if (SK.R(DUI.Q(item[MBZ.I(289696)], MBZ.I(15060)))) {
                RUI.Q(item, MBZ.I(251724), MBZ.I(18029), false);
            }

            // The default detail uses controller type 277778 instead of 270347. It copies the
            // parent's values under 20441 and 79694, and leaves IsDataSource unset.
            if (item.Children.FirstOrDefault(child => child.ControllerType == AUI.U(MBZ.I(277778))) == null) {
                var detail = RUI.I(item.UE(item.Caption, AUI.U(MBZ.I(277778))), MBZ.I(29993), MBZ.I(290096));
                detail = RUI.I(detail, MBZ.I(20441), item[MBZ.I(20441)]);
                detail = RUI.I(detail, MBZ.I(79694), item[MBZ.I(79694)]);
                RUI.Q(detail, MBZ.I(108605), true);
                detail.Widget = MBZ.I(277778);
                detail.WidgetId = MBZ.I(290117);
                detail.IsClientOnly = false;
            }
        }

        // PDF Widget
        private static void PdfList(DPI item) {
            // Here the 251724 setting is applied before the template is written. The PDF detail is
            // the only one that sets IsDataSource to false.
            if (SK.R(DUI.Q(item[MBZ.I(289696)], MBZ.I(15060)))) {
                RUI.Q(item, MBZ.I(251724), MBZ.I(289723), false);
            }

            RUI.Q(item, MBZ.I(17423), Pelvedor.Resources.TemplateResources.PdfListItem, true);
            if (item.Children.FirstOrDefault(child => child.ControllerType == AUI.U(MBZ.I(70649))) == null) {
                var detail = RUI.I(item.UE(item.Caption, AUI.U(MBZ.I(70649))), MBZ.I(178762), MBZ.I(290190));
                RUI.Q(detail, MBZ.I(108605), true);
                detail.Widget = MBZ.I(70649);
                detail.WidgetId = MBZ.I(290225);
                detail.IsClientOnly = false;
                detail.IsDataSource = false;
            }
        }

        /// <summary>
        /// Registers an action under key 290517, with no icon and normal priority, labelled from
        /// NZ.O. The lambda captures url, so each registration passes its own url to SF.PI when
        /// triggered.
        /// </summary>
        private void AddLinkAction(string url) {
            Actions.RegisterAction(MBZ.I(290517), ActionIcon.None,
                () => SF.PI(url, null, false, true, true, false, false, true, null, false),
                NZ.O[MBZ.I(290524)], ActionPriority.Normal);
        }
    }
}
