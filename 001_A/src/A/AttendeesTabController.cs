using System;
using System.Linq;
using System.Threading.Tasks;
using Pelvedor;

namespace A
{
    /// <summary>
    /// Tab host: an attendees tab, an optional favourites tab, and a conversation tab with an
    /// unread badge.
    /// </summary>
    internal sealed class AttendeesTabController : XLL
    {
        private SD badgeView;
        private GPL attendeesItem;
        private GPL conversationItem;
        private Object attendeesTab;
        private Object favoritesTab;
        private Object conversationTab;

        public AttendeesTabController(
            IntPtr handle,
            Android.Runtime.JniHandleOwnership transfer)
            : base(
                IntPtr.Zero,
                transfer) { }

        public AttendeesTabController() { }

        public override void OnCreate(
            Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Tabs are built only when WG.Q accepts the children, before any tab is added.
            if (WG.Q(ApplicationItem.Children))
            {
                CreateTabs();
            }
        }

        /// <summary>
        /// Configures the tab header button of this widget.
        /// </summary>
        protected override MenuLayoutData SFN()
        {
            MenuLayoutData button = base.SFN();
            button.FontSize = 11.4f;
            button.ItemImageAlignment = Pelvedor.DWAlignment.ScaleToFill;
            button.ItemImagePadding = Pelvedor.DWPadding.av_;
            button.itemImagePressedId = ApplicationItem.OT.GetCustomButtonImage(
                DWButtonType.TabHeaderButton,
                OJK.N(226634));
            button._columns = 5;
            return button;
        }

        public override void EVL()
        {
            base.EVL();
            QP();
            RefreshBadge();
        }

        protected GPL AddTab(
            GPL item)
        {
            return base.BFN(item);
        }

        protected GPL AddTab(
            String caption,
            String image)
        {
            // A favourites tab is a copy of the attendees item with the favourites-only flag set,
            // so it shares its data source with the attendees tab.
            GPL tabItem = VZ.Q(attendeesItem.OT());
            tabItem.Caption = caption;
            tabItem.Image = image;
            tabItem[OJK.N(285615)] = OJK.N(3026);
            tabItem[OJK.N(250383)] = AK.J[OJK.N(287452)];
            return BFN(tabItem);
        }

        /// <summary>
        /// Gets the count badge shown on the conversation tab.
        /// </summary>
        private SD BadgeView
        {
            get
            {
                if (AndroidExtensions.T(this))
                {
                    return null;
                }

                // The badge is created lazily and again whenever the old view fails the aje check.
                if (AndroidExtensions.aje(badgeView))
                {
                    CreateBadge();
                }

                return badgeView;
            }
        }

        private void CreateBadge()
        {
            // The tab index comes from the conversation item's position in Children; if that item
            // is not a direct child, the index is -1 and tb is expected to be null.
            Android.Views.ViewGroup tb = TabBar.GetTab(
                ApplicationItem.Children.IndexOf(conversationItem))
                as Android.Views.ViewGroup;

            if (tb != null)
            {
                badgeView = new SD(YIN);
                badgeView.SetBackgroundColor(Android.Graphics.Color.Red);
                badgeView.SetTextColor(Android.Graphics.Color.White);
                badgeView.Gravity = Android.Views.GravityFlags.Center;
                badgeView.Text = "Chat_" + "_CountBadge";
                AndroidExtensions.T(badgeView, 5);
                badgeView.LayoutParameters = new Android.Widget.FrameLayout.LayoutParams(
                    Android.Views.ViewGroup.LayoutParams.WrapContent,
                    Android.Views.ViewGroup.LayoutParams.WrapContent)
                {
                    Gravity = Android.Views.GravityFlags.Right
                };
                // Starts hidden; UpdateBadgeAsync shows it only when there are messages.
                badgeView.Visibility = Android.Views.ViewStates.Gone;
                tb.AddView(badgeView);
            }
        }

        private void RefreshBadge()
        {
            try
            {
                // Runs in the background without waiting, so exceptions inside UpdateBadgeAsync
                // are not caught here.
                Task.Run(UpdateBadgeAsync).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                YK.G("BVN.SIN: {0}", ex.ToString());
            }
        }

