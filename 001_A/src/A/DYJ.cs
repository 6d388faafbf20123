/*
 * Hosts a DDU feature object inside a widget. YKT creates a child item whose data object is that
 * DDU. When the activity is wired, the widget builds a frame layout, has the feature load its
 * layout into it, and attaches it to the root view. When the view is destroyed, the feature's
 * cleanup callback runs.
 */
namespace A
{
    using System;

    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;

    using Pelvedor;
    using Pelvedor.Widgets;

    using Fragment = Android.Support.V4.App.Fragment;
    using LinearLayout = Android.Widget.LinearLayout;
    using View = Android.Views.View;

    internal sealed class DYJ : Pelvedor.WidgetBase
    {
        private DWFrameLayout contentView;

        public DYJ()
        {
        }

        public DYJ(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public DDU Feature => ApplicationItem.DataObject as DDU;

        public override void OnDestroyView()
        {
            // CleanUp is optional, and the null-conditional call skips it when unset; it runs
            // before the base teardown.
            Feature.CleanUp?.Invoke();
            base.OnDestroyView();
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            contentView = new DWFrameLayout(this.Context);
            var fragment = Feature.LoadLayout(contentView, ApplicationItem.DP);
            GetRootViewAs<ViewGroup>(false).AddView(contentView);
        }

        internal static Pelvedor.ApplicationItem YKT(Pelvedor.ApplicationItem applicationItem, string context, DDU specialContentFeature)
        {
            Pelvedor.ApplicationItem result = applicationItem.CreateChild(context, typeof(DYJ));
            result.DataObject = specialContentFeature;
            return result;
        }
    }
}
