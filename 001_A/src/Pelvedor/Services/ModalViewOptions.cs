using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// How a modal view is shown. A new instance has every flag off and the default
	/// ModalViewStyle (CrossDisolve).
	/// </summary>
	internal class ModalViewOptions
	{
		internal ModalViewStyle ModalViewStyle { get; set; }

		internal bool IsAnimated { get; set; }

		/// <summary>
		/// Whether the app's styling is applied to the modal view.
		/// </summary>
		internal bool IsStylingEnabled { get; set; }

		/// <summary>
		/// Hides the close button and makes the modal view not cancelable.
		/// </summary>
		internal bool HideCloseButton { get; set; }

		/// <summary>
		/// Called with the modal view as sender once it has been closed.
		/// </summary>
		internal EventHandler OnClose { get; set; }
	}
}
