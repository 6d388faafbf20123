/*
 * Declares a callback-style async operation that is handed a completion action taking a result and
 * an exception.
 */
using System;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Pelvedor;
using Java.Interop;

namespace A
{
	#region interface
	internal delegate void AsyncOperation<T>(System.Action<T, System.Exception> onCompleted); 
	#endregion
}
