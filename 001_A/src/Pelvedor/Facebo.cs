/*
 * Binds a wall message to an Android post view. The constructor looks up the child widgets in the
 * given view, sets up the image views and wires their click events; callers then set Layout, the
 * name, the picture and the theme. Layout shows or hides the link block and the big image, and it
 * decides which image view SetPicture fills, so set Layout before SetPicture. Taps on the caption
 * or on either image raise OnLinkClick with a URL, while taps on the link name, the message or the
 * comment icon raise OnCommentClick with the message itself. Dispose detaches these handlers,
 * disposes the widgets and clears every reference.
 */
using System;
using Android.Views;
using Android.Widget;
using Pelvedor;
using FacebookModel;
using UIBinder;

namespace Pelvedor
{
    internal sealed class Facebo : Java.Lang.Object, IBinder<WallMessage>, IHasTheme, IHasEvents
    {
        public TextView description, message, linkName;
        TextView fbName;
        LinearLayout titleBar;
        DWImageView picture;
        DWImageView bigPicture;
        ImageView helpLink;
        Style _theme;
        object _tag;
        AQ _view;
        WallMessage _dataObject;
        TextView storyView;
        TextView timeView;
        /// <summary>
        /// Starts as empty, so the first assignment of any other value runs the switch in Layout.
        /// Assigning empty first does nothing and leaves the visibility from the layout file
        /// unchanged.
        /// </summary>
        LaLayout _layout = LaLayout.empty;

        public enum LaLayout
        {
            link,
            bigPicture,
            message,
            empty
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java handle. It assigns no fields, so every
        /// widget reference stays null.
        /// </summary>
        public Facebo(IntPtr ptr, global::Android.Runtime.JniHandleOwnership transfer) : base(ptr, transfer) { }

        public Facebo(AQ view) : this(view, null) { }
        public Facebo(AQ view, Style uiTheme)
        {
            // An explicit theme wins; otherwise the style comes from the view's context.
            _theme = uiTheme ?? Style.Get(view.Context);
            View = view;
            fbName = view.FindTextView(Resource.Id.fb_name);
            DateTime = view.FindTextView(Resource.Id.fb_time);
            ImageCaptionView = view.FindTextView(Resource.Id.fb_story);
            // The caption and both images go to _view_tap, which opens a link. The link name, the
            // message and the comment icon go to _helpLink_Click, which opens comments.
            ImageCaptionView.Click += _view_tap;
            bigPicture = View.FindViewById<DWImageView>(Resource.Id.fb_image_big);
            // Only the requested width and the max height are scaled through BaseSize. The
            // requested height of 150 is passed as it is.
            bigPicture.RequestedDimensions = new System.Drawing.Size(160.BaseSize(), 150);
            bigPicture.SetMaxHeight(250.BaseSize());
            bigPicture.ImageScaleType = DWImageView.ScaleType.FitInside;
            bigPicture.Click += _view_tap;
            picture = View.FindViewById<DWImageView>(Resource.Id.fb_image);
            picture.ImageScaleType = DWImageView.ScaleType.FitInside;
            picture.Click += _view_tap;
            titleBar = View.FindViewById<LinearLayout>(Resource.Id.fb_title_bar);
            linkName = view.FindTextView(Resource.Id.linkName);
            description = view.FindTextView(Resource.Id.description);
            message = view.FindTextView(Resource.Id.message);
            // The link label is set once here and stays the same for every message bound later.
            linkName.Text = SelreVex.Resources.SharedStrings.Bloguea;
            helpLink = View.FindViewById<ImageView>(Resource.Id.fb_comment_icon);
            linkName.Click += _helpLink_Click;
            message.Click += _helpLink_Click;
            helpLink.Click += _helpLink_Click;
        }

        public object Tag
        {
            set
            {
                _tag = value;
            }
            get
            {
                return _tag;
            }
        }

        public AQ View
        {
            get
            {
                return _view;
            }
            set
            {
                _view = value;
            }
        }

        public WallMessage DataObject
        {
            get { return _dataObject; }
            set
            {
                _dataObject = value;
            }
        }

        public TextView ImageCaptionView
        {
            get { return storyView; }
            set { storyView = value; }
        }

        public TextView DateTime
        {
            get { return timeView; }
            set { timeView = value; }
        }

        public Style Theme
        {
            get
            {
                // Falls back to a style from the view's context. After Dispose, View is null, so
                // Get then receives a null context.
                return _theme ?? Style.Get(View?.Context);
            }
            set
            {
                _theme = value;
            }
        }

        public Action<WallMessage> OnCommentClick { get; set; }
        public Action<string> OnLinkClick { get; set; }

