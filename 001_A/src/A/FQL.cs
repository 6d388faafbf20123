/*
 * Binds one wall message to a row view. The constructor looks up the child views by resource id,
 * sizes the photo view and subscribes the click handlers; callers then set DataObject, the text,
 * the image URL, the display mode and the theme. Taps on the caption, photo or media view report
 * the message's link, or its source, through OnLinkClick, and taps on BO, CO or the comment icon
 * pass the whole message to OnCommentClick. YIN picks which of two image areas is visible, and TQN
 * sends the URL to the matching image view. KQN unsubscribes the handlers and releases the views,
 * which ends the holder's use.
 */
using System;
using System.Net.Http;
using Java.Lang;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Collections = System.Collections;
using Pelvedor;
using Pelvedor.Shared;
using Pelvedor.Shared.Logging;
using Java.Interop;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.Res;
using Android.Text.Format;
using Exception = System.Exception;
using Fragment = Android.Support.V4.App.Fragment;
using NineOldAndroids.Animation;
using Color = Android.Graphics.Color;
namespace A
{
    internal sealed class FQL : Java.Lang.Object, BU<FacebookModel.WallMessage>, DU, BYL
    {
        private object tag;
        private MW view;
        private FacebookModel.WallMessage dataObject;
        private TextView messageView;
        private DWImageView photoView;
        private LinearLayout actionBarLayout;

        private TextView imageCaptionView;

        private TextView dateTimeView;

        private DWImageView mediaView;

        private ImageView commentIconView;

        /// <summary>
        /// BO and CO forward taps to OnCommentClick; RO is only themed and gets no click handler.
        /// </summary>
        public TextView BO, CO, RO;

        private Action<string> onLinkClick;

        private Pelvedor.Style themeStyle;

        /// <summary>
        /// Starts at J. The YIN setter skips unchanged values, so the two image areas keep the
        /// layout's own visibility until a different mode is assigned.
        /// </summary>
        private FQL.KQL displayMode = FQL.KQL.J;

        private Action<FacebookModel.WallMessage> onCommentClick;

