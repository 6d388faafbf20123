using System;
using Pelvedor.Scripting;

namespace A
{
    /// <summary>
    /// Displays or edits the attendee notes stored as a local value.
    /// </summary>
    [CN("__AttendeesNotes")]
    [WN("Widgets/Attendees/Templates/ATNotesController.xml")]
    internal sealed class AttendeeNotesController : OO
    {
        private ControlProxy contentControl;

        public AttendeeNotesController(
            IntPtr handle,
            Android.Runtime.JniHandleOwnership transfer)
            : base(
                handle,
                transfer) { }

        public AttendeeNotesController() { }

        public override void EVL()
        {
            base.EVL();

            // Assumes UNN already set contentControl; it is used here without a null check.
            Boolean focused = (contentControl.MainView as Android.Views.View).RequestFocus();
        }

        /// <summary>
        /// Notes are saved whenever UVL runs, so leaving the screen keeps edits without a save
        /// button.
        /// </summary>
        public override void UVL()
        {
            base.UVL();
            SaveNotes();
        }

        internal override Boolean ZNN => false;

        protected override void UNN()
        {
            base.UNN();
            contentControl = BaseLayoutTemplate.V<ControlProxy>("Content");
            // Load and save use the same fixed key, so all attendees share one notes value.
            contentControl.Value = YIN.LoadValue("Attendees.Introduction");
        }

        private void SaveNotes()
        {
            // When YIN is null the text is dropped.
            if (YIN != null)
            {
                YIN.SaveValue("Attendees.Introduction", BN.aeo(contentControl.Value));
            }
        }
    }
}
