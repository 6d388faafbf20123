using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Delegate for notifiying that something bad happened.
	/// </summary>
	internal delegate void RequestErrorHandler(object exceptionObject, A.IFileRequest request);
}
