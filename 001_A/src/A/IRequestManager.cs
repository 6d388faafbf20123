/*
 * Tracks active request handlers, raises events when a request starts or an invalid session is
 * seen, and sets up authentication or clears the session. ClearSession's raiseCompleteEvent
 * defaults to false.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Debug = System.Diagnostics.Debug;

using Console = System.Console;
using StringWriter = System.IO.StringWriter;
using FileAccess = System.IO.FileAccess;
using Uri = System.Uri;

namespace A
{
	internal interface IRequestManager
	{
		void ClearSession(bool raiseCompleteEvent = false);
		event DRH RequestStarted;
		event SessionErrorHandler InvalidSessionDetected;
		void Init_Authentication();
		List<IRH> GetActiveRequests();
	}
}
