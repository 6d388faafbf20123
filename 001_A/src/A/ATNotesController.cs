using System;
using Android.OS;
using Android.Views;
using static Pelvedor.AndroidExtensions;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	[WidgetLayout( "Widgets/Attendees/Templates/ATNotesController.xml" )]
	[GK( "__AttendeesNotes" )]
	internal sealed class ATNotesController : WidgetBase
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
		OnShow()
		{
			base.OnShow();
			// NotesControl is assigned in AMSetupControls, so focusing here relies on AMSetupControls having run first.
			var FocusView = NotesControl.MainView as View;
			var RequestFocus = FocusView.RequestFocus();
		}

		public override void
		OnHide()
		{
			base.OnHide();

			// Notes are saved under the same key AMSetupControls loads them from.
			SaveNotes();
		}

		internal override bool AllowFavorites => false;
		protected override void
		AMSetupControls()
		{
			base.AMSetupControls();
			NotesControl = BaseLayoutTemplate.FindProxy<ControlProxy>( "AttendeesNotesMessaging" );
			NotesControl.Value = ActiveCMSListContentItem.LoadValue( MBZ.I( 288902 ) );
		}
		#endregion
		#region Public methods
		private void
		SaveNotes()
		{
			// Saving is skipped when ActiveCMSListContentItem is null. A null control value goes through SK.aen before
			// storing.
			if( ActiveCMSListContentItem != null )
				ActiveCMSListContentItem.SaveValue( MBZ.I( 288902 ), SK.aen( NotesControl.Value ) );
		}
		#endregion
	}
}
