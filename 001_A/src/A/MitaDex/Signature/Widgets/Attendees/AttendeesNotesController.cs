/*
 * Edits a single free-text note that the host activity keeps under Defines.KeySavedNoteInput.
 * OnLoaded finds the input control in the template and fills it with the saved text. Gaining focus
 * moves input focus to the control, and losing focus saves its text back. OnLoaded must run before
 * either focus handler, since both use the control it sets.
 */
using System;

using Android.OS;
using Android.Views;
using A.MitaDex.Mobile.Scripting;
using A.MitaDex.Mobile;
using A.MitaDex.Mobile.CMS;
using Pelvedor.Scripting;

using Android.Runtime;

namespace A.MitaDex.Signature.Widgets.Attendees
{
	[ViewTemplate ("Widgets/Attendees/Templates/ATNotesController.xml")]
	[ControllerViewIdentifier ("__AttendeesNotes")]
    internal sealed class AttendeesNotesController : AppController
    {
        #region IWidget Members
        public AttendeesNotesController (IntPtr handle, JniHandleOwnership ownership) :  base (handle, ownership) {}
        public AttendeesNotesController (): base() {}

        ControlProxy ControlNoteInput;
        public override void OnGainingFocus ()
        {
            base.OnGainingFocus ();
			bool v = (ControlNoteInput.MainView as View).RequestFocus ();
        }
        public override void OnLostFocus ()
        {
            base.OnLostFocus ();
            Save();
        }

        internal override bool IsExportable { get { return false; } }//no export of notes


        protected override void OnLoaded ()
        {
            base.OnLoaded ();
            ControlNoteInput = BaseLayoutTemplate.GetControl<ControlProxy> ("idControlNoteInput");
            ControlNoteInput.Value = HostActivity.LoadValue (Defines.KeySavedNoteInput);
        }
        void Save()
        {
            // Without a host activity, the text is dropped rather than saved.
            if (HostActivity != null)
            {
                HostActivity.SaveValue (Defines.KeySavedNoteInput, (string)ControlNoteInput.Value);
            }
        }

        #endregion
			
	}
}
