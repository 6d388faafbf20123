/*
 * Binds one Facebook wall message to a card row. The constructor looks up the row's child views,
 * sets up the two image views and wires their clicks to two callbacks: OnLinkClick and
 * OnCommentClick, which receive data from the bound DataObject. Callers then set CurrentViewMode
 * and push text and images through SetCaption and SetImageEdge. CurrentViewMode decides which
 * image view is visible and so which one SetImageEdge writes to, so the mode must be set before
 * the image URL. ApplyTheme colors the views from Style, and Cleanup detaches the click handlers,
 * releases each held view and clears the data and callbacks, leaving the view fields null.
 */
using A;
using System;
using System.Drawing;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// Serves as the data holder for WallMessage rows and is themeable through ApplyTheme.
	/// </summary>
	internal sealed class CardViewHolderFacebookImageFeed : Java.Lang.Object, IDataViewHolderOf<FacebookModel.WallMessage>, IDataViewHolder, IThemeable
	{
		/// <summary>
		/// Used when the runtime wraps an existing Java object from its JNI handle; it looks up no
		/// views, so view fields stay null.
		/// </summary>
		public CardViewHolderFacebookImageFeed(IntPtr i, global::Android.Runtime.JniHandleOwnership jho) : base (i, jho) {}
		public CardViewHolderFacebookImageFeed (RowView view) : this(view, null) {}
		public CardViewHolderFacebookImageFeed (RowView view, Style style)
		{
			// An explicit style wins; otherwise the style comes from the row's context.
			Style = style ?? Style.Get(view?.Context);
			View = view;
			titleView = view.Get<TextView> (Resource.Id.TitleView);
            DateTime = view.Get<TextView>(Resource.Id.DateView);
            ImageCaptionView = view.Get<TextView>(Resource.Id.ImageCaptionView);
            // The caption and both image views open the post's link through Link_Click.
            ImageCaptionView.Click += Link_Click;

            fbimagePreview = View.Get<DWImageView> (Resource.Id.BackgroundImageView);
			// FitWidth scales the preview to the card width, while SetMaxHeight bounds how tall
			// the result can get.
			fbimagePreview.RequestedDimensions = new Size (AppTools.V(160), 150);
			fbimagePreview.SetMaxHeight (AppTools.V (250));
			fbimagePreview.ImageScaleType = DWImageView.ScaleType.FitWidth;
			fbimagePreview.Click += Link_Click;

			imagePreview = View.Get<DWImageView> (Resource.Id.ImageView);
			imagePreview.ImageScaleType = DWImageView.ScaleType.FitWidth;
			imagePreview.Click += Link_Click;

            infoPane = View.Get<LinearLayout>(Resource.Id.InfoPane);

            PostText = view.Get<TextView>(Resource.Id.PostText);
            Text = view.Get<TextView>(Resource.Id.DetailView);
            NameText = view.Get<TextView>(Resource.Id.NameText);
            // The post label shows fixed resource text, and the post label, the name and the
            // comment icon all raise the comment callback.
            PostText.Text = Resource.PostCommentText;
            postIcon = View.Get<ImageView>(Resource.Id.CommentIconView);
            PostText.Click += Comment_Click;
            NameText.Click += Comment_Click;
            postIcon.Click += Comment_Click;
        }

		public void HideCover ()
		{ 
		}

		public TextView PostText;
		public TextView NameText;
		public TextView Text;

		TextView titleView;
		LinearLayout infoPane;
		ImageView postIcon;

		public object Tag { get; set; }
		public RowView View { get; set; }
        public FacebookModel.WallMessage DataObject { get; set; }

        public TextView ImageCaptionView { get; set; }
        public TextView DateTime { get; set; }

		Style style;
		public Style Style
		{
			// Falls back to the context style whenever no style is stored, for example after Style
			// was assigned null.
			get { return style??Style.Get(View?.Context); }
			set
			{
				style = value;
			}
		}
        Action<FacebookModel.WallMessage> onCommentClick;
		public Action<FacebookModel.WallMessage> OnCommentClick
		{
			get { return onCommentClick; }
			set
			{
                onCommentClick = value;
			}
		}
        Action<string> onLinkClick;
        public Action<string> OnLinkClick
        {
            get { return onLinkClick; }
            set
            {
                onLinkClick = value;
            }
        }

        #region animate transition
        /// <summary>
        /// Starts as Undefined so the first assignment of any other mode always updates the
        /// background views' visibility.
        /// </summary>
        ViewMode viewMode = ViewMode.Undefined;
		public ViewMode CurrentViewMode {
			get { return viewMode; }
			set {
				// Visibility changes only on a real change; assigning the current mode again does
				// nothing.
				if (value != viewMode) {

					switch (value) {
					case ViewMode.backgroundOnly:
						View.Get<View>(Resource.Id.BackgroundView).Visibility = ViewStates.Visible;
						View.Get<View>(Resource.Id.BackgroundImageView).Visibility = ViewStates.Gone;
                            break;
					case ViewMode.backgroundAndInfo:
						View.Get<View>(Resource.Id.BackgroundView).Visibility = ViewStates.Gone;
						View.Get<View>(Resource.Id.BackgroundImageView).Visibility = ViewStates.Visible;
                            break;
					// infoOnly and Undefined both hide the background view and the background
					// image view.
					default:
						View.Get<View>(Resource.Id.BackgroundView).Visibility = ViewStates.Gone;
						View.Get<View>(Resource.Id.BackgroundImageView).Visibility = ViewStates.Gone;
                            break;
                        }

					viewMode = value;
				}
			}
		}

        DWImageView imagePreview;

        DWImageView fbimagePreview;

        #endregion
        public void SetCaption(string title)
        {
            titleView.Text = title;
        }
        public void SetPostLink(string us)
        {
        }
        /// <summary>
        /// Writes to the image view the current mode makes visible: BackgroundImageView in
        /// backgroundAndInfo, and ImageView in any other mode, including Undefined.
        /// </summary>
        public void SetImageEdge(string url)
        {
            if (ViewMode.backgroundAndInfo == CurrentViewMode)
            {
                fbimagePreview.ImageUrl = url;
            }
            else
            {
                imagePreview.ImageUrl = url;
            }
        }

        public void ApplyTheme()
        {
            titleView.SetTextColor(Style.BodyColor);
            titleView.SetLinkTextColor(Style.LinkColor);
            AndroidExtensions.Style(titleView, Style);
            DateTime.SetTextColor(Style.SubscriptColor);
            AndroidExtensions.Style(DateTime, Style);
            infoPane.SetBackgroundColor(Style.BackgroundColor);
            // The first caption color drives the post, detail and name texts and tints the right
            // arrow and comment icons.
            global::Android.Graphics.Color captionColor = Style.CaptionColors[0];
            Drawable cpr = AndroidExtensions.TintDrawable<Drawable>(View.Get<ImageView>(Resource.Id.RightArrowIconView).Drawable, captionColor, false);
            Drawable cp = AndroidExtensions.TintDrawable<Drawable>(View.Get<ImageView>(Resource.Id.CommentIconView).Drawable, captionColor, false);

            this.PostText.SetTextColor(captionColor);
			AndroidExtensions.Style(this.PostText,Style);
            this.Text.SetTextColor(captionColor);
            AndroidExtensions.Style(this.Text, Style);
            this.NameText.SetTextColor(captionColor);
            AndroidExtensions.Style(this.NameText, Style);

            this.ImageCaptionView.SetTextColor(Style.SubscriptColor);
            AndroidExtensions.Style(this.ImageCaptionView, Style);
        }

        void Comment_Click(object sender, EventArgs e)
        {
            // Passes the whole bound message; with no callback set, a click does nothing.
            if (OnCommentClick != null) OnCommentClick(DataObject);
        }
        void Link_Click(object sender, EventArgs e)
        {
            // Prefers the post's link and falls back to its source when link is null.
            if (OnLinkClick != null) OnLinkClick(DataObject.link ?? DataObject.source);
        }

        public void Cleanup()
        {
            // Each view is paired with a method that removes the handler the constructor attached;
            // removal works because delegates to the same method on the same instance compare
            // equal.
            AndroidExtensions.NotDisposed(ImageCaptionView, ImageCaptionView_Click);
            AndroidExtensions.NotDisposed(fbimagePreview, FBImageView_Click);
            AndroidExtensions.NotDisposed(imagePreview, ImageView_Click);
            AndroidExtensions.NotDisposed(NameText, NameText_Click);
            AndroidExtensions.NotDisposed(postIcon, PostIcon_Click);
            AndroidExtensions.NotDisposed(PostText, PostText_Click);

            // Every held view is released and its field cleared, and the null checks skip fields
            // that are already null.
            if(View!=null)
            {
                AndroidExtensions.Cleanup(View);
                this.View = null;
            }
            if (PostText != null)
            {
                AndroidExtensions.Cleanup(PostText);
                this.PostText = null;
            }
            if (NameText != null)
            {
                AndroidExtensions.Cleanup(NameText);
                this.NameText = null;
            }
            if (Text != null)
            {
                AndroidExtensions.Cleanup(Text);
                this.Text = null;
            }
            if (titleView != null)
            {
                AndroidExtensions.Cleanup(titleView);
                this.titleView = null;
            }
            if (infoPane != null)
            {
                AndroidExtensions.Cleanup(infoPane);
                this.infoPane = null;
            }
            if (ImageCaptionView != null)
            {
                AndroidExtensions.Cleanup(ImageCaptionView);
                this.ImageCaptionView = null;
            }
            if (DateTime != null)
            {
                AndroidExtensions.Cleanup(DateTime);
                this.DateTime = null;
            }
            if (imagePreview != null)
            {
                AndroidExtensions.Cleanup(imagePreview);
                this.imagePreview = null;
            }
            if (fbimagePreview != null)
            {
                AndroidExtensions.Cleanup(fbimagePreview);
                fbimagePreview = null;
            }
            // Clearing the data and both callbacks drops this holder's references to the bound
            // message and to the listener's code.
            this.Tag = null;
            this.DataObject = null;
            this.OnCommentClick = null;
            this.OnLinkClick = null;
        }

        private void ImageCaptionView_Click(TextView obj)
        {
            obj.Click -= new EventHandler(Link_Click);
        }
        private void FBImageView_Click(DWImageView obj)
        {
            obj.Click -= new EventHandler(Link_Click);
        }
        private void ImageView_Click(DWImageView obj)
        {
            obj.Click -= new EventHandler(Link_Click);
        }
        private void NameText_Click(TextView obj)
        {
            obj.Click -= new EventHandler(Comment_Click);
        }
        private void PostIcon_Click(ImageView obj)
        {
            obj.Click -= new EventHandler(Comment_Click);
        }
        private void PostText_Click(TextView obj)
        {
            obj.Click -= new EventHandler(Comment_Click);
        }

        /// <summary>
        /// Selects which background views CurrentViewMode shows, with explicit numeric values.
        /// </summary>
        public enum ViewMode
        {
            backgroundOnly = 0,
            backgroundAndInfo = 1,
            infoOnly = 2,
            Undefined = 3,
        }

    } // ~CardViewHolder
}