        public LaLayout Layout
        {
            get
            {
                return _layout;
            }
            set
            {
                // Setting the current value again skips the view lookups. Any value other than
                // link or bigPicture, which includes message and empty, hides both blocks.
                if (value != _layout)
                {
                    switch (value)
                    {
                        case LaLayout.link:
                            View.FindViewById<View>(Resource.Id.fb_link).Visibility = ViewStates.Visible;
                            View.FindViewById<View>(Resource.Id.fb_image_big).Visibility = ViewStates.Gone;
                            break;
                        case LaLayout.bigPicture:
                            View.FindViewById<View>(Resource.Id.fb_link).Visibility = ViewStates.Gone;
                            View.FindViewById<View>(Resource.Id.fb_image_big).Visibility = ViewStates.Visible;
                            break;
                        default:
                            View.FindViewById<View>(Resource.Id.fb_link).Visibility = ViewStates.Gone;
                            View.FindViewById<View>(Resource.Id.fb_image_big).Visibility = ViewStates.Gone;
                            break;
                    }
                    _layout = value;
                }
            }
        }

        public void SetName(string name)
        {
            fbName.Text = name;
        }

        public void SetHeadline(string headline)
        {

        }

        /// <summary>
        /// The target view is chosen from Layout at the time of the call. If Layout changes
        /// afterwards, the URL already set stays on the old image view.
        /// </summary>
        public void SetPicture(string photoUri)
        {
            if (Layout == LaLayout.bigPicture)
                bigPicture.ImageUrl = photoUri;
            else
                this.picture.ImageUrl = photoUri;
        }

        public void ApplyTheme()
        {
            fbName.SetTextColor(Theme.BodyColor);
            fbName.SetLinkTextColor(Theme.LinkColor);
            fbName.ApplyFont(Theme);

            DateTime.SetTextColor(Theme.SubscriptColor);
            DateTime.ApplyFont(Theme);
            // The title bar background and the help colour come from two entries of the theme's
            // shade table.
            titleBar.SetBackgroundColor(Theme.Shades[2]);

            global::Android.Graphics.Color helpColor = Theme.Shades[100];
            // Both icons are tinted with the same help colour that the link name, description and
            // message text use below.
            var helpLinkDrawable = View.FindViewById<ImageView>(Resource.Id.fb_link_icon).Drawable.SetTint(helpColor, false);

            var commentDrawable = View.FindViewById<ImageView>(Resource.Id.fb_comment_icon).Drawable.SetTint(helpColor, false);

            linkName.SetTextColor(helpColor);
            linkName.ApplyFont(Theme);
            description.SetTextColor(helpColor);
            description.ApplyFont(Theme);
            message.SetTextColor(helpColor);
            message.ApplyFont(Theme);

            ImageCaptionView.SetTextColor(Theme.SubscriptColor);
            ImageCaptionView.ApplyFont(Theme);
        }

        void _helpLink_Click(object sender, EventArgs e)
        {
            // Does nothing when no handler is set. It passes the current DataObject, which can be
            // null if no message has been bound.
            if (OnCommentClick != null)
                OnCommentClick(DataObject);
        }

        void _view_tap(object sender, EventArgs e)
        {
            // Prefers link and falls back to source when link is null. DataObject must be set
            // before a tap can reach this line, because it is dereferenced without a check.
            if (OnLinkClick != null)
                OnLinkClick(DataObject.link ?? DataObject.source);
        }

        public void Activate()
        {

        }

        public void Dispose()
        {
            // Handlers are removed before the widgets are disposed, and only on widgets that
            // NotDisposed still reports as usable.
            ImageCaptionView.NotDisposed(item =>
            {
                // Removing a new EventHandler wrapper has the same effect as removing the method
                // group, because delegates compare by target and method.
                item.Click -= new EventHandler(_view_tap);
            });
            bigPicture.NotDisposed(item =>
            {
                item.Click -= new EventHandler(_view_tap);
            });
            picture.NotDisposed(item =>
            {
                item.Click -= _view_tap;
            });
            message.NotDisposed(item =>
            {
                item.Click -= _helpLink_Click;
            });
            helpLink.NotDisposed(item =>
            {
                item.Click -= _helpLink_Click;
            });
            linkName.NotDisposed(item =>
            {
                item.Click -= _helpLink_Click;
            });
            // Each widget is disposed and its field is then set to null, so the binder keeps no
            // reference to the Java views.
            View.SafeDispose();
            View = null;
            fbName.SafeDispose();
            fbName = null;
            titleBar.SafeDispose();
            titleBar = null;
            linkName.SafeDispose();
            linkName = null;
            message.SafeDispose();
            message = null;
            description.SafeDispose();
            description = null;
            ImageCaptionView.SafeDispose();
            ImageCaptionView = null;
            DateTime.SafeDispose();
            DateTime = null;
            picture.SafeDispose();
            picture = null;
            bigPicture.SafeDispose();
            bigPicture = null;
            Tag = null;
            DataObject = null;
            // The callbacks are cleared so that the binder no longer keeps its listeners alive.
            OnCommentClick = null;
            OnLinkClick = null;
        }
    }
}
