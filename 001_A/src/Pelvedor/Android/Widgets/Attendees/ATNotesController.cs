using System;
using Pelvedor.Scripting;

namespace Pelvedor.Android.Widgets.Attendees
{
	[Register("__AttendeesNotes"), Paneless("Widgets/Attendees/Templates/ATNotesController.xml")]
	internal sealed class ATNotesController : ATExtraController
	{
		// Caching Template Views/Controls
		private ControlProxy mTxtNotes;

		/// <summary>
		/// Initializes a new instance of the <see cref="ATNotesController"/> class.
		/// </summary>
		/// <param name="handle">Handle.</param>
		/// <param name="transfer">Transfer.</param>
		public ATNotesController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer): base(handle, transfer)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ATNotesController"/> class.
		/// </summary>
		public ATNotesController ()
		{
		}

		/// <summary>
		/// Called when view appears.
		/// </summary>
		public override void OnViewWillAppear()
		{
			base.OnViewWillAppear();
			
			// Gives the notes field focus each time the screen appears.
			bool focus = (mTxtNotes.MainView as global::Android.Views.View).RequestFocus();
		}
		
		/// <summary>
		/// Called when view disappears.
		/// </summary>
		public override void OnViewWillDisappear()
		{
			base.OnViewWillDisappear();
			
			// Notes are saved whenever the screen is left, not on each edit.
			SaveData();
		}
		
		
		/// <summary>
		/// Handles the back key.
		/// </summary>
		/// <value><c>true</c> to auto-hide, otherwise <c>false</c>.</value>
		internal override bool HandleBackKey
		{
			// Returning false means the back key does not auto-hide this screen.
			get { return false; }
		}	

		#region private methods
		
		/// <summary>
		/// Creates the view.
		/// </summary>
		protected override void CreateView()
		{
			base.CreateView();
			
			// Get common user interface controls, once.
			mTxtNotes = GetControl<ControlProxy> ("_txtNotes");
			
			// Loads under the same "_txtNotes" key that SaveData writes.
			mTxtNotes.Value = Data.LoadValue ("_txtNotes");
		}
				
		/// <summary>
		/// Saves the data.
		/// </summary>
		private void SaveData()
		{
			// Without Data nothing is saved, and edits made on this screen are lost.
			if (Data != null){
				Data.SaveValue("_txtNotes", mTxtNotes.Value.ToString());
			}
		}
		#endregion
	}
}
