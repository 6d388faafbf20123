/*
 * Shows an image fetched from a URL inside an ImageView fragment. The URL is kept in a property,
 * written to the saved-state bundle under "url", and read back when the view is recreated. View
 * creation then starts a load that falls back to that property.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Fragments.Generic;
using Java.Net;

namespace Pelvedor.Components.Fragments
{
    class ImageViewFragment : GenericViewFragment<ImageView>
    {
        internal string Url
        {
            get;
            set;
        }

        public ImageViewFragment(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
        {

        }

        public ImageViewFragment()
        {

        }

        public ImageViewFragment(string url) : this()
        {
            Url = url;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState) as ImageView;
            if (savedInstanceState != null)
            {
                // Restores the saved URL, replacing any value given to the constructor.
                Url = savedInstanceState.GetString("url");
            }
            LoadUrl(null);
            return view;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString("url", Url);
            base.OnSaveInstanceState(outState);
        }

        public override void OnDestroyView()
        {
            // Clears the drawable before the view is destroyed, so the view stops holding the
            // loaded image.
            ImageView.SetImageDrawable(null);
            base.OnDestroyView();
        }

        public ImageView ImageView => View;

        public async void LoadUrl(string url = null)
        {
            // A null argument falls back to the stored Url. If neither is set, nothing loads.
            url = url ?? Url;
            if (url.IsNullOrEmpty())
            {
                return;
            }
            try
            {
                // OpenStream does blocking network I/O, so it runs off the main thread.
                var stream = await System.Threading.Tasks.Task.Run(() => new URL(url).OpenStream());
                // The awaits resume on the calling context, so a load started from OnCreateView
                // sets the drawable back on the UI thread.
                var drawable = await global::Android.Graphics.Drawables.Drawable.CreateFromStreamAsync(stream, "src");

                ImageView.SetImageDrawable(drawable);

                drawable.Dispose();
            }
            catch (Exception ex)
            {
                // Failures such as a malformed URL or a network error are logged, not thrown,
                // because an async void method has no caller to receive them.
                ex.Debug("Error loading image view fragment Thumb");
            }
        }
    }
}
