using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Delegate for notifiying that something bad happened.
	/// </summary>
	internal delegate void TimelineErrorHandler(ITimelineSource sender, object exceptionObject, A.IFileRequest request);
}
