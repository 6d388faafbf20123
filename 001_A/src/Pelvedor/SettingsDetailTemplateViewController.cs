/*
 * Hosts a SharedView handed over as the application item's DataObject. MakeAppItem creates a child
 * item with a caption and attaches the view to it. On wiring, the view lays itself out into a new
 * frame layout that is then added to the root view group, and on OnDestroyView the view's CleanUp
 * hook runs before the base teardown.
 */
using Android.Graphics;
using Android.Runtime;
using System;

namespace Pelvedor
{
    internal class SettingsDetailTemplateViewController : WidgetBase
    {
		private DWFrameLayout lin;

        public SettingsDetailTemplateViewController()
        {
        }

        public SettingsDetailTemplateViewController(IntPtr ptr, JniHandleOwnership transfer)
            : base(ptr, transfer)
        {
        }

        /// <summary>
        /// Gives null when DataObject is not a SharedView; both OnDestroyView and ActivityDidWire
        /// dereference it without a check.
        /// </summary>
        public SharedView ContentView { get { return ApplicationItem.DataObject as SharedView; } }
		
        public override void OnDestroyView()
        {
			if (ContentView.CleanUp != null)
				ContentView.CleanUp ();
            base.OnDestroyView();
        }

		protected override void ActivityDidWire ()
		{
			base.ActivityDidWire ();
			lin = new DWFrameLayout (Context);
			// The layout is built before the frame is attached to the root.
			ContentView.LoadLayout (lin, ApplicationItem.Style);
			GetRootViewAs<global::Android.Views.ViewGroup>().AddView(lin);
		}

        internal static ApplicationItem MakeAppItem(ApplicationItem parent, string caption, SharedView detailView)
        {
            var retVal = parent.CreateChild(caption, typeof(SettingsDetailTemplateViewController));
            retVal.DataObject = detailView;
            return retVal;
        }
    }
}
