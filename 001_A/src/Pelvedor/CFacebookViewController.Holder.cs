/*
 * A list-row holder for wall messages binds each row's text, image and counter views and switches
 * between small-image, large-image and no-image layouts through Mode. The controller's
 * BindObjectHolder sets Mode before calling SetImageUrl, so the URL goes to whichever image view
 * is showing. Clicks on the caption or either image report the message's link, or its source when
 * the link is null, through OnLinkClick. Clicks on the comment label, comment count or share icon
 * hand the whole message to OnCommentClick. DestroyNonUI first detaches those handlers, then
 * disposes and clears every view reference.
 */
using System;
using System.Net.Http;
using Android.Graphics.Drawables;
using Android.Runtime;
using FacebookModel;
using Android.Widget;
using Android.Graphics;
using Android.Views;

namespace Pelvedor
{
    #region Public ViewHolder

    internal sealed class CFacebookViewHolder : Java.Lang.Object,
        IApplyStyle<WallMessage>, IApplyStyle, ISimpleDispose
    {
        #region Properties

        public TextView CommentsLabel;
        public TextView ImageCommentCount;
        public TextView ImageLikeCount;
        private TextView lblSource;
        private LinearLayout sourceLine;
        private DWImageView imgView;
        private DWImageView bigImageView;
        private ImageView shareIcon;

        private ContentType m_Type = ContentType.Undef;
        public object Tag { get; set; }
        public ListItemView View { get; set; }
        public WallMessage DataObject { get; set; }
        public TextView ImageCaptionView { get; set; }
        public TextView DateTime { get; set; }
        private Style m_Style;

        /// <summary>
        /// When no style has been assigned, each read builds one from the row view's context, or
        /// the invariant style if View is null.
        /// </summary>
        public Style BaseStyle
        {
            get { return m_Style ?? Style.FromContextOrInvariant(View?.Context); }
            set { m_Style = value; }
        }

        public Action<WallMessage> OnCommentClick { get; set; }
        public Action<string> OnLinkClick { get; set; }

        /// <summary>
        /// Gives each row one of three layouts. Image shows the element with id empty_feed and
        /// hides the big image, BigImage does the reverse, and Empty or Undef hides both.
        /// </summary>
        public ContentType Mode
        {
            get => m_Type;
            set
            {
                // The early return lets the constructor set Undef before View is assigned without
                // touching a null View, because m_Type already starts as Undef.
                if (value == m_Type)
                    return;

                switch (value)
                {
                    case ContentType.Image:
                        View.Find<View>(Resource.Id.empty_feed).Visibility = ViewStates.Visible;
                        View.Find<View>(Resource.Id.bigImageView).Visibility = ViewStates.Gone;
                        break;
                    case ContentType.BigImage:
                        View.Find<View>(Resource.Id.empty_feed).Visibility = ViewStates.Gone;
                        View.Find<View>(Resource.Id.bigImageView).Visibility = ViewStates.Visible;
                        break;
                    default:
                        View.Find<View>(Resource.Id.empty_feed).Visibility = ViewStates.Gone;
                        View.Find<View>(Resource.Id.bigImageView).Visibility = ViewStates.Gone;
                        break;
                }

                m_Type = value;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Used by the Java interop layer to wrap an existing Java peer, so no views are looked up.
        /// </summary>
        public CFacebookViewHolder(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        { }

        public CFacebookViewHolder(ListItemView page)
            : this(page, null)
        { }

        /// <summary>
        /// Fetches every child view once from the page and wires the click handlers; the other
        /// methods read these fields and never look the views up again.
        /// </summary>
        public CFacebookViewHolder(ListItemView page, Style style)
        {
            Mode = ContentType.Undef;
            BaseStyle = style ?? Style.FromContextOrInvariant(page.Context);
            
            View = page;

            lblSource = page.Find<TextView>(Resource.Id.lblTitle);
            DateTime = page.Find<TextView>(Resource.Id.lblDate);
            ImageCaptionView = page.Find<TextView>(Resource.Id.lblImageCaptionView);
            ImageCaptionView.Click += LinkClick;

            bigImageView = View.Find<DWImageView>(Resource.Id.bigImageView);
            // Only the width is converted from dp, so the requested size is 160dp wide by 150
            // units high.
            bigImageView.RequestedDimensions = new System.Drawing.Size(160.DpToPixels(), 150);
            bigImageView.SetMaxHeight(250.DpToPixels());
            bigImageView.ImageScaleType = DWImageView.ScaleType.CX;
            bigImageView.Click += LinkClick;

            imgView = View.Find<DWImageView>(Resource.Id.imageView);
            imgView.ImageScaleType = DWImageView.ScaleType.CX;
            imgView.Click += LinkClick;

            sourceLine = View.Find<LinearLayout>(Resource.Id.sourceLine);
            CommentsLabel = page.Find<TextView>(Resource.Id.comments_label);
            ImageLikeCount = page.Find<TextView>(Resource.Id.like_count);
            ImageCommentCount = page.Find<TextView>(Resource.Id.comments_count);
            // The label text comes from the controller's FacebookComments string key.
            CommentsLabel.Text = Strings.Data[CFacebookViewController.FacebookComments];

            shareIcon = View.Find<ImageView>(Resource.Id.shareIcon); 

            {
                // All three views share one handler, so tapping the label, the count or the share
                // icon has the same effect.
                CommentsLabel.Click += HandleOnCommentClick;
                ImageCommentCount.Click += HandleOnCommentClick;
                shareIcon.Click += HandleOnCommentClick;
            }
        }

        public void SetTextContent(string text)
        {
            lblSource.Text = text;
        }

        public void SetDetailText(string text)
        {
        }

        /// <summary>
        /// Depends on Mode already being set: in BigImage mode the URL goes to the large view, and
        /// in every other mode it goes to the small one.
        /// </summary>
        public void SetImageUrl(string url)
        {
            if (Mode == ContentType.BigImage)
                bigImageView.ImageUrl = url;
            else
                imgView.ImageUrl = url;
        }

        /// <summary>
        /// Body and link colours go to the title, the subscript colour to the date and caption, and
        /// the body colour tints both icon drawables and the three counter labels.
        /// </summary>
        public void ApplyTheme()
        {
            lblSource.SetTextColor(BaseStyle.BodyColor);
            lblSource.SetLinkTextColor(BaseStyle.LinkColor);
            AndroidExtensions.StylizeText(lblSource, BaseStyle, "");

            DateTime.SetTextColor(BaseStyle.SubscriptColor);
            AndroidExtensions.StylizeText(DateTime, BaseStyle, "");

            sourceLine.SetBackgroundColor(BaseStyle.BackgroundColor);

            var tintColor = BaseStyle.BodyColor;
            var likeDrawable = View.Find<ImageView>(Resource.Id.comments_icon).Drawable.SetTint(tintColor, false);
            var shareDrawable = View.Find<ImageView>(Resource.Id.shareIcon).Drawable.SetTint(tintColor, false);

            CommentsLabel.SetTextColor(tintColor);
            AndroidExtensions.StylizeText(CommentsLabel, BaseStyle, "");

            ImageLikeCount.SetTextColor(tintColor);
            AndroidExtensions.StylizeText(ImageLikeCount, BaseStyle, "");

            ImageCommentCount.SetTextColor(tintColor);
            AndroidExtensions.StylizeText(ImageCommentCount, BaseStyle, "");

            ImageCaptionView.SetTextColor(BaseStyle.SubscriptColor);
            AndroidExtensions.StylizeText(ImageCaptionView, BaseStyle, "");
        }
        #endregion

        #region Event Handlers

        private void HandleOnCommentClick(object sender, EventArgs e)
        {
            if (OnCommentClick != null)
                OnCommentClick(DataObject);
        }

        /// <summary>
        /// Reads DataObject without a null check, so a row must be bound before its images or
        /// caption can be clicked.
        /// </summary>
        private void LinkClick(object sender, EventArgs e)
        {
            if (OnLinkClick != null)
                OnLinkClick(DataObject.link ?? DataObject.source);
        }

        #endregion

        #region Public Enums

        public enum ContentType
        {
            Image,
            BigImage,
            Empty,
            Undef
        };
        #endregion

        #region ISimpleDispose Implementation

        public void DestroyUI()
        {
        }

        /// <summary>
        /// Handlers are removed while the fields still hold their views; once the fields are nulled
        /// below, the views can no longer be reached to unsubscribe.
        /// </summary>
        public void DestroyNonUI()
        {
            ImageCaptionView.NotDisposed(i => i.Click -= LinkClick);
            bigImageView.NotDisposed(i => i.Click -= LinkClick);
            imgView.NotDisposed(i => i.Click -= LinkClick);
            ImageCommentCount.NotDisposed(i => i.Click -= HandleOnCommentClick);
            shareIcon.NotDisposed(i => i.Click -= HandleOnCommentClick);
            CommentsLabel.NotDisposed(i => i.Click -= HandleOnCommentClick);

            View?.JavaToDisposeUI();
            View = null;

            CommentsLabel?.JavaToDisposeUI();
            CommentsLabel = null;

            ImageCommentCount?.JavaToDisposeUI();
            ImageCommentCount = null;

            // This label never had a click handler, so it is only disposed.
            ImageLikeCount?.JavaToDisposeUI();
            ImageLikeCount = null;

            lblSource?.JavaToDisposeUI();
            lblSource = null;

            sourceLine?.JavaToDisposeUI();
            sourceLine = null;

            ImageCaptionView?.JavaToDisposeUI();
            ImageCaptionView = null;

            DateTime?.JavaToDisposeUI();
            DateTime = null;

            imgView?.JavaToDisposeUI();
            imgView = null;

            bigImageView?.JavaToDisposeUI();
            bigImageView = null;

            // Clearing the data and both callbacks drops the holder's links to the message and to
            // the controller's methods.
            Tag = null;
            DataObject = null;
            OnCommentClick = null;
            OnLinkClick = null;
        }
        #endregion
    }

    #endregion
}
