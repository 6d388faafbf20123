/*
 * A RelativeLayout that layers up to four child views: a full-size background, a header pinned to
 * the top, a content view placed below the header, and a thin progress bar. Each setter stores its
 * view in a field and, unless told not to, calls Display. Display clears every child and re-adds
 * the stored views in a fixed order, so the header id and layout rules must be set before it runs.
 * A shared content margin becomes the top margin of the header, or of the content when there is no
 * header, and of the progress bar.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using System;


namespace Pelvedor.Core.Base
{
    internal class WidgetBaseView : RelativeLayout
    {
        private DWBackgroundView _background;
        private View _topView;
        private View _header;
        private View _content;
        private ProgressBar _progressBar;
        private int _contentMargin;

        internal DWBackgroundView BackgroundView => _background;
        internal View Header => _header;
        internal View Content => _content;
        internal ProgressBar ProgressBar
        {
            get
            {
                // The bar is rebuilt lazily whenever IsDestroyed reports true for it, so callers
                // always get a bar attached to this layout.
                if (_progressBar.IsDestroyed())
                {
                    InitProgressBar();
                }
                return _progressBar;
            }
        }
        private bool _disposed;
      
        #region Constructor

        public WidgetBaseView(Context context) : base(context)
        {
            Initialize();
        }

        public WidgetBaseView(Context context, IAttributeSet attr) : base(context, attr)
        {
            Initialize();
        }

        public WidgetBaseView(Context context, IAttributeSet attr, int defStyle) : base(context, attr, defStyle)
        {
            Initialize();
        }

        public WidgetBaseView(IntPtr intptr, global::Android.Runtime.JniHandleOwnership owner) : base(intptr, owner)
        {
            Initialize();
        }

        #endregion

        #region Methods

        private void Initialize()
        {

        }

        private void InitProgressBar()
        {
            // Full width, Ios(3) tall, aligned to the top and hidden until shown. It takes the
            // current content margin so it sits at the same offset as the header. The drawable's
            // background layer is made transparent so the translucent black view background shows
            // through. It is added directly, without Display.
            _progressBar = new ProgressBar(Context, null, global::Android.Resource.Attribute.ProgressBarStyleHorizontal);
            _progressBar.LayoutParameters = new RelativeLayout.LayoutParams(-1, AndroidExtensions.Ios(3)).With(p => p.AddRule(LayoutRules.AlignParentTop));
            _progressBar.Visibility = ViewStates.Gone;
            _progressBar.SetMarginTop(_contentMargin);
            if (_progressBar.ProgressDrawable is LayerDrawable layer)
            {
                layer.SetDrawableByLayerId(global::Android.Resource.Id.Background, new ColorDrawable(Color.Transparent));
            }
            _progressBar.SetBackgroundColor(Color.Black.FromAlpha(0.35f));
            _progressBar.ProgressDrawable.SetColorFilter(Color.White, PorterDuff.Mode.SrcIn);
            this.NotDestroyed(p => p.AddView(_progressBar));
        }

        internal void SetTopImage(string url, Action clickAction = null)
        {
            // A null or empty url leaves the current header in place.
            if (url.IsNullOrEmpty()) return;
            ParallaxImageView header = CreateHeader(Context, clickAction);
            header.ImageUrl = url;
            SetHeader(header);
        }

        internal static ParallaxImageView CreateHeader(Context context, Action clickAction = null)
        {
            ParallaxImageView header = new ParallaxImageView(context);
            header.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
            header.RequestedDimensions = new System.Drawing.Size(AndroidExtensions.Ios(320), 1);
            header.SetMaxHeight(Theme.ConvertDimension(210));
            // The click is ignored once the header is destroyed; clickAction is optional.
            header.Click += (s, e) =>
            {
                if (!header.IsDestroyed())
                {
                    clickAction?.Invoke();
                }
            };
            return header;
        }

        public View GetHeaderViewAndRemove(bool updateView = true, Action clickAction = null)
        {
            // With no stored header, a fresh unattached header is returned and nothing is stored.
            if (_header == null)
            {
                return CreateHeader(Context, clickAction);
            }
            View header = _header.RemoveFromParent();
            _header = null;
            if (updateView) Display();
            return header;
        }

        internal void SetHeader(View header, bool updateView = true)
        {
            // A replaced header is detached and destroyed, so it must not be reused by the caller.
            if (_header != header)
            {
                _header.RemoveFromParent();
                _header.Destroy();
            }

            // Params of another type are replaced with match-parent width and wrap-content height.
            if (!(header.LayoutParameters is RelativeLayout.LayoutParams))
            {
                header.LayoutParameters = new RelativeLayout.LayoutParams(-1, -2);
            }

            (header.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentTop);

            header.Visibility = ViewStates.Visible;
            // The id lets Display place the content Below this header.
            header.GenerateId();

            _header = header;
            if (updateView) Display();
        }

        private void CreateBackground()
        {
            _background = new DWBackgroundView(Context);
            _background.Visibility = ViewStates.Visible;
            _background.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
            _background.GenerateId();
        }

        /// <summary>
        /// A null style does nothing. The background is created on first use and Display runs so
        /// that it is attached before the theme is applied.
        /// </summary>
        internal void SetBackground(Style style = null)
        {
            if (style == null) return;
            if (BackgroundView == null)
            {
                CreateBackground();
                Display();
            }
            BackgroundView.ApplyTheme(style);
        }

        public void SetBackground(string image, int fadeDuration = 0)
        {
            if (BackgroundView == null)
            {
                CreateBackground();
                Display();
            }
            BackgroundView.SetImage(image, fadeDuration);
        }

        internal View SetContent(View content, RelativeLayout.LayoutParams @params = null, bool updateView = true)
        {
            if (content != null)
            {
                // Explicit params win, then existing RelativeLayout params. Otherwise width and
                // height are copied from any other params type, or match_parent is used. For
                // example, LinearLayout params (200, -2) become RelativeLayout params (200, -2).
                RelativeLayout.LayoutParams layout = @params ?? content.LayoutParameters as RelativeLayout.LayoutParams;
                if (layout == null)
                {
                    int width = content.LayoutParameters != null ? content.LayoutParameters.Width : -1;
                    int height = content.LayoutParameters != null ? content.LayoutParameters.Height : -1;
                    layout = new RelativeLayout.LayoutParams(width, height);
                }
                content.LayoutParameters = layout;
                content.GenerateId();
            }
            // Passing null clears the content.
            _content = content;
            if (updateView) Display();
            return content;
        }

        internal void Display()
        {
            // RemoveAllViews detaches every child, so the Parent checks below pass for each stored
            // view.
            if (this.IsDestroyed()) return;
            RemoveAllViews();

            // With _topView null, the margin goes to the header, or to the content when there is
            // no header.
            _topView = null;

            (_topView ?? _header ?? _content).NotDestroyed(v => v.SetMarginTop(_contentMargin));

            if (_background != null && _background.Parent == null)
            {
                // Index 0 keeps the background behind everything else.
                AddView(_background, 0);
            }

            if (_header != null && _header.Parent == null)
            {
                AddView(_header);
            }

            if (_content != null && _content.Parent == null)
            {
                // The rule points at the id generated in SetHeader, so the content starts where
                // the header ends.
                _header.NotNull(h =>
                {
                    (_content.LayoutParameters as LayoutParams).AddRule(LayoutRules.Below, _header.Id);
                });
                AddView(_content);
            }

            if (_progressBar != null)
            {
                _progressBar.SetMarginTop(_contentMargin);
                // Added last so the bar draws above the header and content.
                AddView(_progressBar.RemoveFromParent());
            }
        }

        /// <summary>
        /// Applies the margin at once without rebuilding the layout. The stored value is also used
        /// by later Display calls and by a newly built progress bar.
        /// </summary>
        internal void SetContentMargin(int margin)
        {
            _contentMargin = margin;
            (_topView ?? _header ?? _content).NotDestroyed(v => v.SetMarginTop(margin));
            if (_progressBar != null)
            {
                _progressBar.SetMarginTop(margin);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated disposal release the child views only once.
            if (disposing && !_disposed)
            {
                _disposed = true;
                if (_header != null)
                {
                    _header.Destroy();
                    _header = null;
                }
                if (_background != null)
                {
                    _background.Destroy();
                    _background = null;
                }
                if (_content != null)
                {
                    _content.Destroy();
                    _content = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
