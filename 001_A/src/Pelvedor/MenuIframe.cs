/*
 * Builds a scrolling menu screen whose layout comes from WidgetSettings loaded for the app item.
 * OnReload loads the settings and applies an optional title, then creates the header image and the
 * optional description web view before it builds the menu. The menu view is built on the main
 * thread from the visible, ordered children. It is stacked into a vertical layout below the header
 * and the description, with padding taken from the settings. Failures in either stage are logged
 * instead of thrown. OnDestroyView releases the views and disposes the menu builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls.ActionBar;

namespace Pelvedor
{
    internal sealed class MenuIframe : FragmentWithNavigationMenu<global::Android.Widget.LinearLayout>, IAppOpenedEventNotifier
    {
        ScrollView scrollView;
        FrameLayout navigationFrame;
        LinearLayout menusLayout;
        
        MenuViewBuilder menuBuilder;
        /// <summary>
        /// Settings are loaded in OnReload and read later by the main-thread menu builder to get
        /// padding, position and styling.
        /// </summary>
        WidgetSettings settings;
		
        Pelvedor.DWWebView descriptionView;
        View headerImage;

        public MenuIframe()
            : base(2130903129, 2131493001)
        { }

        public MenuIframe(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        { }

        protected override void OnCreateViewBase()
        {
            base.OnCreateViewBase();
            this.navigationFrame = FindView<global::Android.Widget.FrameLayout>(2131493218);
            this.scrollView = FindView<global::Android.Widget.ScrollView>(2131493030);
            this.menusLayout = FindView<global::Android.Widget.LinearLayout>(2131493219);
        }

        protected override void OnReload()
        {
            base.OnReload();
            try
            {
                settings = new WidgetSettings();
                // The settings must be loaded before the header, description and menu steps run,
                // because all of them read this object.
                settings.Load(ApplicationItem, true);
                if (!string.IsNullOrEmpty(settings.Title))
                {
                    this[Literals.Get(46298)] = settings.Title;
                }

                // The header and description are created first, because RecycleViewWithMenus
                // checks both to choose its padding and the order of the views it adds.
                headerImage = CreateHeaderImage();
                AttachTextZeichnen();
                this.ControlEventsWithMenuElements();
            }
            catch (Exception ex)
            {
                AppLog.Write(Literals.Get(66303), ex.ToString());
            }
        }

        public override void UpdateActionBar()
        {
            base.UpdateActionBar();
            AMActionBar.ForItem(ApplicationItem);
        }

        void AttachTextZeichnen()
        {
            // Returns early when no settings were loaded; headerImage is already set by this
            // point.
            if (settings == null)
                return;

            var _description = settings.Description;
            if (!string.IsNullOrEmpty(_description))
            {
                descriptionView = new Pelvedor.DWWebView(this.Activity)
                {
                    LayoutParameters = new FrameLayout.LayoutParams(-1, -2)
                };
                descriptionView.ContentStyle = Literals.Get(15252);
                descriptionView.LoadContent(_description, true);
                // Returning here skips the frame padding reset, so the navigation frame's padding
                // is cleared only when there is no description.
                return;
            }

            AndroidExtensions.NotDestroyed(this.navigationFrame, frame => frame.SetPadding(0, 0, 0, 0));
        }

        void ControlEventsWithMenuElements()
        {
            if (ApplicationItem == null)
                return;
            // Keeps only visible children whose widget differs from one excluded widget type,
            // sorted by Order and then by Caption for a stable order.
            var _menues = ApplicationItem.Children.Where(item => item.Visible && item.Widget != Literals.Get(110328)).OrderBy(item => item.Order).ThenBy(item => item.Caption).ToList();
            RecycleViewWithMenus(_menues);
        }

        void RecycleViewWithMenus(List<AppItem> _menuess)
        {
            // The work is queued on the main thread, so it may run after the fragment has started
            // closing; the IsClosing and release checks below guard against that.
            AppHost.RunOnMainThread(() =>
            {
                try
                {
                    menuBuilder = new MenuViewBuilder(this.Activity, this.ApplicationItem.Style, settings);
                    var _view = menuBuilder.CreateView(_menuess, false);
                    //the layout of each element
                    var _lp = new LinearLayout.LayoutParams(_view.LayoutParameters.Width, _view.LayoutParameters.Height)
                    {
                        Weight = 1f
                    };

                    // The weighted params keep the built view's own width and height, and the
                    // horizontal alignment is resolved from the settings position.
                    _view.LayoutParameters =
                        LayoutHelper.Configure(
                            _lp,
                            DWPadding.Empty, 
                            AlignmentResolver.Resolve(DWAlignment.Left, settings.Position),
                            GravityFlags.Center
                        );

                    var _padding = settings.Padding;

                    if (this.IsClosing || JavaObjects.IsReleased(this))
                        return;
                    //set default padding of the navigation widget.
                    //somehow the padding is removed when set to top and bottom.
                    // but it's needed because the frame is a overlapping part.
                    //to fix this, set it on the scrollview.
                    if (this.headerImage == null && this.descriptionView == null)
                    {
                        // With no header and no description, the top padding becomes the
                        // navigation frame's minimum height; the bottom padding always goes on the
                        // scroll view.
                        this.navigationFrame.SetMinimumHeight(_padding.Top);
                        this.scrollView.SetPadding(0, 0, 0, _padding.Bottom);
                    }
                    else
                    {
                        this.scrollView.SetPadding(0, 0, 0, _padding.Bottom);
                    }  
                                                 
                    //set default margins
                    if (!JavaObjects.IsReleased(_view))
                        (_view.LayoutParameters as LinearLayout.LayoutParams).SetMargins(_padding.Left, 0, _padding.Right, 0);

                    if (this.menusLayout != null && _view != null)
                    {
                        this.menusLayout.SetClipChildren(false); //if shadow is selected child will go outside the borders
                        if (this.IsClosing || JavaObjects.IsReleased(this))
                            return;

                        var _imageValeOk = false;
                        if (this.headerImage != null)
                        {
                            LinearLayout.LayoutParams _imageLayoutParams;
                            // The header is added first so that it sits above the description and
                            // the menu.
                            this.menusLayout.AddView(this.headerImage, _imageLayoutParams = new LinearLayout.LayoutParams(-1, -2));
                            if (HeaderSettings.IsParallax)
                                AndroidExtensions.NotDestroyed(this.headerImage as ParallaxHeaderView, header => header.ScrollContainer = this.scrollView);
                            if (this.headerImage == null)
                                _imageLayoutParams.TopMargin += _padding.Top;
                            else
                                _imageLayoutParams.TopMargin = 0;
                            _imageValeOk = true;
                        }

                        if (this.descriptionView != null)
                        {
                            this.menusLayout.AddView(this.descriptionView, new LinearLayout.LayoutParams(-1, -2));
                            // Gives the description a 10-unit inset on every side, and adds the
                            // settings' top padding to its bottom inset only when no header image
                            // was added.
                            var _px = 10.Ios();
                            this.descriptionView.WithPadding(_px, _px, _px, _px + (_imageValeOk ? 0 : _padding.Top));
                        }
						
                        // The menu view is always added last, below any header and description.
                        this.menusLayout.AddView(_view);
                    }
                }
                catch (Exception ex)
                {
                    AppLog.Write(Literals.Get(562511), ex.ToString());
                }
            }
            );
        }

        public override void OnDestroyView()
        {
            // Each view is released and its field cleared before the builder is disposed and the
            // base teardown runs.
            AndroidExtensions.Release(this.scrollView);
            this.scrollView = null;
            AndroidExtensions.Release(this.navigationFrame);
            this.navigationFrame = null;
            AndroidExtensions.Release(this.menusLayout);
            this.menusLayout = null;
            if (this.menuBuilder != null)
            {
                this.menuBuilder.Dispose();
                this.menuBuilder = null;
            }
            base.OnDestroyView();
        }
    }
}
