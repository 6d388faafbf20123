using System;

namespace A
{
	/// <summary>
	/// Delegate for notifiying that something bad happened.
	/// </summary>
	internal delegate void ErrorHandler(object ex);
}
