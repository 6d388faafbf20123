using System;
using Android.Runtime;
using Pelvedor;

namespace A
{
	[FLJ ("__AttendeesNotes")]
	[YLJ ("Widgets/Attendees/Templates/ATNotesController.xml")]
	internal sealed class AttendeesNotesController : PN
	{
		private Pelvedor.Scripting.ControlProxy _txtNotes;

		public AttendeesNotesController (IntPtr handle, JniHandleOwnership ownership) : base (handle, ownership)
		{
		}

		public AttendeesNotesController ()
		{
		}

		/// <summary>
		/// This assumes AMSetupControls has already set _txtNotes, or the cast below fails on null.
		/// </summary>
		public override void OnShow ()
		{
			base.OnShow ();

			(_txtNotes.MainView as Android.Views.View).RequestFocus ();
		}

		/// <summary>
		/// The notes are saved whenever the controller is torn down, using the same key that AMSetupControls
		/// loads from.
		/// </summary>
		public override void OnHide ()
		{
			base.OnHide ();

			SaveControllerState ();
		}

		internal override bool AllowFavorites {
			get {
				return false;	
			}
		}

		protected override void AMSetupControls ()
		{
			base.AMSetupControls ();    

			_txtNotes = BaseLayoutTemplate.FindProxy<Pelvedor.Scripting.ControlProxy> (BWU.J (162463));    
			_txtNotes.Value = ActiveCMSListContentItem.LoadValue (BWU.J (162480));  
		}

		void SaveControllerState ()
		{
			if (ActiveCMSListContentItem != null) {
				// A null note value is passed through DBString before it is saved.
				ActiveCMSListContentItem.SaveValue (BWU.J (162480), global::MitaDex.Global.DBString ((object)_txtNotes.Value));
			}  
		}
	}
}
