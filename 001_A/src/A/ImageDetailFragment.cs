/*
 * Shows one image full screen in a fragment, with an optional name and description panel under it.
 * The constructors fill the image URL, name, description and panel flag. OnSaveInstanceState
 * stores these four values, and OnCreateView reads them back before it inflates the layout and
 * passes them to the views. BackgroundColor and ZoomEnabled are read only in OnCreateView, so they
 * must be set before the view is created. OverlayViewId can be set at any time and re-runs
 * UpdateOverlayView.
 */
namespace A
{
    using System;
    using Android.Graphics;

    using Pelvedor;

    internal sealed class ImageDetailFragment : BW
    {
        private const int LayoutId = 2130903106;
        private const int InfoContainerId = 2131493140;
        private const int ImageViewId = 2131493139;
        private const int NameViewId = 2131493072;
        private const int DescriptionViewId = 2131493007;
        private const float MaxZoom = 10f;

        private bool infoVisible;
        private string imageUrl;
        private string name;
        private string description;
        private int overlayViewId;
        private DWImageView imageView;
        private Color backgroundColor;
        private bool zoomEnabled;

        public ImageDetailFragment()
        {
#pragma warning disable 618
            this.BackgroundColor = Color.Black;
#pragma warning restore 618
            this.ZoomEnabled = true;
        }

