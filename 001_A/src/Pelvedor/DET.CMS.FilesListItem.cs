/*
 * Wraps one row of a file list around an inflated AppKit2View. The view-taking constructor finds
 * the title, description, additional-information and date text views and the image view by
 * resource id. ApplyTheme colors and fonts those views and draws a bordered white card behind the
 * image, and the Set methods push text and an image URL into them. View, DataObject and Tag are
 * plain stored values kept for the base class. Clear, which Dispose also reaches, detaches the
 * image view and drops the references, so theming and the setters have to run after that
 * constructor and before Clear.
 */
namespace Pelvedor
{
    using System;
    using System.Linq;

    using global::Android.App;
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.OS;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;

    using MAbstract.ApplicationItems;

    sealed class FileViewItem<X> : AppKit2ViewItem<X>, IDisposable
    {
        #region Fields
        private global::Android.Widget.TextView _title;
        private global::Android.Widget.TextView _description;
        private global::Android.Widget.TextView _date;
        private global::Android.Widget.TextView _additionlInformation;
        private DWImageView _imageView;
        private AppKit2View _view;
        private X _dataObject;
        private object _tag;
        #endregion

        #region Constructors        
        public FileViewItem(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        { }

        public FileViewItem(Style style) : base(style)
        { }
        /// <summary>
        /// Only this constructor assigns the child views. Rows built with the other two
        /// constructors keep them null, so ApplyTheme or any setter would throw on the first
        /// dereference.
        /// </summary>
        public FileViewItem(AppKit2View view, Style style) : base(view, style)
        {
            Title = view.FindViewById<TextView>(Resource.Id.textView1);
            Description = view.FindViewById<TextView>(Resource.Id.textViewDescription);
            AdditionalInformation = view.FindViewById<TextView>(Resource.Id.textViewAdditionalInformation);
            ImageView = view.FindViewById<DWImageView>(Resource.Id.ImageView);
            Date = view.FindViewById<TextView>(Resource.Id.textViewDate);
            ImageView.ShowDefaultImage = true;
        }
        #endregion

        #region Properties
        public global::Android.Widget.TextView Title
        {
            get
            {
                return _title;
            }

            private set
            {
                _title = value;
            }
        }
        public global::Android.Widget.TextView Description
        {
            get
            {
                return _description;
            }

            private set
            {
                _description = value;
            }
        }
        public global::Android.Widget.TextView Date
        {
            get
            {
                return _date;
            }

            private set
            {
                _date = value;
            }
        }
        public global::Android.Widget.TextView AdditionalInformation
        {
            get
            {
                return _additionlInformation;
            }

            private set
            {
                _additionlInformation = value;
            }
        }
        public DWImageView ImageView
        {
            get
            {
                return _imageView;
            }

            private set
            {
                _imageView = value;
            }
        }

        public override AppKit2View View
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

        public override X DataObject
        {
            get
            {
                return _dataObject;
            }

            set
            {
                _dataObject = value;
            }
        }

        public override object Tag
        {
            get
            {
                return _tag;
            }

            set
            {
                _tag = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Calls RemoveFromSuperview on the image view, if there is one, before dropping the
        /// reference. It then nulls the image, title, description and additional-information
        /// references and the tag, and only after that runs base.Clear.
        /// </summary>
        public override void Clear()
        {
            Logger.Verbose("HELLO");
            if (ImageView != null)
            {
                ImageView.RemoveFromSuperview();
            }
            ImageView = null;
            Title = null;
            Description = null;            
            AdditionalInformation = null;
            Tag = null;

            base.Clear();
        }

        public override void ApplyTheme()
        {
            // These are pairs of state attribute and color for the title's color state list. When
            // the style defines HighlightColor, the selected and pressed states get it, and the
            // pair with state 0 is added last as the fallback to the Main theme color. With a
            // highlight color the array therefore has three entries; without one it has only the
            // fallback.
            var states = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>>();
            if (Style.ContainsKey(Keys.HighlightColor, true))
            {
                states.Add(new System.Collections.Generic.KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected, (int)Style[Keys.HighlightColor]));
                states.Add(new System.Collections.Generic.KeyValuePair<int, int>(global::Android.Resource.Attribute.StatePressed, (int)Style[Keys.HighlightColor]));
            }
            states.Add(new System.Collections.Generic.KeyValuePair<int, int>(0, (int)ThemeColors.Main));
            Title.SetTextColor(ColorStateListUtility.CreateColorStateList( states.ToArray()));
            Title.SetPelvedorFontFamilyFor(Style, "");

            Description.SetTextColor(Style.BodyColor);
            Description.SetPelvedorFontFamilyFor(Style, "");
            Description.SetTextColor(Style.BodyColor);
            Description.SetPelvedorFontFamilyFor(Style, "");

            AdditionalInformation.SetTextColor(global::Android.Graphics.Color.Black);
            AdditionalInformation.SetPelvedorFontFamilyFor(Style, "");
            // Starts invisible but still taking space; SetAdditionalInformation later switches it
            // to Visible or Gone.
            AdditionalInformation.Visibility = ViewStates.Invisible;

            Date.SetTextColor(Style.SubscriptColor);
            Date.SetPelvedorFontFamilyFor(Style, "");

            // Card border: the body color passed through ColorStateListUtility.Alpha with 0.2, a
            // 2-pixel stroke, and 7 pixels of padding around the image.
            LayoutCardView(ColorStateListUtility.Alpha(Style.BodyColor, 0.2f), 2, 7);

        }

        public override void SetTitle(string text)
        {
            // Uses hideIfEmpty true, like the subtitle, and ignores the returned view.
            var title = Title.SetTextIfChanged(text,hideIfEmpty:true);
        }
        public override void SetSubTitle(string text)
        {
            Description.SetTextIfChanged(text,hideIfEmpty:true);
        }
        public override void SetImage(string imageResourcePath)
        {
            ImageView.ImageUrl = imageResourcePath;
        }
        public void SetAdditionalInformation(string text)
        {
            AdditionalInformation.SetTextIfChanged(text,hideIfEmpty:false);
            // Visibility is set explicitly after the text. Non-empty text makes the view Visible,
            // while null or empty text collapses it to Gone rather than leaving the Invisible gap
            // that ApplyTheme set.
            AdditionalInformation.Visibility = !string.IsNullOrEmpty(text) ? ViewStates.Visible : ViewStates.Gone;
        }
        /// <summary>
        /// Does nothing when the image view is recycled. Otherwise it builds a white
        /// GradientDrawable with the given stroke and sizes it from the image view's drawing
        /// rectangle. It pads the image view only when padding is positive, then installs the
        /// drawable as its background and invalidates it so it redraws.
        /// </summary>
        private void LayoutCardView(global::Android.Graphics.Color color, int strokeWidth = 1, int padding = 0)
        {
            if (this.ImageView.IsRecycled()) return;

            var r = new global::Android.Graphics.Rect();
            ImageView.GetDrawingRect(r);
            global::Android.Graphics.Drawables.GradientDrawable gd = new global::Android.Graphics.Drawables.GradientDrawable();
            gd.SetColor((int)global::Android.Graphics.Color.White);
            // Before the image view has been laid out, its drawing rectangle has zero width and
            // height, so the drawable gets a 0 by 0 size.
            gd.SetSize(r.Width(), r.Height());
            gd.SetStroke(strokeWidth, color);
            if (padding > 0)
                ImageView.SetPadding(padding,padding,padding,padding);
            ImageView.SetBackgroundDrawable(gd);
            ImageView.Invalidate();
        }
        #endregion

        #region Idispose impl
        /// <summary>
        /// Disposing does exactly what Clear does and releases nothing else.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }
        #endregion
    }
}
