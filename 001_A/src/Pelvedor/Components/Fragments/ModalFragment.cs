/*
 * Hosts another fragment inside a frameless, translucent dialog. In fullscreen mode the fragment
 * sits under a generated action-bar header; otherwise it is a padded, dimmed overlay with an
 * optional corner close button. The wrapped fragment is attached into an inner FrameLayout through
 * the child fragment manager, and NavigateToChild swaps it in place. Show blocks double display
 * and uses a per-instance tag. Dismissal raises OnClose, and OnDestroy removes the close button
 * and then disposes the dialog, releasing the container, references and OnClose subscribers.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Core.Interfaces;

namespace Pelvedor.Components.Fragments
{
    class ModalFragment : DialogFragment, ICustomNavigation
    {
        internal Fragment Fragment{ get; set; }

        internal FragmentManager FragmentManager { get; private set; }

        internal AMActionBar Header
        {
            get;
            private set;
        }

        internal bool IsShown
        {
            get;
            private set;
        }

        internal string Tag
        {
            get;
            private set;
        }

        internal bool IsFullscreen { get; set; }

        internal bool HasCloseButton { get; set; }

        internal event Action<ModalFragment> OnClose;

        /// <summary>
        /// Inset of the overlay content from the dialog edges. It also places the close button,
        /// whose centre sits on this inset's corner.
        /// </summary>
        internal int OverlayPadding = AndroidExtensions.Ios(17);
        
        /// <summary>
        /// Shared by all instances and incremented by the parameterless constructor, so each
        /// instance built that way gets a distinct tag suffix.
        /// </summary>
        private static int Count;

        /// <summary>
        /// _container holds the wrapped fragment. _root is what OnCreateView returns: either
        /// _container itself or a layout wrapping it.
        /// </summary>
        private ViewGroup _container;
        private ViewGroup _root;
        private Button _closeButton;

        public ModalFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {

        }

        public ModalFragment() : base()
        {
            Tag = (Count++).F("ModalFragment_{0}");
        }
		
		internal ModalFragment(Fragment fragment, FragmentManager fm = null) : this()
        {
            Fragment = fragment;
            FragmentManager = fm;
        }
		
		public override void OnCreate(Bundle savedInstanceState)
        {
			base.OnCreate(savedInstanceState);
			SetStyle(DialogFragment.StyleNoFrame, global::Android.Resource.Style.ThemeTranslucentNoTitleBar);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _container = new FrameLayout(Activity);

            _root = _container;

            DisplayFragment();

            if (IsFullscreen)
            {
                _root = new LinearLayout(Activity);
                _root.SetBackgroundColor(Color.Black);
                (_root as LinearLayout).Orientation = global::Android.Widget.Orientation.Vertical;

                // A header appears only when the wrapped fragment exposes an ApplicationItem.
                // Otherwise the container fills the dialog.
                CreateHeader().NotNull(h =>
                {
                    _root.AddView(h);
                });

                _root.AddView(_container);
            }
            else
            {
                _container.SetPadding(OverlayPadding);
                _container.SetBackgroundColor(Color.Black.FromAlpha(0.35f));
                if (HasCloseButton)
                {
                    // A separate FrameLayout root lets the close button overlap the padded
                    // container's corner instead of being laid out inside it.
                    _root = new FrameLayout(Activity);
                    _root.AddView(_container);
                    AddCloseButton(_root);
                }
                
            }

            return _root;
        }

		public override void OnDestroyView()
        {
            _root.Destroy();
			base.OnDestroyView();
        }
        #region Close Button

        void AddCloseButton(ViewGroup parent)
        {
            int cbWidth = AndroidExtensions.Ios(30);
            int cbHeight = AndroidExtensions.Ios(30);

            // Centres the button on the padding corner. With a padding of 34 and a 30-wide button,
            // the margin is 34 - 15 = 19. A padding under half the button size would give a
            // negative margin, which is clamped to 1.
            int topMargin = System.Math.Max(1, OverlayPadding - cbHeight / 2);
            int rightMargin = System.Math.Max(1, OverlayPadding - cbWidth / 2);

            // Uses the wrapped fragment's ApplicationItem style when one is available; otherwise a
            // new Style(null) is passed to GetCloseIcon.
            var style = (Fragment as ISupportsApplicationItem).NotNull(widget => widget.ApplicationItem.Style);

            _closeButton = new Button(_container.Context);
            _closeButton.SetBackgroundDrawable(GetCloseIcon(style ?? new Style(null), cbWidth, cbHeight));
            _closeButton.LayoutParameters = new FrameLayout.LayoutParams(cbWidth, cbHeight) { Gravity = GravityFlags.Right | GravityFlags.Top };
            _closeButton.SetMargins(0, topMargin, rightMargin, 0);

            _closeButton.Click += CloseHandler;
            
            parent.AddView(_closeButton);
        }

        void CloseHandler(object sender, EventArgs args)
        {
            // Unsubscribing first stops a second tap from calling Dismiss again through this
            // handler.
            _closeButton.Click -= CloseHandler;
            Dismiss();
        }

        Drawable GetCloseIcon(Style style, int width, int height)
        {
            var closeBg = style.Colors["ControlBackgroundColor"];
            var closeFg = style.Colors["ControlTextColor"];

            // Colours closer than half the Distance between black and white count as too similar
            // to contrast.
            double matchDist = Color.Black.Distance(Color.White) / 2;

            closeBg = (closeBg.A > 10) ? closeBg : Color.Black;

            // The foreground becomes white when it equals the background, is nearly transparent,
            // or is too close to it. If white is also too close, as with a light background, the
            // next check switches it to black.
            closeFg = (closeFg.Equals(closeBg) || closeFg.A <= 10 || closeFg.Distance(closeBg) < matchDist) ? Color.White : closeFg;

            if (closeFg.Distance(closeBg) < matchDist)
            {
                closeFg = Color.Black;
            }

            // The glyph is coloured from closeBg, at alpha 0.5 and at full alpha. The oval behind
            // it is filled with closeFg, so the symbol shows in the background colour on a
            // contrasting disc.
            var icon = ImageHandler.GetColoredIcon(null, Resource.Drawable.close, closeBg.FromAlpha(0.5f), closeBg);

            ShapeDrawable bg = new ShapeDrawable(new global::Android.Graphics.Drawables.Shapes.OvalShape());
            bg.SetIntrinsicWidth(width);
            bg.SetIntrinsicHeight(height);
            bg.SetBounds(0, 0, width, height);
            bg.Paint.Color = closeFg;

            var layerDrawable = new LayerDrawable(new Drawable[] { bg, icon });
            layerDrawable.SetLayerInset(0, 4, 4, 4, 4);
            return layerDrawable;
        }

        #endregion


        void DisplayFragment()
        {
            if (Fragment != null)
            {
                // The child fragment manager is used because the fragment lives inside this
                // dialog's own view. NavigateToChild calls this method again to place a new
                // fragment in the same container.
                Fragment.DisplayAt(_container, ChildFragmentManager);
            }
        }
		
		global::Android.Views.View CreateHeader()
        {
            var item = (Fragment as ISupportsApplicationItem).Is(wb => wb.ApplicationItem);

            if (item == null)
            {
                return null;
            }

            Header = new AMActionBar(Activity, item.Style);
            Header.Style(item, true);
            Header.RemoveInfoButton();
            Header.StatusBarEnabled = false;

            if (IsFullscreen)
            {
                Header.AddBackButton(() =>
                {
                    Dismiss();
                });
            }
            else
            {
                Header.RemoveBackButton();
            }
            return Header;
        }

        internal ModalFragment Show(FragmentManager fm = null)
        {
            if (fm != null)
            {
                FragmentManager = fm;
            }
			Arg.NotNull("FragmentManager", FragmentManager);

            if (IsShown)
            {
                return this;
            }
            // IsShown is set before the attempt, so later calls return early even if this show
            // threw and was only logged. A disposed instance is skipped without error.
            IsShown = true;
            try
            {
                if (!this.IsDisposed())
                {
                    base.Show(FragmentManager, Tag);
                }
            }
            catch (Exception ex)
            {
                System.Log.Error("Could not show ModalFragment: {0}", ex.ToString());
            }
            return this;
        }

        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            OnClose.Dispatch(this);
        }

        public override void OnDestroy()
        {
            _closeButton.NotDisposed(b =>
            {
                b.Click -= CloseHandler;
                b.Destroy();
            });

            base.OnDestroy();
            // Runs after base.OnDestroy and reaches Dispose(true). That destroys the container,
            // drops the fragment, manager and header references, and clears OnClose.
            Dispose();
        }
		
		protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _container.Destroy();
                Fragment = null;
                FragmentManager = null;
                Header = null;

                OnClose.Unwire();
                OnClose = null;                
            }
            base.Dispose(disposing);
        }

        public bool PopChild(ApplicationItem item, bool animated)
        {
            var fc = Fragment as ISupportsApplicationItem;
            // Refuses only when the hosted fragment exposes a different ApplicationItem. A
            // fragment without one, or a null Fragment, lets the dialog dismiss.
            if (fc != null && fc.ApplicationItem != item)
            {
                return false;
            }
            Dismiss();
            return true;
        }

        public bool NavigateToChild(ApplicationItem item, bool animated)
        {
            // Replaces the hosted fragment in place and restyles the header when one exists. It
            // always reports success.
            Fragment = UIManager.CreateForm(item);
            DisplayFragment();
            Header.NotDestroyed(h => h.Style(item, true));
            return true;
        }
    }
}