        private async Task UpdateBadgeAsync()
        {
            if (AndroidExtensions.T(this))
            {
                return;
            }

            if (conversationItem == null)
            {
                return;
            }

            bool hasMessages = await LWN.YIN(conversationItem);

            // The view update is handed to BX.IL, since this method runs on a thread-pool thread.
            BX.IL(() =>
            {
                Android.Views.View shown = AndroidExtensions.NotDestroyed<SD, Android.Views.View>(
                    BadgeView,
                    view => AndroidExtensions.T(view, hasMessages, true));
            });
        }

        internal Boolean IsFavoritesEnabled
        {
            get
            {
                return BN.W(this[OJK.N(285713)]);
            }

            set
            {
                this[OJK.N(285713)] = value.ToString();
            }
        }

        internal Boolean IsSearchEnabled
        {
            get
            {
                return BN.W(this[OJK.N(285673)]);
            }

            set
            {
                this[OJK.N(285673)] = value.ToString();
            }
        }

        /// <summary>
        /// If there is no list child yet, a new one takes over all current children and the widget
        /// identity, and the children are re-parented to it so they move under one list item.
        /// </summary>
        private void CreateTabs()
        {
            attendeesItem = ApplicationItem.Children.FirstOrDefault(item => item.ControllerType == typeof(AttendeesListController));

            if (attendeesItem == null)
            {
                // Children are copied before BT, because BT may add the new item to this same
                // collection.
                GPL[] children = ApplicationItem.Children.ToArray();
                attendeesItem = ApplicationItem.BT(
                    ApplicationItem.Caption,
                    typeof(AttendeesListController));
                attendeesItem.Image = RegisterColorableImage(attendeesItem["ContainerImage"]) ?? ApplicationItem.Image;
                attendeesItem.Widget = ApplicationItem.Widget;
                attendeesItem.WidgetId = ApplicationItem.WidgetId;
                GPL settingsItem = CSL.N(
                    CSL.N(
                        CSL.N(
                            attendeesItem,
                            OJK.N(285713),
                            IsFavoritesEnabled),
                        OJK.N(285673),
                        IsSearchEnabled),
                    OJK.N(250274),
                    false);
                attendeesItem.Children = children.ToList();

                foreach (GPL child in attendeesItem.Children)
                {
                    child.Parent = attendeesItem;
                }
            }

            attendeesTab = AddTab(attendeesItem);

            if (IsFavoritesEnabled)
            {
                favoritesTab = AddTab(
                    GSL.Q(this["WelcomeTitle"], AK.J[OJK.N(287647)]),
                    RegisterColorableImage(ApplicationItem.OT.GetCustomButtonImage(
                        DWButtonType.FavoriteActive,
                        null)));
            }

            // The conversation tab appears only when an item with this fixed widget id exists; the
            // badge depends on the same item.
            conversationItem = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(
                item => string.Equals(
                    item.WidgetId,
                    "9394bec5-deb2-442b-80d7-b689f52d0ee5",
                    StringComparison.OrdinalIgnoreCase));

            if (conversationItem != null)
            {
                conversationTab = AddTab(conversationItem);
            }
        }

        /// <summary>
        /// Marks the image as recolourable, adding an entry if none exists; null or empty input is
        /// returned unchanged.
        /// </summary>
        protected String RegisterColorableImage(
            String image)
        {
            if (String.IsNullOrEmpty(image))
            {
                return image;
            }

            // Throws FormatException if a non-empty value is not a GUID.
            Guid imageId = Guid.Parse(image);

            if (UBL.MitaDex != null)
            {
                if (UBL.MitaDex.QN != null)
                {
                    if (UBL.MitaDex.QN.PelveDorImages != null)
                    {
                        RTN entry = UBL.MitaDex.QN.PelveDorImages.FirstOrDefault(candidate => candidate.Id == imageId);
                        if (entry == null)
                        {
                            entry = new RTN { Id = imageId };
                            UBL.MitaDex.QN.PelveDorImages.Add(entry);
                        }

                        entry.CanChangeColor = true;
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// With an empty account id the introduction screen replaces this controller.
        /// </summary>
        internal static void PreInitializeWidget(
            GPL applicationItem)
        {
            if (UBL.MitaDex.QN.ApplicationUserInstance.AccountId == Guid.Empty)
            {
                // No user, so show the introduction until a login is provided.
                applicationItem.ControllerType = typeof(AttendeesIntroductionController);
                return;
            }
        }
    }
}
