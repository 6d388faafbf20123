/*
 * Shows one image in a full-size layout, with a header for caption and description that can be
 * hidden. The four display fields are set by a constructor and written by OnSaveInstanceState.
 * OnCreateView reads them back under the same keys, inflates the layout, sets up the image view
 * and fills the header. ChildViewId hands an ID to the root view and to each of its direct
 * children through AndroidExtensions.W.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelvedor;
using Color = Android.Graphics.Color;

namespace A {
    internal sealed class CmsImageDetailFragment : UM {
        private bool showHeader;
        private string imageUrl;
        private string caption;
        private string description;
        private int childViewId;

        /// <summary>
        /// Sets a black background and turns zoom on. The CMS constructor chains to this one, but
        /// the url/name constructor does not, so there BackgroundColor keeps its default value and
        /// ZoomEnabled stays false.
        /// </summary>
        public CmsImageDetailFragment() {
            this.BackgroundColor = Color.Black;
            this.ZoomEnabled = true;
        }

        public CmsImageDetailFragment(Pelvedor.CMSListContent content) : this() {
            showHeader = SK.R(content[MBZ.I(2995)]);
            // Url is used when present; a null or empty Url falls back to ImageId.
            imageUrl = string.IsNullOrEmpty(content.Url) ? content.ImageId : content.Url;
            caption = content.Name ?? string.Empty;
            // A non-null Description overrides the flag taken from the content: the header then
            // shows only if the description is non-empty after the replacement.
            if (content.Description != null) {
                description = content.Description.Replace(MBZ.I(2754), MBZ.I(290725)) ?? string.Empty;
                showHeader = !string.IsNullOrEmpty(description);
            }
        }

        public CmsImageDetailFragment(string url, string name = null, string description = null) {
            // The header is shown exactly when XY.Z rejects the name.
            showHeader = !XY.Z(name);

            imageUrl = url;
            caption = name;
            this.description = description;
        }

        public CmsImageDetailFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}

        internal DWImageView ImageView { get; private set; }

        internal Color BackgroundColor { get; set; }

        /// <summary>
        /// The setter acts only when the value changes. UpdateChildViews then does nothing while
        /// there is no view or while the ID is 0.
        /// </summary>
        internal int ChildViewId {
            get {
                return childViewId;
            }
            set {
                if (value != childViewId) {
                    childViewId = value;
                    UpdateChildViews();
                }
            }
        }

        internal bool ZoomEnabled { get; set; }


        /// <summary>
        /// These four keys must match the ones read back in OnCreateView.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState) {
            outState.PutBoolean(MBZ.I(290531), showHeader);
            outState.PutString(MBZ.I(290590), imageUrl);
            outState.PutString(MBZ.I(290635), caption);
            outState.PutString(MBZ.I(290674), description);
            base.OnSaveInstanceState(outState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            if (AndroidExtensions.Z(inflater) || AndroidExtensions.ajd(container)) {
                return null;
            }

            // Each field's current value is the fallback, so a key missing from the bundle keeps
            // what the constructor set.
            if (savedInstanceState != null) {
                this.showHeader = savedInstanceState.GetBoolean(MBZ.I(290531), showHeader);
                this.imageUrl = savedInstanceState.GetString(MBZ.I(290590), imageUrl);
                this.caption = savedInstanceState.GetString(MBZ.I(290635), caption);
                this.description = savedInstanceState.GetString(MBZ.I(290674), description);
            }

            var view = BM.U(inflater.Inflate(2130903106, container, false));

            if (!AndroidExtensions.ajd(view)) {
                // A transparent background skips SetBackgroundColor and calls AndroidExtensions.Z
                // with false instead.
                if (this.BackgroundColor == Color.Transparent) {
                    AndroidExtensions.Z(view, false);
                }
                else {
                    view.SetBackgroundColor(BackgroundColor);
                }

                // Show/Hide header panel
                using (var header = view.U<Android.Widget.RelativeLayout>(2131493140)) {
                    AndroidExtensions.NotDestroyed<Android.Widget.RelativeLayout, ViewStates>(header, ApplyHeaderVisibility);
                }

                ImageView = view.U<DWImageView>(2131493139);
                if (!AndroidExtensions.ajd(ImageView)) {
                    // Zoom is capped at ten times.
                    if (this.ZoomEnabled) {
                        ImageView.SetMaxZoom(10f);
                        ImageView.QLK();
                    }
                    ImageView.ImageScaleType = DWImageView.TU.I;
                    // Devices on API 16 (JellyBean) or newer request the original image size;
                    // older ones request the preferred size.
                    ImageView.RequestSize = Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean ? ImageRequestSize.original : ImageRequestSize.preferred;
                    ImageView.ImageUrl = imageUrl;
                }

                using (var titleView = view.U<Android.Widget.TextView>(2131493072)) {
                    if (!AndroidExtensions.ajd(titleView)) {
                        AndroidExtensions.ajg(titleView, this.caption, true);

                        titleView.SetTextColor(Color.White);
                    }
                }

                using (var descriptionView = view.U<Android.Widget.TextView>(2131493007)) {
                    if (!AndroidExtensions.ajd(descriptionView)) {
                        descriptionView.SetTextColor(Color.White);
                        AndroidExtensions.O(descriptionView, this.description, true);
                    }
                }
            }

            UpdateChildViews();

            return view;
        }

        private void UpdateChildViews() {
            if (AndroidExtensions.ajd(View) || ChildViewId == 0) {
                return;
            }

            AndroidExtensions.W<View>(View, ChildViewId);
            AndroidExtensions.NotDestroyed<ViewGroup>(View as ViewGroup, ApplyToChildren);
        }

        /// <summary>
        /// The image view is released and its property cleared before the root view, and both
        /// happen before the base call.
        /// </summary>
        public override void OnDestroyView() {
            AndroidExtensions.G(ImageView);
            ImageView = null;

            AndroidExtensions.G(View);

            base.OnDestroyView();
        }

        private ViewStates ApplyHeaderVisibility(Android.Widget.RelativeLayout header) {
            var visibility = showHeader ? ViewStates.Visible : ViewStates.Gone;
            header.Visibility = visibility;
            return visibility;
        }

        private void ApplyToChildren(ViewGroup group) {
            AndroidExtensions.ForEachChild(group, ApplyToChild);
        }

        private void ApplyToChild(View child) {
            AndroidExtensions.W<View>(child, ChildViewId);
        }
    }
}
