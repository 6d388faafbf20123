/*
 * Edits a free-text note stored on the active list item. The note is loaded from "AM_Notes" into
 * the txtNotes field during setup. The field is focused on show and the note is saved back on
 * hide. Setup must run before OnShow and OnHide, because both use _txtNotesProxy.
 */
using System;
using Android.Runtime;
using Pelvedor.Scripting;

namespace Pelvedor.Widgets.Attendees
{
	[Widget("__AttendeesNotes")]
	[WidgetLayout("Widgets/Attendees/Templates/ATNotesController.xml")]
	class ATNotesController : WidgetBase
	{
		ControlProxy _txtNotesProxy;

		#region Constructors

		public ATNotesController(IntPtr ptr, JniHandleOwnership handle) : base(ptr, handle) {}

		public ATNotesController() {}

		public override void OnShow()
		{
			base.OnShow();
			(_txtNotesProxy.MainView as global::Android.Views.View).RequestFocus ();
		}

		public override void OnHide()
		{
			base.OnHide();
			// Saving on hide means leaving the screen is enough to store the note.
			Save();
		}

		#endregion

		#region Properties

		internal override bool AllowFavorites => false;

		#endregion

		#region Protected Methods

		protected override void AMSetupControls()
		{
			base.AMSetupControls();
			_txtNotesProxy = BaseLayoutTemplate.FindProxy<ControlProxy>("txtNotes");
			_txtNotesProxy.Value = ActiveCMSListContentItem.LoadValue("AM_Notes");
		}

		#endregion

		#region Private Methods

		void Save()
		{
			// Skipped when there is no active item; otherwise the field value is stored as a
			// string.
			if (ActiveCMSListContentItem != null)
				ActiveCMSListContentItem.SaveValue("AM_Notes", MitaDex.Global.DBString(_txtNotesProxy.Value));
		}

		#endregion
	}
}
