/*
 * Binds a list row that shows a title, subtitle, image and drawing number, and can show a progress
 * spinner while an app launches. StartIndicator subscribes to three runtime events and shows the
 * spinner. Whichever of launched, launch failed or invalid drawing number comes first calls
 * RemoveIndicator, which unsubscribes all three and hides the spinner on the UI thread. Both
 * methods do nothing while LoaderIndicator is null, and nothing in this class assigns it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Linq;

namespace Pelvedor
{
    class AppViewHolder<TObject> : DWDoubleListItemWithImage<TObject>
    {
        public AppViewHolder(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public AppViewHolder()
            : base((Style)null)
        { }

        /// <summary>
        /// Wraps an inflated view and looks up the drawing number TextView by its id.
        /// SetDrawingNumber and ApplyDesignerTheme dereference it, so the layout must contain
        /// tvTitle2.
        /// </summary>
        public AppViewHolder(BaseView instance)
            : base(instance, null)
        {
            DrawingNumber = instance.FindView<TextView>(Resource.Id.tvTitle2);
        }

        #region Views
        public TextView DrawingNumber { get; set; }
        public ProgressBar LoaderIndicator { get; set; }
        #endregion

        public override void ApplyDesignerTheme()
        {
            base.ApplyDesignerTheme();

            Title.SetDesignerFont(TypefaceStyle.Bold);
            SubTitle.SetTextColor("custom_text_color");
            DrawingNumber.SetTextColor("custom_text_color");

            // StateListDrawable uses the first entry whose states match. The pressed, selected and
            // disabled grays must therefore come before the wildcard, which matches any state and
            // makes white the fallback. The minus sign on StateEnabled means "not enabled".
            var states = new StateListDrawable();
            states.AddState(new int[] { global::Android.Resource.Attribute.StatePressed }, new ColorDrawable(Color.LightGray));
            states.AddState(new int[] { global::Android.Resource.Attribute.StateSelected }, new ColorDrawable(Color.LightGray));
            states.AddState(new int[] { -global::Android.Resource.Attribute.StateEnabled }, new ColorDrawable(Color.LightGray));
            states.AddState(global::Android.Util.StateSet.WildCard.ToArray(), new ColorDrawable(Color.White));
            View.SetBackgroundDrawable(states);
        }

        public void SetDrawingNumber(string value)
        {
            DrawingNumber.SetNormalText(value);
        }

        public void StartIndicator()
        {
            // ProgressBar may be not be defined
            if (LoaderIndicator == null)
                return;

            // Wire events
            Runtime.Instance.ApplicationLaunched += HandleApplicationLaunch;
            Runtime.Instance.InvalidDrawingNumber += HandleInvalidDrawingNumber;
            // Launch failures reuse HandleApplicationLaunch, so either outcome clears the spinner.
            Runtime.Instance.ApplicationLaunchFailed += HandleApplicationLaunch;

            // Start the ProgressBar
            LoaderIndicator.Visibility = ViewStates.Visible;
        }

        private void HandleApplicationLaunch(ApplicationInfo info)
        {
            RemoveIndicator();
        }

        private void HandleInvalidDrawingNumber(string info)
        {
            RemoveIndicator();
        }

        /// <summary>
        /// Hide ProgressBar and unwire the runtime events
        /// </summary>
        private void RemoveIndicator()
        {
            // ProgesBar may not be defined
            if (LoaderIndicator == null)
                return;

            // Unwire events
            Runtime.Instance.ApplicationLaunched -= HandleApplicationLaunch;
            Runtime.Instance.InvalidDrawingNumber -= HandleInvalidDrawingNumber;
            Runtime.Instance.ApplicationLaunchFailed -= HandleApplicationLaunch;

            // Stop the ProgessBar
            var activity = View.Context as Activity;
            if (activity != null)
                activity.RunOnUiThread(() => LoaderIndicator.Visibility = ViewStates.Gone);
        }
    }
}
