using System;
using Android.OS;
using Android.Views;
using static Pelvedor.AndroidExtensions;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	[MK( "Widgets/Attendees/Templates/ATNotesController.xml" )]
	[GK( "__AttendeesNotes" )]
	internal sealed class ATNotesController : XR
	{
		#region Construct
		// Members.
		private ControlProxy NotesControl;
		// Constructors.
		public ATNotesController( System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer ) : base( handle, transfer ) { }
		public ATNotesController() : base() { }
		#endregion
		#region WidgetController overrides

		public override void
		QQK()
		{
			base.QQK();
			// NotesControl is assigned in IZK, so focusing here relies on IZK having run first.
			var FocusView = NotesControl.MainView as View;
			var RequestFocus = FocusView.RequestFocus();
		}

		public override void
		IQK()
		{
			base.IQK();

			// Notes are saved under the same key IZK loads them from.
			SaveNotes();
		}

		internal override bool JKK => false;
		protected override void
		IZK()
		{
			base.IZK();
			NotesControl = BaseLayoutTemplate.V<ControlProxy>( "AttendeesNotesMessaging" );
			NotesControl.Value = RAK.LoadValue( MBZ.I( 288902 ) );
		}
		#endregion
		#region Public methods
		private void
		SaveNotes()
		{
			// Saving is skipped when RAK is null. A null control value goes through SK.aen before
			// storing.
			if( RAK != null )
				RAK.SaveValue( MBZ.I( 288902 ), SK.aen( NotesControl.Value ) );
		}
		#endregion
	}
}
