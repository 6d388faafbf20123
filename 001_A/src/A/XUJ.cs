/*
 * Drives two Android screens built on CMSListContent items: a message list and a single-message
 * detail view. MessagesController groups and sorts the list by a date field read through WWA, and,
 * for users who pass the AuthorizationLevel.Boss check, adds an action-bar button that opens a
 * reused new-message child item and offers deletion after a two-button dialog.
 * MessageDetailController renders one item's description into ContentView, appends open-link and
 * share buttons under it, and exposes the item, a read-only list and sibling creation through its
 * FJJ/RD members. Swapping the item through TWA re-renders without rebuilding the buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;
using Android.OS;
using Environment = System.Environment;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using System.Data;
using System.Threading.Tasks;
using System.Xml.Serialization;
using IOPath = System.IO.Path;
using System.IO;
using System.Collections.ObjectModel;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Java.IO;
using A.JK;
namespace A
{
    [QXJ("Messages")]
    internal sealed class MessagesController : VR<Pelvedor.CMSListContent>
    {
        /// <summary>
        /// Row markup: a vertical container with margin 8 holding a bold label bound to the message
        /// field, above a label that formats SendDate through AM:FormatDateTimeLocal.
        /// </summary>
        private const string ItemTemplate = "<container direction=\"vertical\" margin=\"8\">   <label field=\"message\" height=\"wrap_content\" width=\"fill_parent\" bold=\"true\" margin=\"2\" />   <label value=\"AM:FormatDateTimeLocal([{data:SendDate}])\" height=\"wrap_content\" width=\"fill_parent\" margin=\"2\" /></container>";
        /// <summary>
        /// Created in KNA only for Boss users; XAA and RAA add or remove it from the action bar
        /// only when it is non-null.
        /// </summary>
        private SF addAction;
        private View addActionView;
        /// <summary>
        /// Cached user; filled lazily by CurrentUser or by the awaited lookup in KNA.
        /// </summary>
        private ApplicationUser currentUser;
        /// <summary>
        /// Built on the first OpenNewMessage call and reused afterwards, so every later open
        /// navigates to the same item.
        /// </summary>
        private BPA newMessageItem;

        public MessagesController()
        {
            base.HHA = BIN.N(201992);
        }

        /// <summary>
        /// Binding-layer constructor that wraps an existing Java instance; HHA is not set here.
        /// </summary>
        public MessagesController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        protected override void ENA()
        {
            base.ENA();
            string viewResource;
            // The Boss check picks between two TCA.O entries; the result replaces the typed HHA
            // value that the parameterless constructor set.
            if (!CurrentUser.WL(AuthorizationLevel.Boss))
            {
                viewResource = TCA.O[BIN.N(201440)];
            }
            else
            {
                viewResource = TCA.O[BIN.N(201527)];
            }
            ((TY<CMSListContent>)this).HHA = viewResource;
        }

        protected override void ONA()
        {
            // Enabled before base.ONA runs.
            LongClickEnabled = true;
            base.ONA();
        }

        protected override async void KNA()
        {
            base.KNA();

            // Every group gets the same empty key, so any group order comes from LKA.
            OrderGroupsBy = (_) => string.Empty;
            SetGroupMethod();
            // The as-cast returns null for any source that is not a List<CMSListContent>.
            KKA<object>((source) => source as List<CMSListContent>, true);

            // Because this method is async void, a failure in the awaited lookup cannot reach the
            // caller. A null user leaves currentUser as CurrentUser already holds it.
            var user = await CurrentUser.WL();
            if (user != null)
            {
                currentUser = user;
                if (currentUser.WL(AuthorizationLevel.Boss))
                {
                    addAction = new SF(() => AddMessageTest(null, null), 17301584);
                    // When the controller is not shown yet, only addAction is kept. XAA adds it to
                    // the action bar later.
                    if (IsShown)
                    {
                        addActionView = AndroidExtensions.T(AMActionBar.AddAction(addAction, true, GravityFlags.CenterVertical), AndroidExtensions.Ios(28), AndroidExtensions.Ios(28));
                    }
                }
            }
        }

        public override void XAA()
        {
            base.XAA();
            if (addAction != null)
            {
                // Each call overwrites addActionView with the view returned by the newest
                // AddAction call.
                addActionView = AndroidExtensions.T(AMActionBar.AddAction(addAction, true, GravityFlags.CenterVertical), AndroidExtensions.Ios(28), AndroidExtensions.Ios(28));
            }
        }

        public override void RAA()
        {
            base.RAA();
            if (addAction != null)
            {
                // Removes the action that XAA added, so the button disappears only while the
                // controller is hidden.
                AMActionBar.RemoveAction(addAction);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            if (kf != null)
            {
                kf.UF(true);
            }
        }

        protected override void NOA(TX<CMSListContent> last)
        {
            base.NOA(last);
            if (CurrentUser.WL(AuthorizationLevel.Boss))
            {
                MIJ showToast = GTA.ITA.X;
                string title = TCA.O[BIN.N(201606)];
                string message = TCA.O[BIN.N(201631)];
                string[] buttonNames = new string[] { TCA.O[BIN.N(176526)], TCA.O[BIN.N(176521)] };
                // The first button, at index 0, deletes the item. Any other index does nothing.
                // JKA runs after the await even when DeleteMessage returns false.
                showToast.U(title, message, buttonNames, async (args) =>
                {
                    if (args == 0)
                    {
                        ShowActivityIndicator(null);
                        await DeleteMessage(last.DataObject);
                        HideActivityIndicator();
                        JKA();
                    }
                }, false);
            }
        }

        protected ApplicationUser CurrentUser
        {
            get
            {
                // The service locator is only queried while the cache is null. If
                // ApplicationUserInstance is null, the next access queries it again.
                if (currentUser == null)
                {
                    RKA pm = Pelvedor.IoC.ServiceLocator.Default.Resolve<RKA>();
                    currentUser = pm.EJ.ApplicationUserInstance;
                }

                return currentUser;
            }
        }

        protected override IEnumerable<IGrouping<string, CMSListContent>> LKA(IList<Pelvedor.CMSListContent> allObjects)
        {
            var res = base.LKA(allObjects);
            // Sorting by a bool in descending order puts true first. A group whose first item's
            // date is tomorrow therefore sorts ahead of one whose first item's date is yesterday.
            // Only each group's first element is checked, against DateTimeOffset.Now at sort time.
            return res.OrderByDescending(grp => WWA.amy(grp.First().GetValue(BIN.N(201722))) > DateTimeOffset.Now);
        }

        protected void SetGroupMethod()
        {
            if (CurrentUser.WL(AuthorizationLevel.Boss))
            {
                // Only Boss users get this two-way split into future and past labels. A null item
                // goes to the empty-key group.
                GroupByExpression = (obj) =>
                {
                    if (obj == null) return string.Empty;

                    var time = WWA.amy(obj.GetValue(BIN.N(201722)));
                    if (time > DateTimeOffset.Now)
                    {
                        return TCA.O[BIN.N(201739)];
                    }
                    else
                    {
                        return TCA.O[BIN.N(201758)];
                    }
                };
            }

            ((VY<CMSListContent>)this).HHA(new UDA<CMSListContent>(PQA.Descending, (obj) => WWA.amz(obj.GetValue(BIN.N(201722)))));
        }

        /// <summary>
        /// The event-handler signature lets this method serve as a handler. Both arguments are
        /// ignored, and the SF lambda passes nulls.
        /// </summary>
        protected void AddMessageTest(object _, EventArgs __)
        {
            OpenNewMessage();
        }

        protected bool IsImportant(CMSListContent message)
        {
            if (CurrentUser.WL(AuthorizationLevel.Boss))
            {
                var time = WWA.amy(message.GetValue(BIN.N(201722)));
                // An item counts only when its date is still in the future. Non-Boss users always
                // get false.
                return time > DateTimeOffset.Now;
            }

            return false;
        }

        protected Task<bool> DeleteMessage(CMSListContent message)
        {
            // Runs on the thread pool, and the permission check is repeated there, so a caller
            // that skipped the check still gets false after WDA.PJ.
            return Task.Run(() =>
            {
                if (!CurrentUser.WL(AuthorizationLevel.Boss))
                {
                    WDA.PJ(BIN.N(590986), new object[0]);
                    return false;
                }

                try
                {
                    DataSet value = GTA.ITA.X.DeletePushMessage(GTA.MitaDex.NA.Id, message.Id);

                    // A null DataSet shows a dialog and returns false. Choosing button index 1
                    // starts DeleteMessage again without awaiting it, and each retry can raise
                    // another dialog.
                    if (value == null)
                    {
                        MIJ showToast = GTA.ITA.X;
                        string title = TCA.O[BIN.N(161123)];
                        string message_text = TCA.O[BIN.N(591083)];
                        string[] buttonFields = new string[] { BIN.N(191919), BIN.N(590908) };

                        showToast.U(title, message_text, buttonFields, (args) =>
                        {
                            if (args == 1)
                            {
                                DeleteMessage(message);
                            }
                        }, false);
                        return false;
                    }

                    if (kf != null)
                    {
                        kf.UF(true);
                    }

                    return true;
                }
                catch
                {
                }

                return false;
            });
        }

        protected void EditMessage(CMSListContent message)
        {
            if (!CurrentUser.WL(AuthorizationLevel.Boss))
            {
                WDA.PJ(BIN.N(201777), new object[0]);
            }
        }

        protected void OpenNewMessage()
        {
            if (!CurrentUser.WL(AuthorizationLevel.Boss))
            {
                WDA.PJ(BIN.N(201870), new object[0]);
                return;
            }

            // The argument flag is set once, when the child item is created. Later calls reuse the
            // item unchanged.
            if (newMessageItem == null)
            {
                newMessageItem = ApplicationItem.CreateChild(BIN.N(201977), typeof(MZJ), new KeyValuePair<string, string>[0]);
                newMessageItem.Arguments[BIN.N(183579)] = true;
            }

            JWA(newMessageItem, true);
        }
    }

    internal sealed class MessageDetailController : LG, FJJ, RD
    {
        /// <summary>
        /// Created by BuildContent and disposed in OnDestroyView. While it is null,
        /// UpdateDescription does nothing.
        /// </summary>
        private NKA renderer;

        private Pelvedor.DWButton openLinkButton;
        private Pelvedor.DWButton shareButton;
        /// <summary>
        /// Set when the item data contains the BIN.N(204067) marker, compared case-insensitively.
        /// It is only read by UpdateDescription.
        /// </summary>
        private bool embedsImages;
        /// <summary>
        /// Built once from base.HHA. A later change of HHA is not reflected.
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<Pelvedor.CMSListContent> itemsList;

        public MessageDetailController() : base(2130903131, 2131427447)
        {
        }

        public MessageDetailController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        [ZIJ(2131427476)]
        protected Pelvedor.DWScrollView ScrollView { get; set; }

        [ZIJ(2131427450)]
        protected Android.Widget.LinearLayout ContentView { get; set; }

        protected override void WNA()
        {
            base.WNA();
        }

        internal override bool BNA
        {
            get
            {
                return false;
            }
        }

        protected override void KNA()
        {
            // BuildContent must run first, because UpdateDescription returns early until renderer
            // exists and also sets openLinkButton's visibility.
            BuildContent();
            UpdateDescription();
            base.KNA();
        }

        private void BuildContent()
        {
            var itemData = ApplicationItem[BIN.N(204030)] as string;
            // With empty item data, nothing is built: renderer and both buttons stay null, and
            // UpdateDescription becomes a no-op.
            if (!string.IsNullOrEmpty(itemData))
            {
                if (itemData.IndexOf(BIN.N(204067), StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    embedsImages = true;
                }

                var descriptionModel = NKA.CJ(itemData);
                renderer = ZO.AJ(descriptionModel, base.HHA, ContentView, ApplicationItem.Style, this);

                var buttonsContainer = new LinearLayout(base.HHA);
                buttonsContainer.Orientation = Android.Widget.Orientation.Horizontal;
                buttonsContainer.SetHorizontalGravity(GravityFlags.Left);
                LinearLayout.LayoutParams containerSize;
                // Android's -1 and -2 mean MATCH_PARENT and WRAP_CONTENT, so the row spans the
                // full width and wraps its height, with 5dp side margins and a 10dp bottom margin.
                containerSize = new Android.Widget.LinearLayout.LayoutParams(-1, -2);
                containerSize.LeftMargin = 5.Dip(null);
                containerSize.TopMargin = 0;
                containerSize.RightMargin = 5.Dip(null);
                containerSize.BottomMargin = 10.Dip(null);
                buttonsContainer.LayoutParameters = containerSize;

                LinearLayout.LayoutParams btnSize;
                // This one LayoutParams instance is shared by both buttons.
                btnSize = new Android.Widget.LinearLayout.LayoutParams(-2, -2);
                btnSize.LeftMargin = 5.Dip(null);
                btnSize.TopMargin = 0;
                btnSize.RightMargin = 5.Dip(null);
                btnSize.BottomMargin = 0;

                openLinkButton = new Pelvedor.DWButton(base.HHA, ApplicationItem.Style);
                openLinkButton.LayoutParameters = btnSize;
                openLinkButton.SetPadding(8.Dip(null), 0, 8.Dip(null), 0);
                AndroidExtensions.abb(openLinkButton, TCA.O[BIN.N(120575)], false);
                openLinkButton.SetTextSize(Android.Util.ComplexUnitType.Dip, 14f);
                // Starts hidden. UpdateDescription decides whether it is shown.
                openLinkButton.Visibility = ViewStates.Gone;
                openLinkButton.FU += OpenLink;
                buttonsContainer.AddView(openLinkButton);

                shareButton = new Pelvedor.DWButton(base.HHA, ApplicationItem.Style);
                shareButton.SetPadding(8.Dip(null), 0, 8.Dip(null), 0);
                shareButton.LayoutParameters = btnSize;
                AndroidExtensions.abb(shareButton, TCA.O[BIN.N(104414)], false);
                shareButton.SetTextSize(Android.Util.ComplexUnitType.Dip, 14f);
                // Shown only when WWA.Z returns true for this controller's BIN.N(104414) value.
                shareButton.Visibility = WWA.Z(this[BIN.N(104414)]) ? ViewStates.Visible : ViewStates.Gone;
                shareButton.FU += Share;
                buttonsContainer.AddView(shareButton);

                ContentView.AddView(buttonsContainer);
            }
        }

        private void UpdateDescription()
        {
            if (renderer == null || base.HHA == null) return;

            var screenScrolled = ScrollView.FullScroll(FocusSearchDirection.Up);

            // Visible when either the Url or the fallback field is non-empty, for example an empty
            // Url but a filled fallback.
            openLinkButton.Visibility = (string.IsNullOrEmpty(base.HHA.Url) && string.IsNullOrEmpty(base.HHA[BIN.N(111606)] as string)) ? ViewStates.Gone : ViewStates.Visible;
            if (embedsImages)
            {
                // Despite its name, lastImage is the first name RWN.avx returns. The description
                // is rewritten with RWN.J only when that name equals ImageId, ignoring case.
                var imageNames = RWN.avx(base.HHA.Description);
                var lastImage = imageNames.FirstOrDefault() ?? string.Empty;
                if (!string.IsNullOrEmpty(lastImage))
                {
                    if (lastImage.Equals(base.HHA.ImageId, StringComparison.OrdinalIgnoreCase))
                    {
                        base.HHA.Description = RWN.J(base.HHA.Description, lastImage);
                    }
                }
            }
            // The rewritten text is stored back on the item itself, so every later call runs RWN.N
            // again on text that was already processed.
            base.HHA.Description = RWN.N(base.HHA.Description);
            renderer.IJ(base.HHA, false);
        }

        public override void OnDestroyView()
        {
            // The fields are nulled after release, so a second call skips these steps.
            if (renderer != null)
            {
                renderer.Dispose();
                renderer = null;
            }

            if (ScrollView != null)
            {
                AndroidExtensions.Y(ScrollView);
                ScrollView = null;
            }

            base.OnDestroyView();
        }

        public object XOA
        {
            get
            {
                return base.HHA;
            }
        }

        public System.Collections.IList EOA
        {
            get
            {
                if (itemsList == null)
                {
                    // The cast requires base.HHA to implement IList<CMSListContent>.
                    itemsList = new ReadOnlyCollection<Pelvedor.CMSListContent>((IList<Pelvedor.CMSListContent>)base.HHA);
                }
                return itemsList;
            }
        }

        public BPA ROA(object item)
        {
            var res = ApplicationItem.CreateSibling();
            // The argument key comes from a BIN.N format pattern filled with the current item's
            // Name. Its value is the target item's Id.
            string key = string.Format(BIN.N(103765), base.HHA.Name);
            res.Arguments[key] = (item as Pelvedor.CMSListContent).Id;
            return res;
        }

        public void TWA(BPA item)
        {
            // A null item is ignored. Only the description is refreshed, so embedsImages and the
            // buttons from the first BuildContent stay as they were.
            if (item != null)
            {
                ApplicationItem = item;
                OnItemSet();
            }
        }

        protected void OnItemSet()
        {
            UpdateDescription();
        }

        private void OpenLink(object sender, EventArgs e)
        {
            // An existing PEJ child is reused. Otherwise a new one is created through GTA.IJ.AL
            // with an empty title.
            BPA webItem = ApplicationItem.Children.FirstOrDefault(child => child.ControllerType == typeof(PEJ));
            if (webItem == null)
            {
                webItem = GTA.IJ.AL(string.Empty, typeof(PEJ), true, null, new KeyValuePair<string, string>[0]);
            }

            // The Url wins when it is non-empty. Otherwise the fallback field is passed, matching
            // the visibility rule in UpdateDescription.
            webItem[BIN.N(92959)] = string.IsNullOrEmpty(base.HHA.Url) ? base.HHA[BIN.N(111606)] as string : base.HHA.Url;
            base.HHA(webItem);
        }

        private void Share(object sender, EventArgs e)
        {
            // Resolves IShareService on each tap and passes the item's name followed by a newline,
            // its ImageId and its Url.
            Pelvedor.IoC.ServiceLocator.Default.Resolve<IShareService>().Share(base.HHA.Name + Environment.NewLine, base.HHA.ImageId, base.HHA.Url);
        }
    }
}
