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

        public override void OnShow()
        {
            base.OnShow();

            // Assumes UNN already set contentControl; it is used here without a null check.
            Boolean focused = (contentControl.MainView as Android.Views.View).RequestFocus();
        }

        /// <summary>
        /// Notes are saved whenever OnHide runs, so leaving the screen keeps edits without a save
        /// button.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            SaveNotes();
        }

        internal override Boolean AllowFavorites => false;

        protected override void AMSetupControls()
        {
            base.AMSetupControls();
            contentControl = BaseLayoutTemplate.FindProxy<ControlProxy>("Content");
            // Load and save use the same fixed key, so all attendees share one notes value.
            contentControl.Value = ActiveCMSListContentItem.LoadValue("Attendees.Introduction");
        }

        private void SaveNotes()
        {
            // When ActiveCMSListContentItem is null the text is dropped.
            if (ActiveCMSListContentItem != null)
            {
                ActiveCMSListContentItem.SaveValue("Attendees.Introduction", BN.aeo(contentControl.Value));
            }
        }
    }
}
