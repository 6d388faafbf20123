/*
 * Extends content control with building an Android view for an activity and passing it to a
 * callback, optionally with state.
 */
namespace A
{
    using Android.App;
    using Android.Views;
    using Pelvedor;
    using System;

    internal interface IViewBuilder : IContentController
    {
        void BuildView(Action<View, Activity> onBuilt, Activity activity);
        void BuildViewWithState(Action<View, Activity> onBuilt, Activity activity, object state);
    }
}
