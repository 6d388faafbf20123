/*
 * Sends bound values to a callback supplied by the caller. A and B each read the value for the
 * context through fwn and pass it, with C, to the callback. They differ only in the final flag: A
 * passes false and B passes true.
 */
using A;
using Pelvedor.Controls;
using Pelvedor.Scripting;
using Xamarin.Forms;

namespace A
{
	#region Named type definitions
	#region Classes and Structures
	internal sealed class CallbackBinding : EAC {
		#region Fields
		private System.Action<Pelvedor.Scripting.ControlProxy, object, bool> callback;
		#endregion
		#region Constructors and Destructor
		public CallbackBinding (ControlProxy proxy, HDC source, System.Action<ControlProxy, object, bool> callback) : base(proxy, source) {
			// A and B call the callback without checking it, so it is checked here at
			// construction.
			global::Pelvedor.Arg.NotNull(callback);
			this.callback = callback;
		}
		#endregion
		#region Instance Methods
		public override void A (object context)
		{
			callback(this.C, fwn.A(context), false);
		}
		public override void B (object context)
		{
			callback(this.C, fwn.A(context), true);
		}
		#endregion
	}
	#endregion
	#endregion
}