        public ImageDetailFragment(CMSListContent content)
            : this()
        {
            // The flag from the content entry is the starting value; a non-null description below
            // replaces it.
            this.infoVisible = BN.W(content[OJK.N(2995)]);

            // A URL takes priority; ImageId is used only when Url is null or empty.
            this.imageUrl = string.IsNullOrEmpty(content.Url) ? content.ImageId : content.Url;
            this.name = content.Name ?? string.Empty;

            if (content.Description != null)
            {
                this.description = content.Description.Replace(OJK.N(2754), OJK.N(289258)) ?? string.Empty;
                // When a description exists, the panel is shown only if the cleaned text is
                // non-empty, whatever the content flag said.
                this.infoVisible = !string.IsNullOrEmpty(this.description);
            }
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so BackgroundColor keeps the
        /// default Color value and ZoomEnabled stays false.
        /// </summary>
        public ImageDetailFragment(string image, string name = null, string description = null)
        {
            this.infoVisible = !WG.T(name);

            this.imageUrl = image;
            this.name = name;
            this.description = description;
        }

        public ImageDetailFragment(IntPtr Q, Android.Runtime.JniHandleOwnership N)
            : base(Q, N)
        {
        }

        internal DWImageView ImageView
        {
            get { return this.imageView; }

            private set { this.imageView = value; }
        }

        internal Color BackgroundColor
        {
            get { return this.backgroundColor; }

            set { this.backgroundColor = value; }
        }

        internal int OverlayViewId
        {
            get { return this.overlayViewId; }

            set
            {
                // Setting the same id again does nothing, so it does not refresh the overlay.
                if (value != this.overlayViewId)
                {
                    this.overlayViewId = value;
                    this.UpdateOverlayView();
                }
            }
        }

        internal bool ZoomEnabled
        {
            get { return this.zoomEnabled; }

            set { this.zoomEnabled = value; }
        }

        public override void OnSaveInstanceState(Android.OS.Bundle outState)
        {
            // These four keys must match the ones read in OnCreateView, or restored fragments lose
            // their image and text.
            outState.PutBoolean(OJK.N(289064), this.infoVisible);
            outState.PutString(OJK.N(289123), this.imageUrl);
            outState.PutString(OJK.N(289168), this.name);
            outState.PutString(OJK.N(289207), this.description);

            base.OnSaveInstanceState(outState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // No view is created when either the inflater check or the container check is true.
            if (inflater.T() || container.aje())
            {
                return null;
            }

            // The current field values serve as defaults, so a bundle without a key keeps what the
            // constructor set.
            if (savedInstanceState != null)
            {
                this.infoVisible = savedInstanceState.GetBoolean(OJK.N(289064), this.infoVisible);
                this.imageUrl = savedInstanceState.GetString(OJK.N(289123), this.imageUrl);
                this.name = savedInstanceState.GetString(OJK.N(289168), this.name);
                this.description = savedInstanceState.GetString(OJK.N(289207), this.description);
            }

            MW rootView = MW.GetInstance(inflater.Inflate(LayoutId, container, false));
            if (!rootView.aje())
            {
                // A transparent background goes through rootView.T(false) instead of
                // SetBackgroundColor.
                if (this.BackgroundColor == Color.Transparent)
                {
                    rootView.T(false);
                }
                else
                {
                    rootView.SetBackgroundColor(this.BackgroundColor);
                }

                using (Android.Widget.RelativeLayout spinnerHost = rootView.FindView<Android.Widget.RelativeLayout>(InfoContainerId))
                {
                    // Shows the info container when infoVisible is set and hides it (Gone)
                    // otherwise. The wrapper is disposed once the visibility has been applied.
                    spinnerHost.NotDestroyed<Android.Widget.RelativeLayout, Android.Views.ViewStates>(this.ApplyInfoVisibility);
                }

                this.ImageView = rootView.FindView<DWImageView>(ImageViewId);
                if (!this.ImageView.aje())
                {
                    // The zoom limit is set only when zoom is on, which limits zoom to ten times.
                    if (this.ZoomEnabled)
                    {
                        this.ImageView.SetMaxZoom(MaxZoom);
                        this.ImageView.OIN();
                    }

                    this.ImageView.ImageScaleType = DWImageView.ES.N;
                    // On JellyBean or later the image is requested at the TabletLandscape size. On
                    // older versions the size is left Undefined.
                    this.ImageView.RequestSize = Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.JellyBean ? ImageRequestSize.TabletLandscape : ImageRequestSize.Undefined;
                    // The URL is assigned last, after scale type and request size have been set.
                    this.ImageView.ImageUrl = this.imageUrl;
                }

                using (Android.Widget.TextView nameView = rootView.FindView<Android.Widget.TextView>(NameViewId))
                {
                    if (!nameView.aje())
                    {
                        nameView.ajh(this.name, true);
                        nameView.SetTextColor(Color.White);
                    }
                }

                using (Android.Widget.TextView descriptionView = rootView.FindView<Android.Widget.TextView>(DescriptionViewId))
                {
                    if (!descriptionView.aje())
                    {
                        descriptionView.SetTextColor(Color.White);
                        descriptionView.J(this.description, true);
                    }
                }
            }

            // This also runs when the root view check fails.
            this.UpdateOverlayView();
            return rootView;
        }

        private void UpdateOverlayView()
        {
            // An id of zero means no overlay is set, and a view that fails the check is skipped.
            if (this.View.aje() || this.OverlayViewId == 0)
            {
                return;
            }

            var actionBarContainer = this.View.D<Android.Views.View>(this.OverlayViewId);
            Pelvedor.AndroidExtensions.NotDestroyed(this.View as Android.Views.ViewGroup, this.UpdateChildren);
        }

        public override void OnDestroyView()
        {
            // The image view is released and its reference cleared before the base teardown, so a
            // recreated view gets a fresh instance.
            this.ImageView.C();
            this.ImageView = null;

            this.View.C();

            base.OnDestroyView();
        }

        /// <summary>
        /// Returns the visibility it just applied, as the NotDestroyed call in OnCreateView
        /// requires.
        /// </summary>
        private Android.Views.ViewStates ApplyInfoVisibility(Android.Widget.RelativeLayout Q)
        {
            Q.Visibility = this.infoVisible ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            return Q.Visibility;
        }

        private void UpdateChildren(Android.Views.ViewGroup Q)
        {
            // Runs UpdateChild once for each direct child of the fragment's root view.
            Q.ForEachChild(this.UpdateChild);
        }

        private void UpdateChild(Android.Views.View Q)
        {
            var actionBarTitleView = Q.D<Android.Views.View>(this.OverlayViewId);
        }
    }
}
