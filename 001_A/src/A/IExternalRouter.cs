using Android.App;
using Android.Views;
using System;

namespace A {
    /// <summary>
    ///     Interface for a router that can also show views within an activity
    /// </summary>
    internal interface IExternalRouter : INavigationRouter {
        /// <summary>
        /// createView builds the content into the given view and activity, and state is passed
        /// along when supplied.
        /// </summary>
        void ShowView(Action<View, Activity> createView, Activity activity);
        void ShowView(Action<View, Activity> createView, Activity activity, object state);
    }
}
