/*
 * Base class for the lock input views that LCUnlockController places in its layout. Each subclass
 * builds its UI in Initialize, checks input and opens the lock in Unlock, and detaches its
 * handlers in CleanUp.
 */
using System;
using MitaDex;
using Android;
using Android.Util;
using Android.Widget;
using Android.Content;
using Pelvedor.DataModel;

namespace Pelvedor.Widgets {

	/// <summary>
	/// [Abstract] Lock content control.
	/// </summary>
	abstract class LCUnlockControl : LinearLayout {
		#region - - - - - - Constructors - - - - - -

		/// <summary>
		/// Uses the current activity as the Android context.
		/// </summary>
		public LCUnlockControl () : base(Runtime.ApplicationInstance.CurrentActivity) { }

		public LCUnlockControl (Context context) : base(context) { }

		public LCUnlockControl (Context context, IAttributeSet attrs) : base(context, attrs) { }

		public LCUnlockControl (Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

		public LCUnlockControl (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="LCUnlockControl"/> class.
		/// </summary>
		public LCUnlockControl (ContentLock instance) : this() {
			Arg.NotNull("instance", instance);
			ContentLock = instance;
		}
		#endregion

		#region - - - - - - Fields - - - - - -

		/// <summary>
		/// Set by the subclasses' two-argument constructors; it stays null after the
		/// ContentLock-only constructor.
		/// </summary>
		protected LCUnlockController unlockController;
		#endregion

		#region - - - - - - Properties - - - - - -

		internal ContentLock ContentLock { get; set; }
		#endregion

		#region - - - - - - Methods - - - - - -

		/// <summary>
		/// Returns true when the arguments satisfy the lock and the lock was opened.
		/// </summary>
		internal abstract bool Unlock (ArgumentStore arguments);

		internal abstract void Initialize ();

		internal abstract void CleanUp ();
		#endregion
	}
}