        /// <summary>
        /// Used when the runtime wraps an existing Java peer; no views are looked up here, so every
        /// view field stays null.
        /// </summary>
        public FQL(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FQL(MW view) : this(view, null)
        {
        }

        /// <summary>
        /// A null theme falls back to the style derived from the view's context, so AQN holds a
        /// style before ApplyTheme reads it.
        /// </summary>
        public FQL(MW view, Pelvedor.Style theme)
        {
            Pelvedor.Style style = theme;
            if (theme == null)
            {
                style = Pelvedor.Style.C(view.Context);
            }
            AQN = style;
            View = view;
            messageView = view.FindView<TextView>(2131493114);
            DateTime = view.FindView<TextView>(2131493119);
            ImageCaptionView = view.FindView<TextView>(2131493123);
            ImageCaptionView.Click += new EventHandler(HandleLinkClick);
            photoView = View.FindView<DWImageView>(2131493120);
            // The width goes through IU.T but the height of 150 is passed unconverted; the max
            // height of 250 also goes through IU.T.
            photoView.RequestedDimensions = new System.Drawing.Size(IU.T(160), 150);
            photoView.SetMaxHeight(IU.T(250));
            photoView.ImageScaleType = DWImageView.ES.N;
            photoView.Click += new EventHandler(HandleLinkClick);
            mediaView = View.FindView<DWImageView>(2131493122);
            mediaView.ImageScaleType = DWImageView.ES.N;
            mediaView.Click += new EventHandler(HandleLinkClick);
            actionBarLayout = View.FindView<LinearLayout>(2131493124);
            BO = view.FindView<TextView>(2131493125);
            RO = view.FindView<TextView>(2131493127);
            CO = view.FindView<TextView>(2131493129);
            // BO's label comes from AK.J; CO and RO get no text here.
            BO.Text = AK.J[OJK.N(64927)];
            commentIconView = View.FindView<ImageView>(2131493128);
            BO.Click += new EventHandler(HandleCommentClick);
            CO.Click += new EventHandler(HandleCommentClick);
            commentIconView.Click += new EventHandler(HandleCommentClick);
        }

        public object Tag { get => tag; set => tag = value; }
        public MW View { get => view; set => view = value; }
        public FacebookModel.WallMessage DataObject { get => dataObject; set => dataObject = value; }

        public TextView ImageCaptionView { get => imageCaptionView; set => imageCaptionView = value; }

        public TextView DateTime { get => dateTimeView; set => dateTimeView = value; }

        /// <summary>
        /// When no theme is stored, every read calls Style.C again. The null-conditional lets it
        /// run even after KQN has cleared View.
        /// </summary>
        public Pelvedor.Style AQN
        {
            get
            {
                Pelvedor.Style style = themeStyle;
                if (themeStyle == null)
                {
                    style = Pelvedor.Style.C(View?.Context);
                }
                return style;
            }
            set => themeStyle = value;
        }

        public Action<FacebookModel.WallMessage> OnCommentClick { get => onCommentClick; set => onCommentClick = value; }

        public Action<string> OnLinkClick { get => onLinkClick; set => onLinkClick = value; }

        /// <summary>
        /// Trace: Q shows view 2131493121 and hides the photo view (2131493120); N does the
        /// reverse; T and J hide both. The new mode is stored only after the visibility changes.
        /// </summary>
        public FQL.KQL YIN
        {
            get => displayMode;
            set
            {
                if (value != displayMode)
                {
                    if (value != KQL.Q)
                    {
                        if (value != KQL.N)
                        {
                            View.FindView<View>(2131493121).Visibility = ViewStates.Gone;
                            View.FindView<View>(2131493120).Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            View.FindView<View>(2131493121).Visibility = ViewStates.Gone;
                            View.FindView<View>(2131493120).Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        View.FindView<View>(2131493121).Visibility = ViewStates.Visible;
                        View.FindView<View>(2131493120).Visibility = ViewStates.Gone;
                    }
                    displayMode = value;
                }
            }
        }

        public void FQN(string text)
        {
            messageView.Text = text;
        }

        public void NQN(string value)
        {
        }

        /// <summary>
        /// The target is chosen at call time: mode N sends the URL to photoView, and every other
        /// mode, Q included, sends it to mediaView. Set YIN before calling this.
        /// </summary>
        public void TQN(string url)
        {
            bool flag = YIN == KQL.N;

            if (flag)
            {
                photoView.ImageUrl = url;
            }
            else
            {
                mediaView.ImageUrl = url;
            }
        }

        /// <summary>
        /// The action bar background and the shared color for the icons and the three action labels
        /// both come from keyed lookups in AQN.C. The icons at 2131493126 and 2131493128 are tinted
        /// with that same color through T.
        /// </summary>
        public void ApplyTheme()
        {
            messageView.SetTextColor(AQN.BodyColor);

            messageView.SetLinkTextColor(AQN.LinkColor);

            messageView.T(this.AQN, "");

            DateTime.SetTextColor(AQN.SubscriptColor);
            DateTime.T(this.AQN, "");

            actionBarLayout.SetBackgroundColor(AQN.C[OJK.N(25337)]);

            Color color = AQN.C[OJK.N(16303)];
            Drawable drawable = View.FindView<ImageView>(2131493126).Drawable.T<Drawable>(color, false);
            Drawable drawable2 = View.FindView<ImageView>(2131493128).Drawable.T<Drawable>(color, false);

            BO.SetTextColor(color);
            BO.T(this.AQN, "");
            RO.SetTextColor(color);
            RO.T(this.AQN, "");
            CO.SetTextColor(color);
            CO.T(this.AQN, "");
            ImageCaptionView.SetTextColor(AQN.SubscriptColor);
            ImageCaptionView.T(this.AQN, "");
        }

        private void HandleCommentClick(object sender, EventArgs e)
        {
            if (OnCommentClick != null)
            {
                OnCommentClick(DataObject);
            }
        }

        /// <summary>
        /// Prefers DataObject.link and falls back to source only when link is null; an empty link
        /// is passed on as is. For example, with link null and source set, the source string
        /// reaches OnLinkClick. DataObject is read without a check, so it must be set before a tap.
        /// </summary>
        private void HandleLinkClick(object sender, EventArgs e)

        {
            if (OnLinkClick != null)
            {
                Action<string> onLinkClick = OnLinkClick;
                string text = DataObject.link;
                if (text == null)
                {
                    text = DataObject.source;
                }
                onLinkClick(text);
            }
        }

        public void PQN()
        {
        }

        /// <summary>
        /// Handlers are removed first, while the fields still point at the views. Each view is then
        /// released with C and its field set to null, and the data and callbacks are cleared. Only
        /// the constructor sets the private view fields, so the holder cannot be bound again
        /// afterwards.
        /// </summary>
        public void KQN()
        {
            this.ImageCaptionView.NotDisposed<TextView>(new Action<TextView>(DetachCaptionClick));
            this.photoView.NotDisposed<DWImageView>(new Action<DWImageView>(DetachPhotoClick));
            this.mediaView.NotDisposed<DWImageView>(new Action<DWImageView>(DetachMediaClick));
            this.CO.NotDisposed<TextView>(new Action<TextView>(DetachCommentsClick));
            this.commentIconView.NotDisposed<ImageView>(new Action<ImageView>(DetachCommentIconClick));
            BO.NotDisposed<TextView>(new Action<TextView>(DetachCommentButtonClick));

            if (View != null)
            {
                (View).C();
                View = null;
            }
            if (BO != null)
            {
                (BO).C();
                BO = null;
            }
            if (CO != null)
            {
                (CO).C();
                CO = null;
            }
            if (RO != null)
            {
                (RO).C();
                RO = null;
            }
            if (messageView != null)
            {
                (messageView).C();
                messageView = null;
            }
            if (this.actionBarLayout != null)
            {
                (this.actionBarLayout).C();
                this.actionBarLayout = null;
            }
            if (ImageCaptionView != null)
            {
                (ImageCaptionView).C();
                ImageCaptionView = null;
            }
            if (DateTime != null)
            {
                (DateTime).C();
                DateTime = null;
            }
            if (mediaView != null)
            {
                (mediaView).C();
                mediaView = null;
            }
            if (photoView != null)
            {
                (photoView).C();
                photoView = null;
            }
            Tag = null;
            DataObject = null;
            OnCommentClick = null;
            OnLinkClick = null;
        }

        /// <summary>
        /// Removing with a new delegate works because delegates over the same method and target
        /// compare equal, so it matches the one added in the constructor.
        /// </summary>
        private void DetachCaptionClick(TextView view)
        {
            view.Click -= new EventHandler(this.HandleLinkClick);
        }

        private void DetachPhotoClick(DWImageView view)
        {
            view.Click -= new EventHandler(this.HandleLinkClick);
        }

        private void DetachMediaClick(DWImageView view)
        {
            view.Click -= new EventHandler(this.HandleLinkClick);
        }

        private void DetachCommentsClick(TextView view)
        {
            view.Click -= new EventHandler(this.HandleCommentClick);
        }

        private void DetachCommentIconClick(ImageView view)
        {
            view.Click -= new EventHandler(this.HandleCommentClick);
        }

        private void DetachCommentButtonClick(TextView view)
        {
            view.Click -= new EventHandler(this.HandleCommentClick);
        }

        /// <summary>
        /// Display modes for YIN: Q and N each reveal one of the two image areas, and T and J
        /// reveal neither.
        /// </summary>
        public enum KQL
        {
            Q,
            N,
            T,
            J
        }
    }
}
