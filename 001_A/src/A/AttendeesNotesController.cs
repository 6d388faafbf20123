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
		/// This assumes LUT has already set _txtNotes, or the cast below fails on null.
		/// </summary>
		public override void CUT ()
		{
			base.CUT ();

			(_txtNotes.MainView as Android.Views.View).RequestFocus ();
		}

		/// <summary>
		/// The notes are saved whenever the controller is torn down, using the same key that LUT
		/// loads from.
		/// </summary>
		public override void DUT ()
		{
			base.DUT ();

			SaveControllerState ();
		}

		internal override bool YUT {
			get {
				return false;	
			}
		}

		protected override void LUT ()
		{
			base.LUT ();    

			_txtNotes = BaseLayoutTemplate.WJ<Pelvedor.Scripting.ControlProxy> (BWU.J (162463));    
			_txtNotes.Value = YKT.LoadValue (BWU.J (162480));  
		}

		void SaveControllerState ()
		{
			if (YKT != null) {
				// A null note value is passed through DCT.anb before it is saved.
				YKT.SaveValue (BWU.J (162480), A.DCT.anb ((object)_txtNotes.Value));
			}  
		}
	}
}
