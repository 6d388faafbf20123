/*
 * A list screen shows a Facebook page's wall messages under a profile header. LoadUI cleans the
 * configured URL and asks CFacebookManager for the user. The callback is posted to the main
 * thread, where LoadProfile builds the header once, adds it to the list, and fills it from the
 * user. BindObjectHolder fills each row holder and points its callbacks at ShowComments and
 * OpenLink. ShowComments saves a navigation state to the comments screen and sets justBack, so
 * that OnResume raises a content-screen change when the user returns. OnDestroyView disposes the
 * header views and clears m_ProfileUser, so the header is built again the next time the view is
 * created.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using FacebookModel;
using Android.Widget;
using Android.Graphics;
using Android.Views;

namespace Pelvedor
{
    [Widget("Facebook", 0)]
    internal sealed class CFacebookViewController:
        CTableItemListViewController<WallMessage, LinearLayout, CFacebookViewHolder>
    {
        #region UI objects

        private View m_HeaderView;

        #endregion

		#region Fields

        private FacebookModel.User m_ProfileUser;
        /// <summary>
        /// Set by ShowComments before leaving, and cleared by OnResume after it has raised the
        /// content-change event once.
        /// </summary>
        private bool justBack;
        private TextView lblTitle;
        private TextView lblLikeCount;
        private TextView lblCount;
        private DWImageView imgAvatar;
        private DWImageView imgCover;
        #endregion

		#region Private Properties

		/// <summary>
		/// Each message's list title is its Message text.
		/// </summary>
		private static Func<WallMessage, string> GetTitleFunc =
			m => m.Message;
        
		#endregion

		#region Constructors

		public CFacebookViewController ():
            base(
                Resource.Layout.WallMessageView, 
                Resource.Id.HotPromotions_Background,
                Resource.Layout.FacebookProfileView,
                Resource.Layout.WallMessageItemView,
                Resource.Id.empty_view)
		{
			GetTitle = GetTitleFunc;
		}

		#endregion

        #region Overriden Methods

        /// <summary>
        /// Stores the cleaned URL as the item's key value before the request starts; an empty URL
        /// sends no request, and no header is built.
        /// </summary>
        protected override void LoadUI()
        {
            base.LoadUI();

            if (View.IsNullOrDisposed() || ApplicationItem == null)
                return;

            View.Clickable = false;

            var tSource = UrlHelper.Clean(this[URLKey]);
            ApplicationItem.KeyValue = tSource;

            if (!string.IsNullOrEmpty (tSource))
                CFacebookManager.Instance.User (tSource, OnUserLoaded);
        }

        public override void OnResume()
        {
            base.OnResume();
            TextContent = Strings.Data [CategorySelectBack];

            if (justBack)
            {
                justBack = false;

                evtChangedContentScreen();
            }
        }

        /// <summary>
        /// Nulling m_HeaderView lets LoadProfile create and add a fresh header after the view is
        /// recreated.
        /// </summary>
        public override void OnDestroyView()
        {
            if (m_HeaderView != null)
            {
                m_HeaderView.JavaToDisposeUI ();
                m_HeaderView = null;
            }

            if (lblTitle != null)
            {
                lblTitle.JavaToDisposeUI();
                lblTitle = null;
            }

            if (lblLikeCount != null)
            {
                lblLikeCount.JavaToDisposeUI();
                lblLikeCount = null;
            }

            if (lblCount != null)
            {
                lblCount.JavaToDisposeUI();
                lblCount = null;
            }

            if (imgAvatar != null)
            {
                imgAvatar.JavaToDisposeUI();
                imgAvatar = null;
            }

            if (imgCover != null)
            {
                imgCover.JavaToDisposeUI();
                imgCover = null;
            }

            m_ProfileUser = null;

            base.OnDestroyView();
        }

        /// <summary>
        /// Returns a detached header. With no cover source it inflates the compact layout without
        /// attaching it. With a cover it builds the tree in code: a vertical column holding a 118dp
        /// cover band and three text rows, overlaid by a white-framed avatar and a slider image.
        /// The label and image fields are reassigned on each call.
        /// </summary>
        protected View CreateProfileView(FacebookModel.User tUser)
        {
            View tHeader;

            if (tUser.cover == null || string.IsNullOrEmpty(tUser.cover.source))
            {
                tHeader = global::Android.Views.LayoutInflater.From(Context).Inflate(Resource.Layout.FacebookProfileCompackView, (ViewGroup)View, false);
                lblTitle = tHeader.FindViewById<TextView>(Resource.Id.lblTitle);
                lblLikeCount = tHeader.FindViewById<TextView>(Resource.Id.lblLikeCount);
                lblCount = tHeader.FindViewById<TextView>(Resource.Id.lblCount);
                imgAvatar = tHeader.FindViewById<DWImageView>(Resource.Id.imgLogo);
            }
            else
            {
                var frameLayout = new FrameLayout(Context);
                var linearLayout = new LinearLayout(Context);
                linearLayout.Orientation = global::Android.Widget.Orientation.Vertical;

                // -1 and -2 are Android's MATCH_PARENT and WRAP_CONTENT, so the column fills the
                // width and sits at the bottom of the frame.
                frameLayout.AddView(linearLayout, new FrameLayout.LayoutParams(-1, -2) { Gravity = GravityFlags.Bottom });

                var frameCover = new FrameLayout(Context);
                linearLayout.AddView(frameCover, new ViewGroup.LayoutParams(-1, 118.DpToPixels()));

                imgCover = new DWImageView (Context);
                imgCover.ImageScaleType = DWImageView.ScaleType.CX;
                imgCover.SetAdjustViewBounds(true);
                var coverParams = new FrameLayout.LayoutParams(-1, -2) { Gravity = GravityFlags.Top };
                frameCover.AddView(imgCover, coverParams);

                // Shifts the cover up so the band shows the part picked by offset_y, a percentage
                // of the hidden height. For a 640x400 image: scale 2, hidden height 400 - 236 =
                // 164, at offset_y 50 that gives 82, and the top margin becomes -41dp.
                imgCover.ImageSet += delegate (object sender, bool success, Drawable drawable)
                {
                    if (success)
                    {
                        var scale = drawable.IntrinsicWidth / 320f;
                        var height = drawable.IntrinsicHeight - 118f * scale;
                        var offsetY = height * tUser.cover.offset_y * 0.01f;
                        coverParams.TopMargin = ((int) (-offsetY / scale)).DpToPixels();
                    }
                };

                var avatarFrame = new FrameLayout(Context);
                // The 99dp white square sits 2dp outside the 95dp avatar placed below, which gives
                // the avatar a 2dp white border.
                frameLayout.AddView(avatarFrame, new FrameLayout.LayoutParams(99.DpToPixels(), 99.DpToPixels()) 
                    { Gravity = GravityFlags.Top | GravityFlags.Left, TopMargin = 68.DpToPixels(), LeftMargin = 16.DpToPixels() });
                avatarFrame.SetBackgroundColor(Color.White);

                imgAvatar = new DWImageView (Context);
                imgAvatar.SetBackgroundColor(Color.Transparent);
                frameLayout.AddView(imgAvatar, new FrameLayout.LayoutParams(95.DpToPixels(), 95.DpToPixels())
                    { Gravity = GravityFlags.Top | GravityFlags.Left, TopMargin = 70.DpToPixels(), LeftMargin = 18.DpToPixels() });

                // Placed at 167dp, which is 68 + 99, just under the avatar's white frame and the
                // same width.
                var layoutParams = new FrameLayout.LayoutParams(99.DpToPixels(), 16.DpToPixels()) 
                    { Gravity = GravityFlags.Top | GravityFlags.Left, TopMargin = 167.DpToPixels(), LeftMargin = 16.DpToPixels() };
                var imgProgress = new DWImageView(Context);
                imgProgress.SetImageResource(Resource.Drawable.fb_cover_slider);
                imgProgress.SetScaleType(ImageView.ScaleType.FitXy);
                frameLayout.AddView(imgProgress, layoutParams);

                // 128dp clears the avatar frame, which ends at 16 + 99 = 115dp.
                var textLeftMargin = 128.DpToPixels();

                lblTitle = new TextView(Context);
                linearLayout.AddView(lblTitle, new LinearLayout.LayoutParams(-1, -2) { LeftMargin = textLeftMargin });
                lblTitle.TextSize = 16;

                lblLikeCount = new TextView(Context);
                linearLayout.AddView(lblLikeCount, new LinearLayout.LayoutParams(-1, -2) { LeftMargin = textLeftMargin });
                lblLikeCount.TextSize = 12;

                lblCount = new TextView(Context);
                // The bottom margin is 5 raw pixels, not converted from dp.
                linearLayout.AddView(lblCount, new LinearLayout.LayoutParams(-1, -2) { LeftMargin = textLeftMargin, BottomMargin = 5 });
                lblCount.TextSize = 12;

                tHeader = frameLayout;
            }

            return tHeader;
        }

        /// <summary>
        /// Depends on CreateProfileView having assigned the label and avatar fields for this
        /// header; a null header or user is logged and nothing is filled in.
        /// </summary>
        private void InitHeaderView (View tHeader, FacebookModel.User tUser)
        {

            if (tUser == null || tHeader == null)
            {
                Logs.WriteEvent("Nullref", tHeader == null, tUser == null, this[URLKey]);
                return;
            }

            tHeader.SetBackgroundColor (ApplicationItem.BaseStyle.FillColor);
            lblTitle.SetTextColor (ApplicationItem.BaseStyle.TitleColor);
            lblTitle.Text = tUser.name;
            AndroidExtensions.StylizeText(lblTitle, ApplicationItem.BaseStyle, "");

            // A zero fan count leaves the label with its existing text; the talking-about line
            // below appears only when its count is above 1.
            if (tUser.fan_count > 0){
                var item = lblLikeCount;
                item.SetTextColor(ApplicationItem.BaseStyle.SubscriptColor);
                AndroidExtensions.StylizeText(item, ApplicationItem.BaseStyle, "");
                item.Text = string.Format(Strings.Data [CountStringResource], tUser.fan_count);
            }

            if (tUser.talking_about_count > 1) {
                var item = lblCount;
                item.SetTextColor(ApplicationItem.BaseStyle.SubscriptColor);
                AndroidExtensions.StylizeText(item, ApplicationItem.BaseStyle, "");
                item.Text = string.Format(Strings.Data [PeopleRatingStringResource], tUser.talking_about_count);
            }
            imgAvatar.SetScaleType (ImageView.ScaleType.CenterCrop);
            imgAvatar.ImageUrl = CFacebookManager.Instance.GetPictureUrl (tUser.id);

            // imgCover is only created in the cover branch, so the compact header never loads a
            // cover.
            if (tUser.cover != null && !string.IsNullOrEmpty (tUser.cover.source) && imgCover != null) {


                imgCover.ImageUrl = tUser.cover.source;
            }
        }

		public override void ApplyTheme()
		{
			base.ApplyTheme ();

			// Zero divider height removes the separators between wall message rows.
			TableListView.DividerHeight = 0;
		}

        /// <summary>
        /// A null holder or message is logged and the row is left unbound.
        /// </summary>
        protected override void BindObjectHolder(int tPosition, CFacebookViewHolder holder, WallMessage tObject)
        {
            if (tObject == null || holder == null) {
                Logs.WriteEvent ("Nullref", holder == null, tObject == null, this[URLKey]);
                return;
            }

            base.BindObjectHolder (tPosition, holder, tObject);

            holder.DateTime.Text = tObject.Date.ToSocialDate();
            holder.ImageCaptionView.Text = tObject.PictureName ?? String.Empty;

            // The row layout is chosen before the URL is set, because SetImageUrl picks its target
            // view from the holder's current Mode.
            if (!tObject.HasPicture)
                holder.Mode = CFacebookViewHolder.ContentType.Empty;
            else if (tObject.BigPicture)
            {
                holder.Mode = CFacebookViewHolder.ContentType.BigImage;
                holder.SetImageUrl(tObject.picture);
            }
            else
            {
                holder.Mode = CFacebookViewHolder.ContentType.Image;
                holder.SetImageUrl(tObject.picture);
            }

            holder.ImageLikeCount.Text = tObject.LikeCount.ToString ();
            holder.ImageCommentCount.Text = tObject.CommentCount.ToString ();
            // The callbacks are assigned again on every bind, so a reused holder always calls back
            // into this controller.
            holder.OnCommentClick = ShowComments;
            holder.OnLinkClick = OpenLink;
        }

        #endregion

        #region Navigation

        /// <summary>
        /// The message id travels to the child comments screen as MessageIDKey data.
        /// </summary>
        private void ShowComments(WallMessage tObject)
        {
            var tData = new []
                {
                    new KeyValuePair<string, string>(MessageIDKey, tObject.id)
                };

            var tAppItem = ApplicationItem.CreateChildItem (Strings.Data [FacebookComments], typeof (CFacebookCommentsViewController), true, tData: tData);

            var tBackAppItem =
                tAppItem.CreateBackItem ();

            // The back item's Widget is set to the background colour resource id, written as a
            // string.
            tBackAppItem.Widget = Resource.Color.HotPromotions_Background.ToString ();
            // Set before saving the navigation state, so the next OnResume knows the user has come
            // back from comments.
            justBack = true;
            SaveNavigationState (tBackAppItem);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Posts the work so that LoadProfile, which touches views, runs on the main thread.
        /// </summary>
        private void OnUserLoaded(FacebookModel.User tUser, string tStatus)
        {
            MainThread.Post(() => LoadProfile(tUser, tStatus));
        }

        private void LoadProfile(FacebookModel.User tUser, string tStatus)
        {
            if (this.IsDestroyed() || ContentView.IsNullOrDisposed())
                return;

            // A failed reload does not replace a profile that is already shown.
            if (m_ProfileUser != null && tUser == null)
                return;

            try {
                ShowRefresh ();
                if (tUser == null)
                {
                    // With no user, the status string becomes the screen's text content and the
                    // content screen is told to change.
                    TextContent = tStatus;
                    ChangedContentScreenEvent ();
                    return;
                }

                ApplyChanges ();
                m_ProfileUser = tUser;

                // The user's id is written back as the item's URL, replacing the cleaned address
                // that was used for the lookup.
                if (ApplicationItem != null)
                    ApplicationItem [URLKey] = tUser.id;

                WaitNotDestroyed<object>(null, false).ConfigureAwait(false);

                // The header is created and added to the list only once; later loads just refill
                // it through InitHeaderView.
                if (m_HeaderView == null)
                {
                    m_HeaderView = CreateProfileView(tUser);
                    TableListView.NotDestroyed(t => t.AddHeaderView(m_HeaderView));
                }

                InitHeaderView(m_HeaderView, tUser);
            } catch (Exception ex) {
                Logs.WriteEvent("Error", ex);
            }
        }
        #endregion

        #region Event Handlers

        void OpenLink(string url)
        {
            bool eventHandled = OpenClick(url);
        }


        #endregion
    }
}
