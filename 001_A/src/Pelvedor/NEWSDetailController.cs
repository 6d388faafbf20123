/*
 * Shows one news item on a detail page built from a layout template, with More and Share buttons
 * below it, and supports stepping to neighbouring items. OnWidgetStart first builds the template
 * and buttons from the "ItemTemplateDetail" setting and then binds the active item; without a
 * template, InternalUpdateForm does nothing. Next/previous navigation uses a sibling
 * ApplicationItem whose arguments carry the new item's id under "<list name>.ActiveItemId", and
 * UpdateFromApplicationItem swaps that item in and rebinds. Before each bind the item's
 * Description is rewritten in place through RssHelper.
 */
namespace Pelvedor
{
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Linq;
    using global::Android.Support.V4.App;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using Pelvedor.IoC;
    using Pelvedor.Services;
    using Pelvedor.UI;
    using MitaDex;

    /// <summary>
    /// News detail controller.
    /// </summary>
    internal class NEWSDetailController : WidgetBase, IAMNextPrevious, IAMUpdateable
    {
        #region Private Fields

        /// <summary>
        /// LayoutTemplate that shows the detail information of a news item.
        /// </summary>
        private LayoutTemplate detailLayout;

        /// <summary>
        /// Both buttons are created in CreateTemplate together with detailLayout, so
        /// InternalUpdateForm, which returns early while detailLayout is null, only touches them
        /// once they exist.
        /// </summary>
        private DWButton btnMore;
        private DWButton btnShare;

        /// <summary>
        /// When set, InternalUpdateForm removes the description's first image if it equals the
        /// item's ImageId.
        /// </summary>
        private bool stripFirstImage;

        /// <summary>
        /// Wraps the ActiveCMSList instance seen on the first access to CurrentCollection and is
        /// kept afterwards, so navigation keeps the same collection even if the active list
        /// changes.
        /// </summary>
        private ReadOnlyCollection<CMSListContent> currentCollection;

        #endregion Private Fields

        #region Constructors & Destructors

        public NEWSDetailController()
            : base(Resource.Layout.NewsDetail, Resource.Id.pageContainerList)
        {
        }

        public NEWSDetailController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        #endregion Constructors & Destructors

        #region Properties

        /// <summary>
        /// Gets/sets the scrollview
        /// </summary>
        [AMLayoutID(Resource.Id.ScrollView)]
        protected DWScrollView ScrollView { get; set; }

        /// <summary>
        /// Gets/sets the view that hosts the contentview of a detailitem.
        /// </summary>
        [AMLayoutID(Resource.Id.ContentView)]
        protected LinearLayout ContentView { get; set; }

        #endregion Properties

        #region Methods

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
        }

        /// <summary>
        /// Sharing at widget level is off; the Share button is governed separately by the "Share"
        /// setting.
        /// </summary>
        internal override bool IsSharingEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Called after the widget is created.
        /// </summary>
        protected override void OnWidgetStart()
        {
            // The template must exist before the first bind, because InternalUpdateForm returns
            // early while detailLayout is null; both steps run before the base start.
            this.CreateTemplate();
            this.InternalUpdateForm();

            base.OnWidgetStart();
        }

        private void CreateTemplate()
        {
            // Without a template setting no layout and no buttons are built, and the page stays
            // empty.
            var layoutStr = this.ApplicationItem["ItemTemplateDetail"];

            if (!string.IsNullOrEmpty(layoutStr))
            {
                // The search is a case-insensitive match on the raw template text, so a tag
                // written with field="imageid" also turns stripping on.
                if (layoutStr.IndexOf("field=\"ImageID\"", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    this.stripFirstImage = true;
                }

                var template = LayoutTemplate.LoadDefinition(layoutStr);

                // Template views go into ContentView first, which is why the button row added at
                // the end appears beneath them.
                this.detailLayout = LayoutManager.BuildView(template, this.Context, this.ContentView, this.ApplicationItem.Style, this);

                // Button below content
                var linLayout = new LinearLayout(this.Context);
                linLayout.Orientation = Orientation.Horizontal;
                linLayout.SetHorizontalGravity(GravityFlags.Left);
                linLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                {
                    LeftMargin = 5.Dip(),
                    TopMargin = 0,
                    RightMargin = 5.Dip(),
                    BottomMargin = 10.Dip()
                };

                // Both buttons share this one LayoutParams instance with 5dp side margins.
                var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
                {
                    LeftMargin = 5.Dip(),
                    TopMargin = 0,
                    RightMargin = 5.Dip(),
                    BottomMargin = 0
                };

                // More-button
                this.btnMore = new DWButton(this.Context, this.ApplicationItem.Style);
                this.btnMore.LayoutParameters = layoutParams;
                this.btnMore.SetPadding(8.Dip(), 0, 8.Dip(), 0);
                this.btnMore.SetNormalText(L.S["More"]);
                this.btnMore.SetTextSize(ComplexUnitType.Dip, 14);
                // Stays hidden until InternalUpdateForm finds a Url or a "website" value on the
                // active item.
                this.btnMore.Visibility = ViewStates.Gone;

                this.btnMore.OnClick += (s, e) =>
                {
                    // An existing WebViewActivity child of this item is reused; only when none
                    // exists is one created under AppData.CurrentItem.
                    var webItem = this.ApplicationItem.Children.FirstOrDefault(i => i.ControllerType == typeof(WebViewActivity));

                    if (webItem == null)
                    {
                        // Wrap in webview
                        webItem = AppData.CurrentItem.CreateChild(string.Empty, typeof(WebViewActivity), true, null);
                    }

                    // Url wins; the item's "website" field is the fallback when Url is null or
                    // empty.
                    webItem["__url"] = string.IsNullOrEmpty(this.ActiveCMSListContentItem.Url) ? this.ActiveCMSListContentItem["website"] as string : this.ActiveCMSListContentItem.Url;

                    this.StartActivity(webItem);
                };

                linLayout.AddView(this.btnMore);

                // Share-button
                this.btnShare = new DWButton(this.Context, this.ApplicationItem.Style);
                this.btnShare.SetPadding(8.Dip(), 0, 8.Dip(), 0);
                this.btnShare.LayoutParameters = layoutParams;
                this.btnShare.SetNormalText(L.S["Share"]);
                this.btnShare.SetTextSize(ComplexUnitType.Dip, 14);

                // Visibility comes from the "Share" setting, which
                // NEWSListController.PrepareChildItem copies into the detail item.
                this.btnShare.Visibility = this["Share"].DBBool() ? ViewStates.Visible : ViewStates.Gone;
                this.btnShare.OnClick += (s, e) =>
                {
                    // Shares the name plus a newline, the image id and the Url of whichever item
                    // is active at click time.
                    ServiceLocator.Default.Resolve<IShareService>().Share(
                        this.ActiveCMSListContentItem.Name + System.Environment.NewLine,
                        this.ActiveCMSListContentItem.ImageId,
                        this.ActiveCMSListContentItem.Url);
                };

                linLayout.AddView(this.btnShare);

                this.ContentView.AddView(linLayout);
            }
        }

        public override void OnDestroyView()
        {
            // The template is disposed and the scroll view destroyed before the base teardown;
            // both are set to null so a repeated call skips them.
            if (this.detailLayout != null)
            {
                this.detailLayout.Dispose();
                this.detailLayout = null;
            }

            if (this.ScrollView != null)
            {
                this.ScrollView.Destroy();
                this.ScrollView = null;
            }

            base.OnDestroyView();
        }

        #region IAMNextPrevious

        /// <summary>
        /// Returns the active (current) item.
        /// </summary>
        public object CurrentItem
        {
            get { return this.ActiveCMSListContentItem; }
        }

        /// <summary>
        /// Returns the current collection. If a datasource changes during the next/previous process, it should return
        /// the same collection instance.
        /// </summary>
        public IList CurrentCollection
        {
            get
            {
                // The wrapper is created on the first call only; every later call returns that
                // same instance.
                if (this.currentCollection == null)
                {
                    this.currentCollection = new ReadOnlyCollection<CMSListContent>(this.ActiveCMSList);
                }

                return this.currentCollection;
            }
        }

        /// <summary>
        /// Built a new ApplicationItem, connected to a specific item.
        /// For example, a newsitem with id 10, or a widget with objectid 20.
        /// FieldController copies relevant settings from the current ApplicationItem.
        /// </summary>
        /// <param name="newCurrentItem">The new current item.</param>
        /// <returns>
        /// A new, unparented, ApplicationItem
        /// </returns>
        public ApplicationItem MakeSiblingApplicationItem(object newCurrentItem)
        {
            // The key is built from the active list's name in the same format
            // NEWSListController.PrepareChildItem uses; a list named "News" gives
            // "News.ActiveItemId".
            var item = this.ApplicationItem.CreateSibling();
            var argKey = string.Format("{0}.ActiveItemId", this.ActiveCMSList.Name);
            item.Arguments[argKey] = (newCurrentItem as CMSListContent).Id;
            return item;
        }

        /// <summary>
        /// Will be called by a caller if CurrentItem was set to something else, using a new ApplicationItem, 
        /// previously constructed using the MakeSiblingApplicationItem method.
        /// </summary>
        /// <param name="newItem">The new item.</param>
        public void UpdateFromApplicationItem(ApplicationItem newItem)
        {
            // A null item is ignored and the current item stays bound.
            if (newItem != null)
            {
                this.ApplicationItem = newItem;
                this.UpdateForm();
            }
        }

        #endregion

        #region IAMUpdateable

        protected void UpdateForm()
        {
            this.InternalUpdateForm();
        }

        #endregion

        #region Private

        private void InternalUpdateForm()
        {
            // There is nothing to bind without a template or an active item.
            if (this.detailLayout == null || this.ActiveCMSListContentItem == null)
            {
                return;
            }

            // Scrolls back to the top so a newly bound item starts at its beginning after
            // navigation.
            this.ScrollView.FullScroll(FocusSearchDirection.Up);

            // More is shown when Url or the "website" field has text, matching the fallback in its
            // click handler.
            this.btnMore.Visibility = string.IsNullOrEmpty(this.ActiveCMSListContentItem.Url) && string.IsNullOrEmpty(this.ActiveCMSListContentItem["website"] as string) ?
                ViewStates.Gone : ViewStates.Visible;

            if (this.stripFirstImage)
            {
                // Only the first image in the description is considered; with none, imgSrc is
                // empty and nothing is stripped. For example, ImageId "a.jpg" matches a first
                // image source "A.JPG".
                var imgSrc = RssHelper.ImagesFromHtml(this.ActiveCMSListContentItem.Description).FirstOrDefault() ?? string.Empty;

                if (!string.IsNullOrEmpty(imgSrc) && imgSrc.Equals(this.ActiveCMSListContentItem.ImageId, StringComparison.OrdinalIgnoreCase))
                {
                    // The description is changed on the item itself, so the stripped HTML stays on
                    // the object for later binds.
                    this.ActiveCMSListContentItem.Description = RssHelper.StripImageFromHtml(this.ActiveCMSListContentItem.Description, imgSrc);
                }
            }

            // This rewrite also changes the item's Description in place and runs on every bind,
            // whether or not stripping applied.
            this.ActiveCMSListContentItem.Description = RssHelper.FixYoutubePlayerInHtml(this.ActiveCMSListContentItem.Description);

            // Binding uses the rewritten description.
            this.detailLayout.DataBind(this.ActiveCMSListContentItem);
        }

        #endregion

        #endregion Methods
    }
}
